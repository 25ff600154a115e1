/*
 * Holds the four podium buttons and the sun they tint, and checks the order of colour presses.
 * Events unlock the buttons: the anchor lever raises the podium and readies buttons 0 and 1, the
 * far pylon readies button 2, and finishing the red lights readies button 3. Each listener removes
 * itself after it runs. Every press a button reports through CheckCode extends or restarts the
 * entered code, and a full match fires SunCode.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorSunControl: MonoBehaviour 
{
	/// <summary>
	/// The array index is the value CheckCode maps to a letter: 0 Y, 1 G, 2 R, 3 B.
	/// </summary>
	public ColorPodiumButton[] buttonList;
	public enum StarColor { Red, Yellow, Green, Blue };
	public StarColor[] starColorList;
	public StarColor starColor;
	public Renderer starRen;
	public Light starLight;

	public StateSwitcher podiumSS;

	/// <summary>
	/// The letters CheckCode must see in this order.
	/// </summary>
	string finalCode = "YBYGYRRB";
	string code = string.Empty;

	public void NewButtonPressed(int b)
	{
		for (int i = 0; i < buttonList.Length; i++) {
			if (i != b) {
				buttonList [i].TurnOffWithoutPress();
			}
		}
		// Stops any running star fade, so the new one starts from the current colour.
		StopAllCoroutines ();
		SwitchStarColor (starColorList [b]);	
	}

	void Start()
	{
		SwitchStarColor (StarColor.Yellow);
		Events.StartListening ("AnchorLeverPushed", RaisePodium);
		Events.StartListening ("FarPylonSwitched", OpenRed);
		Events.StartListening ("DoneWithRedLights", OpenBlue);
	}

	public void RaisePodium()
	{
		Events.StopListening ("AnchorLeverPushed", RaisePodium);
		podiumSS.SwitchState (1, StateSwitcher.How.Play);
		// Button 0 goes straight to state 2, the lit state, while button 1 only reaches state 1.
		buttonList [0].GetComponent<StateSwitcher> ().SwitchState (2, StateSwitcher.How.Play);
		buttonList [1].GetComponent<StateSwitcher> ().SwitchState (1, StateSwitcher.How.Play);
	}
	public void RaisePodiumFromLoad()
	{
		StopAllCoroutines ();
		Events.StopListening ("AnchorLeverPushed", RaisePodium);
		podiumSS.ClearQueue ();
		podiumSS.SwitchState (1, StateSwitcher.How.NoPlay);
		// Unlike RaisePodium, this puts button 0 in state 1, not 2.
		buttonList [0].GetComponent<StateSwitcher> ().SwitchState (1, StateSwitcher.How.Play);
		buttonList [1].GetComponent<StateSwitcher> ().SwitchState (1, StateSwitcher.How.Play);
	}
	public void OpenRed()
	{
		Events.StopListening ("FarPylonSwitched", OpenRed);	
		buttonList [2].GetComponent<StateSwitcher> ().SwitchState (1, StateSwitcher.How.Play);
	}

	public void OpenBlue()
	{
		Events.StopListening ("DoneWithRedLights", OpenBlue);	
		StateSwitcher ss = buttonList [3].GetComponent<StateSwitcher> ();
		// Delays the switch by 0.4 s.
		ss.AddWait (0.4f);
		ss.SwitchState (1, StateSwitcher.How.Play);
	}

	public void SwitchStarColor(StarColor sc)
	{
		StartCoroutine (SwitchStarColorCo (sc));
	}

	IEnumerator SwitchStarColorCo(StarColor sc)
	{
		Color tsc = Color.black;
		// Fades start from the current emission and light colour, so an interrupted fade carries
		// on from where it stopped. Emission targets use values above 1.
		Color fsc = starRen.material.GetColor ("_EmissionColor");
		Color flc = starLight.color;
		Color tlc = Color.black;
		LensFlare lf = starLight.GetComponent<LensFlare> ();
		switch (sc) {
		case StarColor.Red:
			tsc = new Color (3.3f, 0.34f, 0);
			tlc = new Color (1f, 0.30f, 0);
			break;
		case StarColor.Yellow:
			tsc = new Color (3f, 2.25f, 0f);
			tlc = new Color (1f, 0.75f, 0f);
			break;
		case StarColor.Green:
			tsc = new Color (0f, 2.8f, 1f);
			tlc = new Color (0f, 1f, 0.45f);
			break;
		case StarColor.Blue:
			tsc = new Color (0, 1.55f, 3);
			tlc = new Color (0, 0.50f, 1);
			break;
		}
		float dur = 1.2f;
		for (float reps = 0; reps < dur; reps += Time.deltaTime) {
			starRen.material.SetColor ("_EmissionColor", Color.Lerp (fsc, tsc, reps / dur));
			starLight.color = Color.Lerp (flc, tlc, reps / dur);
			lf.color = starLight.color;
			yield return null;
		}
		// starColor changes only when the fade completes.
		starColor = sc;
	}

	public void CheckCode(int i)
	{
		bool keepCode = false;
		string s = string.Empty;

		switch (i) {
		case 0:
			// yellow
			s = "Y";
			break;
		case 1:
			s = "G";
			break;
		case 2:
			s = "R";
			break;
		case 3:
			s = "B";
			break;
		}
		// Each branch accepts the next letter after a correct prefix; for example, "YBY" plus G
		// becomes "YBYG". A wrong letter restarts the code with that letter, so "YBYG" followed by
		// B becomes "B".
		if (code == "Y" && s == "B") {
			keepCode = true;
		} else if (code == "YB" && s == "Y") {
			keepCode = true;
		} else if (code == "YBY" && s == "G") {
			keepCode = true;
		} else if (code == "YBYG" && s == "Y") {
			keepCode = true;
		} else if (code == "YBYGY" && s == "R") {
			keepCode = true;
		} else if (code == "YBYGYR" && s == "R") {
			keepCode = true;
		} else if (code == "YBYGYRR" && s == "B") {
			keepCode = true;
		}
		
		if (keepCode == true) {
			code += s;
		} else {
			code = s;
		}
		// A match fires SunCode; any later press then restarts the code from that press's letter.
		if (code == finalCode) {
			Events.TriggerEvent ("SunCode");
		}
	}
}
