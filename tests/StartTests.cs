/*
 * Checks the opening flow: the splash scene hands over to the menu after about three seconds, and
 * the menu fades in. Starting a new game from the menu fades into scene 2 and writes a save file.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void SplashLoadsTheMenuAfterThreeSeconds()
	{
		World.Start(0);
		World.Run(2.9f);
		Assert.Equal(0, Host.scene);
		World.Run(0.2f);
		Assert.Equal(1, Host.scene);
	}

	[Fact]
	public void MenuOpensWithTheClueInHandAndTheWind()
	{
		World.Start(1);
		World.Run(1.5f);
		Assert.Null(World.Panel("Menu"));
		World.Run(1.7f);
		// By 3.2 seconds the whiteout has cleared and the menu is fully opaque.
		Assert.Null(World.Panel("Whiteout"));
		Assert.Equal(1f, World.Panel("Menu").alpha);
		Assert.Equal("ClueMenu", World.Find<Player>().heldClue.name);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.clip.name == "wind" && a.isPlaying);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void NewGameFadesIntoPlayAndSavesMilestoneZero()
	{
		World.Start(1);
		World.Run(3f);
		// Tilts the view with Mouse Y for a quarter second before clicking.
		Input.SetAxis("Mouse Y", 1);
		World.Run(0.25f);
		Input.SetAxis("Mouse Y", 0);
		World.Press("mouse0");
		World.Run(0.5f);
		// Half a second after the click, the scene has not yet changed while the fade runs.
		Assert.Equal(1, Host.scene);
		World.Run(1f);
		Assert.Equal(2, Host.scene);
		Assert.True(File.Exists(Saver.FilePath()));
		Player p = World.Find<Player>();
		Assert.Equal(new Vector3(0, 0, 8), p.transform.position);
		Assert.Equal(42f, p.pitch, 1);
		World.Run(4f);
		Input.SetAxis("Vertical", 1);
		World.Run(1f);
		// Forward input five seconds into play still leaves the player in place.
		Assert.Equal(new Vector3(0, 0, 8), p.transform.position);
		Assert.Empty(World.Errors);
	}
}
