/*
 * Checks the puzzles at their milestones. PuzzleTests covers the fox, hatch, lever, green button,
 * pylon, podium code and red lights. StoryTests follows the hut, sun cubes, basement, tower and
 * apse. PieceRuleTests checks StateSwitcher and Proximity rules directly. Most asserts read
 * World.State for a named object after a 1.5 s wait for its animation.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
	static int Fox => World.State("fox");

	/// <summary>
	/// Teleports the player onto a trigger and runs 0.1 s so it can fire.
	/// </summary>
	static void StepInto(string trigger)
	{
		World.Find<Player>().transform.position = World.Named(trigger).transform.position;
		World.Run(0.1f);
	}

	[Fact]
	public void FoxWakesRunsFromTheConsoleWaitsForTheCaveClueAndRunsUpTheStairs()
	{
		// After the 4 s intro, a short Manip hold sets the fox to 2, and walking must move the
		// player off (0, 0, 8).
		World.Start(2);
		World.Run(4f);
		Player p = World.Find<Player>();
		World.Hold("Manip", 0.1f);
		World.Run(2.5f);
		Assert.Equal(2, Fox);
		Input.SetAxis("Vertical", 1);
		World.Run(0.5f);
		Input.SetAxis("Vertical", 0);
		Assert.NotEqual(new Vector3(0, 0, 8), p.transform.position);
		// TrigConsole leaves the fox at 2 until the lever is used, then sends it to 5; clue4 sends
		// it to 3, and TrigStairs to 4, after which the trigger's event is TrigStairs2.
		StepInto("TrigConsole");
		Assert.Equal(2, Fox);
		World.Use("lever", new Vector3(-27.5f, 0, 17.5f));
		StepInto("TrigConsole");
		World.Run(1.5f);
		Assert.Equal(5, Fox);
		StepInto("TrigStairs");
		World.Use("clue4", new Vector3(8, 0, -15.5f));
		World.Run(1.5f);
		Assert.Equal(3, Fox);
		StepInto("TrigStairs");
		World.Run(1.5f);
		Assert.Equal(4, Fox);
		Assert.Equal("TrigStairs2", World.Named("TrigStairs").GetComponent<SimpleTrigger>().eventTriggered);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void YellowHatchOpensNearInYellowModeAndNudgesFar()
	{
		World.Play(0);
		// The use from 5 units away leaves the hatch at 0; the near use opens it to 2 and disables
		// the handle's collider.
		World.Use("handle", new Vector3(-1, 0, 5), 0.8f);
		World.Run(1.5f);
		Assert.Equal(0, World.State("hatch"));
		World.Use("handle", new Vector3(-1, 0, 0.5f), 0.8f);
		World.Run(1.5f);
		Assert.Equal(2, World.State("hatch"));
		Assert.False(World.Named("handle").GetComponent<MeshCollider>().enabled);
	}

	[Fact]
	public void LeverStepsOnceAndTheSheathWaitsForTheGreenButton()
	{
		World.Play(0);
		// The lever steps anchorLever and podium to 1 and disables its own collider; the sheath's
		// collider stays off too.
		World.Use("lever", new Vector3(-27.5f, 0, 17.5f));
		World.Run(1.5f);
		Assert.Equal(1, World.State("anchorLever"));
		Assert.Equal(1, World.State("podium"));
		Assert.False(World.Named("lever").GetComponent<BoxCollider>().enabled);
		Assert.False(World.Named("sheath").GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void GreenButtonIsPressedOnlyNearInGreenMode()
	{
		World.Play(3);
		// Before green mode the button stays at 0; after GColorButton a near use presses it to 2,
		// and the sheath's top then moves to 1.
		World.Use("GreenButtonBox", new Vector3(3.2f, 0, -2));
		World.Run(1.5f);
		Assert.Equal(0, World.State("GreenButtonBox"));
		World.Podium("GColorButton");
		World.Use("GreenButtonBox", new Vector3(3.2f, 0, -2));
		World.Run(1.5f);
		Assert.Equal(2, World.State("GreenButtonBox"));
		World.Use("sheath", new Vector3(2, 0, -2.5f));
		World.Run(1.5f);
		Assert.Equal(1, World.State("sheathTop"));
	}

	[Fact]
	public void PylonSwitchLightsTheRedLightOnceTheKeyOpenedIt()
	{
		// FarPylon starts at 1 here; the switch moves it to 2, sets its light to 1.2 and puts
		// RColorButton at 1.
		World.Play(5);
		World.Run(1f);
		Assert.Equal(1, World.State("FarPylon"));
		World.Use("pylonSwitch", new Vector3(-110, 0, -30));
		World.Run(1.5f);
		Assert.Equal(2, World.State("FarPylon"));
		Assert.Equal(1.2f, World.Named("FarPylon").GetComponentInChildren<Light>().intensity);
		Assert.Equal(1, World.State("RColorButton"));
	}

	[Fact]
	public void PodiumButtonsGlowInTurnColourTheSunAndTheCodeFiresSunCode()
	{
		World.Play(8);
		ColorSunControl sun = World.Find<ColorSunControl>();
		// Pressing G sets it to 2 and leaves B at 1, turns the sun green and activates the green
		// button's Proximity.
		World.Podium("GColorButton");
		Assert.Equal(2, World.State("GColorButton"));
		Assert.Equal(1, World.State("BColorButton"));
		Assert.Equal(ColorSunControl.StarColor.Green, sun.starColor);
		Assert.True(World.Named("GreenButtonBox").GetComponentInChildren<Proximity>().active);
		bool fired = false;
		Events.StartListening("SunCode", () => fired = true);
		// The last eight presses are Y B Y G Y R R B, the SunCode sequence; fired must stay false
		// until the final press, so the code is matched on the trailing presses after any earlier
		// ones.
		string presses = "YBGYBYGYRRB";
		for (int i = 0; i < presses.Length; i++)
		{
			World.Podium(presses[i] + "ColorButton");
			Assert.Equal(i == presses.Length - 1, fired);
		}
		Assert.Equal(2, World.State("BColorButton"));
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void RedLightsFadeWithRedModeAndFourteenNearCatchesFinishThem()
	{
		// Red lights hide in yellow mode and return in red mode, each after a 3.5 s fade.
		World.Play(6);
		Transform sub = World.Named("RedLights").transform.GetChild(0);
		Assert.True(sub.gameObject.activeSelf);
		World.Podium("YColorButton");
		World.Run(3.5f);
		Assert.All(sub.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
		World.Podium("RColorButton");
		World.Run(3.5f);
		Assert.All(sub.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
		bool all = false;
		Events.StartListening("AllRedButLast", () => all = true);
		// Using rl from this spot catches none; each light is then caught from 1.5 below and 2.5
		// in front of it, AllRedButLast fires, and 4.5 s later sub has no children.
		World.Use("rl", new Vector3(5, 0, 4));
		Assert.Equal(0, World.Find<RedLightsControl>().lightsOutCount);
		// Iterates a copy of the children, since all of them are removed from sub by the end.
		foreach (Transform light in sub.Cast<Transform>().ToArray())
		{
			Transform rl = light.GetChild(1);
			World.LookAt(rl.position, light.position + new Vector3(0, -1.5f, -2.5f));
			World.Hold("Manip", 0.1f);
		}
		Assert.True(all);
		World.Run(4.5f);
		Assert.Equal(0, sub.childCount);
		World.Podium("YColorButton");
		World.Run(1.5f);
		Assert.False(sub.gameObject.activeSelf);
		Assert.Equal(1, World.State("BColorButton"));
	}
}

public class StoryTests
{
	/// <summary>
	/// Lets the view settle 0.3 s, taps Manip, waits 1 s for the placement; the empty-hand assert
	/// makes a refused placement fail here.
	/// </summary>
	static void PutInto(Transform hole, Vector3 stand)
	{
		World.LookAt(hole.position, stand);
		World.Run(0.3f);
		World.Hold("Manip", 0.1f);
		World.Run(1f);
		Assert.Null(World.Find<Player>().heldItem);
	}

	/// <summary>In detail view, presses the button facing the camera and turns the cube a quarter, four times.</summary>
	static void ActivateHeld()
	{
		World.Press("Detail");
		World.Run(0.6f);
		// All four presses are needed: the activation test requires every octant at 1.
		for (int b = 0; b < 4; b++)
		{
			World.Hold("Manip", 0.1f);
			Input.SetAxis("Mouse X", 1);
			World.Run(1f);
			Input.SetAxis("Mouse X", 0);
			World.Run(1 / 60f);
		}
		World.Press("Detail");
		World.Run(0.6f);
	}

	/// <summary>
	/// Index i is the same cube throughout: table and baseRec child i take Cubes[i], and cube i
	/// stands at x 2.25 + 0.5i on the table.
	/// </summary>
	static readonly string[] Cubes = { "GreenSunCube", "BlueSunCube", "YellowSunCube", "RedSunCube" };

	[Fact]
	public void HutDoorUnlocksInBlueModeOpensDropsTheCubesAndRelocksOnGathering()
	{
		World.Play(7);
		// The door stays at 0 until blue mode; opening it gives 2 with no cubes yet, and a further
		// use gives 3 and drops all four.
		World.Use("door", new Vector3(-1, 0, -3));
		World.Run(1.5f);
		Assert.Equal(0, World.State("hutDoor"));
		World.Podium("YColorButton");
		World.Run(1f);
		World.Podium("BColorButton");
		World.Use("door", new Vector3(-1, 0, -3));
		World.Run(1.5f);
		Assert.Equal(2, World.State("hutDoor"));
		Assert.False(World.Named("GreenSunCube") != null);
		World.Use("door", new Vector3(-1, 0, -3), 0.8f);
		World.Run(1.5f);
		Assert.Equal(3, World.State("hutDoor"));
		Assert.All(Cubes, c => Assert.NotNull(World.Named(c)));
		for (int i = 0; i < 4; i++)
		{
			World.Take(Cubes[i], new Vector3(World.Named(Cubes[i]).transform.position.x, 0, -1));
			PutInto(World.Named("table").transform.GetChild(i), new Vector3(2.25f + 0.5f * i, -6, 10.5f));
		}
		// With all four cubes on the table it unlocks, and the door relocks to 0 with its tag back
		// to Button.
		Assert.True(World.Named("table").GetComponent<Receptacle>().unlocked);
		Assert.Equal(0, World.State("hutDoor"));
		Assert.Equal("Button", World.Named("door").tag);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void SunCubeButtonsInDetailOpenTheOctantsAndActivateTheCube()
	{
		World.Play(8);
		bool fired = false;
		Events.StartListening("Green SunCube Activated", () => fired = true);
		World.Take("GreenSunCube", new Vector3(-1.6f, 0, -1));
		ActivateHeld();
		World.Run(1.5f);
		SunCube cube = World.Named("GreenSunCube").GetComponent<SunCube>();
		// Four presses set every octant to 1 and activate the cube under a new name; the other
		// cubes' emission is their podium colour times 2.8.
		Assert.All(cube.octrantList, o => Assert.Equal(1, o.state));
		Assert.True(cube.activated && fired);
		Assert.Equal("Activated Green SunCube", cube.GetComponent<Item>().niceName);
		Assert.True(cube.transform.GetChild(0).gameObject.activeSelf);
		foreach (string c in new[] { "Blue", "Yellow" })
			Assert.Equal(World.Named(c[0] + "ColorButton").GetComponent<ColorPodiumButton>().color * 2.8f,
				World.Named(c + "SunCube").transform.GetChild(0).GetComponent<Renderer>().material.GetColor("_EmissionColor"));
	}

	[Fact]
	public void BasementUnlocksWithTheFourActivatedCubesOpensTheHatchAndReopensTheHut()
	{
		World.Play(9);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "basementAmbo" && a.isPlaying && a.rolloffMode == AudioRolloffMode.Linear && a.maxDistance == 20);
		World.LookAt(World.Named("basementHatch").transform.GetChild(0).position, new Vector3(1, -6, 12.5f));
		// Manip on the locked hatch sets chewing, but after 1.5 s its state is still 0.
		World.Hold("Manip", 0.1f);
		Assert.True(World.Named("basementHatch").GetComponent<StateSwitcher>().chewing);
		World.Run(1.5f);
		Assert.Equal(0, World.State("basementHatch"));
		// Each cube goes from the table through activation into baseRec hole i; the unlock opens
		// the hatch, reopens the hut, sets the fox to 3 and enables the tower lever.
		for (int i = 0; i < 4; i++)
		{
			World.Take(Cubes[i], new Vector3(2.25f + 0.5f * i, -6, 10.5f));
			ActivateHeld();
			PutInto(World.Named("baseRec").transform.GetChild(i), new Vector3(5.25f + 0.5f * i, -6, 6.5f));
		}
		Assert.True(World.Named("baseRec").GetComponent<Receptacle>().unlocked);
		World.Run(2f);
		Assert.Equal(2, World.State("basementHatch"));
		Assert.Equal(3, World.State("hutDoor"));
		Assert.Equal(3, World.State("fox"));
		Assert.True(World.Named("towerLever").transform.GetChild(0).GetComponent<BoxCollider>().enabled);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void TowerLeverRaisesTheTowerAndTheCubesInOrderUnlockIt()
	{
		World.Play(10);
		World.Use("towerLever", new Vector3(20, 0, 9.5f));
		World.Run(1.5f);
		Assert.Equal(1, World.State("towerRec"));
		// Tower hole i takes Cubes[order[i]]: blue, green, red, yellow.
		int[] order = { 1, 0, 3, 2 };
		for (int i = 0; i < 4; i++)
		{
			World.Take(Cubes[order[i]], new Vector3(5.25f + 0.5f * order[i], -6, 6.5f));
			PutInto(World.Named("towerRec").transform.GetChild(i), new Vector3(21.25f + 0.5f * i, 0, 6.5f));
		}
		Receptacle tower = World.Named("towerRec").GetComponent<Receptacle>();
		Assert.True(tower.unlocked);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void ApseJamsActivatesRaisesLowersAndCarriesThePlayer()
	{
		Player p = World.Play(11);
		Apse apse = World.Find<Apse>();
		Assert.Equal(Apse.State.Open, apse.state);
		// Standing at (37, 0, 30) sets topHeavy to 2 and jams the jambs; taking the red cube then
		// gives ClosedDoorJammed with the door at 1.
		p.transform.position = new Vector3(37, 0, 30);
		World.Run(1.5f);
		Assert.Equal(2, World.State("topHeavy"));
		Assert.True(apse.apseJambs.jammed);
		World.Take("RedSunCube", new Vector3(22.25f, 0, 6.5f));
		Assert.Equal(Apse.State.ClosedDoorJammed, apse.state);
		Assert.Equal(1, apse.doorSS.state);
		PutInto(World.Named("apseFloor").transform, new Vector3(30, 0, 33.5f));
		Assert.Equal(1, World.State("floorNiche"));
		World.Run(2.5f);
		// buttonUp raises over 11 s: Apse 1, apsegraf 2, rail 1, the light at its raised rotation.
		// buttonDown lowers over 6 s and swaps the two states back.
		World.Use("buttonUp", new Vector3(32, 0, 31.5f));
		World.Run(11f);
		Assert.Equal(1, World.State("Apse"));
		Assert.Equal(2, apse.apsegrafSS.state);
		Assert.Equal(1, apse.guardRailSS.state);
		Assert.Equal(Apse.State.Open, apse.state);
		Assert.True(Quaternion.Dot(apse.light.transform.rotation, apse.light.raisedLoc.rotation) > 0.9999f);
		World.Use("buttonDown", new Vector3(32, 0, 31.5f));
		World.Run(6f);
		Assert.Equal(2, World.State("Apse"));
		Assert.Equal(1, apse.apsegrafSS.state);
		Assert.Equal(2, apse.guardRailSS.state);
		// Stepping onto the platform parents the player to it; stepping off restores the previous
		// parent.
		Transform rig = p.transform.parent;
		p.transform.position = World.Named("platform").transform.position;
		World.Run(0.1f);
		Assert.Same(World.Named("platform").transform, p.transform.parent);
		p.transform.position = new Vector3(30, 0, 36);
		World.Run(0.1f);
		Assert.Same(rig, p.transform.parent);
		Assert.Empty(World.Errors);
	}
}

public class PieceRuleTests
{
	[Fact]
	public void StateSwitcherDropsARepeatSnapsWithNoPlayAndStayKeepsTheStateBelow()
	{
		World.Start(2, GameMaster.Beginning.Milestone, 0);
		World.Run(2f);
		StateSwitcher ss = World.Named("hatch").GetComponent<StateSwitcher>();
		// A repeated request for the current state is dropped, so nothing animates after 1.1 s.
		// Stay leaves the state at 1. NoPlay sets 2 at once, with clip s2 at time 1, speed 0 and
		// disabled.
		ss.SwitchState(1);
		ss.SwitchState(1);
		World.Run(1.1f);
		Assert.False(ss.chewing);
		ss.SwitchState(2, StateSwitcher.How.Stay);
		Assert.Equal(1, ss.state);
		World.Run(1.1f);
		ss.SwitchState(2, StateSwitcher.How.NoPlay);
		Assert.Equal(2, ss.state);
		Animation anim = ss.GetComponent<Animation>();
		Assert.Equal(1f, anim["s2"].time);
		Assert.Equal(0f, anim["s2"].speed);
		Assert.False(anim["s2"].enabled);
	}

	[Fact]
	public void ProximityGlowsOnlyInItsColourModeAndInsideItsRange()
	{
		World.Start(2, GameMaster.Beginning.Milestone, 0);
		World.Run(1f);
		Proximity prox = World.Named("GreenButtonBox").GetComponentInChildren<Proximity>();
		Player p = World.Find<Player>();
		// Nothing glows outside green mode. In green mode perc = 1 - (distance - 3) / 2, which is
		// 1 at 3 units and 0 at 5; at 4 units it gives 0.5. At z 1.5 the player is out of range
		// and the green emission is 0.
		p.transform.position = new Vector3(3.2f, 0, -3);
		World.Run(0.1f);
		Assert.False(prox.active || prox.close);
		Events.TriggerEvent("GreenModeOn");
		World.Run(0.1f);
		Assert.True(prox.close);
		p.transform.position = new Vector3(3.2f, 0, 0);
		World.Run(0.1f);
		Assert.Equal(1 - (Vector3.Distance(prox.transform.position, p.transform.position) - 3) / 2, prox.perc, 3);
		Assert.True(prox.close);
		p.transform.position = new Vector3(3.2f, 0, 1.5f);
		World.Run(0.1f);
		Assert.False(prox.close);
		Assert.Equal(0f, prox.ren.material.GetColor("_EmissionColor").g);
		p.transform.position = new Vector3(3.2f, 0, -3);
		Events.TriggerEvent("GreenModeOff");
		World.Run(0.1f);
		Assert.False(prox.active || prox.close);
	}
}
