using System;
using System.IO;
using Big2Host;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A run of the host for a test: its own preferences file, the host's output kept, commands typed as a player would.
/// </summary>
public sealed class Play : IDisposable {
	public readonly StringWriter Output = new StringWriter();
	public readonly string Prefs;
	public Host Host;

	public Play(string scene = null, Action<string> prepare = null, string prefs = null) {
		Prefs = prefs ?? Path.GetTempFileName();
		if (prepare != null) prepare(Prefs);
		Host = new Host(Output, scene, 1, false, Prefs);
	}

	/// <summary>Carries out the commands and returns what they printed.</summary>
	public string Do(params string[] commands) {
		int start = Output.GetStringBuilder().Length;
		foreach (string c in commands) Host.Command(c);
		return Output.ToString().Substring(start);
	}

	public string Show(string name = "") { return Do("show " + name); }

	public bool Until(Func<bool> condition, float seconds = 30) { return Host.WaitUntil(condition, seconds); }

	public static GameObject Find(string name) { return GameObject.Find(name); }

	public void Dispose() {
		Engine.Reset();
		File.Delete(Prefs);
	}
}
