/*
 * Plays the first play once in this process and shares that park with tests of move lines, nest
 * stands and placement masks. Each test then drives the game's objects directly and reads back
 * positions, sprites or the shared data lists.
 */
using System;
using System.Linq;
using DinosaurLib;
using UnityEngine;
using Xunit;

/// <summary>The park a first play reaches, the host run in-process: once per test run, as the game's statics
/// (events, singletons) outlive EngineHost.Reset and a second start in the same process would not get through.</summary>
public class FirstPlayPark
{
	public FirstPlayPark()
	{
		GameApi.Fresh();
		GameHost host = new GameHost();
		host.Boot();
		// Every first-play command but "show" is run in-process.
		foreach (string command in HostRun.FIRST_PLAY.Where(c => c != "show")) host.Run(command);
		Assert.NotNull(StageDirectorWithServer.stageDirectorWithServer);
	}
}

/// <summary>Move lines, nest egg stands and placement masks, in the park of a first play.</summary>
public class MapPiecesTests : IClassFixture<FirstPlayPark>
{
	[Fact]
	public void DinosaurSetOnItsMoveLineWalksToTheEndAndTurnsBack()
	{
		// as Habitat places each dinosaur it keeps
		Dinosaur dino = Dinosaur.MakeDinosaur(new DinosaurData { no = DateTime.Now, dinosaurMasId = 1, status = 1 });
		dino.gameObject.AddComponent<DinosaurLineMove>();
		GameObject graphics = (GameObject)UnityEngine.Object.Instantiate(Resources.Load(DApiReceiverData.masterHabitatLists[0].prefabPath));
		MoveLineRoot map = graphics.GetComponentInChildren<MoveLineRoot>();
		map.SetLine(ref dino);
		Assert.Contains(dino.transform.parent.gameObject, map.goWalkMoveLine);

		Dinosaur.Direction first = dino.eDirection;
		float sign = first == Dinosaur.Direction.DIRECTION_RIGHT ? 1 : -1;
		// Distance left to the line's end in the walking direction: sign is 1 when facing right,
		// so x is mirrored when facing left.
		float toEnd = DinosaurLineMove.LINE_HALF_LENGTH - sign * dino.transform.localPosition.x;
		// One second past the end, the dinosaur has turned and walked about one second's worth
		// back, hence the range of WALK_SPEED short of the end, give or take 4.
		EngineHost.Advance(toEnd / DinosaurLineMove.WALK_SPEED + 1);
		Assert.NotEqual(first, dino.eDirection);
		Assert.InRange(sign * dino.transform.localPosition.x, DinosaurLineMove.LINE_HALF_LENGTH - DinosaurLineMove.WALK_SPEED - 4, DinosaurLineMove.LINE_HALF_LENGTH - DinosaurLineMove.WALK_SPEED + 4);
	}

	[Fact]
	public void EggSetInTheNestShowsOnTheFirstFreeStand()
	{
		Nest nest = GameObjectList.nest.GetComponentInChildren<Nest>();
		nest.MSetEgg(2, EnumDataStatus.DINOSAUR_NORMAL);
		nest.MSetEgg(3, EnumDataStatus.DINOSAUR_NORMAL);
		// Selling egg 0 frees the first stand while the second keeps egg 3.
		nest.MSellEgg(0);
		UISprite[] stands = nest.cStand.eggs.Select(e => e.GetComponent<UISprite>()).ToArray();
		Assert.False(stands[0].enabled);
		Assert.Equal("egg003", stands[1].spriteName);

		// A new egg takes the freed first stand, not the next empty one.
		nest.MSetEgg(4, EnumDataStatus.DINOSAUR_NORMAL);
		Assert.True(stands[0].enabled);
		Assert.Equal("egg004", stands[0].spriteName);
		// The number of active stands equals the nest's upgrade value from master data.
		Assert.Equal(DApiReceiverData.masterNestLists[0].upgrade, nest.cStand.eggs.Count(e => e.gameObject.activeSelf));
	}

	[Fact]
	public void PathIsRefusedOnAMaskedCellAndLaidOnAnOpenOne()
	{
		StageDirectorWithServer director = StageDirectorWithServer.stageDirectorWithServer;
		// The mask for the first map at the current expansion count, one text row per z and one
		// character per x: '1' is masked, '0' is open.
		string[] rows = TopographicalMapData.PlacementMaskData[0, StageDirectorWithServer.CalcNumExpansion()].Split('\n');
		var cells = Enumerable.Range(0, rows.Length).SelectMany(z => Enumerable.Range(0, rows[z].Length).Select(x => (x, z))).ToList();
		var masked = cells.First(c => rows[c.z][c.x] == '1');
		// The open cell must also be empty on the map grid, which is indexed [z, x].
		var open = cells.First(c => rows[c.z][c.x] == '0' && StageDirectorWithServer.mapData[c.z, c.x] == MapData.ObjectType.NONE);
		int paths = DApiReceiverData.decorationDataLists.Count;

		// A path on a masked cell adds no decoration; on an open one it adds exactly one and marks
		// the cell PATH.
		director.SendMessage("MSetPath", director.transform.position + ObjectCollider.Calc3DPos(masked.x, masked.z, 1f));
		Assert.Equal(paths, DApiReceiverData.decorationDataLists.Count);
		director.SendMessage("MSetPath", director.transform.position + ObjectCollider.Calc3DPos(open.x, open.z, 1f));
		Assert.Equal(paths + 1, DApiReceiverData.decorationDataLists.Count);
		Assert.Equal(MapData.ObjectType.PATH, StageDirectorWithServer.mapData[open.z, open.x]);
	}
}
