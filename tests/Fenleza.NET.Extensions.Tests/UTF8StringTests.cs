/*
 * Checks UTF8String: its construction paths, that text with 'é' and '€' comes back unchanged, and
 * that Length, the indexer, IndexOf and Substring all count characters rather than stored bytes.
 * It also covers case-aware comparison, the static Equals that takes nulls and the object
 * constructor's InvalidCastException. The shared StringTypeTests cases run here through Make.
 */
using System;
using Xunit;

namespace Fenleza.NET.Extensions.Tests
{
	public class UTF8StringTests : StringTypeTests<UTF8String>
	{
		/// <summary>
		/// Make relies on the implicit string-to-UTF8String conversion, the same one the tests
		/// below use.
		/// </summary>
		protected override UTF8String Make(string s) => s;

		[Fact]
		public void StoresTextAndGivesItBack()
		{
			UTF8String implicitly = "abc";
			string back = implicitly;

			Assert.Equal("abc", back);
			Assert.Equal("abc", new UTF8String("abc").ToString());
			Assert.Equal("abc", new UTF8String(new[] { 'a', 'b', 'c' }).ToString());
			Assert.Equal("---", new UTF8String('-', 3).ToString());
			Assert.Equal("abc", new UTF8String(new[] { 'x', 'a', 'b', 'c', 'y' }, 1, 3).ToString());
			Assert.Equal("abc", new UTF8String((object)"abc").ToString());
			Assert.Equal("", UTF8String.Empty.ToString());
			Assert.Equal("café €", new UTF8String("café €").ToString());
		}

		[Fact]
		public void ReadsCharactersNotBytes()
		{
			// 'é' and '€' take several bytes each, yet count and index as one character.
			UTF8String utf8 = "é€a";

			Assert.Equal(3, utf8.Length);
			Assert.Equal('€', utf8[1]);
			Assert.Equal('a', utf8[2]);
		}

		[Fact]
		public void SearchesAndCuts()
		{
			UTF8String utf8 = "é€aé€a";

			Assert.Equal(1, utf8.IndexOf('€'));
			// In "é€aé€a" the search from 2 passes the first '€' and finds the second at character
			// index 4.
			Assert.Equal(4, utf8.IndexOf('€', 2));
			Assert.Equal(1, utf8.IndexOf("€a"));
			Assert.Equal(4, utf8.IndexOf("€a", 2));
			Assert.Equal(-1, utf8.IndexOf('z'));
			Assert.Equal("aé€a", utf8.Substring(2));
			// Substring(2, 2) yields 'a' and 'é', two characters, even though 'é' takes more than
			// one byte.
			Assert.Equal("aé", utf8.Substring(2, 2));
		}

		[Fact]
		public void ComparesWithAndWithoutCase()
		{
			Assert.True(UTF8String.Compare("ab", "b") < 0);
			Assert.NotEqual(0, UTF8String.Compare("ABC", "abc"));
			Assert.Equal(0, UTF8String.Compare("ABC", "abc", true));
		}

		[Fact]
		public void StaticEqualsTakesNulls()
		{
			Assert.True(UTF8String.Equals("abc", "abc"));
			Assert.True(UTF8String.Equals(null, null));
			Assert.False(UTF8String.Equals("abc", null));
			Assert.False(UTF8String.Equals(null, "abc"));
		}

		[Fact]
		public void ObjectConstructorRejectsANonString()
		{
			Assert.Throws<InvalidCastException>(() => new UTF8String((object)42));
			// A null object gets the same InvalidCastException as a number.
			Assert.Throws<InvalidCastException>(() => new UTF8String((object)null));
		}
	}
}
