/*
 * Checks Windows1252String: its construction paths, that 'é' and '€' are kept one per character
 * while '中' becomes '?', and its indexing, searching, cutting and case-aware comparison of
 * accented text. Nulls depend on the overload: CompareTo with a typed null reports the value as
 * greater, while CompareTo with an object null throws ArgumentException. The shared
 * StringTypeTests cases also run through Make.
 */
using System;
using Xunit;

namespace Fenleza.NET.Extensions.Tests
{
	public class Windows1252StringTests : StringTypeTests<Windows1252String>
	{
		protected override Windows1252String Make(string s) => s;

		[Fact]
		public void StoresTextAndGivesItBack()
		{
			Windows1252String implicitly = "café €";
			string back = implicitly;

			Assert.Equal("café €", back);
			// "café €" counts as six characters, with 'é' and '€' each counting once.
			Assert.Equal(6, implicitly.Length);
			Assert.Equal("abc", new Windows1252String("abc").ToString());
			Assert.Equal("abc", new Windows1252String(new[] { 'a', 'b', 'c' }).ToString());
			Assert.Equal("---", new Windows1252String('-', 3).ToString());
			Assert.Equal("abc", new Windows1252String(new[] { 'x', 'a', 'b', 'c', 'y' }, 1, 3).ToString());
			Assert.Equal("abc", new Windows1252String((object)"abc").ToString());
			Assert.Equal("", Windows1252String.Empty.ToString());
			// Code page 1252 has no '中', so it is stored as '?'.
			Assert.Equal("a?", new Windows1252String("a中").ToString());
		}

		[Fact]
		public void ReadsCharacters()
		{
			Windows1252String windows1252 = "a€c";

			Assert.Equal('€', windows1252[1]);
			Assert.Equal(3, windows1252.Length);
		}

		[Fact]
		public void SearchesAndCuts()
		{
			Windows1252String windows1252 = "abcabc";

			Assert.Equal(1, windows1252.IndexOf('b'));
			// The search from index 2 skips the 'b' at 1 and finds the one at 4.
			Assert.Equal(4, windows1252.IndexOf('b', 2));
			Assert.Equal(1, windows1252.IndexOf("bc"));
			Assert.Equal(4, windows1252.IndexOf("bc", 2));
			Assert.Equal(-1, windows1252.IndexOf('z'));
			Assert.Equal("cabc", windows1252.Substring(2));
			Assert.Equal("ca", windows1252.Substring(2, 2));
		}

		[Fact]
		public void ComparesWithAndWithoutCase()
		{
			Assert.True(Windows1252String.Compare("ab", "b") < 0);
			Assert.NotEqual(0, Windows1252String.Compare("ÉTÉ", "été"));
			// With ignoreCase set to true, "ÉTÉ" and "été" compare equal, so ignoring case covers
			// accented letters as well.
			Assert.Equal(0, Windows1252String.Compare("ÉTÉ", "été", true));
			// A null of the type sorts first, as in ASCIIString and UTF8String.
			Assert.True(new Windows1252String("abc").CompareTo((Windows1252String)null) > 0);
		}

		[Fact]
		public void StaticEqualsTakesNulls()
		{
			Assert.True(Windows1252String.Equals("abc", "abc"));
			Assert.True(Windows1252String.Equals(null, null));
			Assert.False(Windows1252String.Equals("abc", null));
			Assert.False(Windows1252String.Equals(null, "abc"));
		}

		[Fact]
		public void RejectsNullAndANonString()
		{
			// Unlike PackedString4, which returns 1 for this call, the object overload rejects
			// null with ArgumentException.
			Assert.Throws<ArgumentException>(() => new Windows1252String("abc").CompareTo((object)null));
			Assert.Throws<InvalidCastException>(() => new Windows1252String((object)42));
			// A null object gets the same InvalidCastException as a number, not an
			// ArgumentNullException.
			Assert.Throws<InvalidCastException>(() => new Windows1252String((object)null));
		}
	}
}
