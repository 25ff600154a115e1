/*
 * Moves a hatch's switcher to state 1 when triggered from state 0 or 1. When the configured event
 * fires, it disables the hatch's collider, stops listening, and after a 0.5 wait switches to 2.
 */
using UnityEngine;

public class BasementHatch : MonoBehaviour {
    private StateSwitcher ss;
    public string enablingEvent;
    public MeshCollider mc;

    // Use this for initialization
    void Start() {
        ss = GetComponent<StateSwitcher>();
        // An empty event name means the hatch is never opened by an event.
        if (enablingEvent != string.Empty)
            Events.StartListening(enablingEvent, OpenAndDisable);
    }

    public void Triggered ()
    {
        if (ss.state == 0 || ss.state == 1)
            ss.SwitchState(1, StateSwitcher.How.Stay);
        else
            return;
    }

    void OpenAndDisable ()
    {
        if (mc != null)
            mc.enabled = false;
        // Stops listening so the opening runs only once.
        Events.StopListening(enablingEvent, OpenAndDisable);
        ss.AddWait(0.5f);
        ss.SwitchState(2, StateSwitcher.How.Play);
    }
}
