/*
 * The first trigger in state 0 activates the apse, firing ApseActivated with a sound, and later
 * triggers do nothing.
 */
using UnityEngine;

public class FloorNiche : MonoBehaviour
{
    private StateSwitcher ss;

    void Start()
    {
        ss = GetComponent<StateSwitcher>();
    }

    public void Triggered()
    {
        if (ss.state == 0)
        {
            ss.SwitchState(1, StateSwitcher.How.Play);
            Events.TriggerEvent("ApseActivated");
            AudioManager.MakeSource(this.gameObject, "apseActivate");
        }

    }
}
