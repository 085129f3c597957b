/*
 * Holds text as a UTF-8 byte array fixed at construction and decodes it back to a string whenever
 * a member needs characters. Indexing, length, search, substring, ordering, enumeration and the
 * numeric conversions each decode the whole buffer and then hand the work to string or Convert.
 * Equality and hashing read the raw bytes instead, so the two agree for equal content. The
 * attached type converter lets settings and designers create an instance from string text.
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
	[TypeConverter(typeof(UTF8StringTypeConverter))]
	public class UTF8String : IComparable, ICloneable, IConvertible, IComparable<UTF8String>, IEnumerable<char>, IEquatable<UTF8String>
	{
		/// <summary>
		/// Encoded bytes of the text, assigned only in constructors.
		/// </summary>
		private readonly byte[] m_ansi;

		public UTF8String(string s)
		{
			// Encoding.UTF8.GetBytes throws on null, so converting a null string implicitly throws
			// here too.
			m_ansi = Encoding.UTF8.GetBytes(s);
		}

		private UTF8String(byte[] bytes)
		{
			m_ansi = bytes;
		}

		public static readonly UTF8String Empty = new UTF8String(Encoding.UTF8.GetBytes(string.Empty));

		public char this[int index]
		{
			// Each access decodes the entire buffer into a char array before indexing, so cost
			// grows with the text and an index outside 0..Length-1 throws.
			get { return Encoding.UTF8.GetChars(m_ansi)[index]; }
		}

		public static implicit operator UTF8String(string s) => new UTF8String(s);

		/// <summary>
		/// A null reference gives a null string, so string APIs such as string.Compare receive null
		/// instead of failing here.
		/// </summary>
		public static implicit operator string(UTF8String utf8) => utf8 is null ? null : Encoding.UTF8.GetString(utf8.m_ansi, 0, utf8.m_ansi.Length);

		public int Length
		{
			// Counts UTF-16 characters, not bytes: "é" is stored as 2 bytes but Length is 1.
			get { return Encoding.UTF8.GetCharCount(m_ansi); }
		}

		/// <summary>
		/// Both arguments pass through the implicit string conversion, so ordering is that of
		/// string.Compare on decoded text, not of the bytes.
		/// </summary>
		public static int Compare(UTF8String utf8A, UTF8String utf8B) => string.Compare(utf8A, utf8B);

		public static int Compare(UTF8String utf8A, UTF8String utf8B, bool ignoreCase) => string.Compare(utf8A, utf8B, ignoreCase);

		public override int GetHashCode()
		{
			// Starts from a fixed seed and, for each byte, xors it in and multiplies by a
			// constant; an empty buffer leaves just the seed to be mixed.
			int result = m_ansi.Aggregate(-2128831035, (int current, byte b) => (current ^ b) * 16777619);
			// Shift-add and shift-xor rounds spread the folded bits; because only the bytes feed
			// in, instances that Equals accepts always hash alike.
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
			UTF8String utf8 = obj as UTF8String;

			return Equals(utf8);
		}

		public static bool Equals(UTF8String utf8A, UTF8String utf8B)
		{
			// Two nulls count as equal; a null against an instance does not.
			if (utf8A is null)
				return utf8B is null;

			if (utf8B is null)
				return false;

			return utf8A.m_ansi.SequenceEqual(utf8B.m_ansi);
		}

		public bool Equals(UTF8String utf8)
		{
			if (utf8 is null)
				return false;

			return m_ansi.SequenceEqual(utf8.m_ansi);
		}

		public override string ToString()
		{
			return Encoding.UTF8.GetString(m_ansi, 0, m_ansi.Length);
		}

		public string ToString(IFormatProvider provider)
		{
			return Encoding.UTF8.GetString(m_ansi, 0, m_ansi.Length);
		}

		public string Substring(int startIndex)
		{
			// Decodes, then cuts; startIndex counts characters, not bytes, and out-of-range values
			// throw as in string.Substring.
			return Encoding.UTF8.GetString(m_ansi, 0, m_ansi.Length).Substring(startIndex);
		}

		public string Substring(int startIndex, int length)
		{
			return Encoding.UTF8.GetString(m_ansi, 0, m_ansi.Length).Substring(startIndex, length);
		}

		public int IndexOf(char value)
		{
			// Search runs on the decoded string, so results are character positions, or -1 when
			// absent.
			return Encoding.UTF8.GetString(m_ansi, 0, m_ansi.Length).IndexOf(value);
		}

		public int IndexOf(string value)
		{
			return Encoding.UTF8.GetString(m_ansi, 0, m_ansi.Length).IndexOf(value);
		}

		public int IndexOf(char value, int startIndex)
		{
			return Encoding.UTF8.GetString(m_ansi, 0, m_ansi.Length).IndexOf(value, startIndex);
		}

		public int IndexOf(string value, int startIndex)
		{
			return Encoding.UTF8.GetString(m_ansi, 0, m_ansi.Length).IndexOf(value, startIndex);
		}

		public UTF8String(object o)
		{
			// Only a string is accepted; null fails the pattern test and throws
			// InvalidCastException like any other type.
			if (o is string s)
				m_ansi = Encoding.UTF8.GetBytes(s);
			else
				throw new InvalidCastException("Onject is not a string");
		}

		public UTF8String(char[] CharArray)
		{
			m_ansi = Encoding.UTF8.GetBytes(CharArray);
		}

		public UTF8String(char Char, int Count)
		{
			m_ansi = Encoding.UTF8.GetBytes(new string(Char, Count));
		}

		public UTF8String(char[] CharArray, int StartingIndex, int Length)
		{
			// Encodes only CharArray[StartingIndex] through CharArray[StartingIndex + Length - 1];
			// a range past the array end throws in the string constructor.
			m_ansi = Encoding.UTF8.GetBytes(new string(CharArray, StartingIndex, Length));
		}

		public int CompareTo(object obj)
		{
			// Any argument that is not a UTF8String, null included, falls through to the
			// ArgumentException.
			if (obj is UTF8String)
				return Compare(this, (UTF8String)obj);

			throw new ArgumentException("object is not a UTF8String");
		}

		public object Clone()
		{
			// Returns a second instance over the same array; no member modifies the bytes after
			// construction, so the two cannot diverge.
			return new UTF8String(this.m_ansi);
		}

		public TypeCode GetTypeCode()
		{
			return TypeCode.Object;
		}

		public bool ToBoolean(IFormatProvider provider)
		{
			// Each To... conversion decodes the text and lets Convert parse it with the given
			// provider, e.g. "42" gives 42 from ToInt32, while text that does not parse throws.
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

		public int CompareTo(UTF8String other)
		{
			// Culture-sensitive comparison of decoded text; a null other becomes a null string,
			// which sorts before this instance.
			return ((string)this).CompareTo((string)other);
		}

		public IEnumerator GetEnumerator()
		{
			return ((IEnumerable<Char>)this).GetEnumerator();
		}

		IEnumerator<char> IEnumerable<char>.GetEnumerator()
		{
			// Enumerates a freshly decoded string, so the sequence yields characters, not bytes.
			return ((string)this).GetEnumerator();
		}
	}

	public class UTF8StringTypeConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			// Only string sources are handled here; any other type defers to the base converter.
			if (sourceType == typeof(string))
				return true;

			return base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
		{
			if (value is string)
				return (UTF8String)(string)value;

			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string))
				return (string)(UTF8String)value;

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
