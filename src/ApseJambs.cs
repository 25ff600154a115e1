/*
 * Holds the jamb colliders and a jammed flag. Apse reads the flag and calls Enable and Disable
 * when the shutters change. Triggered jams the jambs for good, plays state 1 and turns the
 * colliders off.
 */
using UnityEngine;
using System.Collections.Generic;

public class ApseJambs : MonoBehaviour {
    private StateSwitcher ss;
    private List<BoxCollider> bcs = new List<BoxCollider>();
    public bool jammed = false;

	// Use this for initialization
	void Start () {
        ss = transform.GetComponent<StateSwitcher>();
        // Fixed child indices: the object needs at least four children with BoxColliders at
        // indices 2 and 3.
        bcs.Add(transform.GetChild(2).GetComponent<BoxCollider>());
        bcs.Add(transform.GetChild(3).GetComponent<BoxCollider>());
	}

    public void Enable()
    {
        foreach (BoxCollider bc in bcs)
            bc.enabled = true;
    }

    public void Disable()
    {
        foreach (BoxCollider bc in bcs)
            bc.enabled = false;
    }

    public void Triggered()
    {
        // Once this is true, Apse keeps the door at state 1 on closing.
        jammed = true;
        ss.SwitchState(1, StateSwitcher.How.Play);
        Disable();
    }
}
