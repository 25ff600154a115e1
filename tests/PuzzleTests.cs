using System.Linq;
using UnityEngine;
using Xunit;

public class PuzzleTests
{
	static Player Play(int milestone)
	{
		World.Start(2, GameMaster.Beginning.Milestone, milestone);
		World.Run(8f);
		return World.Find<Player>();
	}

	static int Fox => World.State("fox");

	static void StepInto(string trigger)
	{
		World.Find<Player>().transform.position = World.Named(trigger).transform.position;
		World.Run(0.1f);
	}

	[Fact]
	public void FoxWakesRunsFromTheConsoleWaitsForTheCaveClueAndRunsUpTheStairs()
	{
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
		Play(0);
		World.Use("handle", new Vector3(-1, 0, 5), 0.8f);
		World.Run(1.5f);
		Assert.Equal(0, World.State("hatch"));
		World.Use("handle", new Vector3(-1, 0, 0.5f), 0.8f);
		World.Run(1.5f);
		Assert.Equal(2, World.State("hatch"));
		Assert.False(World.Named("handle").GetComponent<MeshCollider>().enabled);
	}

	[Fact]
	public void LeverSteppsOnceAndTheSheathWaitsForTheGreenButton()
	{
		Play(0);
		World.Use("lever", new Vector3(-27.5f, 0, 17.5f));
		World.Run(1.5f);
		Assert.Equal(1, World.State("anchorLever"));
		Assert.Equal(1, World.State("podium"));
		Assert.False(World.Named("lever").GetComponent<BoxCollider>().enabled);
		Assert.False(World.Named("sheath").GetComponent<BoxCollider>().enabled);
		Events.TriggerEvent("GreenButtonPressed");
		World.Use("sheath", new Vector3(2, 0, -2.5f));
		World.Run(1.5f);
		Assert.Equal(1, World.State("sheathTop"));
	}

	static void Podium(string button)
	{
		World.Use(button, new Vector3(-19.5f, 2.5f, 1));
		World.Run(1.2f);
	}

	[Fact]
	public void GreenButtonIsPressedOnlyNearInGreenMode()
	{
		Play(3);
		World.Use("GreenButtonBox", new Vector3(3.2f, 0, -2));
		World.Run(1.5f);
		Assert.Equal(0, World.State("GreenButtonBox"));
		Podium("GColorButton");
		World.Use("GreenButtonBox", new Vector3(3.2f, 0, -2));
		World.Run(1.5f);
		Assert.Equal(2, World.State("GreenButtonBox"));
		Assert.True(World.Named("sheath").GetComponent<BoxCollider>().enabled);
	}

	[Fact]
	public void PylonSwitchLightsTheRedLightOnceTheKeyOpenedIt()
	{
		Play(5);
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
		Play(8);
		ColorSunControl sun = World.Find<ColorSunControl>();
		Podium("GColorButton");
		Assert.Equal(2, World.State("GColorButton"));
		Assert.Equal(1, World.State("BColorButton"));
		Assert.Equal(ColorSunControl.StarColor.Green, sun.starColor);
		Assert.True(World.Named("GreenButtonBox").GetComponentInChildren<Proximity>().active);
		bool fired = false;
		Events.StartListening("SunCode", () => fired = true);
		string presses = "YBGYBYGYRRB";
		for (int i = 0; i < presses.Length; i++)
		{
			Podium(presses[i] + "ColorButton");
			Assert.Equal(i == presses.Length - 1, fired);
		}
		Assert.Equal(2, World.State("BColorButton"));
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void RedLightsFadeWithRedModeAndFourteenNearCatchesFinishThem()
	{
		Play(6);
		Transform sub = World.Named("RedLights").transform.GetChild(0);
		Assert.True(sub.gameObject.activeSelf);
		Podium("YColorButton");
		World.Run(3.5f);
		Assert.All(sub.Cast<Transform>(), t => Assert.False(t.gameObject.activeSelf));
		Podium("RColorButton");
		World.Run(3.5f);
		Assert.All(sub.Cast<Transform>(), t => Assert.True(t.gameObject.activeSelf));
		bool all = false;
		Events.StartListening("AllRedButLast", () => all = true);
		World.Use("rl", new Vector3(5, 0, 4));
		Assert.Equal(0, World.Find<RedLightsControl>().lightsOutCount);
		foreach (Transform light in sub.Cast<Transform>().ToArray())
		{
			Transform rl = light.GetChild(1);
			World.LookAt(rl.position, light.position + new Vector3(0, -1.5f, -2.5f));
			World.Hold("Manip", 0.1f);
		}
		Assert.True(all);
		World.Run(4.5f);
		Assert.Equal(0, sub.childCount);
		Podium("YColorButton");
		World.Run(1.5f);
		Assert.False(sub.gameObject.activeSelf);
		Assert.Equal(1, World.State("BColorButton"));
	}
}
