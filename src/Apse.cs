/*
 * Runs the apse's moving parts through their own StateSwitcher and those of the door, windows,
 * apsegraf and guard rail, along with a light, collider sets and child holes. Raise and lower
 * requests are only heard after "ApseActivated" has fired once. Raising, lowering and the cube
 * tower lock events all go through ApseShuttersToggle, which flips the stored state between open
 * and a closed variant that depends on whether the jambs are jammed. ApseCloseFromLoad sets up the
 * closed, jammed layout directly without toggling.
 */
using UnityEngine;
using System.Collections.Generic;

public class Apse : MonoBehaviour {
    private StateSwitcher ss;
    public StateSwitcher doorSS;
    public Overlight light;
    private Hole[] holesList;
    public GameObject[] colls;
    public ApseJambs apseJambs;
    public List<StateSwitcher> windowSSList = new List<StateSwitcher>();
    public StateSwitcher apsegrafSS;
    public StateSwitcher guardRailSS;

    /// <summary>
    /// Read by ApseShuttersToggle to pick which way to flip, so it must match the door and windows.
    /// </summary>
    public State state = State.Closed;
    public enum State { Open, Closed, ClosedDoorJammed, InBetween };

	// Use this for initialization
	void Start () {
        // The holes are gathered once here, so any Hole added under this object later is not
        // toggled.
        ss = GetComponent<StateSwitcher>();
        Events.StartListening("ApseActivated", ApseActivated);
        Events.StartListening("CubeTowerUnlocked", ApseShuttersToggle);
        Events.StartListening("CubeTowerRelocked", ApseShuttersToggle);
        holesList = GetComponentsInChildren<Hole>();
	}

    void RaiseApse()
    {
        // Only states 0 and 2 can be raised from, so a second raise while already at 1 does
        // nothing. The timer is read before SwitchState so the light starts from the switcher's
        // current timing.
        if (ss.state == 0 || ss.state == 2)
        {
            light.GoToRaised(ss.GetTimer());

            ss.SwitchState(1);
            apsegrafSS.SwitchState(2);
            // The toggle flips whatever state is stored, so the shutters follow raise and lower
            // only while the stored state agrees with the apse's position.
            ApseShuttersToggle();
            guardRailSS.AddWait(1.75f);
            guardRailSS.SwitchState(1);
        }
    }

    void LowerApse ()
    {
        if (ss.state == 1)
        {
            light.GoToStart(ss.GetTimer());

            ss.SwitchState(2);
            // The apsegraf and guard rail get different waits when lowering than when raising (4
            // versus 1.75 on the rail).
            apsegrafSS.AddWait(2f);
            apsegrafSS.SwitchState(1);
            ApseShuttersToggle();
            guardRailSS.AddWait(4f);
            guardRailSS.SwitchState(2);
        }
    }

    /// <summary>
    /// Activates exactly the collider object at index whichOn and deactivates every other one. For
    /// example, ChangeColls(2) with three entries leaves only colls[2] on; an index outside the
    /// array turns them all off.
    /// </summary>
    private void ChangeColls(int whichOn)
    {
        int i = 0;
        foreach (GameObject c in colls)
        {
            if (whichOn == i)
                c.SetActive(true);
            else
                c.SetActive(false);
            i++;
        }
    }

    private void ApseActivated()
    {
        // Stops listening first so activation runs once. Raise and lower are registered only
        // afterwards, so those events are ignored before activation.
        Events.StopListening("ApseActivated", ApseActivated);

        apsegrafSS.AddWait(2f);
        apsegrafSS.SwitchState(1);

        Events.StartListening("RaiseApse", RaiseApse);
        Events.StartListening("LowerApse", LowerApse);
    }

    /// <summary>
    /// Flips between open and closed. A jammed door stays at 1 even when closing.
    /// </summary>
    void ApseShuttersToggle ()
    {
        int windowState = 0;
        int doorState = 0;
        State newState = State.Closed;

        // Both closed variants open the same way. The jambs are re-enabled only if they have not
        // jammed, and every hole is enabled.
        if (state == State.Closed || state == State.ClosedDoorJammed)
        {
            windowState = 1;
            doorState = 1;
            newState = State.Open;
            if (!apseJambs.jammed)
                apseJambs.Enable();
            ChangeColls(1);
            foreach (Hole h in holesList)
                h.Enable();
        }
        else
        {
            windowState = 2;
            // With jammed jambs the door is held at 1, the second collider set is used, and only
            // holes named "jamb" are disabled.
            if (apseJambs.jammed)
            {
                doorState = 1;
                newState = State.ClosedDoorJammed;
                ChangeColls(2);
                foreach (Hole h in holesList)
                {
                    if (h.name == "jamb")
                        h.Disable();
                }
            }
            else
            {
                // Unjammed closing moves the door to 2 and turns off the jambs and every hole.
                doorState = 2;
                newState = State.Closed;
                apseJambs.Disable();
                ChangeColls(0);
                foreach (Hole h in holesList)
                    h.Disable();
            }
        }

        foreach (StateSwitcher sws in windowSSList)
        {
            // Each window waits a random amount between 0.2 and 0.95 before switching, which
            // staggers them.
            sws.AddWait(Random.value * 0.75f + 0.2f);
            sws.SwitchState(windowState);
        }

        // A jammed door is already at 1, so this check keeps it from being switched again.
        if (doorSS.state != doorState)
            doorSS.SwitchState(doorState);

        state = newState;
    }

    /// <summary>
    /// Sets the jammed-closed result directly, not through the toggle. The window queues are
    /// cleared so earlier switches do not run, and the windows jump to 2 with NoPlay. Holes and
    /// jambs are left as they are.
    /// </summary>
    public void ApseCloseFromLoad()
    {
        state = State.ClosedDoorJammed;
        doorSS.SwitchState(1, StateSwitcher.How.Play);
        ChangeColls(2);
        foreach (StateSwitcher sws in windowSSList)
        {
            sws.ClearQueue();
            sws.SwitchState(2, StateSwitcher.How.NoPlay);
        }
    }
}
