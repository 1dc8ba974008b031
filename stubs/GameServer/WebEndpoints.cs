// Stand-in for the game's web endpoints (https://<server>/<Name>.php) and its headshot files
// (http://<server>/upload/headshots/<uid>/image.png), on the game-server stand-in's accounts. Each endpoint reads the
// posted form fields and answers JSON as the scripts read it: {"result":1,…} or {"result":0,"errorcode":…,
// "errormessage":…}, errorcode 5 with a duplicate-key message as a database gives it. Mail to the player (the
// activation code, a temporary password) is printed where the host prints.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;

public class WebEndpoints {
	readonly AccountStore accounts;
	readonly Dictionary<string, byte[]> headshots = new Dictionary<string, byte[]>();
	Dictionary<string, object> form;

	WebEndpoints(AccountStore accounts) { this.accounts = accounts; }

	/// <summary>From now on the server's host names answer with these endpoints.</summary>
	public static void Register(GameServer server) {
		WebEndpoints web = new WebEndpoints(server.Accounts);
		foreach (string host in GameServer.Hosts) WWW.Servers[host] = web.Serve;
	}

	string F(string name) {
		object v = null;
		if (form != null) form.TryGetValue(name, out v);
		return v as string;
	}

	byte[] Serve(string path, Dictionary<string, object> fields) {
		string[] dirs = path.Split('/');
		byte[] png;
		if (dirs.Length == 5 && dirs[1] == "upload" && dirs[2] == "headshots") return headshots.TryGetValue(dirs[3], out png) ? png : null;
		form = fields;
		Account a = accounts.All.Find(x => x.Uid == (F("userid") ?? F("userId")));
		object answer;
		switch (path) {
		case "/Upload.php": answer = Register(); break;
		case "/Activate.php": answer = Activate(a); break;
		case "/ChangePassword.php": answer = Password(a) ?? Set(() => a.Md5 = F("password")); break;
		case "/ForgotPassword.php": answer = Forgot(accounts.ByEmail(F("email") ?? "")); break;
		case "/ResetScore.php": answer = Password(a) ?? Reset(a); break;
		case "/AnonymousResetScore.php": answer = Reset(accounts.All.Find(x => x.DeviceId != null && x.DeviceId == F("deviceid"))); break;
		case "/FacebookResetScore.php": answer = Reset(accounts.All.Find(x => x.FbToken != null && x.FbToken == F("facebookAccessToken"))); break;
		case "/UpdateAccount.php": answer = Password(a) ?? Update(a); break;
		case "/BuyItemConfirmation.php": answer = Buy(a); break;
		case "/Leaders.php": answer = Leaders(); break;
		default: return null;
		}
		return Encoding.UTF8.GetBytes(MiniJSON.Json.Serialize(answer));
	}

	static Dictionary<string, object> Ok() { return new Dictionary<string, object> { { "result", 1 } }; }

	static Dictionary<string, object> Error(int code, string message) {
		return new Dictionary<string, object> { { "result", 0 }, { "errorcode", code }, { "errormessage", message } };
	}

	static Dictionary<string, object> Duplicate(string value, string key) {
		Dictionary<string, object> e = Error(5, "Duplicate entry '" + value + "' for key '" + key + "'");
		e["sqlcode"] = "23000";
		return e;
	}

	static Dictionary<string, object> Set(Action change) { change(); return Ok(); }

	// Null when the account's password is the posted one (the client sends both as md5).
	Dictionary<string, object> Password(Account a) {
		string md5 = F("oldpassword") ?? F("password");
		return a != null && string.Equals(a.Md5, md5, StringComparison.OrdinalIgnoreCase) ? null : Error(1, "Wrong password");
	}

	static string Code(int length) {
		const string chars = "ABCDEFGHJKLMNPQRSTUVWXYZ23456789";
		return new string(Enumerable.Range(0, length).Select(i => chars[GameServer.Rng.Next(chars.Length)]).ToArray());
	}

	static void Mail(string to, string text) { Debug.Out.WriteLine("Mail to " + to + ": " + text); }

	void Headshot(Account a) {
		byte[] file = form.ContainsKey("file") ? form["file"] as byte[] : null;
		if (file == null) return;
		headshots[a.Uid] = file;
		a.HasImage = true;
	}

	Dictionary<string, object> Taken(Account a) {
		string alias = F("alias");
		return accounts.All.Exists(x => x != a && x.Alias == alias) ? Duplicate(alias, "username") : null;
	}

	Dictionary<string, object> Register() {
		string email = F("username");
		if (accounts.ByEmail(email) != null) return Duplicate(email, "email");
		Dictionary<string, object> taken = Taken(null);
		if (taken != null) return taken;
		Account a = accounts.Add(email, F("alias"), F("password"), Code(6));
		Headshot(a);
		Mail(a.Email, "your activation code is " + a.Code);
		return Ok();
	}

	Dictionary<string, object> Activate(Account a) {
		if (a == null || a.Code != F("activationcode")) return Error(1, "Invalid activation code");
		return Set(() => a.Activated = true);
	}

	Dictionary<string, object> Forgot(Account a) {
		if (a == null) return Error(1, "Unknown e-mail");
		string temporary = Code(8);
		a.Md5 = HelperScript.md5(temporary);
		Mail(a.Email, "your temporary password is " + temporary);
		return Ok();
	}

	static Dictionary<string, object> Reset(Account a) {
		if (a == null) return Error(1, "Unknown account");
		return Set(() => a.Score = a.Played = a.GamesWon = a.PlayedSince30 = a.ActiveStreak = a.WinStreak = 0);
	}

	Dictionary<string, object> Update(Account a) {
		Dictionary<string, object> taken = Taken(a);
		if (taken != null) return taken;
		a.Alias = F("alias");
		if (F("password") != null) a.Md5 = F("password");
		Headshot(a);
		return Ok();
	}

	// Items cost what the game's catalogue says; the account pays in points.
	Dictionary<string, object> Buy(Account a) {
		if (a == null || a.Token != F("token")) return Error(1, "Please log in again");
		int id = int.Parse(F("itemId")), quantity = int.Parse(F("quantity"));
		int cost = ItemManager.Instance().ItemForID(id).pointsCost * quantity;
		if (quantity < 0 || cost > a.Points) return Error(2, "Not enough points");
		a.Points -= cost;
		a.Items[id] += quantity;
		return new Dictionary<string, object> { { "result", 1 }, { "itemId", id }, { "itemQty", quantity }, { "points", a.Points } };
	}

	// The top ten of those who played, by total score and by average; fewer players leave the last rows blank.
	Dictionary<string, object> Leaders() {
		Account[] played = accounts.All.Where(x => x.Played > 0).ToArray();
		Func<Account, float> average = x => (float)x.Score / x.Played;
		return new Dictionary<string, object> {
			{ "total", Ten(played.OrderByDescending(x => x.Score).Select(x => Row(x.Alias, "score", x.Score.ToString())), "score") },
			{ "average", Ten(played.OrderByDescending(average).Select(x => Row(x.Alias, "average", average(x).ToString("0.##", CultureInfo.InvariantCulture))), "average") } };
	}

	static Dictionary<string, object> Row(string alias, string key, string value) {
		return new Dictionary<string, object> { { "alias", alias }, { key, value } };
	}

	static List<object> Ten(IEnumerable<Dictionary<string, object>> rows, string key) {
		List<object> ten = rows.Take(10).Cast<object>().ToList();
		while (ten.Count < 10) ten.Add(Row("", key, ""));
		return ten;
	}
}
