/*
 * Stores up to four Windows-1252 characters as the bytes of one int, so a value is a small struct
 * with no heap buffer. Construction encodes the text and pack pads it with zero bytes to four;
 * every text-facing member calls unpack to drop the padding and decode, then delegates to string
 * or Convert. Equality, hashing and Empty work on the packed integer directly. A type converter
 * builds values from string text.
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
	[TypeConverter(typeof(PackedString4TypeConverter))]
	public struct PackedString4 : IComparable, ICloneable, IConvertible, IComparable<PackedString4>, IEnumerable<char>, IEquatable<PackedString4>
	{
		/// <summary>
		/// Declared before Empty because static initializers run in textual order and Empty's
		/// initializer calls into this encoding.
		/// </summary>
		private static readonly Encoding Windows1252 = CodePagesEncodingProvider.Instance.GetEncoding(1252);
		private readonly int m_pack4;

		/// <summary>
		/// Four bytes convert directly; fewer are copied into a zeroed four-byte buffer, e.g. "AB"
		/// becomes 41 42 00 00; more than four make CopyTo throw, so text is limited to four
		/// characters. BitConverter uses the platform byte order here and in unpack, so the two
		/// match.
		/// </summary>
		private static int pack(byte[] bytes)
		{
			if (bytes.Length == 4)
				return BitConverter.ToInt32(bytes, 0);

			byte[] bt = new byte[4];
			bytes.CopyTo(bt, 0);
			return BitConverter.ToInt32(bt, 0);
		}

		private static byte[] unpack(int p)
		{
			byte[] bt = BitConverter.GetBytes(p);
			// A zero last byte means padding: bytes are kept up to the first zero, so "AB" comes
			// back as 41 42, and a shorter string ends at its first zero character.
			if (bt[3] == 0x00)
				return bt.TakeWhile(be => be != 0x00).ToArray();

			// A non-zero last byte means four stored characters, returned whole.
			return bt;
		}

		private static string unpackstring(int p)
		{
			byte[] bt = unpack(p);
			return Windows1252.GetString(bt, 0, bt.Length);
		}

		public PackedString4(string s)
		{
			m_pack4 = pack(Windows1252.GetBytes(s));
		}

		/// <summary>
		/// Packs no bytes, giving integer zero, the same value as default(PackedString4), so the
		/// two compare equal.
		/// </summary>
		public static readonly PackedString4 Empty = new PackedString4(Windows1252.GetBytes(string.Empty));

		public char this[int index]
		{
			// Unpacks and decodes on every access; valid indexes run 0..Length-1, so at most 0..3.
			get { return Windows1252.GetChars(unpack(m_pack4))[index]; }
		}

		public static implicit operator PackedString4(string s) => new PackedString4(s);

		public static implicit operator string(PackedString4 pack4) => unpackstring(pack4.m_pack4);

		public int Length
		{
			// Number of bytes left once padding is stripped, 0 to 4, since Windows-1252 uses one
			// byte per character.
			get { return Windows1252.GetCharCount(unpack(m_pack4)); }
		}

		public static int Compare(PackedString4 pack4A, PackedString4 pack4B) => string.Compare((string)pack4A, (string)pack4B);

		public static int Compare(PackedString4 pack4A, PackedString4 pack4B, bool ignoreCase) => string.Compare((string)pack4A, (string)pack4B, ignoreCase);

		public override int GetHashCode()
		{
			// Hashing and equality read only the integer, which is consistent because identical
			// text always pads to the same four bytes.
			return m_pack4.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			// Null or a boxed value of another type is unequal.
			if (!(obj is PackedString4))
				return false;

			PackedString4 otherPack = (PackedString4)obj;

			return m_pack4 == otherPack.m_pack4;
		}

		public static bool Equals(PackedString4 pack4A, PackedString4 pack4B)
		{
			return pack4A.m_pack4 == pack4B.m_pack4;
		}

		public bool Equals(PackedString4 pack4)
		{
			return m_pack4 == pack4.m_pack4;
		}

		public override string ToString()
		{
			return unpackstring(m_pack4);
		}

		public string ToString(IFormatProvider provider)
		{
			return unpackstring(m_pack4);
		}

		public string Substring(int startIndex)
		{
			return unpackstring(m_pack4).Substring(startIndex);
		}

		public string Substring(int startIndex, int length)
		{
			return unpackstring(m_pack4).Substring(startIndex, length);
		}

		public int IndexOf(char value)
		{
			return unpackstring(m_pack4).IndexOf(value);
		}

		public int IndexOf(string value)
		{
			return unpackstring(m_pack4).IndexOf(value);
		}

		public int IndexOf(char value, int startIndex)
		{
			return unpackstring(m_pack4).IndexOf(value, startIndex);
		}

		public int IndexOf(string value, int startIndex)
		{
			return unpackstring(m_pack4).IndexOf(value, startIndex);
		}

		public int CompareTo(object obj)
		{
			// Null sorts before every value; other non-PackedString4 arguments throw.
			if (obj == null)
				return 1;

			if (!(obj is PackedString4))
				throw new ArgumentException("object is not a PackedString4");

			PackedString4 otherPack = (PackedString4)obj;

			// Ordering comes from culture-sensitive comparison of decoded text, not from the
			// integers, which would follow byte layout.
			return String.Compare((string)this, (string)otherPack);
		}

		public object Clone()
		{
			// Boxes a copy of the struct; the copy is independent because the value is one int.
			return this;
		}

		public TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		public bool ToBoolean(IFormatProvider provider)
		{
			// The To... conversions parse the decoded text with Convert, e.g. "12" gives 12 from
			// ToInt32.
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

		public int CompareTo(PackedString4 other)
		{
			return ((string)this).CompareTo((string)other);
		}

		public IEnumerator GetEnumerator()
		{
			return ((IEnumerable<Char>)this).GetEnumerator();
		}

		IEnumerator<char> IEnumerable<char>.GetEnumerator()
		{
			return ((string)this).GetEnumerator();
		}

		public PackedString4(object o)
		{
			// Null and non-string objects both throw InvalidCastException.
			if (o is string s)
				m_pack4 = pack(Windows1252.GetBytes(s));
			else
				throw new InvalidCastException("Onject is not a string");
		}

		public PackedString4(char[] CharArray)
		{
			m_pack4 = pack(Windows1252.GetBytes(CharArray));
		}

		public PackedString4(char Char, int Count)
		{
			// ('x', 5) encodes five bytes and throws in pack, so Count must stay at or below four.
			m_pack4 = pack(Windows1252.GetBytes(new string(Char, Count)));
		}

		public PackedString4(char[] CharArray, int StartingIndex, int Length)
		{
			m_pack4 = pack(Windows1252.GetBytes(new string(CharArray, StartingIndex, Length)));
		}

		private PackedString4(byte[] bytes)
		{
			// Used only by Empty; pack accepts the empty array by copying nothing into the zeroed
			// buffer.
			m_pack4 = pack(bytes);
		}
	}

	public class PackedString4TypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			if (sourceType == typeof(string))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			// Builds the struct through the implicit string conversion, so more than four
			// characters throw from pack.
			if (value is string)
				return (PackedString4)(string)value;

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return (string)(PackedString4)value;

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
