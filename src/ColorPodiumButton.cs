/*
 * A podium button stepped through StateSwitcher states. The first trigger moves it from 0 to 1.
 * The next moves it from 1 to 2: it reports its colour index to ColorSunControl, which turns the
 * other buttons off, and fires a colour-mode event. From 2 it goes to 3 while still reporting to
 * the code check. TriggeredFromLoad replays a press without sound, and TurnOffWithoutPress drops a
 * lit button back to state 1.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ColorPodiumButton: MonoBehaviour 
{
	StateSwitcher ss;
	public Color color;
	public int buttonColor;
	public ColorSunControl csc;
	public Renderer ren;
	public Light selflight;
	public float glow;

	void Start()
	{
		ss = GetComponent<StateSwitcher>();
		selflight.color = color;
		// The base colour is 70% of the way from the button colour to white.
		ren.material.SetColor ("_Color", Color.Lerp (color, Color.white, 0.7f));
	}

	public void Triggered()
	{
		int toState = 0;		
		int fromState = ss.state;
		StopAllCoroutines ();
		ss.StopCurAction ();
		switch (fromState) {
		case 0:
			toState = 1;
			// unpressed, ready to glow
			AudioManager.MakeSource (this.gameObject, "clickOpen");
			break;
		case 1:
			toState = 2;
			// The colour index feeds the code check, then NewButtonPressed turns off every other
			// button and recolours the sun.
			csc.CheckCode(buttonColor);
			csc.NewButtonPressed(buttonColor);
			Trigs ();
			// make me glow
			AudioManager.MakeSource (this.gameObject, "sunButton");
			StartCoroutine (GlowTrans ());
			break;
		case 2:
			ss.SwitchState (3, StateSwitcher.How.Stay);
			AudioManager.MakeSource (this.gameObject, "sunButton");
			csc.CheckCode(buttonColor);
			// Returns early, so the shared How.Play switch below is skipped; state 3 was set with
			// Stay.
			return;
		default:
			break;
		}		
		ss.SwitchState (toState, StateSwitcher.How.Play);
	}
		
	public void TriggeredFromLoad()
	{
		StopAllCoroutines ();
		ss.ClearQueue();
		ss.SwitchState (1, StateSwitcher.How.NoPlay);
		csc.NewButtonPressed (buttonColor);	
		Trigs ();
		StartCoroutine (GlowTrans ());
		ss.SwitchState (2, StateSwitcher.How.Play);
	}

	void Trigs()
	{
		if (name == "GColorButton") {
			Events.TriggerEvent ("GreenModeOn");
		} else if (name == "RColorButton") {
			Events.TriggerEvent ("RedModeOn");
		} else if (name == "BColorButton") {
			Events.TriggerEvent ("BlueModeOn");
		} else if (name == "YColorButton") {
			Events.TriggerEvent ("YellowModeOn");
		}
	}

	void EndOfAction()
	{
		UpdateGlow ();
	}

	void UpdateGlow()
	{
		// Emission is colour × glow × 1.5. GlowTrans reapplies it every frame for 0.5 s, so
		// changes to glow in that time show up.
		ren.material.SetColor ("_EmissionColor", color * glow * 1.5f);
	}

	public void TurnOffWithoutPress()
	{
		// Only a lit button (state 2) turns off and sends its mode-off event.
		if (ss.state == 2) {
			StopAllCoroutines ();
			ss.StopCurAction ();
			ss.SwitchState (1, StateSwitcher.How.NoPlay);
			StartCoroutine (GlowTrans ());
			if (name == "GColorButton") {
				Events.TriggerEvent ("GreenModeOff");
			} else if (name == "RColorButton") {
				Events.TriggerEvent ("RedModeOff");
			} else if (name == "YColorButton") {
				Events.TriggerEvent ("YellowModeOff");
			} else if (name == "BColorButton") {
				Events.TriggerEvent ("BlueModeOff");
			}
		} 
	}

	IEnumerator GlowTrans()
	{
		float dur = 0.5f;
		for (float reps = 0; reps < dur; reps += Time.deltaTime) {
			UpdateGlow ();
			yield return null;
		}
	}
}
