/*
 * Spins the object about its local Y axis at speed degrees per second until the SunCode event
 * drops the sun. Its own switcher then plays state 1 after 0.75 s and bigsunSS plays state 1 after
 * 4 s. The Overlight also goes to sunfall, and four named proximity triggers get a longer range.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SunOrbit : MonoBehaviour {
	
	public float speed = 40;
	private bool orbiting = true;
	private MeshCollider mc;
	private Rigidbody rb;
	private StateSwitcher ss;
	public StateSwitcher bigsunSS;
	private AudioSource sunBuzz;
	
	// Use this for initialization
	void Start () {
		Events.StartListening("SunCode", SunDrop);
		sunBuzz = AudioManager.MakeSource(transform.GetChild(0).gameObject, "sunBuzz");
		ss = transform.GetComponent<StateSwitcher>();
		mc = transform.GetChild(0).GetComponent<MeshCollider>();
		rb = transform.GetChild(0).GetComponent<Rigidbody>();
	}
	
	void SunDrop() {
		StartCoroutine(TurnSunPhysical());
		AudioManager.MakeSource(transform.GetChild(0).gameObject, "sunBoom");
		Events.StopListening("SunCode", SunDrop);
		ss.AddWait(.75f);
		ss.SwitchState(1, StateSwitcher.How.Play);
		bigsunSS.AddWait(4f);
		bigsunSS.SwitchState(1, StateSwitcher.How.Play);
		Overlight o = FindObjectOfType<Overlight>();
		o.GoToSunfall();
		TurnOnProxes();
	}
	
	void TurnOnProxes() {
		List<Proximity> l = new List<Proximity>();
		l.Add(GameObject.Find("GreenButtonBox").GetComponentInChildren<Proximity>());
		l.Add(GameObject.Find("hatch").GetComponentInChildren<Proximity>());
		l.Add(GameObject.Find("hutDoor").GetComponentInChildren<Proximity>());
		l.Add(GameObject.Find("RedIndicator").GetComponentInChildren<Proximity>());
		
		foreach (Proximity p in l) {
			// Each range is tripled, e.g. 2 becomes 6.
			p.distRange *= 3;
		}
	}
	
	IEnumerator TurnSunPhysical() {
		// After 1.3 s the spin stops, the first child gets its collider and falls under gravity,
		// and the buzz source is removed.
		yield return new WaitForSeconds(1.3f);
		orbiting = false;
		mc.enabled = true;
		rb.isKinematic = false;
		rb.useGravity = true;
		Destroy(sunBuzz);
	}
	
	void Update () {
		if (orbiting) {
			transform.localEulerAngles += Vector3.up * speed * Time.deltaTime;
		}
	}
}
