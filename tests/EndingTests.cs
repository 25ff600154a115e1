/*
 * Plays whole-game scenarios: the pause menu, music rotation and fades, camera turns on story
 * events, the colour code that drops the sun, and the win sequence back to the menu. Each test
 * loads a scene with World.Play, World.Continue or World.Start. It then alternates inputs with
 * World.Run steps, most of them just over one second so fades finish before the asserts on panels,
 * positions or audio sources. PauseClick and SunCode bundle the repeated input sequences. Several
 * tests end by requiring World.Errors to be empty.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EndingTests
{
	/// <summary>
	/// Finds the current track as the first audio source whose clip is exactly 120 seconds long;
	/// FirstOrDefault makes it null when no such source exists, which the music-off test asserts.
	/// </summary>
	static AudioSource Music => Object.FindObjectsOfType<AudioSource>().FirstOrDefault(a => a.clip.length == 120f);

	/// <summary>
	/// Opens the pause menu with Cancel, waits out its fade, clicks entry index of the menu's five
	/// entries, then waits again so the chosen action has begun before the caller asserts.
	/// </summary>
	static void PauseClick(int index)
	{
		World.Press("Cancel");
		World.Run(1.1f);
		World.Click(index, 5);
		World.Run(1.1f);
	}

	static void SunCode()
	{
		// Each letter is prefixed to ColorButton, so Y presses YColorButton; the eight presses Y B
		// Y G Y R R B make up the whole code.
		foreach (char c in "YBYGYRRB") World.Podium(c + "ColorButton");
	}

	[Fact]
	public void PauseMenuResumesShowsInstructionsReloadsQuitsAndExits()
	{
		World.Continue(3);
		World.Press("Cancel");
		World.Run(1.1f);
		// The order here fixes what PauseClick means: 0 resume, 1 instructions, 2 reload, 3 quit
		// to menu, 4 exit.
		Assert.Equal(new[] { "RESUME", "INSTRUCTIONS", "RELOAD", "QUIT TO MENU", "EXIT GAME" }, World.Texts("Menu"));
		World.Click(0, 5);
		World.Run(1.1f);
		Assert.Null(World.Panel("Menu"));
		PauseClick(1);
		Assert.NotNull(World.Panel("Instructions"));
		// The instructions panel has one entry, so index 0 of 1 closes it.
		World.Click(0, 1);
		World.Run(1.1f);
		Assert.Null(World.Panel("Instructions"));
		// A save is written first so Reload has data to restore; the six-second wait covers the
		// reload before the player's restored position is checked.
		Saver.SaveDat(2, 0f);
		PauseClick(2);
		World.Run(6f);
		Assert.Equal(new Vector3(5.6f, 0, -27.5f), World.Find<Player>().transform.position);
		PauseClick(3);
		// Quit to menu lands in scene 1, the menu scene; World.Play(3) returns to play so Exit can
		// be tried.
		Assert.Equal(1, Host.scene);
		World.Play(3);
		PauseClick(4);
		Assert.True(Host.quitRequested);
	}

	[Fact]
	public void MusicShufflesWithoutRepeatsEffectsEndWithTheirClipAndFadesRemoveTheSource()
	{
		World.Play(3);
		// Records a track at the start, after each of three full 120-second track lengths, and
		// after a reload; neighbours must differ, so no track follows itself, even across a
		// reload.
		List<string> tracks = new List<string> { Music.clip.name };
		for (int i = 0; i < 3; i++)
		{
			World.Run(120f);
			tracks.Add(Music.clip.name);
		}
		World.Press("Cancel");
		World.Run(1.1f);
		World.Click(2, 5);
		World.Run(1.2f);
		tracks.Add(Music.clip.name);
		for (int i = 1; i < tracks.Count; i++) Assert.NotEqual(tracks[i - 1], tracks[i]);
		World.Run(6f);
		// A podium press spawns a sunButton source that must be gone 1.1 seconds later, once its
		// clip has ended.
		World.Use("YColorButton", new Vector3(-19.5f, 2.5f, 1));
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "sunButton");
		World.Run(1.1f);
		Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "sunButton");
		// Unity's overloaded == reports a destroyed object as null, so this kept reference shows
		// the track still alive right after quitting and destroyed three seconds later.
		AudioSource music = Music;
		PauseClick(3);
		Assert.True(music != null);
		World.Run(3f);
		Assert.True(music == null);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void MusicOffPlaysNoTrackAndTheGameStillQuitsToTheMenu()
	{
		World.Start(1);
		// The setting is stored between the two starts, and keepData lets the second start read
		// it; running 130 seconds, longer than one track, would have started a track if music were
		// playing.
		PlayerPrefs.SetInt("Music", 2);
		World.Start(2, GameMaster.Beginning.Milestone, 3, keepData: true);
		World.Run(130f);
		Assert.Null(Music);
		World.Press("Cancel");
		World.Run(1.1f);
		World.Click(3, 5);
		World.Run(2f);
		Assert.Equal(1, Host.scene);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void StoryEventsTurnTheCameraToTheirPlaceOnce()
	{
		World.Play(0);
		Transform cam = World.Find<Camera>().transform;
		Transform looks = World.Named("LookLocs").transform;
		(string evt, int look)[] turns = { ("AnchorLeverPushed", 0), ("GreenModeOn", 1), ("RedModeOn", 3), ("DoneWithRedLights", 2), ("BlueModeOn", 8),
			("SunCubesGathered", 6), ("BasementUnlocked", 7), ("RaiseTowerRec", 4), ("CubeTowerUnlocked", 5) };
		foreach (var (evt, look) in turns)
		{
			// Resetting to yaw 90 gives each turn a known start. The first trigger must end with
			// the camera facing its child: a dot product above 0.999 is within about 2.6 degrees.
			// The second trigger must leave yaw at 90, proving each turn happens once.
			World.Find<CamControl>().SetRot(new Vector3(0, 90, 0));
			Events.TriggerEvent(evt);
			World.Run(3.5f);
			Assert.True(Vector3.Dot(cam.forward, (looks.GetChild(look).position - cam.position).normalized) > 0.999f, evt);
			World.Find<CamControl>().SetRot(new Vector3(0, 90, 0));
			Events.TriggerEvent(evt);
			World.Run(3.5f);
			Assert.Equal(90f, cam.eulerAngles.y, 1);
		}
	}

	[Fact]
	public void SunCodeDropsTheSunDimsTheLightThroughTheModesAndTriplesTheRanges()
	{
		World.Play(8);
		List<string> modes = new List<string>();
		// Skip keeps only the last four mode events, so events from earlier podium presses are
		// ignored and the code must end by cycling yellow, blue, green, red.
		foreach (string m in new[] { "YellowModeOn", "BlueModeOn", "GreenModeOn", "RedModeOn" })
			Events.StartListening(m, () => modes.Add(m));
		SunCode();
		World.Run(0.2f);
		Assert.Equal(new[] { "YellowModeOn", "BlueModeOn", "GreenModeOn", "RedModeOn" }, modes.Skip(modes.Count - 4));
		Rigidbody sun = World.Named("sun").GetComponent<Rigidbody>();
		Assert.False(sun.isKinematic);
		Assert.True(sun.useGravity && World.Named("sun").GetComponent<MeshCollider>().enabled);
		Assert.False(World.Find<Overlight>().GetComponent<Light>().enabled);
		// The glow test's perc formula implies a base range of 3 to 5; tripled, that gives the (9,
		// 15) asserted here.
		foreach (string piece in new[] { "GreenButtonBox", "hatch", "hutDoor", "RedIndicator" })
			Assert.Equal(new Vector2(9, 15), (Vector2)World.Named(piece).GetComponentInChildren<Proximity>().distRange);
		// Stepping on EndLeft shows fox state 7 and EndRight 8, and each falls back to 6 within
		// about a second.
		Assert.Equal(6, World.State("fox"));
		World.Find<Player>().transform.position = World.Named("EndLeft").transform.position;
		World.Run(0.5f);
		Assert.Equal(7, World.State("fox"));
		World.Run(1f);
		Assert.Equal(6, World.State("fox"));
		World.Find<Player>().transform.position = World.Named("EndRight").transform.position;
		World.Run(1f);
		Assert.Equal(8, World.State("fox"));
		World.Run(1f);
		Assert.Equal(6, World.State("fox"));
		World.Run(25f);
		Assert.NotEqual(Vector3.zero, World.Find<Camera>().transform.localPosition);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void WinningSavesWhitesOutPlaysTheSecondTrackAndOpensTheMenuInItsEndState()
	{
		// 3650 seconds is 1 h 00 m 50 s, just below the 1 h 01 m the timer text later starts with.
		World.Continue(8, 3650f);
		SunCode();
		Assert.Equal(12, World.Saved().progress);
		World.Run(6f);
		Assert.Equal("fox3", Object.FindObjectsOfType<AudioSource>().Last(a => a.clip.length == 120f).clip.name);
		// Whiteout alpha is sampled 37 and 40 seconds after SunCode; it must already be at least
		// 0.2 and must rise by at least 0.05 in between.
		Events.TriggerEvent("SunCode");
		World.Run(37f);
		float white = World.Panel("Whiteout").alpha;
		World.Run(3f);
		Assert.InRange(white, 0.2f, World.Panel("Whiteout").alpha - 0.05f);
		// The ending reloads scene 2 and then, two seconds later, returns to the menu scene 1.
		World.Run(19f);
		Assert.Equal(2, Host.scene);
		World.Run(2f);
		Assert.Equal(1, Host.scene);

		World.Run(6f);
		Assert.Null(World.Panel("Timer"));
		Assert.Equal("ClueLast", World.Find<Player>().heldClue.name);
		World.Run(2.5f);
		Assert.StartsWith("Time: 1 h  01 m  ", World.Texts("Timer")[0]);
		// In this end state Cancel keeps scene 1; ExitToMenu appears after 3.5 s, and a second
		// Cancel leads to About with no Menu panel.
		World.Press("Cancel");
		World.Run(1f);
		Assert.Equal(1, Host.scene);
		World.Run(3.5f);
		Assert.NotNull(World.Panel("ExitToMenu"));
		World.Press("Cancel");
		World.Run(1.2f);
		Assert.Equal(1, Host.scene);
		World.Run(3f);
		Assert.NotNull(World.Panel("About"));
		Assert.Null(World.Panel("Menu"));
	}
}
