/*
 * Runs the host twice against one in-process game server and one prefs file: the first run passes
 * the name check into the park and creates one player; the second reaches the park with no
 * prologue or new player.
 */
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The start: loading screen, version check, master data, first play, the park; then the second start.</summary>
public class StartTests
{
	[Fact]
	public void FirstPlayReachesTheParkAndTheSecondStartGoesStraightThere()
	{
		var server = new DinosaurServer.GameServer();
		string url = server.Start();
		// Kept across both runs and deleted only in finally.
		string prefs = HostRun.NewPrefs();
		try
		{
			string first = HostRun.Run(prefs, url, HostRun.FIRST_PLAY.Concat(new[] { "show", "quit" }).ToArray());
			Assert.Contains("ward \"CHECK_NAME\"", first);
			Assert.Contains("MainGUICamera", first);
			Assert.Contains("_levelLabel \"1\"", first);
			var player = Assert.Single(server.store.players);
			Assert.Equal("rex", player.Name.ToLower());

			string second = HostRun.Run(prefs, url, "wait 10", "alert LATER", "wait 10", "show", "quit");
			Assert.DoesNotContain("PrologueDialog", second);
			Assert.Contains("MainGUICamera", second);
			Assert.Single(server.store.players);
		}
		finally { server.Stop(); File.Delete(prefs); }
	}
}
