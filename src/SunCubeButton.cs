/*
 * A button acts only from state 0: it plays state 1 and tells the parent SunCube which button it
 * is.
 */
using UnityEngine;

public class SunCubeButton : MonoBehaviour {
	private StateSwitcher ss;
	private SunCube sc;
	public int whichButton;
	
	void Start() {
		ss = GetComponent<StateSwitcher>();
		sc = transform.parent.GetComponent<SunCube>();
	}
	public void Triggered() {
		if (ss.state == 0) {
			ss.SwitchState(1, StateSwitcher.How.Play);
			sc.ButtonPressed(whichButton);
		}
		else {
			return;
		}
	}
}
