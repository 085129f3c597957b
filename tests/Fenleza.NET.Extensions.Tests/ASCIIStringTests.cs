/*
 * Checks ASCIIString's own behavior beyond the shared cases: building it from a string, a char
 * array, a repeated char, an array slice and a boxed string, the implicit conversions both ways,
 * indexing, searching, substrings, case-aware comparison and the static Equals that takes nulls.
 * The inherited StringTypeTests cases run here too, with Make supplying each value.
 */
using System;
using Xunit;

namespace Fenleza.NET.Extensions.Tests
{
	public class ASCIIStringTests : StringTypeTests<ASCIIString>
	{
		/// <summary>
		/// Make uses the implicit string-to-ASCIIString conversion, so every shared test builds its
		/// values the same way the example program does.
		/// </summary>
		protected override ASCIIString Make(string s) => s;

		[Fact]
		public void StoresTextAndGivesItBack()
		{
			ASCIIString implicitly = "abc";
			string back = implicitly;

			Assert.Equal("abc", back);
			Assert.Equal("abc", new ASCIIString("abc").ToString());
			Assert.Equal("abc", new ASCIIString(new[] { 'a', 'b', 'c' }).ToString());
			Assert.Equal("---", new ASCIIString('-', 3).ToString());
			// The slice starts at index 1 and takes 3 characters, so the 'x' and 'y' at either end
			// are dropped.
			Assert.Equal("abc", new ASCIIString(new[] { 'x', 'a', 'b', 'c', 'y' }, 1, 3).ToString());
			Assert.Equal("abc", new ASCIIString((object)"abc").ToString());
			Assert.Equal("", ASCIIString.Empty.ToString());
			// A character past 127 is not ASCII and is stored as '?'.
			Assert.Equal("caf?", new ASCIIString("café").ToString());
		}

		[Fact]
		public void ReadsCharacters()
		{
			ASCIIString ascii = "abc";

			Assert.Equal('b', ascii[1]);
			Assert.Equal(3, ascii.Length);
		}

		[Fact]
		public void SearchesAndCuts()
		{
			ASCIIString ascii = "abcabc";

			Assert.Equal(1, ascii.IndexOf('b'));
			// The second argument is the start index: searching from 2 skips the 'b' at 1 and
			// finds the one at 4.
			Assert.Equal(4, ascii.IndexOf('b', 2));
			Assert.Equal(1, ascii.IndexOf("bc"));
			Assert.Equal(4, ascii.IndexOf("bc", 2));
			Assert.Equal(-1, ascii.IndexOf('z'));
			Assert.Equal("cabc", ascii.Substring(2));
			Assert.Equal("ca", ascii.Substring(2, 2));
		}

		[Fact]
		public void ComparesWithAndWithoutCase()
		{
			Assert.True(ASCIIString.Compare("ab", "b") < 0);
			Assert.NotEqual(0, ASCIIString.Compare("ABC", "abc"));
			// Only with the third argument set to true is case ignored, so "ABC" and "abc" compare
			// equal here but not on the line above.
			Assert.Equal(0, ASCIIString.Compare("ABC", "abc", true));
		}

		[Fact]
		public void StaticEqualsTakesNulls()
		{
			Assert.True(ASCIIString.Equals("abc", "abc"));
			Assert.True(ASCIIString.Equals(null, null));
			Assert.False(ASCIIString.Equals("abc", null));
			Assert.False(ASCIIString.Equals(null, "abc"));
		}

		[Fact]
		public void ObjectConstructorRejectsANonString()
		{
			Assert.Throws<InvalidCastException>(() => new ASCIIString((object)42));
			// A null object gets the same InvalidCastException as a number, not an
			// ArgumentNullException.
			Assert.Throws<InvalidCastException>(() => new ASCIIString((object)null));
		}
	}
}
