/*
 * Uses each of the four string types once on a little text: makes it, prints it back with its
 * Length and an IndexOf, compares it, and turns it into text and back through its type converter.
 */
using Fenleza.NET.Extensions;
using System;
using System.ComponentModel;

namespace Fenleza.NET.Extensions.Example
{
	internal static class Program
	{
		private static void Main()
		{
			ASCIIString ascii = "hello";
			Console.WriteLine($"ASCIIString \"{ascii}\": Length {ascii.Length}, IndexOf('l') {ascii.IndexOf('l')}, Compare with \"help\" {ASCIIString.Compare(ascii, "help")}");
			RoundTrip(ascii);

			UTF8String utf8 = "naïve €";
			Console.WriteLine($"UTF8String \"{utf8}\": Length {utf8.Length}, IndexOf('€') {utf8.IndexOf('€')}, Compare with \"naive\" {UTF8String.Compare(utf8, "naive")}");
			RoundTrip(utf8);

			Windows1252String windows1252 = "café €";
			Console.WriteLine($"Windows1252String \"{windows1252}\": Length {windows1252.Length}, IndexOf('é') {windows1252.IndexOf('é')}, Compare with \"cafe\" {Windows1252String.Compare(windows1252, "cafe")}");
			RoundTrip(windows1252);

			PackedString4 pack4 = "h€y";
			Console.WriteLine($"PackedString4 \"{pack4}\": Length {pack4.Length}, IndexOf('€') {pack4.IndexOf('€')}, Compare with \"hay\" {PackedString4.Compare(pack4, "hay")}");
			RoundTrip(pack4);
		}

		/// <summary>
		/// Finds the value's converter as a settings or designer host would, turns the value into
		/// text and that text back into a value.
		/// </summary>
		private static void RoundTrip(object value)
		{
			TypeConverter converter = TypeDescriptor.GetConverter(value.GetType());
			string text = converter.ConvertToString(value);
			object back = converter.ConvertFromString(text);
			Console.WriteLine($"  {converter.GetType().Name}: to \"{text}\", back equal {back.Equals(value)}");
		}
	}
}
