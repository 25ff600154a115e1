/*
 * Drives the game's scenes through the World helpers to check that story milestones are saved and
 * loaded correctly. Each test starts a scene, with a fresh data folder unless keepData is set, and
 * advances simulated time. It then triggers events or clicks, reads the save file back through
 * World.Saved, and checks the player, scene objects and logged errors. Poses and Clues are tables
 * indexed by milestone.
 */
using System.IO;
using System.Runtime.Serialization;
using UnityEngine;
using Xunit;

public class SaveLoadTests
{
	/// <summary>
	/// Expected player position after loading milestone k (entries 0 to 13); the last two entries
	/// are equal.
	/// </summary>
	static readonly Vector3[] Poses = { new Vector3(0, 0, 0), new Vector3(-0.6f, 0, 3.8f), new Vector3(5.6f, 0, -27.5f), new Vector3(-27.5f, 0, 18.4f),
		new Vector3(3.2f, 0, -2), new Vector3(-110, 0, -30), new Vector3(-21.5f, 3.05f, 3.1f), new Vector3(3, 0, 7), new Vector3(-1, 0, -3.5f),
		new Vector3(3, -6, 12), new Vector3(6, -6, 8), new Vector3(20.5f, 0, 6.1f), new Vector3(30, 1.2f, 33.2f), new Vector3(30, 1.2f, 33.2f) };
	/// <summary>
	/// Expected cluesOwned per milestone, so milestones 7 and 8 both expect 7.
	/// </summary>
	static readonly int[] Clues = { 0, 1, 3, 3, 4, 5, 6, 7, 7, 8, 9, 10, 10, 10 };

	[Fact]
	public void ContinueLoadsTheSavedMilestone()
	{
		World.Start(1);
		Saver.SaveDat(6, 100f);
		World.Run(3.2f);
		// With count 6 and index 1, Click aims at pitch -asin(0.2), about -11.5 degrees, since
		// floor(6/2)*0.1 - 0.1 equals 0.2.
		World.Click(1, 6);
		World.Run(9f);
		Assert.Equal(2, Host.scene);
		Assert.Equal(Poses[6], World.Find<Player>().transform.position);
		// The timer was saved at 100, and only 12.2 seconds have run in total, so it must have
		// resumed from the saved value.
		Assert.InRange(World.Find<Timer>().GetTimer(), 107f, 109f);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void BeginModesStartTheGameAsTheInspectorSays()
	{
		World.Start(2);
		// The Default begin in scene 2 writes a milestone 0 save on start.
		Assert.Equal(0, World.Saved().progress);
		Assert.Equal(new Vector3(0, 0, 8), World.Find<Player>().transform.position);

		World.Continue(3);
		Assert.Equal(Poses[3], World.Find<Player>().transform.position);

		// keepData keeps the folder holding the milestone 3 save from Continue, so Load resumes
		// from it.
		World.Start(2, GameMaster.Beginning.Load, keepData: true);
		World.Run(5f);
		Assert.Equal(Poses[3], World.Find<Player>().transform.position);

		World.Start(2, GameMaster.Beginning.NewGame, keepData: true);
		// NewGame places the player at the start without overwriting the existing save.
		Assert.Equal(3, World.Saved().progress);
		Assert.Equal(new Vector3(0, 0, 8), World.Find<Player>().transform.position);

		World.Start(2, GameMaster.Beginning.Milestone, 2, keepData: true);
		World.Run(5f);
		Assert.Equal(Poses[2], World.Find<Player>().transform.position);

		World.Start(2, GameMaster.Beginning.Menu);
		World.Run(0.1f);
		Assert.Equal(1, Host.scene);

		World.Start(2, GameMaster.Beginning.Dev);
		World.Run(2f);
		Assert.Equal(1, World.Named("towerRec").GetComponent<StateSwitcher>().state);
		Assert.Equal(1, World.Named("podium").GetComponent<StateSwitcher>().state);
		Assert.Equal(1, World.Named("RColorButton").GetComponent<StateSwitcher>().state);
		// Start without keepData gives a fresh folder, so Dev mode writes no save file.
		Assert.False(File.Exists(Saver.FilePath()));
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void EachStoryEventSavesItsMilestone()
	{
		World.Start(2);
		World.Run(1f);
		string[] events = { "YellowHatchOpened", "SecondClue", "AnchorLeverPushed", "GreenButtonPressed", "FarPylonOpened", "RedModeOn",
			"AllRedButLast", "HutDoorOpened", "SunCubesGathered", "BasementUnlocked", "CubeTowerUnlocked", "ApseActivated", "SunCode" };
		for (int k = 1; k <= 13; k++)
		{
			Events.TriggerEvent(events[k - 1]);
			// The thirteenth event, SunCode, saves milestone 12 rather than 13.
			Assert.Equal(k == 13 ? 12 : k, World.Saved().progress);
			Assert.Equal(World.Find<Timer>().GetTimer(), World.Saved().timer);
			Assert.Equal(World.Find<Timer>().GetTimerString(), PlayerPrefs.GetString("StringTime"));
			World.Run(1.6f);
			// Panel counts only visible panels, so the Save notice shows after every event except
			// the last.
			Assert.Equal(k < 13, World.Panel("Save") != null);
			World.Run(2f);
		}
	}

	[Fact]
	public void EveryMilestoneLoadsItsStageBehindBlackThenGivesControlBack()
	{
		for (int k = 0; k <= 13; k++)
		{
			World.Start(2, GameMaster.Beginning.Milestone, k);
			World.Run(1f);
			// One second in, the stage is still hidden behind the blackout.
			Assert.NotNull(World.Panel("Blackout"));
			World.Run(9f);
			Player p = World.Find<Player>();
			Assert.Equal(Poses[k], p.transform.position);
			Assert.Equal(Clues[k], p.gg.cluesOwned);
			Assert.Null(World.Panel("Blackout"));
			Assert.Equal(1f, p.rotSpeedSlowMult);
			Assert.Equal(Vector3.zero, World.Find<Camera>().transform.localPosition);
			Assert.Equal(k >= 1, World.Named("hatch").GetComponent<StateSwitcher>().state == 2);
			Assert.Equal(k >= 3, World.Named("podium").GetComponent<StateSwitcher>().state == 1);
			Assert.Equal(k == 5, World.Named("keyhole").GetComponent<Hole>().heldItem != null);
			Assert.Equal(k >= 6, World.Named("FarPylon").GetComponent<StateSwitcher>().state == 2);
			Assert.Equal(k >= 7, World.Named("RedLights").transform.GetChild(0).childCount == 0);
			// hutDoor is in state 3 at milestone 8 and from 10 on, but not at 9.
			Assert.Equal(k == 8 || k >= 10, World.Named("hutDoor").GetComponent<StateSwitcher>().state == 3);
			Assert.Equal(k >= 10, World.Find<SunCube>() != null && World.Find<SunCube>().activated);
			Assert.Equal(k == 11, World.Find<Loader>() == null && World.Named("towerRec").GetComponent<Receptacle>().unlocked);
			Assert.Equal(k >= 12, World.Named("floorNiche").GetComponent<StateSwitcher>().state == 1);
			Assert.Empty(World.Errors);
		}
	}

	[Fact]
	public void SaveRulesBinderOnceAndAfterTheLoadedMilestone()
	{
		// The binder rejects a type name that is not the player data type.
		Assert.Throws<SerializationException>(() => new PlayerDataBinder().BindToType("Game", "Sound"));

		// With no save file, Load leaves the player at the origin with no clues and creates no
		// file.
		World.Start(2, GameMaster.Beginning.Load);
		World.Run(5f);
		Assert.Equal(Vector3.zero, World.Find<Player>().transform.position);
		Assert.Equal(0, World.Find<Player>().gg.cluesOwned);
		Assert.False(File.Exists(Saver.FilePath()));

		World.Continue(5);
		Events.TriggerEvent("FarPylonOpened");
		// Re-triggering the already loaded milestone's event leaves the save unchanged.
		Assert.Equal(5, World.Saved().progress);
		Events.TriggerEvent("RedModeOn");
		Assert.Equal(6, World.Saved().progress);
		// After the file is rewound to 5, a second RedModeOn leaves it at 5, so each event saves
		// only once per run.
		Saver.SaveDat(5, 0f);
		Events.TriggerEvent("RedModeOn");
		Assert.Equal(5, World.Saved().progress);
	}
}
