/*
 * For each of the four string types, asks TypeDescriptor for its converter the way the example
 * program does. Then checks that it is the expected converter class, that it accepts strings, and
 * that "abc" becomes a value of the type and turns back into "abc".
 */
using System;
using System.ComponentModel;
using Xunit;

namespace Fenleza.NET.Extensions.Tests
{
	public class TypeConverterTests
	{
		/// <summary>
		/// Each row pairs a string type with the converter class TypeDescriptor should return for
		/// it.
		/// </summary>
		public static TheoryData<Type, Type> Types => new TheoryData<Type, Type>
		{
			{ typeof(ASCIIString), typeof(ASCIIStringTypeConverter) },
			{ typeof(UTF8String), typeof(UTF8StringTypeConverter) },
			{ typeof(Windows1252String), typeof(Windows1252StringTypeConverter) },
			{ typeof(PackedString4), typeof(PackedString4TypeConverter) },
		};

		[Theory]
		[MemberData(nameof(Types))]
		public void ConvertsFromAndToText(Type type, Type converterType)
		{
			TypeConverter converter = TypeDescriptor.GetConverter(type);
			object value = converter.ConvertFromString("abc");

			Assert.IsType(converterType, converter);
			Assert.True(converter.CanConvertFrom(typeof(string)));
			Assert.IsType(type, value);
			Assert.Equal("abc", value.ToString());
			Assert.Equal("abc", converter.ConvertToString(value));
			// Any other source goes to the base converter, which cannot convert it.
			Assert.Throws<NotSupportedException>(() => converter.ConvertFrom(42));
		}
	}
}
