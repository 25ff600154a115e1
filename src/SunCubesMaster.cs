/*
 * Waits for enablingEvent to activate every listed cube, and for Clue8Grabbed to set each cube's
 * first-hold event; each handler unsubscribes itself, so it runs once.
 */
using UnityEngine;
using System.Collections.Generic;

public class SunCubesMaster : MonoBehaviour {
	public string enablingEvent;
	public List<Transform> sunCubes = new List<Transform>();
	
	void Start() {
		Events.StartListening(enablingEvent, DropCubes);
		Events.StartListening("Clue8Grabbed", EnterEvents);
	}
	
	public void DropCubes() {
		foreach (Transform t in sunCubes) {
			t.gameObject.SetActive(true);
		}
		Events.StopListening(enablingEvent, DropCubes);
	}
	
	void EnterEvents() {
		Events.StopListening("Clue8Grabbed", EnterEvents);
		foreach (Transform t in sunCubes) {
			Item i = t.GetComponent<Item>();
			i.EventTriggeredOnFirstHold = "DetailSunCube";
		}
	}
}
