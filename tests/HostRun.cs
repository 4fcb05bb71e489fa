using System;
using System.Diagnostics;
using System.IO;

/// <summary>Runs the start (examples/Host) as its own process with typed commands, as a player would.</summary>
public static class HostRun
{
	/// <summary>Runs the commands with the given device store (a PlayerPrefs file) and returns all it printed.</summary>
	public static string Run(string prefsFile, string serverUrl, params string[] commands)
	{
		string cmds = Path.GetTempFileName();
		File.WriteAllLines(cmds, commands);
		var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" \"{cmds}\"")
		{ RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		psi.Environment["PLAYERPREFS_FILE"] = prefsFile;
		if (serverUrl != null) psi.Environment["WWW_REDIRECT"] = serverUrl;
		using var p = Process.Start(psi);
		var err = p.StandardError.ReadToEndAsync();
		string text = p.StandardOutput.ReadToEnd();
		p.WaitForExit();
		return text + err.Result;
	}

	public static string NewPrefs() => Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
}
