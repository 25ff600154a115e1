/*
 * Enables an elevator's colliders and entry animation once its configured event fires. After that,
 * button triggers become raise or lower animations plus RaiseApse or LowerApse events, and any
 * other trigger string is ignored.
 */
using UnityEngine;

public class ElevatorBox : MonoBehaviour
{
    private StateSwitcher ss;
    public string enablingEvent;
    public MeshCollider[] mcs;

    private void Start()
    {
        ss = GetComponent<StateSwitcher>();
        Events.StartListening(enablingEvent, Enable);

        Disable();
    }

    public void Triggered(string ins)
    {
        if (ins == "buttonUp")
        {
            ss.SwitchState(2, StateSwitcher.How.Play);
            Events.TriggerEvent("RaiseApse");
        }
        else if (ins == "buttonDown")
        {
            ss.SwitchState(3, StateSwitcher.How.Play);
            Events.TriggerEvent("LowerApse");
        }
    }

    private void Enable()
    {
        // Unsubscribing first makes Enable run at most once, even if the enabling event fires
        // again.
        Events.StopListening(enablingEvent, Enable);

        ss.AddWait(1f);
        ss.SwitchState(1, StateSwitcher.How.Play);
        foreach (MeshCollider mc in mcs)
        {
            mc.enabled = true;
        }
    }

    private void Disable()
    {
        foreach (MeshCollider mc in mcs)
        {
            mc.enabled = false;
        }
    }
}
