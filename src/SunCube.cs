/*
 * Opens a cube's octants as its buttons are pressed: Start collects up to eight child
 * StateSwitchers, and ButtonPressed opens the octants that octAssociations lists for that button.
 * Once the running count reaches eight, Activate shows the hidden first child, plays a sound and
 * fires an event named after the Item.
 */
using UnityEngine;
using System.Collections.Generic;

public class SunCube : MonoBehaviour {
	public Color c;
	public bool activated = false; // this just gets checked by events that exist "since a random point in time, have we activated"
	[System.Serializable]
	public class OctList {
		public int[] olist;
	}
	public List<OctList> octAssociations = new List<OctList>();
	
	public List <StateSwitcher> octrantList = new List<StateSwitcher>();
	private int osOut = 0;
	private Item item;
	private GameObject intSun;
	
	void Start() {
		int i = 0;
		intSun = transform.GetChild(0).gameObject;
		intSun.SetActive(false);
		foreach (Transform t in transform) {
			StateSwitcher s = t.GetComponent<StateSwitcher>();
			if (s!=null) {
				octrantList.Add(s);
				i++;
				if (i>=8) {
					break;
				}
			}
		}
		item = GetComponent<Item>();
	
		Renderer r = transform.GetChild(0).GetComponent<Renderer>();
		r.material.SetColor("_EmissionColor",c*2.8f);
	}
	
	public void ButtonPressed (int which) {
		OctList o = octAssociations[which];
		AudioManager.MakeSource(gameObject, "sunCubeExtend");
		foreach (int i in o.olist) {
			// A random wait of 0 to 0.6 s staggers the octants.
			octrantList[i].AddWait(Random.value*.6f);
			octrantList[i].SwitchState(1, StateSwitcher.How.Play);			
			// Each listed index is counted on every press, repeats included.
			osOut++;
		}
		if (osOut >= 8) {
			Activate();
		}
	}
	
	void Activate() {
		activated = true;
		intSun.SetActive(true);
		AudioManager.MakeSource(gameObject, "sunButton");
		// The event uses the name before the Activated prefix is added.
		Events.TriggerEvent(item.niceName + " Activated");
		item.niceName = "Activated " + item.niceName;
	}
	
	public void AutoActivate() {
		foreach (SunCubeButton scb in transform.GetComponentsInChildren<SunCubeButton>()) {
			scb.Triggered();
		}
	}
}
