/*
 * Reacts to a trigger only while its StateSwitcher is in state 1. It then moves to state 2, calls
 * AddDestroyMe and adds one to the RedLightsControl found on its grandparent. Each fade adds a
 * random 0–2 wait before the state switch.
 */
using UnityEngine;

public class RedLight : MonoBehaviour {
    StateSwitcher ss;
    RedLightsControl RLC;

    void Awake() {
        ss = GetComponent<StateSwitcher>();
        RLC = transform.parent.parent.GetComponent<RedLightsControl>();
    }

    public void Triggered() {
        switch(ss.state) {
            case 0:
                return;
            case 1:
                ss.SwitchState(2, StateSwitcher.How.Play);
                ss.AddDestroyMe();
                RLC.AddOne();
                break;
            case 2:
                return;
        }
    }

    public void FadeIn() {
        ss.AddWait(Random.Range(0f, 2f));
        ss.SwitchState(1, StateSwitcher.How.Play);
    }

    public void FadeOut() {
        ss.AddWait(Random.Range(0f, 2f));
        ss.SwitchState(3, StateSwitcher.How.Play);
    }
}
