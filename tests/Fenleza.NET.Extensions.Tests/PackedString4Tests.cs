/*
 * Checks PackedString4, which holds at most four characters: it keeps '€' but stores '中' as '?',
 * reports only the characters it was given as its Length, and throws ArgumentException for a
 * fifth. It also covers the construction paths, indexing, searching, cutting, case-aware
 * comparison of accented text, and CompareTo returning 1 for a null object. The shared
 * StringTypeTests cases run here with Make using the implicit conversion.
 */
using System;
using Xunit;

namespace Fenleza.NET.Extensions.Tests
{
	public class PackedString4Tests : StringTypeTests<PackedString4>
	{
		protected override PackedString4 Make(string s) => s;

		[Fact]
		public void StoresTextAndGivesItBack()
		{
			PackedString4 implicitly = "h€y";
			string back = implicitly;

			Assert.Equal("h€y", back);
			Assert.Equal("abcd", new PackedString4("abcd").ToString());
			Assert.Equal("abc", new PackedString4(new[] { 'a', 'b', 'c' }).ToString());
			Assert.Equal("---", new PackedString4('-', 3).ToString());
			Assert.Equal("abc", new PackedString4(new[] { 'x', 'a', 'b', 'c', 'y' }, 1, 3).ToString());
			Assert.Equal("abc", new PackedString4((object)"abc").ToString());
			Assert.Equal("", PackedString4.Empty.ToString());
			Assert.Equal("a?", new PackedString4("a中").ToString());
		}

		[Fact]
		public void PadsFewerThanFourCharactersAndRejectsFive()
		{
			PackedString4 ab = "ab";

			// Two characters in a type that holds four still give a Length of 2.
			Assert.Equal(2, ab.Length);
			Assert.Equal(new PackedString4("ab"), ab);
			Assert.NotEqual(new PackedString4("abc"), ab);
			// Empty and default(PackedString4) compare equal, so either can stand for no text.
			Assert.Equal(PackedString4.Empty, default(PackedString4));
			// Five characters are rejected outright rather than cut to four.
			Assert.Throws<ArgumentException>(() => new PackedString4("abcde"));
		}

		[Fact]
		public void ReadsCharacters()
		{
			PackedString4 pack4 = "a€c";

			Assert.Equal('€', pack4[1]);
			Assert.Equal(3, pack4.Length);
		}

		[Fact]
		public void SearchesAndCuts()
		{
			PackedString4 pack4 = "abab";

			Assert.Equal(1, pack4.IndexOf('b'));
			// Searching "abab" from index 2 skips the 'b' at 1 and finds the next one at 3.
			Assert.Equal(3, pack4.IndexOf('b', 2));
			Assert.Equal(0, pack4.IndexOf("ab"));
			// Starting at 1 skips the match at 0, so "ab" is found at 2.
			Assert.Equal(2, pack4.IndexOf("ab", 1));
			Assert.Equal(-1, pack4.IndexOf('z'));
			Assert.Equal("ab", pack4.Substring(2));
			Assert.Equal("ba", pack4.Substring(1, 2));
		}

		[Fact]
		public void ComparesWithAndWithoutCase()
		{
			Assert.True(PackedString4.Compare("ab", "b") < 0);
			Assert.NotEqual(0, PackedString4.Compare("ÉTÉ", "été"));
			Assert.Equal(0, PackedString4.Compare("ÉTÉ", "été", true));
		}

		[Fact]
		public void SortsNullFirstAndRejectsANonString()
		{
			// The object overload returns exactly 1 for null, so null sorts before any value;
			// Windows1252String throws for the same call.
			Assert.Equal(1, new PackedString4("abc").CompareTo((object)null));
			Assert.Throws<InvalidCastException>(() => new PackedString4((object)42));
			Assert.Throws<InvalidCastException>(() => new PackedString4((object)null));
		}
	}
}
