/*
 * Moves a hut door through StateSwitcher states, where 2 is opening and 3 is open. Triggered
 * chooses by state: in 0 or 1 it unlocks once BlueModeOn has fired and the Proximity child reports
 * close, and otherwise it shakes; in 2 it opens. Opening listens for SunCubesGathered, which
 * relocks the door. Relocking listens for BasementUnlocked, which reopens it.
 */
using UnityEngine;
using UnityEngine.Events;

public class HutDoor : MonoBehaviour
{
    public BoxCollider bc;
    public MeshCollider mc;
    StateSwitcher ss;
    bool unlockable;
    Proximity prox;
    public bool active = true;

    void Start()
    {
        ss = GetComponent<StateSwitcher>();
        prox = GetComponentInChildren<Proximity>();
        Events.StartListening("BlueModeOn", MakeUnlockable);
    }

    public void Triggered()
    {
        if (ss.state == 0 || ss.state == 1)
        {
            if (unlockable && prox.close)   //when changing to blue mode this unlocks
            {
                Unlock();
            }
            else
            {
                Shake();
            }
        }
        else if (ss.state == 2)
        {
            Open();
        }
        else return;    //still opening..ignore
    }

    void Open()
    {
        ss.SwitchState(3, StateSwitcher.How.Play);
        Events.TriggerEvent("HutDoorOpened");   //hut level
        // Sets active false and turns the mesh collider off until Relock turns it back on.
        Disable();
        AudioManager.MakeSource(transform.GetChild(0).gameObject, "hutDoorOpen");
        Events.StartListening("SunCubesGathered", Relock);
    }

    void Shake()
    {
        ss.SwitchState(1, StateSwitcher.How.Stay);
        AudioManager.MakeSource(transform.GetChild(0).gameObject, "doorShake");
    }

    void MakeUnlockable()
    {
        unlockable = true;
    }

    void Unlock()
    {
        if (mc != null)
        {
            mc.enabled = true;
            mc.tag = "Door";
        }
        Events.StopListening("BlueModeOn", MakeUnlockable);
        active = true;
        ss.AddWait(0.3f);
        AudioManager.MakeSource(transform.GetChild(0).gameObject, "clickOpen");
        ss.SwitchState(2, StateSwitcher.How.Play); //opening
    }

    public void OpenFromLoad()  //jump right to being open
    {
        if (mc != null)
        {
            mc.enabled = true;
            mc.tag = "Door";
        }
        Events.StopListening("BlueModeOn", MakeUnlockable);
        active = true;
        ss.ClearQueue();    //so the delay pause is not added (normally play: beginning pause of 0.3 which isn't needed here)
        ss.SwitchState(2, StateSwitcher.How.NoPlay);//just sets the xform rot
        Open();
    }

    void Disable()
    {
        if (mc != null)
        {
            mc.enabled = false;
        }
        active = false;
    }

    void Relock()
    {
        print("relock");
        unlockable = false;
        ss.ClearQueue();    //resets Switch()
        if (mc != null)
        {
            mc.enabled = true;
            // Unlock already dropped the BlueModeOn listener and unlockable is now false, so
            // Triggered only shakes from here on; the door reopens through BasementUnlocked
            // instead.
            mc.tag = "Button";
        }
        ss.SwitchState(1, StateSwitcher.How.Stay);
        Events.StopListening("SunCubesGathered", Relock);
        Events.StartListening("BasementUnlocked", Reopen);
        AudioManager.MakeSource(gameObject, "metalClose");
    }

    void Reopen()
    {
        ss.SwitchState(2, StateSwitcher.How.Play); //opening
        // Requests state 2 and then state 3 back to back, without the unlock click or the
        // HutDoorOpened event that Open raises.
        ss.SwitchState(3, StateSwitcher.How.Play);
        Disable();
        Events.StopListening("BasementUnlocked", Reopen);
        AudioManager.MakeSource(gameObject, "metalOpen");
    }
}
