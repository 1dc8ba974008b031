using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;

/// <summary>
/// Checks of what the account panels send, the password hash the web endpoints compare, and the
/// server's helpers over a seat's sorted hand.
/// </summary>
public static class HelperScript {

	static readonly string[] _profanities = { "fuck", "shit", "cunt", "bitch", "asshole", "bastard", "whore", "slut", "wanker", "dickhead" };

	/// <summary>
	/// Lowercase hex of the UTF-8 bytes' MD5, as PHP's md5() gives it.
	/// </summary>
	public static string md5(string text) {
		return Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(text)));
	}

	public static bool IsEmail(string text) {
		return Regex.IsMatch(text, @"^[^@\s]+@[^@\s]+\.[^@\s]+\z");
	}

	/// <summary>
	/// Whether any listed word appears anywhere in the text, in any case.
	/// </summary>
	public static bool ContainsProfanity(string text) {
		foreach (string word in _profanities) {
			if (text.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0) {
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The e-mailed code as typed: 1 to 40 letters and digits (the panel's field holds 40), no spaces.
	/// </summary>
	public static bool IsActivationCode(string text) {
		return Regex.IsMatch(text, @"^[A-Za-z0-9]{1,40}\z");
	}

	public static string ArrayToString(int[] numbers) {
		if (numbers == null) {
			return "null";
		}
		return string.Join(",", numbers);
	}

	/// <summary>
	/// Walks down from the top card while values stay consecutive; with cards 40, 41, 43, 44 it
	/// returns 43. Like GamePlayer.getSmallestOfHighestCards, over a sorted hand.
	/// </summary>
	public static int GetSmallestOfHighestCards(List<int> cards) {
		int cardValue = GetBigCard(cards);
		for (int i = 1; i < cards.Count; i++) {
			if (cards[cards.Count-1-i] == cardValue - 1) {
				cardValue -= 1;
			} else {
				break;
			}
		}
		return cardValue;
	}

	/// <summary>
	/// The last card of a sorted hand, its highest.
	/// </summary>
	public static int GetBigCard(List<int> cards) {
		return cards[cards.Count-1];
	}
}
