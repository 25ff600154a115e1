using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

//A key script on any item (a big keyhole or vase or flag) that the Hand could pick up, or a Button that the Hand could click
//Goes onto the parent, which often has all the children parts under Kid scripts
public class Item : MonoBehaviour
{
    private Rigidbody rb;

    public string niceName;

    public Hole holeFilled;
    public bool inItsRightPlace;

    public bool nogo;

    //detail manip allows to manip the part like the sheath, but also the levers.
    public bool detailManip;

    private MeshCollider mc;
    private BoxCollider bc;
    public MeshCollider PlayerPhysColl;

    public ManipShaker shaker;

    public int size=1;      //1=small, then big if bigger

    public bool active=true;            //false for nogo objects

    //event triggered on First Hold
    public string EventTriggeredOnFirstHold;

    //drop audio
    public string dropAudio;

    // Start is called before the first frame update
    void Start()
    {
        // Enable and Disable switch whichever collider is found here: the box collider if there is
        // one, otherwise the mesh collider. An item therefore needs one of the two.
        rb = transform.GetComponent<Rigidbody>();
        // Detail child colliders start off. Only HeldDetail switches them on.
        EnableInternalManips(false);
        bc = GetComponent<BoxCollider>();
        if (bc == null)
        {
            mc = GetComponent<MeshCollider>();
        }
        // An item that starts inactive is kinematic and has its collider off from the first frame.
        if (!active)
        {
            Disable();
        }
        if (shaker == null)
        {
            shaker = GetComponent<ManipShaker>();
        }
        if (shaker == null)
        {
            Debug.LogError("Item " + niceName + " has no shaker.");
        }
    }

    public void Grabbed()               //very first phase of grab, prior to hold or detail hold
    {
        // Physics goes off first so the item stops responding to gravity once grabbed. Clearing
        // holeFilled frees that hole for another item.
        PhysicsOff();
        // Stops a settle after an earlier drop, which would turn PlayerPhysColl back on while held.
        StopAllCoroutines();
        //if filled a hole, unfill it, as your top hole
        if (holeFilled != null)
        {
            holeFilled.Unfilled();
            holeFilled = null;
        }
    }

    public void Held()
    {
        EnableInternalManips(false);
        //player phys coll to be turned off now
        if (PlayerPhysColl != null)
        {
            PlayerPhysColl.enabled = false;
        }
        // The first-hold event fires once. Clearing the name stops later holds from firing it
        // again.
        if (EventTriggeredOnFirstHold != string.Empty)
        {
            Events.TriggerEvent(EventTriggeredOnFirstHold);
            EventTriggeredOnFirstHold = string.Empty;
        }
    }

    public void Dropped()
    {
        EnableInternalManips(false);
        // Items in their right place, or marked nogo, freeze and lose their collider instead of
        // falling. Clearing nogo limits that to the first drop.
        if (inItsRightPlace)
        {
            Disable();
            return;
        }
        if (nogo)
        {
            Disable();
            print("Nogo successful");
            nogo = false;
            return;
        }
        PhysicsOn();
        // Unparenting lets the body fall in world space instead of following its old parent.
        transform.parent = null;
        //player phys coll to be turned back on after a delay
        if (PlayerPhysColl != null)
        {
            StartCoroutine(SwitchToKinAfterDrop());
        }
        if (dropAudio != string.Empty)
        {
            AudioManager.MakeSource(gameObject, dropAudio);
        }
    }

    public void HeldDetail()
    {
        EnableInternalManips(true);
    }

    public void Enable()
    {
        active = true;
        if (bc != null)
        {
            bc.enabled = true;
        }
        else
        {
            mc.enabled = true;
        }
        // Re-enabling runs the full drop path, so physics comes back on unless the item is in its
        // right place or nogo.
        Dropped();
    }

    public void Disable()
    {
        active = false;
        PhysicsOff();
        if (bc != null)
        {
            bc.enabled = false;
        }
        else
        {
            mc.enabled = false;
        }
    }

    /// <summary>
    /// Waits at least 2 of the 4 seconds, then freezes the item once both linear and angular speed
    /// fall under 0.1. After 4 seconds it freezes anyway. Either way the player collider comes back
    /// on and the body ends kinematic.
    /// </summary>
    IEnumerator SwitchToKinAfterDrop()
    {
        float dur=4f;
        for (float f=0f; f<dur; f+=Time.deltaTime)
        {
            if (f > dur / 2f)
            {
                if (rb.velocity.magnitude < 0.1f)
                {
                    if (rb.angularVelocity.magnitude < 0.1f)
                    {
                        PlayerPhysColl.enabled = true;
                        PhysicsOff();
                        yield break;
                    }
                }
            }
            yield return null;
        }
        PlayerPhysColl.enabled = true;
        PhysicsOff();
    }


    public void Jitter(float strength=1f)
    {
        shaker.shakeMe(strength);
    }

    public void PassVel(Vector3 forward, Vector3 vel)
    {
        // Throw: 3 units per second along forward, 2 up, plus three quarters of the passed
        // velocity.
        rb.velocity = forward * 3f + Vector3.up * 2f + vel * 0.75f;
        // The int overload of Random.Range excludes its max, so the spin about world X is between
        // -15 and 14.
        rb.AddTorque(new Vector3(Random.Range(-15, 15), 0f, 0f));
    }

    private void PhysicsOn()
    {
        rb.useGravity = true;
        rb.isKinematic = false;
    }

    private void PhysicsOff()
    {
        rb.useGravity = false;
        rb.isKinematic = true;
    }

    private void EnableInternalManips(bool which)
    {
        if (detailManip)
        {
            MeshCollider[] mcs = transform.GetComponentsInChildren<MeshCollider>();
            foreach (MeshCollider a in mcs)
            {
                // GetComponentsInChildren includes the item's own collider. Skipping it keeps the
                // item itself grabbable while the detail parts toggle.
                if (a.transform == transform)
                {
                    continue;
                }
                a.enabled = which;
            }
        }
    }

}
