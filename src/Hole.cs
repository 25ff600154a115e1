/*
 * Holds one Item at a time and reports to the master node that GameMaster.FindMaster returns.
 * Filled stores the item, links it back to this hole and turns the collider off, then runs the
 * combo check before the nogo check. Unfilled undoes the storage and the collider and checks
 * again. When unlockCombo is "Receptacle", the check goes to the Receptacle on the master node.
 */
using UnityEngine;

public class Hole : MonoBehaviour
{
    public Item heldItem;
    BoxCollider bc;
    MeshCollider mc;
    Transform masterNode;
    public string unlockCombo;
    public string[] nogos;
    public int size = 1;
    /// <summary>
    /// If slot 0 is unset, Start fills slots 0 and 1 from the first two children.
    /// </summary>
    public Transform[] holeLocs = new Transform[2];   //holds positions for specifed sizes

    Receptacle rec;
    public bool unlocked;

    void Start()
    {
        bc = GetComponent<BoxCollider>();
        // A MeshCollider is looked up only when no BoxCollider exists, so Enable and Disable
        // switch one collider at most.
        if (bc == null)
        {
            mc = GetComponent<MeshCollider>();
        }
        masterNode = GameMaster.FindMaster(transform);
        if (holeLocs[0] == null)
        {
            if (transform.childCount > 0)
            {
                holeLocs[0] = transform.GetChild(0);
            }
            else
            {
                Debug.LogError(name + "...the hole manipulable needs a designated holeLoc or a default child(0) loc node.");
            }
            if (transform.childCount > 1)
            {
                holeLocs[1] = transform.GetChild(1);
            }            
        }
        if (unlockCombo == "Receptacle")
        {
            rec = masterNode.GetComponent<Receptacle>();
            if (rec == null)
            {
                Debug.LogError(name + "...this hole needs a receptacle above it.");
            }
        }
    }

    public void Filled(Item inItem)
    {
        heldItem = inItem;
        heldItem.holeFilled = this;
        Disable();
        // An item that matches both unlockCombo and a nogo still sends Triggered before it is
        // ejected, and Unfilled then clears unlocked again.
        CheckCombo();
        CheckNogos();
    }

    public void Unfilled()
    {
        heldItem = null;
        Enable();
        CheckCombo();
    }

    void CheckNogos()
    {
        if(nogos.Length==0)
        {
            return;
        }
        foreach(string s in nogos)
        {
            if (heldItem.niceName == s)
            {
                masterNode.SendMessage("Nogo", s);
                heldItem.nogo = true;
                // Unfilled nulls heldItem, so the break stops the loop from reading it on the next
                // pass.
                Unfilled();
                break;
            }
        }
    }

    public void CheckCombo()
    {
        // An empty combo sends nothing and leaves the unlocked flag alone.
        if(unlockCombo == string.Empty)
        {
            return;
        }
        if (unlockCombo == "Receptacle")
        {
            rec.CheckCombo();
        }
        else if (heldItem != null)
        {
            if (heldItem.niceName == unlockCombo)
            {
                masterNode.SendMessage("Triggered");
                unlocked = true;
                heldItem.inItsRightPlace = true;
            }
        }
        else if (unlocked)
        {
            unlocked = false;
        }
    }

    public void Enable()
    {
        if(bc != null)
        {
            bc.enabled = true;
        }
        else if (mc != null)
        {   
            mc.enabled = true;
        }
    }

    public void Disable()
    {
        if (bc != null)
        {
            bc.enabled = false;
        }
        else if (mc != null)
        {
            mc.enabled = false;
        }
    }
}
