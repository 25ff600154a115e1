/*
 * Toggles a mesh collider two levels down and reacts to a plank by playing state 1, dropping an
 * item, and returning to state 0.
 */
using UnityEngine;

public class ApseJambsWin : MonoBehaviour {
    private StateSwitcher ss;
    private MeshCollider mc;

    // Use this for initialization
    void Start () {
        ss = transform.GetComponent<StateSwitcher>();
        mc = transform.GetChild(0).GetChild(1).GetComponent<MeshCollider>();
    }

    public void Enable()
    {
        mc.enabled = true;
    }

    public void Disable()
    {
        mc.enabled = false;
    }

    public void Nogo (string s)
    {
        // Any string other than "Plank" is ignored. The three switcher calls are made in order:
        // switch to 1, drop, switch back to 0.
        if (s == "Plank")
        {
            ss.SwitchState(1, StateSwitcher.How.Play);
            ss.AddDropItem();
            ss.SwitchState(0, StateSwitcher.How.Play);
        }
    }
}
