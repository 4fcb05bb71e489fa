/*
 * Checks three helpers that the start and the server exchange rely on. TipsGUI.UpperVersion must
 * say whether one version is newer than another. A UTF-8 JSON body must come back unchanged after
 * gzip then Base64 and back. Util.CloneDeep must give a copy whose inner arrays are separate.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DinosaurLib;
using Xunit;

/// <summary>Rules the start and the server exchange rest on.</summary>
public class RulesTests
{
	[Theory]
	[InlineData("1.2.0", "1.1.9", true)]
	[InlineData("1.2.0", "1.2.0", false)]
	[InlineData("1.10.0", "1.9.5", true)]
	[InlineData("1.0.3", "2.0.0", false)]
	[InlineData("1.2", "1.2.0", true)]
	public void UpperVersionSaysWhichVersionIsNewer(string master, string storage, bool upper)
	{
		Assert.Equal(upper, TipsGUI.UpperVersion(master, storage));
	}

	[Fact]
	public void GzipBase64BodyComesBackAsSent()
	{
		string json = "{\"playerName\":\"ティラノ\",\"coins\":[1200,0,0]}";
		string body = Convert.ToBase64String(Util.CompressGZip(Encoding.UTF8.GetBytes(json)));
		Assert.Equal(json, Encoding.UTF8.GetString(Util.UnGZip(Convert.FromBase64String(body))));
	}

	[Fact]
	public void CloneDeepCopiesWithoutSharing()
	{
		var list = new List<int[]> { new[] { 1, 2 } };
		var copy = Util.CloneDeep(list);
		copy[0][0] = 9;
		Assert.Equal(1, list[0][0]);
		Assert.Equal(2, copy[0][1]);
	}
}
