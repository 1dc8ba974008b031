/*
 * Hosts a local table in this process through the Play harness and joins it from a second host
 * process, which runs under dotnet with its own preferences file. Joiner types commands into that
 * process's standard input and collects its output as it arrives. After cuts out what followed the
 * latest echo of a command. This host advances only while a test waits on it, so Seen alternates a
 * show request to the joiner with half a second of frames here.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The local table between two devices on this machine: this process hosts it from the menu (the Play harness), a
/// second host process joins it from its menu, driven through its standard input and read from its output.
/// </summary>
public class LocalTableTests {
	sealed class Joiner : IDisposable {
		readonly Process proc;
		readonly StringBuilder output = new StringBuilder();
		/// <summary>
		/// A fresh temporary file, passed to the joiner as --prefs so it never shares this host's
		/// preferences; Dispose deletes it.
		/// </summary>
		readonly string prefs = Path.GetTempFileName();

		public Joiner() {
			string host = typeof(Big2Host.Host).Assembly.Location;
			// Standard input and output are redirected so that Do can type commands and the
			// handler below can read the output; redirection needs UseShellExecute set to false.
			proc = Process.Start(new ProcessStartInfo("dotnet", "\"" + host + "\" --prefs \"" + prefs + "\"") { RedirectStandardInput = true, RedirectStandardOutput = true, UseShellExecute = false });
			// The handler runs on another thread, hence the lock it shares with After. e.Data
			// arrives without its line break, so one is added back.
			proc.OutputDataReceived += (s, e) => { lock (output) output.Append(e.Data).Append('\n'); };
			proc.BeginOutputReadLine();
		}

		/// <summary>
		/// Commands are written and not awaited; the joiner runs them at its own pace, so their
		/// results are read later through After.
		/// </summary>
		public void Do(params string[] commands) { foreach (string c in commands) proc.StandardInput.WriteLine(c); }

		/// <summary>What the last run of this command has printed so far.</summary>
		public string After(string command) {
			lock (output) {
				string s = output.ToString();
				// Finds the joiner's echo line "> command". Taking the last match means a repeated
				// show returns only its newest answer: "> show\nA\n> show\nB\n" gives ">
				// show\nB\n".
				int i = s.LastIndexOf("> " + command + "\n");
				return i < 0 ? "" : s.Substring(i);
			}
		}

		public void Dispose() {
			// Kills the joiner only if it is still running, then waits for it to end before its
			// prefs file is deleted.
			if (!proc.HasExited) proc.Kill();
			proc.WaitForExit();
			File.Delete(prefs);
		}
	}

	/// <summary>
	/// Runs through Play's prepare hook before the host starts, so the lowest bot level is in the
	/// preferences from the first frame.
	/// </summary>
	static void FastBots(string prefs) { File.WriteAllText(prefs, "BotLevel\t0\n"); }
	static UserGamePlayer Me { get { return GameObject.Find("You").GetComponent<UserGamePlayer>(); } }
	static string Text(string path) { return GameObject.Find(path).GetComponent<TextMesh>().text; }
	/// <summary>
	/// Reads the first Count "n" in a show output; with no match it returns 13, a full hand, so a
	/// missing count never counts as cards played. Count "11" gives 11.
	/// </summary>
	static int CardsLeft(string shown) { Match m = Regex.Match(shown, "Count \"(\\d+)\""); return m.Success ? int.Parse(m.Groups[1].Value) : 13; }

	/// <summary>Runs the host here while the joiner shows, until what it shows is seen.</summary>
	static bool Seen(Play p, Joiner j, string show, Func<string, bool> seen, float seconds = 20) {
		// Each try costs half a second of host time, so the default 20 s allows 40 tries and
		// seconds = 1 allows only two.
		for (float t = 0; t < seconds; t += 0.5f) {
			j.Do(show);
			p.Host.Wait(0.5f);
			if (seen(j.After(show))) return true;
		}
		return false;
	}

	static void HostAndJoin(Play p, Joiner j) {
		UnityEngine.Debug.ShowLogs = true;
		// Logs must be shown first, because the single DiscoverabilityEnabled event is read from
		// the printed output.
		Assert.Single(Regex.Matches(p.Do("wait 1", "tap Local", "tap Host"), "Event - DiscoverabilityEnabled"));
		Assert.True(p.Until(() => GameObject.Find("LocalServer") != null, 10));
		// Both processes run on one machine, so the host's row in the joiner's list carries this
		// machine's name.
		j.Do("wait 1", "tap Local", "tap Join", "tap " + Environment.MachineName);
	}

	[Fact]
	public void AJoinerIsSeatedAtAHostedTableAndMovesGoBothWays() {
		using (Play p = new Play(null, FastBots))
		using (Joiner j = new Joiner()) {
			HostAndJoin(p, j);
			Assert.True(p.Until(() => GameObject.Find("Seat2/Name") != null && Text("Seat2/Name") == "Player", 30), "the joiner takes seat 2");
			Assert.True(p.Until(() => GameObject.Find("CloseTable") != null, 5));
			p.Do("tap CloseTable");
			Assert.True(p.Until(() => GameObject.Find("Ready") != null, 5));
			p.Do("tap Ready");
			Assert.True(Seen(p, j, "show ScoreCard/Card/Buttons", s => s.Contains("Ready")), "the joiner sees a full table");
			j.Do("tap Ready");
			Assert.True(p.Until(() => Me.myCards.Count == 13, 10), "both ready: the host deals");
			bool hostSaw = false, joinerSaw = false;
			// The loop runs for up to 60 rounds. This host taps only on its own turn, while the
			// joiner's taps are sent every round, and the one-second Seen is what gives this host
			// its frames. Both flags are overwritten each round, so the loop ends only when both
			// sides see the other's cards in the same round.
			for (int i = 0; i < 60 && !(hostSaw && joinerSaw); i++) {
				if (Me.IsMyTurn()) p.Do("tap Hint", "tap Play", "tap Pass");
				j.Do("tap Hint", "tap Play", "tap Pass");
				joinerSaw = Seen(p, j, "show Seat2", s => CardsLeft(s) < 13, 1);
				hostSaw = Text("Seat2/CardsLeft/Count") != "13";
			}
			Assert.True(hostSaw, "the joiner's cards reach the host");
			Assert.True(joinerSaw, "the host's cards reach the joiner");
		}
	}

	[Fact]
	public void AJoinerWhoseFirstPingComesBeforeTheHostAnswersStaysToBeSeated() {
		using (Play p = new Play(null, FastBots))
		using (Joiner j = new Joiner()) {
			HostAndJoin(p, j);
			while (j.After("tap Local") == "") Thread.Sleep(100);
			// the joiner pings 15 s after Local, while this host runs no frame and so has not answered
			Thread.Sleep(17000);
			// Only here, after the sleep, does Seen let this host run frames and answer. Passing
			// means the joiner sits in its join table scene and is not back at the menu.
			Assert.True(Seen(p, j, "show", s => s.Contains("04JoinMultiGamePlay4")), "the joiner is seated, not sent back to the menu");
		}
	}

	[Fact]
	public void AJoinerRefusedAtAFullTableIsToldSoAndTheTableGoesOn() {
		using (Play p = new Play(null, FastBots))
		using (Joiner j = new Joiner()) {
			p.Do("wait 1", "tap Local", "tap Host", "wait 1");
			// The seats are filled before the joiner arrives, so its request meets a full table.
			GameObject.Find("LocalServer").GetComponent<LocalServer>().FillTableWithBots();
			j.Do("wait 1", "tap Local", "tap Join", "tap " + Environment.MachineName);
			Assert.True(Seen(p, j, "show 0Alert", s => s.Contains("The table is full")), "the joiner is told why");
			Assert.True(Seen(p, j, "show", s => s.Contains("02Menu2_02")), "and is back at the menu");
			p.Host.Wait(1);
			Assert.Equal("04HostMultiGamePlay4", SceneManager.GetActiveScene().name);
			Assert.NotNull(GameObject.Find("11MultiClient"));
		}
	}
}
