/*
 * Plays the "basementAmbo" sound from this object at start.
 */
using UnityEngine;

public class Basement : MonoBehaviour {
    private AudioSource caveBuzz;

	// Use this for initialization
	void Start () {
        caveBuzz = AudioManager.MakeSource(gameObject, "basementAmbo");
    }
}
