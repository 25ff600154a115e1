// Does what the Unity editor's scene files would: builds scenes 0, 1 and 2 in code, with the
// objects that the scripts sit on and their fields set as the inspector would. Clips, sprites and
// meshes are blank placeholders.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes
{
	/// <summary>GameMaster's inspector fields for scene 2.</summary>
	public static GameMaster.Beginning Begin = GameMaster.Beginning.Default;
	/// <summary>
	/// Like Begin, this is copied into GameMaster only while PlayScene builds scene 2, so a change
	/// takes effect at the next load of that scene.
	/// </summary>
	public static int WhichToLoad;

	/// <summary>
	/// Must run before the first SceneManager.LoadScene, because Host.Load looks each builder up by
	/// its build index. Program.Main calls this after setting Begin and WhichToLoad from its
	/// arguments.
	/// </summary>
	public static void Register()
	{
		Host.RegisterScene(0, () => Make("Splash").AddComponent<SceneLoadAsync>());
		Host.RegisterScene(1, WhiteRoomScene);
		Host.RegisterScene(2, PlayScene);
	}

	// helpers: an object under a parent with a name, position, tag and layer
	static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, float z = 0, string tag = null)
	{
		GameObject g = new GameObject(name);
		// SetParent with worldPositionStays false runs before the position is set, so x, y and z
		// are local to the parent; with no parent they are world coordinates.
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, z);
		if (tag != null) g.tag = tag;
		return g;
	}

	static Transform T(Component c) => c.transform;
	static Transform T(GameObject g) => g.transform;

	/// <summary>A clickable piece on layer "Manip" with a collider.</summary>
	static GameObject Manip(GameObject g, string tag, bool mesh = false)
	{
		// The tag names the kind of piece. With mesh true the object gets a MeshCollider, which
		// callers fetch with GetComponent<MeshCollider> for fields such as YellowHatch.mc; the
		// default box is what GreenButton.bc reads.
		g.tag = tag;
		g.layer = LayerMask.NameToLayer("Manip");
		if (mesh) g.AddComponent<MeshCollider>();
		else g.AddComponent<BoxCollider>();
		return g;
	}

	static StateSwitcher SS(GameObject g, int clips)
	{
		// Adds clips named s0 up to s(clips−1) to a new Animation, then puts a StateSwitcher
		// beside it and returns that; the fox, for example, gets 9 clips, s0 to s8.
		Animation a = g.AddComponent<Animation>();
		for (int i = 0; i < clips; i++) a.AddClip("s" + i, 1f);
		return g.AddComponent<StateSwitcher>();
	}

	static SimpleManip Custom(GameObject g)
	{
		SimpleManip m = g.AddComponent<SimpleManip>();
		m.customTop = true;
		return m;
	}

	static Item MakeItem(GameObject g, string niceName)
	{
		// Manip adds the Item tag and a box collider, and the 0.3 scale applies to the whole item.
		// niceName is the text the holes' combos repeat: the key's niceName is "Key" and the
		// keyhole's unlockCombo is "Key".
		Manip(g, "Item").transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		g.AddComponent<Rigidbody>();
		g.AddComponent<ManipShaker>();
		Item i = g.AddComponent<Item>();
		i.niceName = niceName;
		return i;
	}

	static Hole MakeHole(GameObject g, string combo)
	{
		Manip(g, "Hole");
		// Manip runs first, so the hole has its Hole tag and collider before the Hole component
		// and the child named place are added.
		Hole h = g.AddComponent<Hole>();
		h.unlockCombo = combo;
		Make("place", T(g));
		return h;
	}

	static Clue MakeClue(string name, float x, float y, float z, string evt = "")
	{
		// Clues are always unparented, so the position is in world coordinates, and the 0.02 depth
		// makes a thin flat box; an empty evt leaves EventTriggered empty.
		GameObject g = Manip(Make(name, null, x, y, z), "Clue");
		g.transform.localScale = new Vector3(0.35f, 0.25f, 0.02f);
		Clue c = g.AddComponent<Clue>();
		c.EventTriggered = evt;
		return c;
	}

	static Proximity Prox(Transform parent, Transform player, string on, string off, bool active)
	{
		// The prox object sits at its parent's origin unless a caller moves it, as the yellow
		// hatch does to z −2.5. proxTrans is the Player transform passed in.
		GameObject g = Make("prox", parent);
		Proximity p = g.AddComponent<Proximity>();
		p.ren = g.AddComponent<Renderer>();
		p.proxTrans = player;
		p.falloffCurve = Curve();
		p.enablingEvent = on;
		p.disablingEvent = off;
		p.active = active;
		return p;
	}

	/// <summary>
	/// Each call makes a fresh linear curve from (0,0) to (1,1), so no two fields share one
	/// instance.
	/// </summary>
	static AnimationCurve Curve() => new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

	/// <summary>
	/// AudioClip.Create takes samples, channels and frequency; with one channel at 1000 Hz,
	/// seconds*1000 samples make a clip that long, so 120 s gives 120000 samples.
	/// </summary>
	static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);

	static void Common()
	{
		// Scenes 1 and 2 both call this first, so each builds its own Events object and
		// AudioManager before any other part.
		Make("Events").AddComponent<Events>();
		AudioManager am = Make("AudioManager").AddComponent<AudioManager>();
		List<Sound> sounds = new List<Sound>();
		foreach (string s in new[] { "wind", "invUp", "clue", "paperFlip1", "paperFlip2", "paperFlip3", "clickOpen", "sunButton",
			"metalOpen", "click2", "fox1", "fox2", "fox3", "hutDoorOpen", "doorShake", "metalClose", "poof", "apseActivate",
			"sunCubeExtend", "basementAmbo", "sunBuzz", "sunBoom", "sunEndWhoosh" })
			sounds.Add(new Sound { name = s, clip = Clip(s, 1f), loop = s == "wind" || s == "basementAmbo" || s == "sunBuzz" });
		Sound hum = sounds.Find(s => s.name == "basementAmbo");
		// Only basementAmbo gets space 1 and a distance range of 2 to 20; every other sound keeps
		// Sound's defaults, and only wind, basementAmbo and sunBuzz loop.
		hum.space = 1;
		hum.minMaxDist = new Vector2(2, 20);
		am.sounds = sounds.ToArray();
		List<Music> musics = new List<Music>();
		foreach (string m in new[] { "fox2", "fox4", "darkStar", "fox1b", "fox1aa", "fox3" })
			musics.Add(new Music { name = m, clip = Clip(m, 120f) });
		am.musics = musics.ToArray();
	}

	/// <summary>The player rig: PlayerRig → Player → SubRot → Camera → ClueShooter, and the grab goer.</summary>
	static Player Rig(Transform lookLocs)
	{
		// PlayerRig is the root, and Player and GrabGoer are siblings under it, so GrabGoer is not
		// in Player's hierarchy; Player is handed it through p.gg at the end.
		Transform rig = T(Make("PlayerRig"));
		GameObject pg = Make("Player", rig, 0, 0, 0, "Player");
		BoxCollider body = pg.AddComponent<BoxCollider>();
		// The box spans y 0 to 2 (centre 1, height 2), so it stands on Player's origin. The
		// kinematic Rigidbody is not pushed by forces.
		body.center = new Vector3(0, 1, 0);
		body.size = new Vector3(0.6f, 2f, 0.6f);
		pg.AddComponent<Rigidbody>().isKinematic = true;
		Player p = pg.AddComponent<Player>();
		p.FPS_mouse = true;
		// SubRot is 1.6 above Player and the Camera has no offset, so the eye sits 1.6 up.
		// WhiteRoomScene finds the Camera by the path SubRot/Camera, so these two names must stay.
		GameObject sub = Make("SubRot", T(pg), 0, 1.6f, 0);
		CamControl cc = sub.AddComponent<CamControl>();
		cc.lookLocT = lookLocs;
		cc.ac = Curve();
		GameObject cam = Make("Camera", T(sub));
		cam.AddComponent<Camera>();
		Make("ClueShooter", T(cam));

		GameObject gg = Make("GrabGoer", rig);
		GrabG g = gg.AddComponent<GrabG>();
		// Each of the four hold locations is a local offset from GrabGoer; for example, loc2 sits
		// 0.3 along x, 0.3 down and 0.7 along z.
		g.locs = new[] { T(Make("loc0", T(gg), 0, -0.05f, 0.45f)), T(Make("loc1", T(gg), 0, -0.2f, 0.5f)),
			T(Make("loc2", T(gg), 0.3f, -0.3f, 0.7f)), T(Make("loc3", T(gg), 0, 0, 0.6f)) };
		g.heldLoc = T(Make("heldLoc", T(gg)));
		GameObject stow = Make("stowLoc", T(gg), 0, -0.5f, 0.5f);
		SS(stow, 2);
		g.stowLoc = T(stow);
		GameObject inv = Make("Inventory", T(gg), 0, 0, 0.7f);
		SS(inv, 3);
		g.ilsub = T(Make("ILSub", T(Make("InvPivot", T(inv)))));
		// Twelve empty slots sit under ILSub, which is inside InvPivot inside Inventory. g.ilsub
		// points at ILSub, not at Inventory.
		for (int i = 0; i < 12; i++) Make("slot" + i, g.ilsub);
		p.gg = g;
		return p;
	}

	static Text Caption(Transform parent, string name, string text)
	{
		Text t = Make(name, parent).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static CanvasGroup Panel(Transform canvas, string name)
	{
		GameObject g = Make(name, canvas);
		// Every panel starts fully transparent and inactive. Program.Screen lists only groups with
		// alpha above 0, so it shows none of them until its alpha is raised.
		CanvasGroup cg = g.AddComponent<CanvasGroup>();
		cg.alpha = 0;
		g.SetActive(false);
		return cg;
	}

	/// <summary>A panel holding MenuGRP/Buttons, one Text a button: name then caption.</summary>
	static List<Text> MenuPanel(Transform canvas, string name, params string[] buttons)
	{
		// The chain is Text → Buttons → MenuGRP → panel. Program.Screen marks a text with "> "
		// only when its parent is named Buttons, so that name matters.
		Transform b = T(Make("Buttons", T(Make("MenuGRP", T(Panel(canvas, name))))));
		List<Text> texts = new List<Text>();
		// Buttons come in pairs of object name then caption, so an even count is expected;
		// "Options", "OPTIONS" gives one Text named Options that shows OPTIONS.
		for (int i = 0; i < buttons.Length; i += 2) texts.Add(Caption(b, buttons[i], buttons[i + 1]));
		return texts;
	}

	static CanvasControl Canvas(Player p, bool whiteRoom)
	{
		GameObject canvas = Make("Canvas");
		Transform c = T(canvas);
		GameObject ret = Make("Reticle", c);
		ret.AddComponent<CanvasGroup>();
		ret.AddComponent<Image>();
		Reticle r = ret.AddComponent<Reticle>();
		foreach (string s in new[] { "eye", "cross", "dot", "none" }) r.sprites.Add(new Sprite { name = s });
		Panel(c, "Blackout");
		Panel(c, "Whiteout");
		CanvasControl cc = canvas.AddComponent<CanvasControl>();
		cc.droppedText = Caption(T(Panel(c, "Dropped")), "Text", "");
		cc.p = p;
		cc.ac = Curve();
		cc.whiteRoom = whiteRoom;
		// The white room gets the title menu, instructions, options, about, the exit prompt and
		// the timer, and starts in Continue. The play scene gets the pause menu, instructions, the
		// save notice and the hints, and starts in Play.
		if (whiteRoom)
		{
			MenuPanel(c, "Menu", "New", "NEW GAME", "Continue", "CONTINUE", "Options", "OPTIONS", "Instructions", "INSTRUCTIONS",
				"About", "ABOUT", "ExitGame", "EXIT GAME");
			MenuPanel(c, "Instructions", "Exit", "BACK");
			// The Options panel has six Texts. GetRange(0, 5) keeps InvertY, SensUp, Sound, Music
			// and Ret and leaves out the BACK button; their captions start empty.
			cc.SettingsButtons = MenuPanel(c, "Options", "InvertY", "", "SensUp", "", "Sound", "", "Music", "", "Ret", "", "Exit", "BACK")
				.GetRange(0, 5).ToArray();
			// [0] is the BACK Text. Three parents up from it, past Buttons and MenuGRP, is the
			// About panel itself, so Title sits beside MenuGRP and not among the buttons.
			Transform about = MenuPanel(c, "About", "Exit", "BACK")[0].transform.parent.parent.parent;
			GameObject cap = Make("Title", about);
			cap.AddComponent<Text>().text = "A FIRST-PERSON PUZZLE";
			cap.AddComponent<MakeBreathe>().cg = cap.AddComponent<CanvasGroup>();
			Caption(T(Panel(c, "ExitToMenu")), "Text", "PRESS CANCEL TO RETURN");
			cc.timeText = Caption(T(Panel(c, "Timer")), "Text", "");
			cc.ms = CanvasControl.MenuState.Continue;
		}
		else
		{
			MenuPanel(c, "Menu", "Exit", "RESUME", "Instructions", "INSTRUCTIONS", "Reload", "RELOAD", "Quit", "QUIT TO MENU",
				"ExitGame", "EXIT GAME");
			MenuPanel(c, "Instructions", "Exit", "BACK");
			Caption(T(Panel(c, "Save")), "Text", "SAVED");
			Transform hints = T(Make("Hints", c));
			Caption(T(Panel(hints, "M0")), "Text", "HOLD TO OPEN");
			Caption(T(Panel(hints, "M1")), "Text", "PRESS DETAIL FOR A CLOSE-UP");
			cc.ms = CanvasControl.MenuState.Play;
		}
		List<string> paw = new List<string>();
		// Adds fourteen SG buttons captioned MILESTONE 0 to MILESTONE 13, then Exit/BACK, for 15
		// Texts on FoxyPaw in both scenes.
		for (int i = 0; i < 14; i++) { paw.Add("SG"); paw.Add("MILESTONE " + i); }
		paw.Add("Exit");
		paw.Add("BACK");
		MenuPanel(c, "FoxyPaw", paw.ToArray());
		return cc;
	}

	static Timer MakeTimer(Transform parent)
	{
		GameObject g = Make("Timer", parent);
		g.AddComponent<Text>();
		return g.AddComponent<Timer>();
	}

	static void WhiteRoomScene()
	{
		Common();
		MenuMaster mm = Make("MenuMaster").AddComponent<MenuMaster>();
		Player p = Rig(null);
		// The room is 51 below the origin, and its two clues at y −49 sit 6 ahead and 6 behind
		// along z.
		WhiteRoom w = Make("WhiteRoom", null, 0, -51, 0).AddComponent<WhiteRoom>();
		w.gameObject.AddComponent<Renderer>();
		w.menuClue = MakeClue("ClueMenu", 0, -49, 6);
		w.lastClue = MakeClue("ClueLast", 0, -49, -6);
		w.p = p;
		w.cam = p.transform.Find("SubRot/Camera");
		CanvasControl cc = Canvas(p, true);
		p.gui = cc;
		w.cc = cc;
		mm.p = p;
		mm.w = w;
		mm.cc = cc;
		mm.camC = p.GetComponentInChildren<CamControl>();
	}

	static void PlayScene()
	{
		// Host.Load runs this builder with its loading flag set, and only after it returns wakes
		// the scripts that are unwoken and active, so every field set below is in place before
		// those Awake calls.
		Common();
		GameObject master = Make("GameMaster");
		GameMaster gm = master.AddComponent<GameMaster>();
		Loader l = master.AddComponent<Loader>();
		Saver s = master.AddComponent<Saver>();
		Transform looks = T(Make("LookLocs"));
		// These are nine x, y, z triples for look0 to look8, and some match objects placed below:
		// look1 at (0, 60, −90) is where Sun is built, and look0 shares the podium's x and z.
		float[] lookAt = { -19.5f, 3, 2.5f, 0, 60, -90, 3.2f, 1, -4, 5, 2, 10, 22, 3, 8, 30, 3, 30, 3, -5.5f, 9, 1, -5.5f, 14, 0, 1, -1 };
		for (int i = 0; i < 9; i++) Make("look" + i, looks, lookAt[i * 3], lookAt[i * 3 + 1], lookAt[i * 3 + 2]);
		Player p = Rig(looks);
		Transform pt = p.transform;
		CanvasControl cc = Canvas(p, false);
		p.gui = cc;
		Timer td = MakeTimer(T(cc));
		gm.p = p;
		gm.cc = cc;
		gm.camC = p.GetComponentInChildren<CamControl>();
		GameObject farsets = Make("Farsets");
		farsets.SetActive(false);
		gm.farsets = T(farsets);
		gm.begin = Begin;
		gm.whichToLoad = WhichToLoad;
		gm.camLooks = true;
		s.cc = cc;
		s.td = td;
		l.p = p;
		l.camC = gm.camC;
		l.td = td;
		l.cc = cc;

		// fox
		GameObject fox = Make("fox", null, 0, 0, 5.5f, "Top");
		SS(fox, 9);
		Fox f = fox.AddComponent<Fox>();
		f.head = T(Make("head", T(fox), 0, 0.5f, 0));
		// mesh is true because f.sdb is read as a MeshCollider.
		GameObject sdb = Manip(Make("startDisturbButton", T(fox), 0, 0.3f, 1), "Button", true);
		sdb.transform.localScale = new Vector3(0.3f, 0.3f, 0.3f);
		f.sdb = sdb.GetComponent<MeshCollider>();
		Custom(sdb);
		// These four triggers have no parent, so Trigger names each one's event after the object,
		// e.g. "TrigStairs". Their colliders start disabled.
		f.stairTrig = Trigger("TrigStairs", 8, 0, -20);
		f.consoleTrig = Trigger("TrigConsole", -24, 0, 14);
		f.endLeftTrig = Trigger("EndLeft", 18, 0, 12);
		f.endRightTrig = Trigger("EndRight", 26, 0, 12);
		l.fox = f;

		// yellow hatch
		GameObject hatch = Make("hatch", null, -1, 0, 2, "Top");
		SS(hatch, 3);
		YellowHatch yh = hatch.AddComponent<YellowHatch>();
		GameObject handle = Manip(Make("handle", T(hatch), 0, 0.2f, 0), "Door", true);
		yh.mc = handle.GetComponent<MeshCollider>();
		// Custom returns the SimpleManip, whose shaker is the ManipShaker added here, and
		// GetComponent on the next line fetches that same shaker.
		Custom(handle).shaker = handle.AddComponent<ManipShaker>();
		handle.GetComponent<ManipShaker>().eventTriggeredOnTouch = "HatchTouch";
		// Only the hatch's Proximity starts active and is moved 2.5 back in z. The green, red and
		// blue ones start inactive at their parent's origin.
		Prox(T(hatch), pt, "YellowModeOn", "YellowModeOff", true).transform.localPosition = new Vector3(0, 0, -2.5f);
		l.yellowHatch = yh;

		// clues
		float[] cluePos = { -1, 0.1f, 1.5f, 5, 1, -29, 6, 1, -29, -26, 1, 17, 8, 1, -17, -109, 1, -28, -20, 3.5f, 4, 4, 1, 9, 3, -5, 10, 6, -5, 10 };
		// The ten x, y, z triples pair by index with these ten events; only clue2, clue4 and clue7
		// trigger one, and the rest get an empty string.
		string[] clueEvents = { "", "", "SecondClue", "", "CaveCluePickedUp", "", "", "Clue8Grabbed", "", "" };
		for (int i = 0; i < 10; i++) l.clues.Add(MakeClue("clue" + i, cluePos[i * 3], cluePos[i * 3 + 1], cluePos[i * 3 + 2], clueEvents[i]));

		// anchor lever
		GameObject anchor = Make("anchorLever", null, -27.5f, 0, 16, "Top");
		SS(anchor, 2);
		l.lever = Manip(Make("lever", T(anchor), 0, 1, 0), "Button").AddComponent<SimpleManip>();
		l.lever.eventTriggered = "AnchorLeverPushed";

		// sheath and key
		GameObject sheathTop = Make("sheathTop", null, 2, 0, -4, "Top");
		SS(sheathTop, 2);
		l.sheath = Manip(Make("sheath", T(sheathTop), 0, 1, 0), "Button").AddComponent<SimpleManip>();
		l.sheath.enablingEvent = "GreenButtonPressed";
		l.key = MakeItem(Make("key", T(sheathTop), 0.6f, 1, 0), "Key");

		// colour podium and sun
		GameObject podium = Make("podium", null, -19.5f, 2.5f, 2.5f);
		StateSwitcher podiumSS = SS(podium, 2);
		ColorSunControl csc = Make("Sun", null, 0, 60, -90).AddComponent<ColorSunControl>();
		csc.starRen = csc.gameObject.AddComponent<Renderer>();
		GameObject starLight = Make("starLight", T(csc));
		csc.starLight = starLight.AddComponent<Light>();
		starLight.AddComponent<LensFlare>();
		csc.podiumSS = podiumSS;
		// starColorList, buttonNames and colors share one order (Yellow, Green, Red, Blue), and
		// each button's buttonColor is its index in it; the buttons sit 0.3 apart, from x −0.45 to
		// 0.45.
		csc.starColorList = new[] { ColorSunControl.StarColor.Yellow, ColorSunControl.StarColor.Green, ColorSunControl.StarColor.Red, ColorSunControl.StarColor.Blue };
		string[] buttonNames = { "YColorButton", "GColorButton", "RColorButton", "BColorButton" };
		Color[] colors = { new Color(1, 0.8f, 0), new Color(0, 1, 0.4f), new Color(1, 0.2f, 0), new Color(0, 0.4f, 1) };
		List<ColorPodiumButton> cbs = new List<ColorPodiumButton>();
		for (int i = 0; i < 4; i++)
		{
			GameObject b = Manip(Make(buttonNames[i], T(podium), -0.45f + 0.3f * i, 0.5f, 0), "Button");
			b.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
			SS(b, 4);
			ColorPodiumButton cpb = b.AddComponent<ColorPodiumButton>();
			cpb.buttonColor = i;
			cpb.color = colors[i];
			cpb.csc = csc;
			cpb.ren = b.AddComponent<Renderer>();
			cpb.selflight = Make("light", T(b)).AddComponent<Light>();
			cbs.Add(cpb);
		}
		csc.buttonList = cbs.ToArray();
		l.colorButtons = cbs;
		l.csc = csc;

		// green button
		GameObject gb = Make("GreenButtonBox", null, 3.2f, 0.8f, -4);
		GreenButton green = gb.AddComponent<GreenButton>();
		green.bc = Manip(gb, "Button").GetComponent<BoxCollider>();
		SS(gb, 3);
		Prox(T(gb), pt, "GreenModeOn", "GreenModeOff", false);
		l.greenButton = green;

		// far pylon
		GameObject pylon = Make("FarPylon", null, -108, 0, -30, "Top");
		SS(pylon, 3);
		FarPylon fp = pylon.AddComponent<FarPylon>();
		fp.redLight = Make("redLight", T(pylon), 0, 2, 0).AddComponent<Light>();
		fp.redLight.intensity = 0;
		l.keyhole = MakeHole(Make("keyhole", T(pylon), 0, 1, 0), "Key");
		Custom(Manip(Make("pylonSwitch", T(pylon), 0.5f, 1, 0), "Button"));
		l.farp = fp;

		// red lights
		GameObject red = Make("RedLights", null, 5, 1.5f, 10);
		RedLightsControl rlc = red.AddComponent<RedLightsControl>();
		Transform sub = T(Make("sub", T(red)));
		for (int i = 0; i < 14; i++)
		{
			// The lights form two rows of seven. x = (i % 7) * 4 − 12 runs from −12 to 12, and z =
			// (i / 7) * 4 is 0 for i 0–6 and 4 for i 7–13.
			GameObject rl = Make("redLight" + i, sub, (i % 7) * 4 - 12, 0, (i / 7) * 4, "Top");
			SS(rl, 4);
			rl.AddComponent<RedLight2>();
			Make("bound", T(rl)).transform.localScale = new Vector3(4, 2, 1);
			GameObject light = Manip(Make("rl", T(rl)), "Button");
			light.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
			Custom(light);
			Make("part", T(light)).SetActive(false);
			// These Proximity components are set up inline with no events and start active, unlike
			// the mode ones Prox builds.
			Proximity prox = rl.AddComponent<Proximity>();
			prox.ren = light.AddComponent<Renderer>();
			prox.proxTrans = pt;
			prox.falloffCurve = Curve();
			prox.active = true;
		}
		GameObject indicator = Make("RedIndicator", null, -18, 3, 2);
		GameObject lights = Make("lights", T(indicator));
		for (int i = 0; i < 15; i++) Make("indicator" + i, T(lights));
		rlc.RLI = lights.AddComponent<RedLightIndicators>();
		Prox(T(indicator), pt, "RedModeOn", "RedModeOff", false);
		l.rlc = rlc;

		// hut door
		GameObject hut = Make("hutDoor", null, -1, 0, -1, "Top");
		SS(hut, 4);
		HutDoor hd = hut.AddComponent<HutDoor>();
		GameObject door = Manip(Make("door", T(hut), 0, 1, 0), "Button", true);
		hd.mc = door.GetComponent<MeshCollider>();
		Custom(door).shaker = door.AddComponent<ManipShaker>();
		Prox(T(hut), pt, "BlueModeOn", "BlueModeOff", false);
		l.hutdoor = hd;

		// sun cubes
		SunCubesMaster scm = Make("SunCubesMaster", null, -1, 0, 1).AddComponent<SunCubesMaster>();
		scm.enablingEvent = "HutDoorOpened";
		string[] cubeNames = { "Green", "Blue", "Yellow", "Red" };
		for (int i = 0; i < 4; i++)
		{
			GameObject cube = Make(cubeNames[i] + "SunCube", T(scm), -0.6f + 0.4f * i, 0.5f, 0);
			Item item = MakeItem(cube, cubeNames[i] + " SunCube");
			item.detailManip = true;
			SunCube sc = cube.AddComponent<SunCube>();
			// Maps the cube order Green, Blue, Yellow, Red onto the colors order Yellow, Green,
			// Red, Blue: Green takes colors[1], Blue colors[3], Yellow colors[0] and Red
			// colors[2].
			sc.c = colors[new[] { 1, 3, 0, 2 }[i]];
			// List o holds octants 2o and 2o+1, so {0,1}, {2,3}, {4,5} and {6,7} cover all eight
			// octants built below.
			for (int o = 0; o < 4; o++) sc.octAssociations.Add(new SunCube.OctList { olist = new[] { o * 2, o * 2 + 1 } });
			Make("innerSun", T(cube)).AddComponent<Renderer>();
			for (int o = 0; o < 8; o++) SS(Make("octant" + o, T(cube)), 2);
			for (int b = 0; b < 4; b++)
			{
				// Places the four buttons around the cube at 0.6. b 0 goes to z −0.6 (C# gives −1
				// % 2 as −1), b 1 to x 0.6, b 2 to z 0.6 and b 3 to x −0.6.
				GameObject button = Manip(Make("button" + b, T(cube), b % 2 * (2 - b) * 0.6f, 0, (b - 1) % 2 * 0.6f), "Button", true);
				button.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
				SS(button, 2);
				button.AddComponent<SunCubeButton>().whichButton = b;
			}
			// The cube is left inactive, so Host.Load does not wake its scripts.
			cube.SetActive(false);
			scm.sunCubes.Add(T(cube));
		}
		l.scm = scm;

		// table, basement, tower
		l.tableRec = Receptacle("table", 3, -6, 9, new[] { "SunCube", "SunCube", "SunCube", "SunCube" }, "SunCubesGathered");
		l.tableRec.onlyCheckSubstrings = true;
		string[] activated = { "Activated Green SunCube", "Activated Blue SunCube", "Activated Yellow SunCube", "Activated Red SunCube" };
		l.basementRec = Receptacle("baseRec", 6, -6, 5, activated, "BasementUnlocked");
		Make("Basement", null, 5, -6, 8).AddComponent<Basement>();
		GameObject bh = Make("basementHatch", null, 1, -5.5f, 14, "Top");
		SS(bh, 3);
		BasementHatch bhs = bh.AddComponent<BasementHatch>();
		bhs.enablingEvent = "BasementUnlocked";
		GameObject bhHandle = Manip(Make("handle", T(bh)), "Button", true);
		Custom(bhHandle);
		bhs.mc = bhHandle.GetComponent<MeshCollider>();
		// Uses the basement's four activated names, but in the order Blue, Green, Red, Yellow.
		l.towerRec = Receptacle("towerRec", 22, 0, 8, new[] { activated[1], activated[0], activated[3], activated[2] }, "CubeTowerUnlocked");
		l.towerRec.EventTriggeredRelock = "CubeTowerRelocked";
		SS(l.towerRec.gameObject, 2);
		// Listens for RaiseTowerRec, the event the tower lever below triggers; that lever's
		// enablingEvent is BasementUnlocked, the basement receptacle's event.
		l.towerRec.gameObject.AddComponent<SimpleListener>().triggeredBy = "RaiseTowerRec";
		GameObject tl = Make("towerLever", null, 20, 0, 8, "Top");
		SS(tl, 2);
		SimpleManip tlm = Manip(Make("lever", T(tl), 0, 1, 0), "Button").AddComponent<SimpleManip>();
		tlm.eventTriggered = "RaiseTowerRec";
		tlm.enablingEvent = "BasementUnlocked";

		// apse
		GameObject apseGo = Make("Apse", null, 30, 0, 30);
		Transform at = T(apseGo);
		SS(apseGo, 3);
		Apse apse = apseGo.AddComponent<Apse>();
		apse.doorSS = SS(Make("door", at, 0, 1, 3), 3);
		// Blockers where each state shuts the way: the closed shell, the back wall, the shut window side
		string[] collNames = { "collClosed", "collOpen", "collJammed" };
		// Each entry has six numbers: local x, y, z, then scale x, y, z. For example, collOpen
		// sits at (0, 1, −2) scaled 6.4 × 2 × 0.2, and only collClosed starts active.
		float[] coll = { 0, 1.5f, 0.5f, 7.2f, 3, 5, 0, 1, -2, 6.4f, 2, 0.2f, -3, 1.5f, 0.5f, 1.2f, 3, 5 };
		apse.colls = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			apse.colls[i] = Manip(Make(collNames[i], at, coll[i * 6], coll[i * 6 + 1], coll[i * 6 + 2]), "Blocker");
			apse.colls[i].transform.localScale = new Vector3(coll[i * 6 + 3], coll[i * 6 + 4], coll[i * 6 + 5]);
			apse.colls[i].SetActive(i == 0);
		}
		for (int i = 0; i < 3; i++) apse.windowSSList.Add(SS(Make("window" + i, at, -2 + 2 * i, 3, -2), 3));
		apse.apsegrafSS = SS(Make("apsegraf", at, 0, 2, -2), 3);
		apse.guardRailSS = SS(Make("guardRail", at, 0, 1, 2), 3);
		GameObject jambs = Make("jambs", at, 0, 1, 3.5f, "Top");
		SS(jambs, 2);
		apse.apseJambs = jambs.AddComponent<ApseJambs>();
		l.jamb0 = MakeHole(Make("jamb", T(jambs)), "Board");
		Make("jambFrame", T(jambs));
		Make("jambLeft", T(jambs), -1, 0, 0).AddComponent<BoxCollider>();
		Make("jambRight", T(jambs), 1, 0, 0).AddComponent<BoxCollider>();
		GameObject win = Make("winJambs", at, -3, 1.5f, 0, "Top");
		SS(win, 2);
		win.AddComponent<ApseJambsWin>();
		GameObject frame = Make("winFrame", T(win));
		Hole winHole = MakeHole(Make("winHole", T(frame)), "");
		// The window hole has an empty combo, a nogos list naming Plank, and size 2, the same size
		// given to the plank item below.
		winHole.nogos = new[] { "Plank" };
		winHole.size = 2;
		Make("winMesh", T(frame), 0, 0.8f, 0).AddComponent<MeshCollider>();
		GameObject niche = Make("floorNiche", at, 0, 0.2f, 2, "Top");
		SS(niche, 2);
		niche.AddComponent<FloorNiche>();
		l.apseFloor = MakeHole(Make("apseFloor", T(niche)), "Activated Red SunCube");
		GameObject over = Make("overlight", at, 0, 6, 0);
		over.AddComponent<Light>();
		Overlight ol = over.AddComponent<Overlight>();
		ol.raisedLoc = T(Make("raisedLoc", at, 0, 10, 0));
		ol.raisedLoc.localEulerAngles = new Vector3(30, 0, 0);
		ol.sunfallLoc = T(Make("sunfallLoc", at, 0, 8, -5));
		apse.light = ol;
		GameObject elevator = Make("elevator", at, 2, 0, 0, "Top");
		SS(elevator, 4);
		ElevatorBox eb = elevator.AddComponent<ElevatorBox>();
		eb.enablingEvent = "ApseActivated";
		SoundToAnim sta = elevator.AddComponent<SoundToAnim>();
		sta.sourceGo = elevator;
		sta.soundsToPlay = new[] { "", "metalOpen", "click2", "click2" };
		GameObject up = Manip(Make("buttonUp", T(elevator), 0, 1.2f, 0), "Button", true);
		GameObject down = Manip(Make("buttonDown", T(elevator), 0, 0.8f, 0), "Button", true);
		up.transform.localScale = down.transform.localScale = new Vector3(0.2f, 0.2f, 0.2f);
		Custom(up);
		Custom(down);
		eb.mcs = new[] { up.GetComponent<MeshCollider>(), down.GetComponent<MeshCollider>() };
		GameObject platform = Make("platform", at, 2, 0, -1);
		BoxCollider pc = platform.AddComponent<BoxCollider>();
		pc.isTrigger = true;
		pc.size = new Vector3(1.5f, 0.5f, 1.5f);
		platform.AddComponent<ParentPlayer>();
		// Runs once every hole under the Apse exists and turns off the box colliders of jamb0,
		// winHole and apseFloor.
		foreach (Hole h in apse.GetComponentsInChildren<Hole>()) h.GetComponent<Collider>().enabled = false;
		l.apse = apse;

		GameObject th = Make("topHeavy", null, 36, 0, 30, "Top");
		SS(th, 3);
		TopHeavy topHeavy = th.AddComponent<TopHeavy>();
		foreach (string n in new[] { "frontColl", "backColl" })
		{
			// As children of topHeavy these triggers get an empty event from Trigger. The front
			// one sits at x −1 and the back one at x 1, and their colliders are switched back on
			// here.
			SimpleTrigger st = Trigger(n, n == "frontColl" ? -1 : 1, 0, 0, T(th));
			st.customTop = true;
			st.GetComponent<BoxCollider>().enabled = true;
		}
		l.board = MakeItem(Make("board", T(th), 0, 3.5f, 0), "Board");
		l.board.active = false;
		topHeavy.boardItem = l.board;
		topHeavy.boardHole = l.jamb0;
		l.topHeavy = topHeavy;
		MakeItem(Make("plank", null, 29, 0.3f, 32), "Plank").size = 2;

		// sun
		GameObject orbit = Make("sunOrbit", null, 0, 0, 0);
		SS(orbit, 2);
		SunOrbit so = orbit.AddComponent<SunOrbit>();
		GameObject sun = Make("sun", T(orbit), 0, 60, -90);
		sun.AddComponent<MeshCollider>().enabled = false;
		sun.AddComponent<Rigidbody>().isKinematic = true;
		so.bigsunSS = SS(Make("bigSun", null, 0, 80, -120), 2);
	}

	static SimpleTrigger Trigger(string name, float x, float y, float z, Transform parent = null)
	{
		GameObject g = Make(name, parent, x, y, z);
		BoxCollider bc = g.AddComponent<BoxCollider>();
		bc.isTrigger = true;
		bc.size = new Vector3(2, 2, 2);
		// The 2-unit cube is raised by 1, so it spans y 0 to 2 above the object's origin.
		bc.center = new Vector3(0, 1, 0);
		// Every trigger collider starts disabled; callers that want one live, such as topHeavy,
		// enable it themselves.
		bc.enabled = false;
		SimpleTrigger t = g.AddComponent<SimpleTrigger>();
		t.eventTriggered = parent == null ? name : "";
		return t;
	}

	static Receptacle Receptacle(string name, float x, float y, float z, string[] combo, string evt)
	{
		GameObject g = Make(name, null, x, y, z, "Top");
		Receptacle r = g.AddComponent<Receptacle>();
		r.unlockCombo = combo;
		r.EventTriggered = evt;
		for (int i = 0; i < 4; i++)
		{
			// Four holes sit at x −0.75, −0.25, 0.25 and 0.75, each with unlockCombo "Receptacle"
			// and scaled to 0.4.
			r.holes.Add(MakeHole(Make("hole" + i, T(g), -0.75f + 0.5f * i, 1, 0), "Receptacle"));
			r.holes[i].transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
		}
		return r;
	}
}
