// Stand-in for the game's account database: accounts kept in memory for one run of the game-server stand-in,
// shared by its login and (later) its web endpoints.
using System;
using System.Collections.Generic;

public class Account {
	public string Uid, Email, Alias, Md5, Code, DeviceId, FbToken, Token;
	public bool Activated, HasImage;
	public int Points, Score, Played, GamesWon, PlayedSince30, ActiveStreak, WinStreak;
	public List<int> Items = new List<int>(new int[12]);
	/// <summary>The achievement ids the account has earned online.</summary>
	public List<int> Achievements = new List<int>();

	/// <summary>Counts one finished hand with the score it gave; a win earns the gold the client shows, a point a ten scored.</summary>
	public void Record(int score) {
		Score += score;
		Played++;
		PlayedSince30++;
		if (score > 0) {
			GamesWon++;
			Points += (score + 9) / 10;
			ActiveStreak++;
			WinStreak = Math.Max(WinStreak, ActiveStreak);
		} else {
			ActiveStreak = 0;
		}
	}
}

public class AccountStore {
	public readonly List<Account> All = new List<Account>();

	public Account Add(string email, string alias, string md5, string activationCode) {
		return New(new Account { Email = email.ToLowerInvariant(), Alias = alias, Md5 = md5, Code = activationCode }, null);
	}

	public Account ByEmail(string email) {
		return All.Find(a => a.Email != null && a.Email == email.ToLowerInvariant());
	}

	/// <summary>The guest account of a device, made on its first login.</summary>
	public Account Guest(string deviceId) {
		return All.Find(a => a.DeviceId == deviceId) ?? New(new Account { DeviceId = deviceId, Activated = true }, "Guest");
	}

	/// <summary>The account a social-login token stands for, made on its first login.</summary>
	public Account FbAccount(string token) {
		return All.Find(a => a.FbToken == token) ?? New(new Account { FbToken = token, Activated = true }, "Player");
	}

	Account New(Account a, string aliasPrefix) {
		a.Uid = (All.Count + 1).ToString();
		if (aliasPrefix != null) a.Alias = aliasPrefix + a.Uid;
		All.Add(a);
		return a;
	}
}
