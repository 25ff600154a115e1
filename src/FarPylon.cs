/*
 * Advances a pylon through two triggered steps. State 0 opens with FarPylonOpened, state 1
 * switches to state 2 with FarPylonSwitched and lights the red lamp, and state 2 ignores triggers.
 */
using UnityEngine;

public class FarPylon : MonoBehaviour
{
    private StateSwitcher ss;
    public Light redLight;

    void Start()
    {
        ss = GetComponent<StateSwitcher>();
    }

    public void Triggered()
    {
        if (ss.state == 0)
        {
            ss.SwitchState(1, StateSwitcher.How.Play);
            Events.TriggerEvent("FarPylonOpened");
            AudioManager.MakeSource(this.gameObject, "metalOpen");
        }
        else if(ss.state==1)
        {
            ss.SwitchState(2, StateSwitcher.How.Play);
            Events.TriggerEvent("FarPylonSwitched");
            redLight.intensity = 1.2f;
            AudioManager.MakeSource(this.gameObject, "click2");
        }
    }

    public void TriggeredFromLoad()
    {
        // Jumps straight to state 2 with NoPlay and no sound, and still fires the event for
        // listeners.
        ss.SwitchState(2, StateSwitcher.How.NoPlay);
        Events.TriggerEvent("FarPylonSwitched");
        redLight.intensity = 1.2f;
    }


}
