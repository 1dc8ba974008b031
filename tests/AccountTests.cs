/*
 * Drives the app through Play's scripted commands (tap, type, wait, show) and checks the results
 * in both the on-screen text and the server's Account records. Most tests first call Register,
 * which fills the form, waits until the client is logged in under the new alias and dismisses the
 * activation alert. Dismiss waits for an alert's message and taps OK, so every refused step has to
 * be dismissed before the next command. Mine looks up the account of whoever is logged in at the
 * moment it is read.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The account jobs from the top bar's "Account" page, each panel's checks once, on the server stand-in's accounts.</summary>
public class AccountTests {
	internal static Big2PhotonClient Client { get { return Big2PhotonClient.Instance(); } }

	/// <summary>
	/// Play.Find gives null for a missing path, so this throws instead of returning empty text.
	/// </summary>
	internal static string Text(string path) { return Play.Find(path).GetComponent<TextMesh>().text; }

	/// <summary>The front alert says message; OK dismisses it.</summary>
	internal static void Dismiss(Play p, string message) {
		// The message is also the assertion's failure text, so a timeout names the alert that
		// never appeared.
		Assert.True(p.Until(() => p.Show("Display").Contains(message), 5), message);
		p.Do("tap Alert.OK", "wait 0.4");
	}

	internal static void Register(Play p, string alias, string email, string password) {
		// Both password fields match and a photo is taken, because registration refuses a mismatch
		// or a missing photo.
		p.Do("tap MenuButton", "tap Account", "tap CreateAccount", "type player_alias " + alias, "type player_email " + email,
			"type player_password " + password, "type player_password2 " + password, "tap Photo", "tap TakePhoto", "tap Register");
		Assert.True(p.Until(() => Client.IsLoggedIn() && Client._alias == alias));
		Dismiss(p, "Please activate your account");
	}

	internal static void LogIn(Play p, params string[] commands) {
		p.Do(commands);
		// The login counts as finished only once the client reports logged in and the spinner at
		// 0Alert/Spinner is gone.
		Assert.True(p.Until(() => Client.IsLoggedIn() && !Play.Find("0Alert/Spinner")));
	}

	static void LogInAs(Play p, string email, string password) {
		LogIn(p, "tap Connect", "type player_email " + email, "type player_password " + password, "tap Login");
	}

	static void LogOut(Play p) {
		p.Do("tap Logout");
		Assert.True(p.Until(() => Client.state == Big2PhotonClient.Big2ClientState.Disconnected));
		p.Do("wait 0.5");
	}

	/// <summary>
	/// Matches the server account by the client's current _uid and gives null when no account has
	/// it.
	/// </summary>
	static Account Mine { get { return GameServer.Current.Accounts.All.Find(a => a.Uid == Client._uid); } }

	[Fact]
	public void RegistrationChecksItsInputAndTakesTheGuestToTheNewAccount() {
		using (Play p = new Play()) {
			p.Do("tap MenuButton", "tap Account");
			LogIn(p, "tap Guest");
			// ann@example has no dot after the @, so the e-mail check refuses it before the
			// password is compared.
			p.Do("tap CreateAccount", "type player_alias Ann", "type player_email ann@example", "type player_password pw1", "type player_password2 pw1", "tap Register");
			Dismiss(p, "e-mail address again");
			p.Do("type player_email ann@example.com", "type player_password2 pw2", "tap Register");
			Dismiss(p, "password twice");
			// Cancelling and reopening the form drops the photo but keeps the typed fields, so the
			// next Register is refused only for the missing photo.
			p.Do("type player_password2 pw1", "tap Photo", "tap TakePhoto", "tap CancelRegistration", "tap CreateAccount", "tap Register");
			Dismiss(p, "take a photo");
			p.Do("tap Photo", "tap TakePhoto", "tap Register");
			Assert.True(p.Until(() => Client._alias == "Ann" && !Client._anonymous));
			Assert.Contains("Alias \"Ann\"", p.Show("PlayerPage"));
			Assert.True(Mine.HasImage);
		}
	}

	[Fact]
	public void ActivationTakesTheMailedCode() {
		using (Play p = new Play()) {
			Register(p, "Ann", "ann@example.com", "pw1");
			// The code is taken from Play's output, where it is printed as "activation code is X".
			string code = Regex.Match(p.Output.ToString(), "activation code is (\\w+)").Groups[1].Value;
			// no-code contains a hyphen and fails the letters-and-digits format, while WRONG1
			// passes the format and is refused as an invalid code.
			p.Do("tap Activate", "type activation_code no-code", "tap SendCode");
			Dismiss(p, "activation code from your e-mail");
			p.Do("type activation_code WRONG1", "tap SendCode");
			Dismiss(p, "Invalid activation code");
			p.Do("type activation_code " + code, "tap SendCode");
			Dismiss(p, "Account Activated");
			p.Do("tap Stats", "tap Account");
			Assert.Null(Play.Find("PlayerPage/Activate"));
			Assert.True(Mine.Activated);
		}
	}

	[Fact]
	public void LoginRefusesAWrongPasswordAndAChangedOneHoldsAndIsRememberedWhenAsked() {
		using (Play p = new Play()) {
			Register(p, "Ann", "ann@example.com", "pw1");
			// RememberMe is off after registering, so no password is stored.
			Assert.Equal("", PreferenceHelper.GetPassword());
			p.Do("tap ChangePassword", "type player_password pw2", "type player_password2 pw3", "tap SavePassword");
			Dismiss(p, "new password twice");
			p.Do("type player_password2 pw2", "tap SavePassword");
			Dismiss(p, "current password");
			p.Do("type player_oldpassword pw1", "tap SavePassword");
			Dismiss(p, "Password Changed");
			LogOut(p);
			// The old password pw1 no longer works, and the refusal produces two alerts in turn:
			// Wrong password, then Connection Error.
			p.Do("tap Connect", "tap RememberMe", "type player_email ann@example.com", "type player_password pw1", "tap Login");
			Dismiss(p, "Wrong password");
			Dismiss(p, "Connection Error");
			LogIn(p, "type player_password pw2", "tap Login");
			// RememberMe was ticked at this login, so the password is saved, and a later password
			// change replaces the saved value.
			Assert.Equal("pw2", PreferenceHelper.GetPassword());
			p.Do("tap ChangePassword", "type player_password pw4", "type player_password2 pw4", "type player_oldpassword pw2", "tap SavePassword");
			Dismiss(p, "Password Changed");
			Assert.Equal("pw4", PreferenceHelper.GetPassword());
		}
		// This second Play starts from a preferences file of tab-separated key and value lines, so
		// it opens with the remembered login already in place.
		using (Play p = new Play(null, prefs => File.WriteAllText(prefs, "UsernameKey\tann@example.com\nPasswordKey\tpw4\nRememberMeKey\t1\n"))) {
			Assert.Contains("RememberMe [checked]", p.Do("tap MenuButton", "tap Account", "tap Connect", "show LoginOverlay"));
			LogIn(p, "tap CancelLogin", "tap Guest");
			// Logging in as a guest leaves the remembered e-mail and password as they were.
			Assert.Equal("ann@example.com pw4", PreferenceHelper.GetUsername() + " " + PreferenceHelper.GetPassword());
		}
	}

	[Fact]
	public void ForgotPasswordMailsATemporaryOne() {
		using (Play p = new Play()) {
			Register(p, "Ann", "ann@example.com", "pw1");
			LogOut(p);
			p.Do("tap Connect", "tap ForgotPassword", "type player_email ann@", "tap MailPassword");
			Dismiss(p, "e-mail address again");
			p.Do("type player_email ann@example.com", "tap MailPassword");
			Dismiss(p, "temporary password");
			LogInAs(p, "ann@example.com", Regex.Match(p.Output.ToString(), "temporary password is (\\w+)").Groups[1].Value);
		}
	}

	[Fact]
	public void ResetScoreOfAnEmailAGuestAndAFacebookAccount() {
		using (Play p = new Play()) {
			Register(p, "Ann", "ann@example.com", "pw1");
			Account ann = Mine;
			LogOut(p);
			ann.Record(30);
			ann.Record(-15);
			LogInAs(p, "ann@example.com", "pw1");
			// 30 and -15 give a score of 15 over 2 games, and 15 / 2 gives the 7.5 average.
			Assert.Equal("7.5", Text("PlayerPage/Average"));
			p.Do("tap ResetScore", "tap ConfirmReset");
			// An e-mail account has to enter its password to reset, while the guest and Facebook
			// accounts below confirm without one.
			Dismiss(p, "enter your password");
			p.Do("type password pw1", "tap ConfirmReset");
			Dismiss(p, "Account Reset");
			Assert.Equal("0", Text("PlayerPage/Score"));
			Assert.Equal(0, ann.Played);
			foreach (string login in new[] { "Guest", "Facebook" }) {
				LogOut(p);
				LogIn(p, "tap " + login);
				Mine.Record(10);
				p.Do("tap ResetScore", "tap ConfirmReset");
				Dismiss(p, "Account Reset");
				// A reset clears both the score and the games played, so their sum is 0.
				Assert.Equal(0, Mine.Score + Mine.Played);
			}
		}
	}

	[Fact]
	public void EditAccountChecksAndTheChangesHoldAtTheNextLogin() {
		using (Play p = new Play()) {
			Register(p, "Ann", "ann@example.com", "pw1");
			p.Do("tap EditAccount", "type player_password new", "type player_password2 wen", "tap SaveAccount");
			Dismiss(p, "password twice");
			p.Do("type player_password2 new", "type player_alias Bastard", "tap SaveAccount");
			// The alias Bastard is refused and a different one is asked for.
			Dismiss(p, "different alias");
			p.Do("type player_alias Annie", "tap SaveAccount");
			// Saving any edit requires the old password.
			Dismiss(p, "old password");
			p.Do("type player_oldpassword pw1", "tap Photo", "tap TakePhoto", "tap SaveAccount");
			Dismiss(p, "Account Updated");
			LogOut(p);
			LogInAs(p, "ann@example.com", "new");
			Assert.Equal("Annie", Text("PlayerPage/Alias"));
		}
	}
}
