using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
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
		// One command per line; the host gets this file's path as its second argument.
		string cmds = Path.GetTempFileName();
		File.WriteAllLines(cmds, commands);
		// Both paths are quoted so a temp or build folder with spaces still arrives as a single
		// argument.
		var psi = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Host.dll")}\" \"{cmds}\"")
		{ RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
		psi.Environment["PLAYERPREFS_FILE"] = prefsFile;
		// Extra settings are applied after PLAYERPREFS_FILE, so they can override it. WWW_REDIRECT
		// is set after them, so serverUrl always wins over a WWW_REDIRECT passed in env.
		if (env != null) foreach (var kv in env) psi.Environment[kv.Key] = kv.Value;
		// The child inherits this process's environment, so a null URL removes WWW_REDIRECT
		// outright rather than leaving an inherited one in place.
		if (serverUrl != null) psi.Environment["WWW_REDIRECT"] = serverUrl; else psi.Environment.Remove("WWW_REDIRECT");
		using var p = Process.Start(psi);
		// Both pipes are drained asynchronously before waiting. Reading one to its end while the
		// child blocks on a full buffer of the other could hang both processes.
		var err = p.StandardError.ReadToEndAsync();
		var output = p.StandardOutput.ReadToEndAsync();
		// 180000 ms is three minutes. On a timeout the whole process tree is killed, and the text
		// printed up to then is still returned.
		if (!p.WaitForExit(180000)) p.Kill(true);
		string text = output.Result;
		// Standard error is appended after standard output, not interleaved with it.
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

	/// <summary>The first play and the whole first-play tutorial (J38) in two sittings, the first to event 14 and the second to its END,
	/// played once for the test run on a server kept for it; the second ends back in the Triassic. What each sitting printed, the
	/// tutorial step after each, and the device store.</summary>
	public static readonly Lazy<(string url, string prefs, string[] sittings, int[] steps)> TUTORIAL = new Lazy<(string, string, string[], int[])>(() =>
	{
		// Inside the Lazy, the server start and both sittings run once, on the first read of
		// Value; every test that reads TUTORIAL shares the result.
		string url = new DinosaurServer.GameServer().Start(), prefs = NewPrefs();
		// ok dismisses one tutorial word; levelUp closes the level-up dialog each expansion
		// brings.
		string[] ok = { "tap TutorialDialog(Clone)/OK", "wait 2" }, levelUp = { "tap LevelUpDialog(Clone)/okButtonRoot/CloseDialog", "wait 2" };
		// 0 → 30 (three words, the shop gated until then) → habitat 31 → finish 32 → egg 4 → 5 → 6 (name it) → 21 → 33 (the dinosaur's
		// coins fill a third of the habitat) → food house 7 → 8 → 10 → 11 → feed 12 → 22 → obstacle #16: 23 → 24 → 25 → 26 → the goal 27 → 14
		var first = FIRST_PLAY.Concat(new[] { "show" }).Concat(ok).Concat(new[] { "tap NoneSelection(Clone)/tweenPosition/shop", "wait 2", "show" })
			.Concat(ok).Concat(ok).Concat(ok).Concat(new[] {
			"tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Habitats", "wait 3",
			"tap ItemCardOthers(Clone)#0", "wait 3", "tap ShopInfoDialogOthers(Clone)/Buy", "wait 3",
			"tap ShopSelection(Clone)/tweenPosition/ok", "wait 2" }).Concat(ok).Concat(new[] {
			"tap HabitatBase(Clone)", "wait 3", "tap HabitatSelection(Clone)/tweenPosition/finish", "wait 2",
			"tap FinishDialog(Clone)/yes", "wait 3" }).Concat(ok).Concat(new[] {
			"tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Eggs", "wait 3",
			"tap ItemCardTriassicEggs(Clone)#0", "wait 3", "tap ShopInfoDialogTriassicEggs(Clone)/Buy", "wait 3" }).Concat(ok).Concat(new[] {
			"tap AppearDialog(Clone)/CloseDialog", "wait 2", "tap Nest", "wait 3", "show",
			"tap NestSelection(Clone)/tweenPosition/hatch", "wait 2", "tap PlaceDialog(Clone)/place", "wait 2",
			"tap HabitatBase(Clone)", "wait 3" }).Concat(ok).Concat(ok).Concat(new[] {
			"tap HabitatBase(Clone)", "wait 3", "tap HabitatSelection(Clone)/tweenPosition/dinoDetail", "wait 2",
			"tap DinosaurDetailDialog(Clone)/name", "wait 2", "tap keyBoard/_alphabetType/t", "tap keyBoard/_alphabetType/o",
			"tap keyBoard/_alphabetType/done", "wait 2", "tap DinosaurDetailDialog(Clone)/CloseDialog", "wait 2" }).Concat(ok).Concat(new[] {
			"show", "wait 1100" }).Concat(ok).Concat(new[] { "tap HabitatBase(Clone)", "wait 3" }).Concat(ok).Concat(ok).Concat(new[] {
			"tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Factory", "wait 3", "tap ItemCardOthers(Clone)#0", "wait 3",
			"tap ShopInfoDialogOthers(Clone)/Buy", "wait 3", "tap ShopSelection(Clone)/tweenPosition/ok", "wait 2" }).Concat(ok).Concat(new[] {
			"tap FoodHouseBase(Clone)", "wait 3", "tap FoodHouseSelection(Clone)/tweenPosition/make foods", "wait 2", "tap _listGrid/1", "wait 2" })
			.Concat(ok).Concat(new[] { "tap FoodHouseBase(Clone)", "wait 3", "tap FoodHouseSelection(Clone)/tweenPosition/finish", "wait 2",
			"tap FinishDialog(Clone)/yes", "wait 3" }).Concat(ok).Concat(new[] { "tap FoodHouseBase(Clone)", "wait 3" }).Concat(ok).Concat(new[] {
			"tap HabitatBase(Clone)", "wait 3", "tap HabitatSelection(Clone)/tweenPosition/dinoDetail", "wait 2" })
			.Concat(Enumerable.Repeat(new[] { "tap DinosaurDetailDialog(Clone)/feed", "wait 1" }, 4).SelectMany(c => c)).Concat(new[] {
			"tap DinosaurDetailDialog(Clone)/CloseDialog", "wait 2" }).Concat(ok).Concat(ok).Concat(new[] {
			"tap Rock#7", "wait 3", "tap ObstacleSelection(Clone)/tweenPosition/eliminate", "wait 3", "tap TutorialDialog(Clone)/OK", "wait 35" })
			.Concat(ok).Concat(new[] { "tap Rock#7", "wait 3" }).Concat(ok).Concat(ok).Concat(new[] { "tap MainGUICamera/Goal", "wait 2",
			"tap 000101List041/claimButton", "wait 2", "tap MonicaDialog(Clone)/CloseDialog", "wait 2", "tap GoalDialog(Clone)/CloseDialog", "wait 2" })
			.Concat(ok).Concat(new[] { "tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Expansions", "wait 3", "show" });
		// 14 → expansions 15 → 28 → 29 (each a level up; the card just unlocked comes first) → new era 16 → 17 (too few species: skipped with
		// jewels) → 18 → Jurassic → 34: the collection page plays its tutorial animation, whose last event brings its word (OK: 19) → the page
		// closed, 19's word → END (20)
		string[] shop = { "tap NoneSelection(Clone)/tweenPosition/shop", "wait 3", "tap ShopMenu(Clone)/Expansions", "wait 3" };
		// speedUp is the index of the card to finish with jewels. It is passed as text because it
		// goes straight into the object path.
		IEnumerable<string> Expand(string speedUp) => shop.Concat(new[] { "tap ItemCardOthers(Clone)#0", "wait 3", "tap ShopInfoDialogOthers(Clone)/Buy", "wait 3" })
			.Concat(ok).Concat(new[] { "wait 2", "tap ItemCardOthers(Clone)#" + speedUp + "/Speedup", "wait 2", "tap ShopFinishDialog(Clone)/yes", "wait 10",
			"tap MonicaDialog(Clone)/CloseDialog", "wait 2" }).Concat(levelUp).Concat(ok);
		// The second sitting is a new process on the same store, so it opens with the same start
		// as ParkFixture.START.
		var second = new[] { "wait 10", "alert LATER", "wait 10" }.Concat(ok).Concat(Expand("0")).Concat(Expand("1")).Concat(shop).Concat(new[] {
			"tap ItemCardOthers(Clone)#0", "wait 3", "tap ShopInfoDialogOthers(Clone)/Buy", "wait 3", "tap ShopFinishDialog(Clone)/yes", "wait 5",
			"tap ItemCardOthers(Clone)#2/Speedup", "wait 2", "tap ShopFinishDialog(Clone)/yes", "wait 10", "tap MainGUICamera/JURASSIC", "wait 20" })
			.Concat(ok).Concat(new[] { "tap MainGUICamera/Collection", "wait 5", "show" }).Concat(ok).Concat(new[] { "tap Collection(Clone)/close", "wait 3", "show" })
			.Concat(ok).Concat(new[] { "tap MainGUICamera/TRIASSIC", "wait 20" });
		// Steps are added as each sitting ends; ToArray below runs the sittings in order, so
		// steps[i] belongs to sittings[i].
		var steps = new List<int>();
		string[] sittings = new[] { first, second }.Select(commands =>
		{
			// "quit" lets the host end by itself instead of running into the three-minute timeout.
			string output = Run(prefs, url, commands.Append("quit").ToArray());
			// KEY_PLAYER_DATA holds the player as a JSON string inside the JSON store, hence the
			// second parse.
			steps.Add((int)JsonNode.Parse((string)JsonNode.Parse(File.ReadAllText(prefs))["KEY_PLAYER_DATA"])["tutorialClearId"]);
			return output;
		}).ToArray();
		return (url, prefs, sittings, steps.ToArray());
	});

	/// <summary>A copy of the device store of the player who played the tutorial (TUTORIAL), for a test to play on against the same server.</summary>
	public static string AfterTutorial()
	{
		// NewPrefs names a file that does not exist yet, so File.Copy without overwrite does not
		// clash. The shared store stays as the tutorial left it.
		string copy = NewPrefs();
		File.Copy(TUTORIAL.Value.prefs, copy);
		return copy;
	}

	/// <summary>Edits the player's data kept on the device (as a player who went further would have it), e.g. tutorialClearId = 20.</summary>
	public static void SetPlayerField(string prefsFile, string field, JsonNode value)
	{
		// Same double layer as in TUTORIAL: parse the store, then the player string inside it.
		JsonObject prefs = JsonNode.Parse(File.ReadAllText(prefsFile)).AsObject();
		JsonObject player = JsonNode.Parse((string)prefs["KEY_PLAYER_DATA"]).AsObject();
		player[field] = value;
		// Written back as a string, not an object, so the host reads it the same way as before.
		prefs["KEY_PLAYER_DATA"] = player.ToJsonString();
		File.WriteAllText(prefsFile, prefs.ToJsonString());
	}

	/// <summary>
	/// Only a path: no file is created. The "N" format gives 32 hex digits with no hyphens.
	/// </summary>
	public static string NewPrefs() => Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
}
