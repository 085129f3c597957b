/*
 * Wraps text in an immutable array of code page 1252 bytes, one byte per character, and decodes it
 * back to an ordinary string for nearly every operation: indexing, slicing, searching, comparing,
 * enumerating and numeric conversion all work on the decoded text. Equality and hashing work on
 * the bytes directly. The implicit conversions to and from string let the type be passed wherever
 * a string is expected, and the type converter lets the component model build it from a string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SSMono.ComponentModel;

namespace Fenleza.NET.Extensions
{
    /// <summary>
    /// The attribute makes the component model use Windows1252StringTypeConverter, so a string
    /// value can be turned into this type.
    /// </summary>
    [TypeConverter(typeof(Windows1252StringTypeConverter))]
    [Serializable]
    public class Windows1252String: IComparable, ICloneable, IConvertible, IComparable<Windows1252String>, IEnumerable<char>, IEnumerable, IEquatable<Windows1252String>
    {
        /// <summary>
        /// Static fields initialise in textual order, so this must stay above Empty, which needs it
        /// to encode.
        /// </summary>
        private static readonly Encoding Windows1252 = CodePagesEncodingProvider.Instance.GetEncoding(1252);
        /// <summary>
        /// Set once in a constructor and never written afterwards, which lets Clone share the
        /// array.
        /// </summary>
        private readonly byte[] m_windows1252;

        public static readonly Windows1252String Empty = new Windows1252String(Windows1252.GetBytes(string.Empty));

        public Windows1252String(string s)
        {
            // Each character becomes exactly one byte, so char positions in the decoded text equal
            // byte offsets.
            m_windows1252 = Windows1252.GetBytes(s);
        }

        public Windows1252String(Object o)
        {
            // Anything that is not a string, including null, is rejected with
            // InvalidCastException.
            if (o is string s)
                m_windows1252 = Windows1252.GetBytes(s);
            else
                throw new InvalidCastException("Onject is not a string");
        }

        public Windows1252String(char[] CharArray)
        {
            m_windows1252 = Windows1252.GetBytes(CharArray);
        }

        public Windows1252String(char Char, int Count)
        {
            m_windows1252 = Windows1252.GetBytes(new string(Char, Count));
        }

        public Windows1252String(char[] CharArray, int StartingIndex, int Length)
        {
            m_windows1252 = Windows1252.GetBytes(new string(CharArray, StartingIndex, Length));
        }

        private Windows1252String(byte[] bytes)
        {
            // Keeps the given array without copying it.
            m_windows1252 = bytes;
        }

        /// <summary>
        /// Decodes the whole array on every access, so a loop over the indexer costs time
        /// proportional to length squared.
        /// </summary>
        public char this[int index] => Windows1252.GetChars(m_windows1252)[index];

        public static implicit operator Windows1252String(string s)
        {
            return new Windows1252String(s);
        }

        public static implicit operator string(Windows1252String windows1252)
        {
            // A null wrapper maps to a null string, so the static Compare overloads can take null
            // arguments.
            if (windows1252 is null)
                return null;
            return Windows1252.GetString(windows1252.m_windows1252, 0, windows1252.m_windows1252.Length);
        }


        /// <summary>
        /// Counts decoded characters; for this single-byte code page that equals the byte count.
        /// </summary>
        public int Length => Windows1252.GetCharCount(m_windows1252);

        public static int Compare(Windows1252String windows1252A, Windows1252String windows1252B)
            => string.Compare(windows1252A, windows1252B);

        public static int Compare(Windows1252String windows1252A, Windows1252String windows1252B, bool ignoreCase)
            => string.Compare(windows1252A, windows1252B, ignoreCase);

        public override int GetHashCode()
        {
            // http://stackoverflow.com/questions/263400/what-is-the-best-algorithm-for-an-overridden-system-object-gethashcode
            unchecked
            {
                // Folds each byte in with xor then multiply, wrapping on overflow; an empty array
                // returns the seed before mixing.
                var hash = m_windows1252.Aggregate(-2128831035, (current, b) => (current ^  b) * 16777619);
                // The shift steps spread the folded bits across the whole int. Hashing the same
                // bytes Equals compares keeps equal values' hashes equal.
                hash += hash << 13;
                hash ^= hash >> 7;
                hash += hash << 3;
                hash ^= hash >> 17;
                hash += hash << 5;
                return hash;
            }
        }

        public override bool Equals(Object obj)
        {
            // A non-matching type or null yields null here, which the typed Equals turns into
            // false.
            Windows1252String windows1252 = obj as Windows1252String;
            return Equals(windows1252);
        }

        public static bool Equals(Windows1252String windows1252A, Windows1252String windows1252B)
        {
            // Two nulls are equal; one null is not equal to a value.
            if (windows1252A is null)
                return windows1252B is null;

            if (windows1252B is null)
                return false;

            // Byte-by-byte comparison, so "abc" and "ABC" differ even though Compare with
            // ignoreCase treats them as equal.
            return windows1252A.m_windows1252.SequenceEqual(windows1252B.m_windows1252);
        }

        public bool Equals(Windows1252String windows1252)
        {
            if (windows1252 is null)
                return false;
            return m_windows1252.SequenceEqual(windows1252.m_windows1252);
        }

        public override string ToString()
        {
            return Windows1252.GetString(m_windows1252, 0, m_windows1252.Length);
        }

        public string ToString(IFormatProvider provider)
        {
            // The format provider has no effect; the text is the same as ToString().
            return Windows1252.GetString(m_windows1252, 0, m_windows1252.Length);
        }

        public string Substring(int startIndex)
        {
            // Indexes the decoded text; an out-of-range index throws from string.Substring.
            return this.ToString().Substring(startIndex);
        }

        public string Substring(int startIndex, int length)
        {
            return this.ToString().Substring(startIndex, length);
        }

        public int IndexOf(char value)
        {
            return this.ToString().IndexOf(value);
        }

        public int IndexOf(string value)
        {
            // Uses string.IndexOf on the decoded text, so -1 means not found.
            return this.ToString().IndexOf(value);
        }

        public int IndexOf(char value, int startIndex)
        {
            return this.ToString().IndexOf(value, startIndex);
        }

        public int IndexOf(string value, int startIndex)
        {
            return this.ToString().IndexOf(value, startIndex);
        }

        public int CompareTo(object obj)
        {
            // Throws ArgumentException for any other type, including null, instead of ranking it.
            return obj is Windows1252String windows1252 ? Windows1252String.Compare(this, windows1252) : throw new ArgumentException("object is not a Windows1252String");
        }

        public object Clone()
        {
            // Shares the byte array with the original; since it is never modified, the two stay
            // independent in value.
            return new Windows1252String(this.m_windows1252);
        }

        public TypeCode GetTypeCode()
        {
            // Reports Object, so Convert dispatches to the IConvertible methods below.
            return TypeCode.Object;
        }

        public bool ToBoolean(IFormatProvider provider)
        {
            // Each conversion parses the decoded text, so "42" gives 42 from ToInt32, and
            // malformed text throws the parser's exception.
            return Convert.ToBoolean(this.ToString(), provider);
        }

        public byte ToByte(IFormatProvider provider)
        {
            return Convert.ToByte(this.ToString(), provider);
        }

        public char ToChar(IFormatProvider provider)
        {
            return Convert.ToChar(this.ToString(), provider);
        }

        public DateTime ToDateTime(IFormatProvider provider)
        {
            return Convert.ToDateTime(this.ToString(), provider);
        }

        public decimal ToDecimal(IFormatProvider provider)
        {
            return Convert.ToDecimal(this.ToString(), provider);
        }

        public Double ToDouble(IFormatProvider provider)
        {
            return Convert.ToDouble(this.ToString(), provider);
        }

        public Int16 ToInt16(IFormatProvider provider)
        {
            return Convert.ToInt16(this.ToString(), provider);
        }

        public Int32 ToInt32(IFormatProvider provider)
        {
            return Convert.ToInt32(this.ToString(), provider);
        }

        public Int64 ToInt64(IFormatProvider provider)
        {
            return Convert.ToInt64(this.ToString(), provider);
        }

        public SByte ToSByte(IFormatProvider provider)
        {
            return Convert.ToSByte(this.ToString(), provider);
        }

        public Single ToSingle(IFormatProvider provider)
        {
            return Convert.ToSingle(this.ToString(), provider);
        }

        public Object ToType(Type conversionType, IFormatProvider provider)
        {
            throw new Exception("The method or operation is not implemented.");
        }


        public UInt16 ToUInt16(IFormatProvider provider)
        {
            return Convert.ToUInt16(this.ToString(), provider);
        }

        public UInt32 ToUInt32(IFormatProvider provider)
        {
            return Convert.ToUInt32(this.ToString(), provider);
        }

        public UInt64 ToUInt64(IFormatProvider provider)
        {
            return Convert.ToUInt64(this.ToString(), provider);
        }


        public int CompareTo(Windows1252String other)
        {
            // A null other becomes a null string, which sorts before this instance.
            return this.ToString().CompareTo((string)other);
        }

        public IEnumerator GetEnumerator()
        {
            // Enumerates the characters of a decoded copy, so the two GetEnumerator methods yield
            // the same sequence.
            return this.ToString().GetEnumerator();
        }

        IEnumerator<char> IEnumerable<char>.GetEnumerator()
        {
            return this.ToString().GetEnumerator();
        }

        
    }

    /// <summary>
    /// Lets component-model code create a Windows1252String from a string; other source types fall
    /// back to the base converter.
    /// </summary>
    public class Windows1252StringTypeConverter : TypeConverter
    {
        public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
        {
            return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
        }

        public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
        {
            // Non-string values go to the base implementation, which decides whether to throw.
            return value is string s ? new Windows1252String(s) : base.ConvertFrom(context, culture, value);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string))
                return (string)(Windows1252String)value;

            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
