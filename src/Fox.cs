/*
 * Moves a character through a scripted chain of states driven by named events. Each handler
 * switches state, unsubscribes itself and subscribes the next step, so steps can only run in
 * order. Two routes lead from the console to the stairs, one through CaveCluePickedUp and one
 * through BasementUnlocked, and both end in state 4. The shared how field is NoPlay only while
 * SetLoad replays steps, which also silences their sounds. A separate SunCode branch ends with
 * left and right look triggers.
 */
using UnityEngine;

public class Fox : MonoBehaviour
{
    private StateSwitcher ss;
    public bool active = true;
    public Transform head;
    public MeshCollider sdb;
    public SimpleTrigger stairTrig;
    public SimpleTrigger consoleTrig;
    public SimpleTrigger endLeftTrig;
    public SimpleTrigger endRightTrig;

    /// <summary>
    /// Mode passed to SwitchState by the chained steps; SetLoad sets it to NoPlay around its
    /// replays and back to Play afterwards.
    /// </summary>
    StateSwitcher.How how;

    void Start()
    {
        ss = GetComponent<StateSwitcher>();
        ss.ClearQueue();
        ss.SwitchState(1, StateSwitcher.How.Play);
        consoleTrig.Disable();
        Events.StartListening("SunCode", WaitOnTop);
    }

    public void SetLoad(int prog)
    {
        // Progress 1 replays the disturb step, 4 the console step and 11 the second stair run, and
        // any other value only clears the queue. Each replay also subscribes the following step's
        // events, so play resumes from there.
        how = StateSwitcher.How.NoPlay;
        ss.ClearQueue();

        if (prog == 1)
        {
            DisturbSleep();
        }
        if (prog == 4)
        {
            RunFromConsole();
        }
        if (prog == 11)
        {
            RunFromDoor2();
        }

        how = StateSwitcher.How.Play;
    }

    private void DisturbSleep()
    {
        ss.SwitchState(2, how);
        sdb.enabled = false;
        Events.StartListening("AnchorLeverPushed", LeverPushed);
        Events.TriggerEvent("FoxDisturb");

        //only play sound if this wasn't a load
        if (how == StateSwitcher.How.Play)
        {
            AudioManager.MakeSource(head.gameObject, "fox1");
        }
            
    }

    private void LeverPushed()
    {
        Events.StopListening("AnchorLeverPushed", LeverPushed);
        // The console trigger is only listened to and enabled after the anchor lever has been
        // pushed.
        Events.StartListening("TrigConsole", RunFromConsole);
        consoleTrig.Enable();
    }

    private void RunFromConsole()
    {
        ss.SwitchState(5, how);
        Events.StopListening("TrigConsole", RunFromConsole);
        Events.StartListening("BasementUnlocked", WaitAtDoor2);
        Events.StartListening("CaveCluePickedUp", WaitAtDoor);
        if (how == StateSwitcher.How.Play)
        {
            AudioManager.MakeSource(head.gameObject, "fox2");
        }
        
    }

    private void WaitAtDoor()
    {
        ss.SwitchState(3, how);
        Events.StartListening("TrigStairs", RunFromDoor);
        stairTrig.Enable();
    }

    private void WaitAtDoor2()
    {
        ss.SwitchState(3, how);
        Events.StartListening("TrigStairs2", RunFromDoor2);
        stairTrig.Enable();
    }

    private void RunFromDoor()
    {
        ss.SwitchState(4, how);
        // Retargets the shared stair trigger so that a later pass fires TrigStairs2, which only
        // WaitAtDoor2 listens for.
        stairTrig.eventTriggered = "TrigStairs2";
        Events.StopListening("TrigStairs", RunFromDoor);
        if (how == StateSwitcher.How.Play)
        {
            AudioManager.MakeSource(head.gameObject, "fox3");
        }
            
    }
    
    private void RunFromDoor2()
    {
        ss.SwitchState(4, how);
        Events.StopListening("TrigStairs2", RunFromDoor2);
        if (how == StateSwitcher.How.Play)
        {
            AudioManager.MakeSource(head.gameObject, "fox3");
        }
    }

    private void WaitOnTop()//On the rec, on top
    {
        ss.SwitchState(6, how);
        Events.StopListening("SunCode", WaitOnTop);
        Events.StartListening("EndLeft", LookLeft);
        Events.StartListening("EndRight", LookRight);
        // Both end triggers are armed together, and each look handler unsubscribes only itself.
        endLeftTrig.Enable();
        endRightTrig.Enable();
    }

    private void LookLeft()
    {
        ss.SwitchState(7, StateSwitcher.How.Play);
        ss.SwitchState(6, StateSwitcher.How.Play);//in case they go right and back left
        Events.StopListening("EndLeft", LookLeft);
    }

    private void LookRight()
    {
        ss.SwitchState(8, StateSwitcher.How.Play);
        ss.SwitchState(6, StateSwitcher.How.Play);
        Events.StopListening("EndRight", LookRight);
    }

    public void Triggered(string which)
    {
        if (which == "startDisturbButton")
        {
            DisturbSleep();
        }
    }
}
