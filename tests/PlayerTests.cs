/*
 * Exercises the first-person player at fixed milestones loaded with World.Play. The tests cover
 * look and movement limits, the wrap at x about ±125, zoom, taking and inspecting items, and the
 * clue inventory. They also cover putting items into holes, first-hold hints, and the rules that
 * refuse a hold. Vectors passed as the second argument to Take, Use and LookAt are standing points
 * next to the target. Asserts read Player fields such as heldItem, heldClue and pitch, and the
 * state of its gg object.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
	[Fact]
	public void LookIsHeldInItsLimitsWalkRunWrapAndZoom()
	{
		Player p = World.Play(1);
		// One second of +5 reaches pitch -80 and two seconds of -5 reach +80, so pitch is clamped
		// to ±80.
		Input.SetAxis("Mouse Y", 5);
		World.Run(1f);
		Assert.Equal(-80f, p.pitch);
		Input.SetAxis("Mouse Y", -5);
		World.Run(2f);
		Assert.Equal(80f, p.pitch);
		Input.SetAxis("Mouse Y", 0);
		// From z 3.8, one second of walking moves 5 units and one second of running moves 8 more
		// (13 total), even with the camera pitched 60 degrees down.
		World.Find<CamControl>().SetRot(new Vector3(60, 0, 0));
		Input.SetAxis("Vertical", 1);
		World.Run(1f);
		Assert.Equal(3.8f + 5f, p.transform.position.z, 1);
		Input.SetButton("Run", true);
		World.Run(1f);
		Assert.Equal(3.8f + 13f, p.transform.position.z, 1);
		Input.SetButton("Run", false);
		Input.SetAxis("Vertical", 0);
		// One frame of rightward input from x 124.95 wraps the player to below -124.9, and gg
		// follows to the negative side.
		p.transform.position = new Vector3(124.95f, 0, 0);
		World.Run(0.5f);
		Input.SetAxis("Horizontal", 1);
		World.Run(1 / 60f);
		Input.SetAxis("Horizontal", 0);
		Assert.True(p.transform.position.x < -124.9f);
		Assert.True(p.gg.transform.position.x < 0);
		World.Run(0.5f);
		// A single frame of scroll starts the zoom; after 2.1 s the field of view is 25.
		Input.SetAxis("Mouse ScrollWheel", 1);
		World.Run(1 / 60f);
		Input.SetAxis("Mouse ScrollWheel", 0);
		World.Run(2.1f);
		Assert.Equal(25f, World.Find<Camera>().fieldOfView);
		Assert.True(p.zoomed);
	}

	[Fact]
	public void ItemShakesComesToHandTurnsInDetailAndIsThrownOnDrop()
	{
		Player p = World.Play(8);
		Transform cube = World.Named("GreenSunCube").transform;
		Vector3 rest = cube.localPosition;
		// While Manip is held, the cube moves off its rest position before it reaches the hand;
		// after release it hangs from gg.heldLoc.
		World.LookAt(cube.position, new Vector3(-1.6f, 0, -1));
		Input.SetButton("Manip", true);
		World.Run(0.3f);
		Assert.NotEqual(rest, cube.localPosition);
		World.Run(0.5f);
		Input.SetButton("Manip", false);
		World.Run(1f);
		Assert.Same(cube.GetComponent<Item>(), p.heldItem);
		Assert.Same(p.gg.heldLoc, cube.parent);
		// The cube's button collider is on only in detail view, where Mouse X turns the cube.
		MeshCollider button = cube.GetComponentInChildren<MeshCollider>();
		Assert.False(button.enabled);
		World.Press("Detail");
		World.Run(0.6f);
		Assert.True(button.enabled);
		Quaternion before = cube.rotation;
		Input.SetAxis("Mouse X", 2);
		World.Run(0.2f);
		Input.SetAxis("Mouse X", 0);
		Assert.True(Quaternion.Dot(before, cube.rotation) < 0.999f);
		World.Press("Detail");
		// Drop follows leaving detail: the item is unparented, made non-kinematic and thrown
		// faster than 2.5 units per second, and a Dropped caption names it.
		World.Press("Drop");
		Assert.Null(p.heldItem);
		Rigidbody rb = cube.GetComponent<Rigidbody>();
		Assert.False(rb.isKinematic);
		Assert.True(rb.velocity.magnitude > 2.5f);
		Assert.Null(cube.parent);
		World.Run(0.5f);
		Assert.Equal(new[] { "You dropped the\nGreen SunCube" }, World.Texts("Dropped"));
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void CluesAreTakenStowedFannedFocusedTakenOutAndHidden()
	{
		Player p = World.Play(1);
		World.Take("key", new Vector3(2.6f, 0, -2.5f));
		World.Press("Inventory");
		World.Run(1f);
		Assert.Null(p.heldItem);
		Assert.Equal("clue0", p.heldClue.name);
		World.LookAt(new Vector3(5, 1, -29), new Vector3(5.2f, 0, -27.5f));
		World.Press("Manip");
		World.Run(1f);
		Assert.Equal("clue1", p.heldClue.name);
		Assert.Equal(2, p.gg.cluesOwned);
		// Dropping a clue removes its scene object within 1.5 s.
		World.Press("Drop");
		World.Run(1.5f);
		Assert.False(World.Named("clue1") != null);
		// The fan is not up at the press made while walking, but it is up half a second after
		// stopping.
		Input.SetAxis("Vertical", 1);
		World.Run(0.2f);
		World.Press("Inventory");
		Assert.False(p.gg.inventoryUp);
		Input.SetAxis("Vertical", 0);
		World.Run(0.5f);
		Assert.True(p.gg.inventoryUp);
		Input.SetAxis("Mouse X", 1);
		World.Run(0.2f);
		Input.SetAxis("Mouse X", 0);
		World.Run(0.1f);
		// Mouse X selects a focused clue, which must not change over ten idle frames.
		Clue focused = p.gg.focusedClue;
		Assert.NotNull(focused);
		for (int i = 0; i < 10; i++)
		{
			World.Run(1 / 60f);
			Assert.Same(focused, p.gg.focusedClue);
		}
		// Manip takes the focused clue into the hand and lowers the fan; once the fan is closed
		// again, no clue objects remain in the scene.
		World.Press("Manip");
		World.Run(1f);
		Assert.Same(focused, p.heldClue);
		Assert.False(p.gg.inventoryUp);
		World.Press("Inventory");
		World.Run(1f);
		Assert.True(p.gg.inventoryUp);
		World.Press("Inventory");
		World.Run(1f);
		Assert.False(p.gg.inventoryUp);
		Assert.False(World.Named("clue0") != null || World.Named("clue1") != null);

		// Taking a clue out of the fan while a sun cube is held leaves no item in hand.
		p = World.Play(8);
		World.Use("GreenSunCube", new Vector3(-1.6f, 0, -1), 0.85f);
		World.Press("Inventory");
		World.Run(1f);
		Input.SetAxis("Mouse X", 1);
		World.Run(0.2f);
		Input.SetAxis("Mouse X", 0);
		World.Run(0.1f);
		World.Press("Manip");
		World.Run(1f);
		Assert.Null(p.heldItem);
		Assert.NotNull(p.heldClue);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void HeldItemsGoIntoHolesThatTriggerTheirPieceOrThrowANogoOut()
	{
		Player p = World.Play(4);
		World.Take("key", new Vector3(2.6f, 0, -2.5f));
		World.LookAt(new Vector3(-108, 1, -30), new Vector3(-110, 0, -30));
		World.Run(0.5f);
		World.Press("Manip");
		World.Run(1f);
		Assert.Null(p.heldItem);
		Assert.Equal("key", World.Named("keyhole").GetComponent<Hole>().heldItem.name);
		Assert.Equal(1, World.Named("FarPylon").GetComponent<StateSwitcher>().state);

		p = World.Play(11);
		Receptacle tower = World.Named("towerRec").GetComponent<Receptacle>();
		Assert.True(tower.unlocked);
		// Taking the red cube relocks towerRec and closes the Apse; child 2 is the red cube's
		// hole, since the tower test puts Cubes[order[2]] = Cubes[3] there.
		World.Take("RedSunCube", new Vector3(22.25f, 0, 6.5f));
		Assert.False(tower.unlocked);
		Assert.Equal(Apse.State.Closed, World.Find<Apse>().state);
		World.LookAt(World.Named("towerRec").transform.GetChild(2).position);
		World.Press("Manip");
		World.Run(1f);
		Assert.True(tower.unlocked);
		Assert.Equal(Apse.State.Open, World.Find<Apse>().state);

		// The plank is accepted, held kinematic, then within 1.5 s pushed out again, unparented
		// and free to fall.
		World.Take("plank", new Vector3(29, 0, 34));
		World.LookAt(new Vector3(27, 1.5f, 30), new Vector3(29, 0, 30.5f));
		World.Press("Manip");
		World.Run(0.6f);
		Transform plank = World.Named("plank").transform;
		Assert.Null(p.heldItem);
		Assert.True(plank.GetComponent<Rigidbody>().isKinematic);
		World.Run(1.5f);
		Assert.Null(plank.parent);
		Assert.False(plank.GetComponent<Rigidbody>().isKinematic);
		Assert.Empty(World.Errors);
	}

	[Fact]
	public void HatchTouchesShowTheHintAndTheFirstCubeHoldAfterClueEightShowsTheCloseUp()
	{
		Player p = World.Play(0);
		// Two quick presses on the hatch show no M0 hint; a third press and 0.6 s bring it up.
		World.LookAt(new Vector3(-1, 0.2f, 2), new Vector3(-1, 0, 4));
		World.Press("Manip");
		World.Press("Manip");
		Assert.Null(World.Panel("M0"));
		World.Press("Manip");
		World.Run(0.6f);
		Assert.NotNull(World.Panel("M0"));

		p = World.Play(0);
		World.LookAt(new Vector3(-1, 0.2f, 2), new Vector3(-1, 0, 4));
		World.Press("Manip");
		Input.SetAxis("Vertical", 0);
		// A 0.8 s hold opens the hatch to state 2 without showing the hint.
		World.Hold("Manip", 0.8f);
		Assert.Equal(2, World.Named("hatch").GetComponent<StateSwitcher>().state);
		World.Run(1f);
		Assert.Null(World.Panel("M0"));

		p = World.Play(8);
		World.Take("GreenSunCube", new Vector3(-1.6f, 0, -1));
		World.Press("Drop");
		World.LookAt(new Vector3(4, 1, 9), new Vector3(4, 0, 7.5f));
		World.Press("Manip");
		World.Run(1f);
		World.Press("Drop");
		World.Run(1f);
		Assert.Null(World.Panel("M1"));
		World.Take("BlueSunCube", new Vector3(-1.2f, 0, -1));
		World.Run(1f);
		// M1 shows on this later cube hold; the Blue cube's first-hold event is then cleared,
		// while Yellow's is still set.
		Assert.NotNull(World.Panel("M1"));
		Assert.Equal("", World.Named("BlueSunCube").GetComponent<Item>().EventTriggeredOnFirstHold);
		Assert.Equal("DetailSunCube", World.Named("YellowSunCube").GetComponent<Item>().EventTriggeredOnFirstHold);
	}

	[Fact]
	public void HoldRulesSizeClickOnHeldItemBlockerAndWrongItem()
	{
		Player p = World.Play(8);
		World.LookAt(World.Named("plank").transform.position, new Vector3(29, 0, 34));
		// From this standing point the plank does not register under the pointer.
		Assert.False(p.CheckMouseOverManip());
		World.Take("plank", new Vector3(29, 0, 30.5f));
		// Manip on hole0 leaves the plank in hand: the hole refuses it.
		World.LookAt(World.Named("hole0").transform.position, new Vector3(1.25f, -6, 8));
		World.Press("Manip");
		World.Run(1f);
		Assert.Equal("plank", p.heldItem.name);

		// With the free cursor, the mouse is put over the held item. The camera-space x/z and y/z
		// are divided by tan(half vertical field of view) and scaled by 540 about (960, 540), the
		// centre of a 1920 by 1080 screen. Manip there drops the item.
		p.FPS_mouse = false;
		World.Run(0.5f);
		Camera cam = World.Find<Camera>();
		Vector3 held = cam.transform.InverseTransformPoint(p.heldItem.transform.position) / (float)System.Math.Tan(cam.fieldOfView * Mathf.Deg2Rad / 2);
		Input.mousePosition = new Vector3(960 + held.x / held.z * 540, 540 + held.y / held.z * 540, 0);
		World.Run(1 / 60f);
		World.Press("Manip");
		Assert.Null(p.heldItem);
		p.FPS_mouse = true;

		// The unactivated green cube is accepted but baseRec stays locked; the basement test
		// activates each cube first.
		World.Take("GreenSunCube", new Vector3(-1.6f, 0, -1));
		Transform hole = World.Named("baseRec").transform.GetChild(0);
		World.LookAt(hole.position, new Vector3(5.25f, -6, 6.5f));
		World.Press("Manip");
		World.Run(1f);
		Assert.Equal("GreenSunCube", hole.GetComponent<Hole>().heldItem.name);
		Assert.False(World.Named("baseRec").GetComponent<Receptacle>().unlocked);
	}
}
