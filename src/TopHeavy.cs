/*
 * Reacts to named collider hits: frontColl plays state 1, while backColl plays state 2, parents
 * the board Item to this object, enables it and fills boardHole with it; other names are ignored.
 */
using UnityEngine;

public class TopHeavy : MonoBehaviour {
	private StateSwitcher ss;
	public Item boardItem;
	public Hole boardHole;
	// Use this for initialization
	void Start () {
		ss = GetComponent<StateSwitcher>();
	}
	
	public void Triggered(string ins) {
		if (ins == "frontColl") {
			ss.SwitchState(1, StateSwitcher.How.Play);
		}
		else if (ins == "backColl") {
			ss.SwitchState(2, StateSwitcher.How.Play);
			boardItem.transform.parent = transform;
			boardItem.Enable();
			MakeBoardHole();
		}
	}
	
	void MakeBoardHole() {
		boardHole.Filled(boardItem);
	}
}
