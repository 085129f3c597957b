/*
 * The jobs that all four string types share through their common interfaces: enumeration,
 * ordering, equality and hashing, Clone and parsing through IConvertible, with the error paths
 * they rest on. Each type's test class derives from this one and says how text becomes a value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Xunit;

namespace Fenleza.NET.Extensions.Tests
{
	/// <summary>
	/// The constraint lists the interfaces every string type must implement; the tests use only
	/// those members plus ToString and GetHashCode, so a new type joins by deriving and supplying
	/// Make.
	/// </summary>
	public abstract class StringTypeTests<T> where T : IComparable, IComparable<T>, IEquatable<T>, ICloneable, IConvertible, IEnumerable<char>
	{
		/// <summary>
		/// Each derived class builds a value of T from text here through the type's implicit
		/// conversion.
		/// </summary>
		protected abstract T Make(string s);

		[Fact]
		public void EnumeratesCharacters()
		{
			List<char> read = new List<char>();
			foreach (char c in Make("abc"))
				read.Add(c);

			Assert.Equal("abc", new string(read.ToArray()));
		}

		[Fact]
		public void OrdersByText()
		{
			Assert.True(Make("ab").CompareTo(Make("abc")) < 0);
			// Casting to object routes the call to the non-generic IComparable.CompareTo, so both
			// overloads are checked; "b" sorts after "abc" because the first characters differ.
			Assert.True(Make("b").CompareTo((object)Make("abc")) > 0);
			Assert.Equal(0, Make("abc").CompareTo(Make("abc")));

			T[] values = { Make("b"), Make("abc"), Make("ab") };
			Array.Sort(values);
			// Array.Sort uses the types' own ordering, where a prefix comes first: "ab", then
			// "abc", then "b".
			Assert.Equal(new[] { "ab", "abc", "b" }, values.Select(v => v.ToString()));
		}

		[Fact]
		public void EqualTextIsEqualAndHashesAlike()
		{
			T abc = Make("abc");
			T same = Make("abc");
			T upper = Make("ABC");

			Assert.True(abc.Equals(same));
			Assert.True(abc.Equals((object)same));
			Assert.False(abc.Equals(upper));
			// A plain string with the same text is not equal, so Equals requires a value of the
			// same type.
			Assert.False(abc.Equals((object)"abc"));
			Assert.False(abc.Equals((object)null));
			Assert.Equal(abc.GetHashCode(), same.GetHashCode());

			Dictionary<T, int> keys = new Dictionary<T, int> { [abc] = 1, [upper] = 2 };
			Assert.Equal(1, keys[same]);
			// abc and same collapse into one entry while upper stays separate, giving a count of
			// 2.
			Assert.Equal(2, new HashSet<T> { abc, same, upper }.Count);
		}

		[Fact]
		public void CloneGivesAnEqualCopy()
		{
			T abc = Make("abc");

			Assert.Equal(abc, (T)abc.Clone());
		}

		[Fact]
		public void ParsesTextThroughIConvertible()
		{
			Assert.Equal(42, Convert.ToInt32(Make("42"), CultureInfo.InvariantCulture));
			Assert.True(Convert.ToBoolean(Make("True"), CultureInfo.InvariantCulture));
			Assert.Equal(2.5, Convert.ToDouble(Make("2.5"), CultureInfo.InvariantCulture));
		}

		[Fact]
		public void RejectsAnotherTypeAndTextThatDoesNotParse()
		{
			// Comparing with an object of another type throws ArgumentException instead of
			// returning an order.
			Assert.Throws<ArgumentException>(() => Make("abc").CompareTo((object)"abc"));
			Assert.Throws<FormatException>(() => Convert.ToInt32(Make("abc"), CultureInfo.InvariantCulture));
		}
	}
}
