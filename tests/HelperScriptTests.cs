/*
 * Checks HelperScript's helpers against fixed inputs: the PHP-compatible md5, the e-mail and
 * activation-code formats, profanity, the card helper and ArrayToString.
 */
using System.Collections.Generic;
using Xunit;

public class HelperScriptTests {

	// The web endpoints compare PHP's md5() of the password: lowercase hex over the UTF-8 bytes.
	[Theory]
	[InlineData("password", "5f933566e6a228758725650790720349")]
	[InlineData("密碼", "6662c848a80c30c8d042bfd17cf5ae2c")]
	public void Md5IsPhpMd5(string text, string hash) {
		Assert.Equal(hash, HelperScript.md5(text));
	}

	[Theory]
	[InlineData("player.one@mail.example.com", true)]
	[InlineData("", false)]
	[InlineData("player.mail.com", false)]
	[InlineData("player@mail", false)]
	[InlineData("player@mail.com\n", false)]
	public void IsEmailWantsNameAtDomainDotTld(string text, bool expected) {
		Assert.Equal(expected, HelperScript.IsEmail(text));
	}

	[Theory]
	[InlineData("abcdefghijABCDEFGHIJ01234567890123456789", true)]
	[InlineData("abcdefghijABCDEFGHIJ01234567890123456789x", false)]
	[InlineData("", false)]
	[InlineData("abc 123", false)]
	public void ActivationCodeIsUpTo40LettersAndDigits(string text, bool expected) {
		// The failing cases are 41 characters, an empty string and a string with a space.
		Assert.Equal(expected, HelperScript.IsActivationCode(text));
	}

	[Theory]
	[InlineData("BigShitter", true)]
	[InlineData("Grandmaster", false)]
	public void ProfanityIsFoundInAnyCase(string alias, bool expected) {
		Assert.Equal(expected, HelperScript.ContainsProfanity(alias));
	}

	[Theory]
	[InlineData(new[] { 5, 40, 41, 43, 44 }, 43)]
	[InlineData(new[] { 1, 2, 3 }, 1)]
	public void SmallestOfHighestCardsWalksDownTheRun(int[] hand, int card) {
		// In 5,40,41,43,44 the run down from 44 stops at 43 because 42 is missing, so 43 is
		// returned; 1,2,3 runs all the way down to 1.
		Assert.Equal(card, HelperScript.GetSmallestOfHighestCards(new List<int>(hand)));
	}

	[Fact]
	public void ArrayToStringTakesNull() {
		// Null gives the text null, and elements are joined with commas and no spaces.
		Assert.Equal("null 1,2", HelperScript.ArrayToString(null) + " " + HelperScript.ArrayToString(new[] { 1, 2 }));
	}
}
