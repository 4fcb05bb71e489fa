/*
 * Checks that a new player's first data is written to the device store for each of eras 1 to 3 and
 * loaded into DApiReceiverData, and that park lists and player data saved to the device read back
 * unchanged. Each test gets fresh state from the constructor. Round trips are judged by comparing
 * JSON strings made before saving and after reading, with times formatted to the second.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DinosaurLib;
using Newtonsoft.Json;
using UnityEngine;
using Xunit;

/// <summary>The device store behind DApiReceiverData, and a new player's first data.</summary>
public class DataLayerTests
{
	/// <summary>
	/// xUnit builds a new instance for every test, so each test starts after GameApi.Fresh and then
	/// GameApi.Master, in that order.
	/// </summary>
	public DataLayerTests()
	{
		GameApi.Fresh();
		GameApi.Master();
	}

	[Fact]
	public void FirstDataLandsWhereTheLoadingScreenLooksForIt()
	{
		// The key is absent after the reset, so finding nest data below proves FirstPlayerData
		// wrote it.
		Assert.False(PlayerPrefs.HasKey("KEY_NEST_DATA_LISTS_1"));
		GameApi.FirstPlayerData();
		for (int era = 1; era <= 3; era++)
		{
			// The master's initMap is keyed by the era number as a string, so era 1 looks up "1".
			var init = GameApi.Server.master["initMap"][era.ToString()];
			PlayerMapUnifyInfo stored = DinoStorageDataAccess.DinosaurMapDataReadFromDevice(era);
			Assert.Equal(init["mapNestData"].Count(), stored.nestDataLists.Count);
			// Obstacle master ids are compared as sequences, so the stored order must match the
			// master's order, not just the set.
			Assert.Equal(init["mapObstacleData"].Select(o => (int)o["masterId"]), stored.obstacleDataLists.Select(o => o.masterId));
		}
		// After first data, the in-memory obstacle list holds era 1's obstacles, the era the
		// player starts in.
		Assert.Equal(DinoStorageDataAccess.DinosaurMapDataReadFromDevice(1).obstacleDataLists.Count, DApiReceiverData.obstacleDataLists.Count);
		Assert.Equal(1, DApiReceiverData.playerData.nowEraId);
		// A default DateTime has ToBinary 0, so this checks that the third era's achieve time is
		// still unset.
		Assert.Equal(0, DApiReceiverData.playerData.achieveEraTime[2].ToBinary());
	}

	[Fact]
	public void ParkAndPlayerSavedToTheDeviceReadBackTheSame()
	{
		GameApi.FirstPlayerData();
		DateTime hatch = new DateTime(2015, 4, 29, 12, 0, 0);
		// The values are chosen to be easy to lose in a round trip: a negative posX, a DateTime
		// used as a dinosaur's no and as a habitat reference, and a three-entry coins array.
		DApiReceiverData.nestDataLists[0].dinosaurDatas = new List<NestItem> { new NestItem { dinosaurMasId = 2, index = 1, hatchingBeginDateTime = hatch, neo = 1 } };
		DApiReceiverData.habitatDataLists.Add(new HabitatData { no = 2, masterId = 1, posX = -1.5, dinosaurNo = new List<DateTime> { hatch }, eventTime = hatch });
		DApiReceiverData.dinosaurDatas.Add(new DinosaurData { no = hatch, dinosaurMasId = 2, exp = 40, dinosaur_name = "ティラノ", habitatNo = 2 });
		DApiReceiverData.playerData.statusInfo = new PlayerStatusInfo { jewels = 5, coins = new long[] { 10, 20, 30 }, foods = new long[3] };
		DApiReceiverData.playerData.tutorialClearId = 30;
		// Snapshots are taken before saving, so they are what the reads must reproduce.
		string park = Park(), player = Json(DApiReceiverData.playerData);

		DinoStorageDataAccess.DinosaurMapDataSaveToDevice(2);
		DinoStorageDataAccess.DinosaurPlayerStatusDataSaveToDevice();
		// The in-memory park and player are reset between the save and the read, so the equalities
		// below rest on what the reads restored.
		DApiReceiverData.MapObjectInit();
		DApiReceiverData.playerData = new PlayerData();
		DinoStorageDataAccess.DinosaurMapDataReadFromDeviceToComarea(2);
		DinoStorageDataAccess.DinosaurPlayerStatusDataReadFromDeviceToComarea();

		Assert.Equal(park, Park());
		Assert.Equal(player, Json(DApiReceiverData.playerData));
		// The unset achieve time keeps its default through the save and the read.
		Assert.Equal(0, DApiReceiverData.playerData.achieveEraTime[2].ToBinary());
	}

	/// <summary>Everything the data holds, times to the second (as the device store keeps them).</summary>
	static string Json(object o) => JsonConvert.SerializeObject(o, new JsonSerializerSettings { DateFormatString = "yyyy'-'MM'-'dd'T'HH':'mm':'ssK" });
	/// <summary>
	/// Serializes all twelve park lists in a fixed order into one array, so a change in any list or
	/// in the order of its items changes the string.
	/// </summary>
	static string Park() => Json(new object[] { DApiReceiverData.dinosaurDatas, DApiReceiverData.habitatDataLists, DApiReceiverData.decorationDataLists,
		DApiReceiverData.nestDataLists, DApiReceiverData.labDataLists, DApiReceiverData.exploreCampDataLists, DApiReceiverData.foodHouseDataLists, DApiReceiverData.obstacleDataLists,
		DApiReceiverData.coinPotDataLists, DApiReceiverData.jewelMineDataLists, DApiReceiverData.storageDataLists, DApiReceiverData.summonerObjectDataLists });
}
