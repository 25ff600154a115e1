/*
 * Fades UI canvas groups on and off, shows short hints and messages, and drives a look-to-select
 * menu in which the camera's vertical pitch picks the highlighted button. Awake maps UICG keys to
 * child CanvasGroups by sibling index, using one layout for the menu room (whiteRoom) and another
 * for the play room. Start then either loads the settings labels or subscribes to hint events.
 * FadeOnIE and FadeOffIE share UICGsOn, the ordered list of open panels that FadeCurrent and the
 * Cancel key use to close the oldest one. SwitchMS rebuilds the button list and pitch targets that
 * Update, CheckHilite and Aim read each frame outside Play mode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CanvasControl: MonoBehaviour 
{
	/// <summary>
	/// PassThru is not a panel: FadeOffIE reads it as "take the first entry of UICGsOn".
	/// </summary>
	public enum UICG { PassThru, None, Reticle, Blackout, Whiteout, Instructions, Dropped, Save,
		Menu, About, Options, FoxyPaw, ExitToMenu, Timer, M0, M1, M2, M3 };
	Dictionary<UICG, CanvasGroup> uidic = new Dictionary<UICG, CanvasGroup>();
	/// <summary>
	/// Panels faded on with addIt set, in the order they started showing. FadeOffIE removes
	/// entries, and the won branch of Click("Exit") checks index 1.
	/// </summary>
	public List<UICG> UICGsOn = new List<UICG>();

	public Text droppedText, timeText;
	/// <summary>
	/// Counts HatchTouch events; the M0 hint appears on the third.
	/// </summary>
	int hatchTouched;
	/// <summary>
	/// Latest fade handles. Update stops uiFadeonCo on Cancel, so a fade-on still running cannot
	/// finish after the menu has been asked for.
	/// </summary>
	Coroutine uiFadeonCo, uiFadeoffCo;
	/// <summary>
	/// Sampled at 0..1 across each fade; its output is the lerp factor for alpha.
	/// </summary>
	public AnimationCurve ac;

	public Player p;
	Transform cam;
	GameMaster gm;
	MenuMaster mm;
	Clue mc;
	public Text[] SettingsButtons;
	Reticle ret;
	bool lastOver;
	public enum MenuState { Menu, Instructions, About, Options, Continue, FoxyPaw, Play };
	public MenuState ms;
	public bool whiteRoom, won;
	/// <summary>
	/// One target per button for the dot of camera forward with world up. PopMenuPosList fills
	/// these and Aim matches against them.
	/// </summary>
	List<float> menuPos = new List<float>();
	/// <summary>
	/// Index into buttons of the lit button. It is -1 after SwitchMS, so the next CheckHilite
	/// always lights one.
	/// </summary>
	int whichHilited;
	List<Text> buttons = new List<Text>();
	Color onColor, offColor;

	void Awake()
	{
		// Expects the camera to be the first child of the player's first child.
		cam = p.transform.GetChild(0).GetChild(0);

		// The sibling indexes below must match the canvas hierarchy, and they differ between the
		// two room layouts.
		uidic.Add(UICG.Reticle, transform.GetChild(0).GetComponent<CanvasGroup>());
		ret = transform.GetChild(0).GetComponent<Reticle>();
		uidic.Add(UICG.Blackout, transform.GetChild(1).GetComponent<CanvasGroup>());
		uidic.Add(UICG.Whiteout, transform.GetChild(2).GetComponent<CanvasGroup>());
		uidic.Add(UICG.Dropped, transform.GetChild(3).GetComponent<CanvasGroup>());
		uidic.Add(UICG.Menu, transform.GetChild(4).GetComponent<CanvasGroup>());
		uidic.Add(UICG.Instructions, transform.GetChild(5).GetComponent<CanvasGroup>());
		uidic.Add(UICG.Save, transform.GetChild(6).GetComponent<CanvasGroup>());

		if (!whiteRoom) {
			Transform clues = transform.GetChild(7);
			uidic.Add(UICG.M0, clues.GetChild(0).GetComponent<CanvasGroup>());
			uidic.Add(UICG.M1, clues.GetChild(1).GetComponent<CanvasGroup>());
			uidic.Add(UICG.FoxyPaw, transform.GetChild(8).GetComponent<CanvasGroup>());
			gm = GameMaster.gm;
		} else {
			// In the menu room, Options uses sibling index 6, the same index Save was given above,
			// so both keys resolve to one CanvasGroup.
			uidic.Add(UICG.Options, transform.GetChild(6).GetComponent<CanvasGroup>());
			uidic.Add(UICG.About, transform.GetChild(7).GetComponent<CanvasGroup>());
			uidic.Add(UICG.ExitToMenu, transform.GetChild(8).GetComponent<CanvasGroup>());
			uidic.Add(UICG.Timer, transform.GetChild(9).GetComponent<CanvasGroup>());
			uidic.Add(UICG.FoxyPaw, transform.GetChild(10).GetComponent<CanvasGroup>());
			mm = MenuMaster.mm;
		}
	}

	void Start()
	{	
		SetHiliteColors();
		if (whiteRoom) {
			// Each call passes "LOAD" instead of the default "TOGGLE" to mm.SettingsSet and writes
			// the returned index into that setting's button label.
			Setting("Sensitivity", "LOAD");
			Setting("InvertY", "LOAD");
			Setting("Sound", "LOAD");
			Setting("Music", "LOAD");
			Setting("Reticle", "LOAD");
			// Comes after the Reticle load, which activates the reticle in the menu room; this
			// line hides it again.
			ret.gameObject.SetActive(false);
			Clue[] clues = FindObjectsOfType<Clue>();
			foreach (Clue c in clues) {
				// Keeps the Clue named ClueMenu; CheckHilite plays its paper noise whenever the
				// highlight moves.
				if (c.name == "ClueMenu") {
					mc = c;
				}
			}
		} // play room
		else {	
			Events.StartListening("HatchTouch", HatchTouch);
			Events.StartListening("YellowHatchOpened", QuitHatchTouch);
			Events.StartListening("DetailSunCube", CloseUpHint);
		}
	}

	void CheckMouseOver()
	{
		// The reticle is recoloured only when the hover result changes, not every frame.
		bool over = p.CheckMouseOverManip();
		if (over != lastOver) {
			ret.ColorReticleForMouseOver(over);
			lastOver = over;
		}
	}

	public void DroppedItemUI(string itemName)
	{
		// Both coroutines run together. The off fade waits 2 s, by which time the 0.5 s fade-on
		// has finished, then fades out over 0.6 s.
		uiFadeonCo = StartCoroutine(FadeOnIE(UICG.Dropped, 0f, 0.5f));
		droppedText.text = "You dropped the\n" + itemName;
		uiFadeoffCo = StartCoroutine(FadeOffIE(UICG.Dropped, 2f, 0.6f));
	}

	void TimeUI(string time)
	{

	}
	public void SavedUI()
	{
		// The panel fades on after 1 s and is fully shown by 1.5 s. It stays opaque until 2.2 s,
		// then takes 0.7 s to fade out.
		uiFadeonCo = StartCoroutine(FadeOnIE(UICG.Save, 1f, 0.5f));
		uiFadeoffCo = StartCoroutine(FadeOffIE(UICG.Save, 2.2f, 0.7f));
	}


	void HatchTouch()
	{
		// On the third touch M0 shows at once, listening stops so no more touches count, and the
		// hint hides after 4 s.
		hatchTouched ++;
		if (hatchTouched >= 3) {
			uiFadeonCo = StartCoroutine(FadeOnIE(UICG.M0, 0f, 0.5f));
			// This also drops the YellowHatchOpened listener. If that event fires before the third
			// touch, the hint never shows.
			QuitHatchTouch();
			uiFadeoffCo = StartCoroutine(FadeOffIE(UICG.M0, 4f, 0.5f));
		}
	}

	void QuitHatchTouch()
	{
		Events.StopListening("HatchTouch", HatchTouch);
		Events.StopListening("YellowHatchOpened", QuitHatchTouch);

	}
	void CloseUpHint()
	{
		// Because addIt is true, M1 joins UICGsOn after its 0.75 s wait, so FadeCurrent or Cancel
		// can dismiss it later.
		uiFadeonCo = StartCoroutine(FadeOnIE(UICG.M1, 0.75f, 0.7f, true));
		// Unsubscribing at once makes the hint show only once.
		StopListeningCloseUp();
	}
	public void StopListeningCloseUp()
	{
		Events.StopListening("DetailSunCube", CloseUpHint);
	}

	public void LongWhiteout()
	{
		// Waits 37 s, then fades white in over 28 s.
		StartCoroutine(FadeOnIE(UICG.Whiteout, 37, 28f));	
	}
	public void FadeOnColor(string which, float dur)
	{
		if (which == "white" || which == "w") {
			StartCoroutine(FadeOnIE(UICG.Whiteout, 0f, dur));
		} else if (which == "black" || which == "b") {
			StartCoroutine(FadeOnIE(UICG.Blackout, 0f, dur));
		}
	}

	public void BlackOn()
	{
		CanvasGroup cg = uidic[UICG.Blackout];
		cg.gameObject.SetActive(true);
		cg.alpha = 1f;
	}

	public void FadeOffColor(string which, float dur)
	{
		UICG cg = UICG.None;
		if (which == "white" || which == "w") {
			cg = UICG.Whiteout;
		} else if (which == "black" || which == "b") {
			cg = UICG.Blackout;
		}
		// The overlay is forced active and opaque first, so the fade-off always starts from alpha
		// 1, even if the overlay was inactive.
		CanvasGroup c = uidic[cg];
		c.gameObject.SetActive(true);
		c.alpha = 1f;
		 StartCoroutine(FadeOffIE(cg, 0f, dur));

	}
	public void PlayMenu()
	{
		SwitchMS(MenuState.Menu);
	}

	/// <summary>
	/// The panel is chosen and removed from UICGsOn before any wait, so the list changes as soon as
	/// the fade is requested.
	/// </summary>
	IEnumerator FadeOffIE(UICG which = UICG.PassThru, float waitFirst = 0f, float dur = 0.5f)
	{
		CanvasGroup cg;
		if (which != UICG.PassThru) {
			cg = uidic [which];
			UICGsOn.Remove (which);
		} else {
			// PassThru takes the oldest entry, so UICGsOn must not be empty; FadeCurrent checks
			// this.
			cg = uidic [UICGsOn [0]];
			UICGsOn.RemoveAt (0);
		}
		if (waitFirst > 0) {
			yield return new WaitForSeconds (waitFirst);
		}
		float startAlpha = cg.alpha;
		// Time-based loop: reps adds up deltaTime until it reaches dur. The assignment after the
		// loop covers the last fraction the loop skips.
		for (float reps = 0; reps < dur; reps += Time.deltaTime) {
			cg.alpha = Mathf.Lerp (startAlpha, 0, ac.Evaluate(reps / dur));
			yield return null;
		}
		cg.alpha = 0f;
		// Deactivated once at zero, so the panel stops drawing.
		cg.gameObject.SetActive (false);
	}


	/// <summary>
	/// The panel joins UICGsOn only after waitFirst, so FadeCurrent cannot see a delayed panel
	/// until it starts showing.
	/// </summary>
	IEnumerator FadeOnIE(UICG which, float waitFirst = 0f, float dur = 0.5f, bool addIt = false)
	{
		CanvasGroup cg = uidic [which];
		if (waitFirst > 0) {
			yield return new WaitForSeconds (waitFirst);
		}
		if (addIt == true) {
			UICGsOn.Add (which);
		}
		cg.gameObject.SetActive(true);
		// Reset to transparent, so every fade-on starts from 0, even if the panel was partly
		// visible.
		cg.alpha = 0f;
		for (float reps = 0; reps < dur; reps += Time.deltaTime) {
			cg.alpha = Mathf.Lerp (0, 1f, ac.Evaluate(reps / dur));
			yield return null;
		}
		cg.alpha = 1f;
	}

	public void KillAll()
	{
		// Hides these panels at once, with no fade and without touching UICGsOn.
		List<UICG> list = new List<UICG> { UICG.Menu, UICG.Dropped, UICG.M0, 
			UICG.M1, UICG.Instructions };
		foreach (UICG u in list) {
			uidic [u].gameObject.SetActive (false);
		}
	}

	public void FadeCurrent()
	{
		if (UICGsOn.Count > 0) {
			// Fades whichever panel is first in UICGsOn.
			uiFadeoffCo = StartCoroutine(FadeOffIE(UICG.PassThru, 0f, 0.5f));
		}
	}

	public void EndGameMessages()
	{
		// If UICGsOn is empty beforehand, Timer becomes index 0 and ExitToMenu index 1, which the
		// won branch of Click("Exit") requires.
		StartCoroutine (FadeOnIE (UICG.Timer, 8f, 1f, true));
		// Shows "none" when the StringTime preference is unset.
		string stringtime = PlayerPrefs.GetString ("StringTime", "none");
		timeText.text = "Time: " + stringtime;
		StartCoroutine (FadeOnIE (UICG.ExitToMenu, 12f, 1f, true));
	}

	void Update()
	{
		// Holding F while pressing P opens the FoxyPaw panel.
		if (Input.GetKey (KeyCode.F) && Input.GetKeyDown (KeyCode.P)) {
			Click ("FoxyPaw");
		}
		if (ms == MenuState.Play) {
			CheckMouseOver ();
		} else {
			CheckHilite ();
			if (Input.GetMouseButtonDown (0)) {
				// Outside Play, a left click activates the lit button by its GameObject name. The
				// index is passed along for "SG" save-slot buttons.
				Click (buttons [whichHilited].name, whichHilited);
			}
		}
		if (Input.GetButtonDown ("Cancel")) {
			// for when the button is pressed before "blackness is over"
			if (uiFadeonCo != null) {
				StopCoroutine (uiFadeonCo);
			}  
			// With nothing open, Cancel hides everything and reopens the main menu; otherwise it
			// acts as Exit.
			if (UICGsOn.Count == 0) {
				KillAll ();
				PlayMenu ();
			} else {
				Click ("Exit");
			}
		}
	}

	void Click(string s, int which = 0)
	{
		switch(s) {
		case "None":
			break;
		case "New":
			Events.TriggerEvent ("NewGame");
			break;
		case "Continue":
			Events.TriggerEvent ("LoadGame");
			break;
		case "Exit":  // when a hilited button is under mouse, when esc is pressed, exit is lit
			if (whiteRoom) {
				if (won) {
					// After winning, Exit restarts only once ExitToMenu is the second open panel.
					if (UICGsOn.Count > 1 && UICGsOn [1] == UICG.ExitToMenu) {
						mm.RestartAtMenu ();
						PlayerPrefs.SetInt ("Won", 2);
					}
				} else {
					// In the menu room, Exit returns from any sub-panel to the main menu and hides
					// the reticle.
					if (ms != MenuState.Menu) {
						SwitchMS (MenuState.Menu);
						ret.gameObject.SetActive (false);
					} // else NOTHING
				}
			} else if (!whiteRoom) {
				// In the play room, Exit resumes play; SwitchMS first fades the oldest open panel.
				SwitchMS (MenuState.Play);
			}
			break;
		case "Options":
			SwitchMS (MenuState.Options);
			break;
		case "Instructions":
			SwitchMS (MenuState.Instructions);
			break;
		case "About":
			SwitchMS (MenuState.About);
			break;
		case "InvertY":
			Setting ("InvertY");
			break;
		case "SensUp":
			Setting ("Sensitivity");
			break;
		case "Ret":
			Setting("Reticle");
			break;
		case "Sound":
			Setting("Sound");
			break;
		case "Music":
			Setting("Music");
			break;
		case "Reload":
			PlayerPrefs.SetInt ("Load", 1);
			gm.LoadPlay ();
			break;
		case "Quit":
			gm.QuitToMenu ();
			break;
		case "ExitGame":
			Application.Quit ();
			break;
		case "FoxyPaw":
			SwitchMS (MenuState.FoxyPaw);
			break;
		case "SG":
			// The button's index in buttons is passed to Saver.SaveDat as the slot.
			GoToSaved (which);
			break;
		default:
			break;
		}
	}

	void GoToSaved(int which)
	{
		if (!whiteRoom) {
			Saver.SaveDat (which, 0f); // before unload to grab info
			PlayerPrefs.SetInt ("Load", 1);
			gm.LoadPlay ();
		} else {
			Saver.SaveDat (which, 0f);
			Events.TriggerEvent ("LoadGame");
		}
	}

	public void SwitchMS(MenuState inMS)
	{
		// This runs before the equality check, so asking for the current state still closes the
		// oldest open panel.
		FadeCurrent ();
		if (ms == inMS) {
			return;
		}
		switch (inMS) {
		case MenuState.Play:
			print("switch to play");
			// Play fades no panel on; it hands movement back to the player.
			p.MoMode (Player.MoveMode.Play);
			break;
		case MenuState.About:
			uiFadeonCo = StartCoroutine(FadeOnIE(UICG.About, 0f, 1f, true));
			PopMenuPosList (UICG.About);
			break;
		case MenuState.Options:
			uiFadeonCo = StartCoroutine(FadeOnIE(UICG.Options, 0f, 1f, true));
			PopMenuPosList (UICG.Options);
			break;
		case MenuState.Menu:
			uiFadeonCo = StartCoroutine(FadeOnIE(UICG.Menu, 0f, 1f, true));
			PopMenuPosList (UICG.Menu);
			break;
		case MenuState.Instructions:
			uiFadeonCo = StartCoroutine(FadeOnIE(UICG.Instructions, 0f, 1f, true));
			PopMenuPosList (UICG.Instructions);
			break;
		case MenuState.FoxyPaw:
			uiFadeonCo = StartCoroutine(FadeOnIE(UICG.FoxyPaw, 0f, 1f, true));
			PopMenuPosList (UICG.FoxyPaw);
			break;
		default:
			break;
		}
		// Every button is dimmed and the highlight reset, so CheckHilite relights one on the next
		// non-Play frame. On a switch to Play, buttons keeps the previous menu's list.
		ms = inMS;
		foreach (Text t in buttons) {
			t.color = offColor;
		}
		whichHilited = -1;
	}

	void PopMenuPosList(UICG which)
	{
		CanvasGroup cg = uidic [which];
		// Buttons are the children of MenuGRP/Buttons, in hierarchy order.
		buttons = new List<Text> ();
		foreach (Transform t in cg.transform.Find("MenuGRP/Buttons")) {
			buttons.Add(t.GetComponent<Text>());
		}
		float dist = 0.1f;
		menuPos = new List<float>();
		int length = buttons.Count;
		for (int r = 0; r < length; r ++) {		
			// Targets step down by 0.1, centred on the middle. With 5 buttons, floor(2.5)=2 gives
			// 0.2, 0.1, 0, -0.1, -0.2; with 4 buttons, 0.2, 0.1, 0, -0.1.
			menuPos.Add (r * -dist + Mathf.Floor (length / 2f) * dist);
		}
	}
		
	void CheckHilite()
	{
		// The lit button changes only when the nearest target changes. buttons must be non-empty
		// for the indexing below.
		int hilite = Aim ();
		if (hilite != whichHilited) {
			if (whichHilited >= 0) {
				buttons [whichHilited].color = offColor;
			}
			buttons [hilite].color = onColor;
			whichHilited = hilite;
			if (whiteRoom) {
				mc.RandomNoise();
			}
		}	
	}

	void SetHiliteColors()
	{
		if (whiteRoom) {
			onColor = Color.white;
			offColor = Color.black;
		} else {
			onColor = Color.white;
			offColor = new Color (1f, 1f, 1f, 0.25f);
		}
	}

	int Aim()
	{
		// A dot product, not an angle: for a unit forward vector it is the sine of the camera's
		// pitch, 0 looking level and positive looking up.
		float angleBetweenUandCVector = Vector3.Dot (cam.forward, Vector3.up);
		// A target more than 1 away is never chosen, and index 0 is the fallback.
		float min = 1;
		int hilite = 0;
		int i = 0;
		foreach (float f in menuPos) {
			float delta = Mathf.Abs(angleBetweenUandCVector - f);
			if (delta < min) {
				min = delta;
				hilite = i;
			}
			 i++;
		}
		return hilite;
	}

	void Setting(string setting, string which = "TOGGLE")
	{
		// "LOAD" or "TOGGLE" goes to mm.SettingsSet, and the returned value indexes the words
		// array below.
		int i = mm.SettingsSet (setting, which);
		string[] words = new string[] { string.Empty };
		string s = string.Empty;
		Text b = null;

		switch (setting) {
		case "InvertY":
			s = "INVERT MOUSE Y: ";
			words = new string[] { "NO", "YES" };
			b = SettingsButtons [0];
			break;
		case "Sensitivity":
			s = "MOUSE SENSITIVITY: ";
			words = new string[] { "EXTRA LOW", "LOW", "MEDIUM", "HIGH", "EXTRA HIGH" };
			b = SettingsButtons [1];
			break;
		case "Sound":
			s = "SOUND EFFECTS: ";
			words = new string[] { "ON", "OFF" };
			b = SettingsButtons [2];
			break;
		case "Music":
			s = "MUSIC: ";
			words = new string[] { "ON", "HALF", "OFF" };
			b = SettingsButtons [3];
			break;
		case "Reticle":
			s = "RETICLE: ";
			words = new string[] { "EYE", "CROSS", "DOT", "NONE" };
			b = SettingsButtons [4];
			// deal with reticle
			if (whiteRoom) {
				// Activated so ChangeReticle applies; in Start the reticle is hidden again after
				// loading.
				ret.gameObject.SetActive (true);
			}
			ret.ChangeReticle (i);
			break;
		default:
			break;
		}
		// Prefix plus option word; for example, Music with i of 1 gives "MUSIC: HALF".
		b.text = s + words [i];
	}
}
