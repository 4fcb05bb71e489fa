using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Runs the start (examples/Host) as its own process with typed commands, as a player would.</summary>
public static class HostRun
{
	/// <summary>Runs the commands with the given device store (a PlayerPrefs file) and returns all it printed.</summary>
	public static string Run(string prefsFile, string serverUrl, params string[] commands) => Run(null, prefsFile, serverUrl, commands);

	/// <summary>The same with more settings for the process (e.g. DEVICE_ID, FACEBOOK_USER).</summary>
	public static string Run(System.Collections.Generic.IDictionary<string, string> env, string prefsFile, string serverUrl, params string[] commands)
	{
		string cmds = Path.GetTempFileName();
		File.WriteAllLines(cmds, commands);
		var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" \"{cmds}\"")
		{ RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		psi.Environment["PLAYERPREFS_FILE"] = prefsFile;
		if (env != null) foreach (var kv in env) psi.Environment[kv.Key] = kv.Value;
		if (serverUrl != null) psi.Environment["WWW_REDIRECT"] = serverUrl; else psi.Environment.Remove("WWW_REDIRECT");
		using var p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		if (!p.WaitForExit(180000)) p.Kill(true);
		string text = output.Result;
		return text + err.Result;
	}

	/// <summary>The first play (prologue, name "rex", registration) up to the park, without quitting.</summary>
	public static readonly string[] FIRST_PLAY =
	{
		"wait 10", "alert LATER", "wait 2",
		"tap PrologueDialog(Clone)/NEXT", "wait 1",
		"tap keyBoard/_alphabetType/r", "tap keyBoard/_alphabetType/e", "tap keyBoard/_alphabetType/x", "tap keyBoard/_alphabetType/done", "wait 2", "show",
		"tap PrologueDialog(Clone)/YES", "wait 1",
		"tap PrologueDialog(Clone)/OK", "wait 20",
	};

	/// <summary>Edits the player's data kept on the device (as a player who went further would have it), e.g. tutorialClearId = 20.</summary>
	public static void SetPlayerField(string prefsFile, string field, JsonNode value)
	{
		JsonObject prefs = JsonNode.Parse(File.ReadAllText(prefsFile)).AsObject();
		JsonObject player = JsonNode.Parse((string)prefs["KEY_PLAYER_DATA"]).AsObject();
		player[field] = value;
		prefs["KEY_PLAYER_DATA"] = player.ToJsonString();
		File.WriteAllText(prefsFile, prefs.ToJsonString());
	}

	public static string NewPrefs() => Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
}
