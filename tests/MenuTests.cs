/*
 * Drives the main menu, scene 1: gaze highlighting, the panels opened from it, options that cycle
 * values and persist across a restart, the milestone picker, and quitting. OpenMenu starts scene 1
 * and waits 3.2 s for the menu to appear; OpenOptions then clicks its third entry. World.Click
 * takes an entry index and the panel's entry count: six for the menu and options, fifteen for the
 * milestone list.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MenuTests
{
	static void OpenMenu(bool keepData = false)
	{
		World.Start(1, keepData: keepData);
		World.Run(3.2f);
	}

	static void OpenOptions()
	{
		OpenMenu();
		World.Click(2, 6);
		World.Run(1.1f);
	}

	[Fact]
	public void GazeHighlightsAndClicksOpenPanelsThatExitAndCancelClose()
	{
		OpenMenu();
		// A camera pitched 6 degrees up gazes at entry 2, which turns white while the others stay
		// black.
		World.Find<CamControl>().SetRot(new Vector3(-6, 0, 0));
		World.Run(0.1f);
		Assert.Equal(Color.white, World.Panel("Menu").GetComponentsInChildren<Text>()[2].color);
		Assert.Equal(Color.black, World.Panel("Menu").GetComponentsInChildren<Text>()[0].color);
		World.Click(2, 6);
		World.Run(1.1f);
		Assert.NotNull(World.Panel("Options"));
		Assert.Null(World.Panel("Menu"));
		// Entry 5 of Options is BACK, returning to the menu.
		World.Click(5, 6);
		World.Run(1.1f);
		Assert.NotNull(World.Panel("Menu"));
		// Entries 3 and 4 open Instructions and About; Cancel closes either, and Cancel on the
		// menu itself leaves it open.
		foreach (int panel in new[] { 3, 4 })
		{
			World.Click(panel, 6);
			World.Run(1.1f);
			Assert.Equal(Color.white, World.Panel(panel == 3 ? "Instructions" : "About").GetComponentInChildren<Text>().color);
			World.Press("Cancel");
			World.Run(1.1f);
			Assert.NotNull(World.Panel("Menu"));
			Assert.Null(World.Panel("Instructions") ?? World.Panel("About"));
		}
		World.Press("Cancel");
		World.Run(1.1f);
		Assert.NotNull(World.Panel("Menu"));
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void SettingsCycleTheirTextsAndActAndSurviveARestart()
	{
		OpenOptions();
		Player p = World.Find<Player>();
		// Clicks act without waiting: HIGH sets rotSpeed 1.2 against MEDIUM's 0.9. With Y
		// inverted, positive Mouse Y raises pitch, the opposite of the player test's +5 giving
		// -80.
		World.Click(1, 6);
		Assert.Equal(1.2f, p.rotSpeed, 3);
		World.Click(0, 6);
		float pitch = p.pitch;
		Input.SetAxis("Mouse Y", 1);
		World.Run(1 / 60f);
		Input.SetAxis("Mouse Y", 0);
		Assert.True(p.pitch > pitch);
		World.Click(2, 6);
		Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "wind");
		World.Click(3, 6);
		World.Click(4, 6);
		Assert.Equal("cross", World.Named("Reticle").GetComponent<Image>().sprite.name);
		string[] expected = { "INVERT MOUSE Y: YES", "MOUSE SENSITIVITY: HIGH", "SOUND EFFECTS: OFF", "MUSIC: HALF", "RETICLE: CROSS", "BACK" };
		Assert.Equal(expected, World.Texts("Options"));

		// Restarting with kept data must show the same texts and still no wind; in play, MUSIC:
		// HALF sets the track volume to 0.4.
		OpenMenu(keepData: true);
		Assert.DoesNotContain(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "wind");
		World.Click(2, 6);
		World.Run(1.1f);
		Assert.Equal(expected, World.Texts("Options"));
		World.Click(5, 6);
		World.Run(1.1f);
		World.Click(0, 6);
		World.Run(2f);
		Assert.Equal(2, Host.scene);
		AudioSource music = Object.FindObjectsOfType<AudioSource>().Single(a => a.clip.length == 120f);
		Assert.Equal(0.4f, music.volume, 3);
	}

	[Fact]
	public void MilestonePickLoadsTheMilestoneFromTheMenuAndFromPlay()
	{
		OpenMenu();
		// Holding F while pressing P opens the FoxyPaw list of 15 milestones, both from the menu
		// and during play.
		Input.SetButton("F", true);
		World.Press("P");
		Input.SetButton("F", false);
		World.Run(1.1f);
		Assert.Equal(15, World.Texts("FoxyPaw").Length);
		World.Click(5, 15);
		World.Run(5f);
		Assert.Equal(2, Host.scene);
		Assert.Equal(new Vector3(-110, 0, -30), World.Find<Player>().transform.position);
		Assert.NotNull(World.Named("keyhole").GetComponent<Hole>().heldItem);

		Input.SetButton("F", true);
		World.Press("P");
		Input.SetButton("F", false);
		World.Run(1.1f);
		World.Click(3, 15);
		World.Run(5.5f);
		Assert.Equal(new Vector3(-27.5f, 0, 18.4f), World.Find<Player>().transform.position);
		Assert.Null(World.Named("keyhole").GetComponent<Hole>().heldItem);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void ExitGameQuits()
	{
		OpenMenu();
		World.Click(5, 6);
		Assert.True(Host.quitRequested);
	}

	[Fact]
	public void SettingsWrapAtTheirMaximumAndSensitivityStartsAtMedium()
	{
		OpenOptions();
		Assert.Equal("MOUSE SENSITIVITY: MEDIUM", World.Texts("Options")[1]);
		Assert.Equal(0.9f, World.Find<Player>().rotSpeed, 3);
		// Presses per option, in button order; each count brings its option to the text asserted
		// below.
		int[] clicks = { 2, 5, 2, 3, 4 };
		for (int button = 0; button < 5; button++)
			for (int i = 0; i < clicks[button]; i++) World.Click(button, 6);
		Assert.Equal(new[] { "INVERT MOUSE Y: NO", "MOUSE SENSITIVITY: MEDIUM", "SOUND EFFECTS: ON", "MUSIC: ON", "RETICLE: EYE" },
			World.Texts("Options").Take(5));
		Assert.Equal(0.9f, World.Find<Player>().rotSpeed, 3);
	}

	[Fact]
	public void ClickWhileTheMenuFadesInActsAndCancelBeforeItLeavesItComing()
	{
		// Cancel half a second in, before the menu has faded in; 1.4 s later it is still partly
		// transparent, yet a click on it already acts.
		World.Start(1);
		World.Run(0.5f);
		World.Press("Cancel");
		World.Run(1.4f);
		Assert.InRange(World.Panel("Menu").alpha, 0.01f, 0.9f);
		World.Click(2, 6);
		World.Run(1.1f);
		Assert.NotNull(World.Panel("Options"));
	}
}
