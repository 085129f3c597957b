/*
 * Stores text as ASCII bytes, one per character, and decodes the buffer to a string each time a
 * member needs characters. Construction and the implicit conversion from string encode once;
 * searching, slicing, indexing, ordering, enumeration and the IConvertible parsers all work on the
 * decoded copy through string or Convert. Equality and hashing compare the stored bytes directly,
 * keeping them consistent. A type converter builds instances from string text for settings and
 * designers.
 */
using SSMono.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Fenleza.NET.Extensions
{
	[Serializable]
	[TypeConverter(typeof(ASCIIStringTypeConverter))]
	public class ASCIIString : IComparable, ICloneable, IConvertible, IComparable<ASCIIString>, IEnumerable<char>, IEquatable<ASCIIString>
	{
		/// <summary>
		/// ASCII bytes of the text; written only by the constructors.
		/// </summary>
		private readonly byte[] m_ascii;

		public ASCIIString(string s)
		{
			// Characters outside the 7-bit ASCII range cannot be stored as themselves, so such
			// text does not survive a round trip; a null string throws.
			m_ascii = Encoding.ASCII.GetBytes(s);
		}

		private ASCIIString(byte[] bytes)
		{
			m_ascii = bytes;
		}

		/// <summary>
		/// Empty byte array; equal to any instance made from an empty string because Equals
		/// compares bytes.
		/// </summary>
		public static readonly ASCIIString Empty = new ASCIIString(Encoding.ASCII.GetBytes(string.Empty));

		public char this[int index]
		{
			// Decodes every byte on each access before indexing; indexes outside 0..Length-1
			// throw.
			get { return Encoding.ASCII.GetChars(m_ascii)[index]; }
		}

		public static implicit operator ASCIIString(string s) => new ASCIIString(s);

		/// <summary>
		/// Null maps to null so callers such as string.Compare see a null string rather than an
		/// exception.
		/// </summary>
		public static implicit operator string(ASCIIString ascii) => ascii is null ? null : Encoding.ASCII.GetString(ascii.m_ascii, 0, ascii.m_ascii.Length);

		public int Length
		{
			// With one byte per character this equals the stored byte count, e.g. "abc" gives 3.
			get { return Encoding.ASCII.GetCharCount(m_ascii); }
		}

		/// <summary>
		/// Ordering uses string.Compare on the decoded text via the implicit conversion, with nulls
		/// handled by string.Compare.
		/// </summary>
		public static int Compare(ASCIIString asciiA, ASCIIString asciiB) => string.Compare(asciiA, asciiB);

		public static int Compare(ASCIIString asciiA, ASCIIString asciiB, bool ignoreCase) => string.Compare(asciiA, asciiB, ignoreCase);

		public override int GetHashCode()
		{
			// Folds each byte into a running value by xor then multiply, starting from a fixed
			// seed; an empty buffer yields the seed alone before mixing.
			int result = m_ascii.Aggregate(-2128831035, (int current, byte b) => (current ^ b) * 16777619);
			// Extra shift-and-combine rounds scatter the bits; since only bytes are hashed, any
			// two instances Equals treats as equal get the same hash.
			unchecked
			{
				result += result << 13;
				result ^= result >> 7;
				result += result << 3;
				result ^= result >> 17;
				result += result << 5;
			}
			return result;
		}

		public override bool Equals(object obj)
		{
			// The as cast turns null or a foreign type into null, which the typed overload reports
			// as unequal.
			ASCIIString ascii = obj as ASCIIString;

			return Equals(ascii);
		}

		public static bool Equals(ASCIIString asciiA, ASCIIString asciiB)
		{
			// Null equals only null; one null side makes the result false.
			if (asciiA is null)
				return asciiB is null;

			if (asciiB is null)
				return false;

			// Exact, case-sensitive byte comparison.
			return asciiA.m_ascii.SequenceEqual(asciiB.m_ascii);
		}

		public bool Equals(ASCIIString ascii)
		{
			if (ascii is null)
				return false;

			return m_ascii.SequenceEqual(ascii.m_ascii);
		}

		public override string ToString()
		{
			return Encoding.ASCII.GetString(m_ascii, 0, m_ascii.Length);
		}

		public string ToString(IFormatProvider provider)
		{
			return Encoding.ASCII.GetString(m_ascii, 0, m_ascii.Length);
		}

		public string Substring(int startIndex)
		{
			// The index and length count characters, which here match byte positions; values out
			// of range throw from string.Substring.
			return Encoding.ASCII.GetString(m_ascii, 0, m_ascii.Length).Substring(startIndex);
		}

		public string Substring(int startIndex, int length)
		{
			return Encoding.ASCII.GetString(m_ascii, 0, m_ascii.Length).Substring(startIndex, length);
		}

		public int IndexOf(char value)
		{
			// Returns a character position in the decoded text, or -1 if not found.
			return Encoding.ASCII.GetString(m_ascii, 0, m_ascii.Length).IndexOf(value);
		}

		public int IndexOf(string value)
		{
			return Encoding.ASCII.GetString(m_ascii, 0, m_ascii.Length).IndexOf(value);
		}

		public int IndexOf(char value, int startIndex)
		{
			return Encoding.ASCII.GetString(m_ascii, 0, m_ascii.Length).IndexOf(value, startIndex);
		}

		public int IndexOf(string value, int startIndex)
		{
			return Encoding.ASCII.GetString(m_ascii, 0, m_ascii.Length).IndexOf(value, startIndex);
		}

		public ASCIIString(object o)
		{
			// Anything but a string, including null, is rejected with InvalidCastException.
			if (o is string s)
				m_ascii = Encoding.ASCII.GetBytes(s);
			else
				throw new InvalidCastException("Onject is not a string");
		}

		public ASCIIString(char[] CharArray)
		{
			m_ascii = Encoding.ASCII.GetBytes(CharArray);
		}

		public ASCIIString(char Char, int Count)
		{
			// Builds the repeated text first, e.g. ('-', 4) stores "----" as four bytes; a
			// negative Count throws.
			m_ascii = Encoding.ASCII.GetBytes(new string(Char, Count));
		}

		public ASCIIString(char[] CharArray, int StartingIndex, int Length)
		{
			// Encodes the slice of Length characters starting at StartingIndex; a slice beyond the
			// array throws.
			m_ascii = Encoding.ASCII.GetBytes(new string(CharArray, StartingIndex, Length));
		}

		public int CompareTo(object obj)
		{
			// Null and every other type end in the ArgumentException below.
			if (obj is ASCIIString)
				return Compare(this, (ASCIIString)obj);

			throw new ArgumentException("object is not a ASCIIString");
		}

		public object Clone()
		{
			// Shares the existing array; nothing changes it after construction, so the clone stays
			// equal to the source.
			return new ASCIIString(this.m_ascii);
		}

		public TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		public bool ToBoolean(IFormatProvider provider)
		{
			// Parses the decoded text with Convert and the given provider, as do the other To...
			// methods; text that does not parse throws.
			return Convert.ToBoolean((string)this, provider);
		}

		public byte ToByte(IFormatProvider provider)
		{
			return Convert.ToByte((string)this, provider);
		}

		public char ToChar(IFormatProvider provider)
		{
			return Convert.ToChar((string)this, provider);
		}

		public DateTime ToDateTime(IFormatProvider provider)
		{
			return Convert.ToDateTime((string)this, provider);
		}

		public decimal ToDecimal(IFormatProvider provider)
		{
			return Convert.ToDecimal((string)this, provider);
		}

		public double ToDouble(IFormatProvider provider)
		{
			return Convert.ToDouble((string)this, provider);
		}

		public short ToInt16(IFormatProvider provider)
		{
			return Convert.ToInt16((string)this, provider);
		}

		public int ToInt32(IFormatProvider provider)
		{
			return Convert.ToInt32((string)this, provider);
		}

		public long ToInt64(IFormatProvider provider)
		{
			return Convert.ToInt64((string)this, provider);
		}

		public sbyte ToSByte(IFormatProvider provider)
		{
			return Convert.ToSByte((string)this, provider);
		}

		public float ToSingle(IFormatProvider provider)
		{
			return Convert.ToSingle((string)this, provider);
		}

		public object ToType(Type conversionType, IFormatProvider provider)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public ushort ToUInt16(IFormatProvider provider)
		{
			return Convert.ToUInt16((string)this, provider);
		}

		public uint ToUInt32(IFormatProvider provider)
		{
			return Convert.ToUInt32((string)this, provider);
		}

		public ulong ToUInt64(IFormatProvider provider)
		{
			return Convert.ToUInt64((string)this, provider);
		}

		public int CompareTo(ASCIIString other)
		{
			// Culture-sensitive comparison of the decoded strings; a null other sorts before this
			// instance.
			return ((string)this).CompareTo((string)other);
		}

		public IEnumerator GetEnumerator()
		{
			// Delegates to the explicit generic enumerator so both interfaces walk the same
			// characters.
			return ((IEnumerable<Char>)this).GetEnumerator();
		}

		IEnumerator<char> IEnumerable<char>.GetEnumerator()
		{
			// Enumerates a decoded copy of the text, one char per stored byte.
			return ((string)this).GetEnumerator();
		}
	}

	public class ASCIIStringTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Declares strings as a supported source; others go to the base converter.
			if (sourceType == typeof(string))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
				return (ASCIIString)(string)value;

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return (string)(ASCIIString)value;

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
