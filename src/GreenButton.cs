/*
 * Presses a button only when the player is close. In state 0 or 1, a close trigger switches to
 * state 2, fires GreenButtonPressed and disables the collider. A trigger from too far away moves
 * to state 1 with Stay.
 */
using UnityEngine;

public class GreenButton : MonoBehaviour
{
    private StateSwitcher ss;
    private Proximity prox;
    public BoxCollider bc;

    void Start()
    {
        ss = GetComponent<StateSwitcher>();
        prox = GetComponentInChildren<Proximity>();
    }

    public void Triggered()
    {
        if (ss.state == 0 || ss.state == 1)
        {
            if (prox.close)
            {
                ss.SwitchState(2, StateSwitcher.How.Play);
                Events.TriggerEvent("GreenButtonPressed");
                // Disabling the collider prevents any further presses.
                bc.enabled = false;
            }
            else
            {
                ss.SwitchState(1, StateSwitcher.How.Stay);
            }
        }
    }

    public void TriggeredFromLoad()
    {
        ss.ClearQueue();
        ss.SwitchState(2, StateSwitcher.How.NoPlay);
        Events.TriggerEvent("GreenButtonPressed");
        bc.enabled = false;
    }
}
