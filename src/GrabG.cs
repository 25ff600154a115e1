/*
 * Moves objects into and out of the player's hand and runs the fanned clue inventory. A grab eases
 * an object toward heldLoc, then parents it there and settles it to the local origin. A put eases
 * an item into a Hole's locations and then releases the hand through Player. Clues are counted in
 * cluesOwned, kept in clues, and stowed in the first empty slot under ilsub. StateSwitcher
 * animations on the inventory and stow objects drive show, hide and stow, and the grab, move and
 * stow coroutine handles are each stopped before a new one starts.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

public class GrabG : MonoBehaviour
{
    public Transform[] locs;
    public Transform heldLoc;
    public Transform stowLoc;
    StateSwitcher stowSS;
    Transform inventoryLoc;
    public Transform ilsub;
    StateSwitcher ilSS;
    /// <summary>
    /// Slots are kept in hierarchy order, and FindEmptySlot fills them in that order.
    /// </summary>
    List<Transform> inventorySlots = new List<Transform>();
    List<Clue> clues = new List<Clue>();
    public Clue focusedClue;
    public bool inventoryUp;
    /// <summary>
    /// True from ShowInventory until the show animation's time has passed, and a stow that
    /// completes meanwhile leaves its clue active.
    /// </summary>
    bool inventoryComingUp;
    Coroutine grabCo;
    Coroutine moveCo;
    Coroutine stowCo;
    Player p;
    public int cluesOwned;

    void Start()
    {
        // Assumes ilsub sits two levels below the inventory object, and that the Player is the
        // first child of this object's parent.
        inventoryLoc = ilsub.parent.parent;
        ilSS = inventoryLoc.GetComponent<StateSwitcher>();
        stowSS = stowLoc.GetComponent<StateSwitcher>();
        p = transform.parent.GetChild(0).GetComponent<Player>();
        InitInventory();
    }

    private void InitInventory()
    {
        foreach (Transform slot in ilsub)
        {
            if (slot.name == "null")
            {
                continue;
            }
            else
            {
                inventorySlots.Add(slot);
            }
            
        }
    }

    private void ArrangeInventory(int numSlots)
    {
        int i = 0;
        // Spreads the slots over 35 + 5 degrees per clue. For 3 clues the total is 50 and
        // angleEach is 25. Because angleEach * i+1 is (angleEach * i) + 1, the pivot angles are
        // -24, 1 and 26, each lowered by 0 or 1, since the integer Random.Range(-1, 1) returns -1
        // or 0. With one clue, half the total is used as the step. Every entry of inventorySlots
        // is placed, and numSlots only sets the angles.
        float totalAngle = 35 + numSlots * 5;
        float angleEach = 0;
        if (numSlots == 1)
        {
            angleEach = totalAngle / 2;
        }
        else
        {
            angleEach = totalAngle / (numSlots - 1);
        }
        // Resets any rotation left by MoveInventory before the fan is rebuilt.
        ilsub.localEulerAngles = Vector3.zero;
        ilsub.localPosition = new Vector3(0, -0.4f, 0);

        // Each slot goes onto a temporary pivot at the origin, and the pivot is rotated. The slot
        // is then pushed 0.4 up and 0.03 * i forward in the pivot's frame and reparented to ilsub
        // with its world pose kept, which swings it out to its fan angle.
        Transform pivot = new GameObject().transform;
        pivot.SetParent(ilsub, false);
        foreach (Transform t in inventorySlots)
        {
            t.localPosition = Vector3.zero;
            pivot.localPosition = Vector3.zero;
            pivot.localEulerAngles = Vector3.zero;
            t.parent = pivot;
            pivot.localEulerAngles = new Vector3(0, 0, -totalAngle / 2 + (angleEach * i+1) + UnityEngine.Random.Range(-1, 1));
            t.localEulerAngles = new Vector3(-5, -10, -90);
            t.localPosition += new Vector3(0, 0.4f+UnityEngine.Random.Range(-1,1)*.01f, .03f*i);
            t.parent = ilsub;
            i++;
        }
        Destroy(pivot.gameObject);
    }

    public void FocusOneClue(Transform t)
    {
        // Clues are matched by name. Null clears the focus, and the name of the current focus does
        // nothing. A new name raises every clue with that name and lowers all the others.
        bool newFocus = false;
        if (t == null)
        {
            if (focusedClue != null)
            {
                focusedClue.Lower();
                focusedClue = null;
            }

            return;
        }

        if (focusedClue == null)
        {
            newFocus = true;
        }
        else if (t.name != focusedClue.name)
        {
            newFocus = true;
        }
        
        if(newFocus)
        {
            foreach (Clue c in clues)
            {
                if (c.name == t.name)
                {
                    c.Raise();
                    focusedClue = c;
                }
                else
                {
                    c.Lower();
                }
            }
        }
    }

    public void MoveHeldLoc(int pos, float dur = 0, float waitFirst = 0)
    {
        if (moveCo != null)
            StopCoroutine(moveCo);
        // With dur 0 the pose is snapped at once and waitFirst is ignored. Any running move is
        // stopped in both cases, so it cannot overwrite the new pose.
        if (dur == 0)
        {
            heldLoc.localPosition = locs[pos].localPosition;
            heldLoc.localRotation = locs[pos].localRotation;
        }
        else
        {
            moveCo = StartCoroutine(MoveHeldLocIE(pos, dur, waitFirst));
        }
    }


    public void StowClue(Clue clue)
    {
        if (stowCo != null)
            StopCoroutine(stowCo);
        stowCo = StartCoroutine(StowClueIE(clue));
        AudioManager.MakeSource(clue.gameObject, "invUp");
    }

    IEnumerator StowClueIE(Clue clue, float waitFirst = 0)
    {
        // Parenting to stowLoc first makes the clue move with it while stow state 1 plays.
        clue.transform.parent = stowLoc;
        yield return new WaitForSeconds(waitFirst);
        // The value SwitchState returns is used as the time to wait for the stow state.
        var waitTemp = stowSS.SwitchState(1, StateSwitcher.How.Play);
        yield return new WaitForSeconds(waitTemp);
        
        // Find empty inventory slot
        clue.transform.parent = FindEmptySlot();
        clue.ZeroLocPos();
        // If inventory isn't up, deactivate the clue so it can't be handled
        if (!inventoryComingUp)
        {
            clue.gameObject.SetActive(false);
        }
        stowSS.SwitchState(0, StateSwitcher.How.NoPlay);
    }

    private Transform FindEmptySlot()
    {
        // Returns the first slot with no child. When all slots are filled it returns null, and the
        // clue being placed ends up at the scene root.
        Transform empt = null;
        foreach (Transform t in inventorySlots)
        {
            if (t.childCount == 0)
            {
                empt = t;
                break;
            }
        }

        return empt;
    }
    
    /// <summary>
    /// With one clue the fan is skipped and the clue goes straight to the hand, dropping a held
    /// item. Otherwise any held object is dropped and the fan opens 0.3 s later.
    /// </summary>
    public void ShowInventory()
    {
        ArrangeInventory(cluesOwned);
        AudioManager.MakeSource(heldLoc.gameObject, "invUp");
        // inventoryUp stays false here because no fan is opened.
        if (cluesOwned == 1)
        {
            if (p.heldItem != null)
                p.AbortHold(false);
            Clue c = clues[0];
            c.gameObject.SetActive(true);
            p.heldClue = c;
            GoGrabClue(c);
            inventoryUp = false;
        }
        else
        {
            float waitTemp = 0;
            if (p.holding)
            {
                p.AbortHold(false);
                // The 0.3 s is passed to ShowInventoryIE as an added wait before the fan
                // animation.
                waitTemp = 0.3f;
            }
            inventoryComingUp = true;
            StartCoroutine(ShowInventoryIE(waitTemp));
        }
    }

    public void MoveInventory(float x)
    {
        ilsub.localEulerAngles += new Vector3(0, 0, x * 30);
    }

    public void HideInventory()
    {
        StartCoroutine(HideInventoryIE());
        // A clue that is already in the hand keeps its raised pose and its focus.
        if (focusedClue != null && focusedClue != p.heldClue)
        {
            focusedClue.Lower();
            focusedClue = null;
        }

    }

    IEnumerator HideInventoryIE()
    {
        //do animator
        var waitTemp = ilSS.SwitchState(2, StateSwitcher.How.Play);

        // The flags drop at once, so any stow that finishes from now on deactivates its clue.
        inventoryUp = false;
        inventoryComingUp = false;
        // Clues turn off from halfway through the hide animation, one every 0.1 s. The held clue
        // is skipped but still costs its 0.1 s.
        yield return new WaitForSeconds(waitTemp/2);
        
        // Turn off clues
        foreach (Clue c in clues)
        {
            if (c != p.heldClue)
            {
                c.gameObject.SetActive(false);
            }
            
            yield return new WaitForSeconds(0.1f);
        }
    }

    IEnumerator ShowInventoryIE(float waitFirst)
    {
        if (waitFirst != 0)
        {
            ilSS.AddWait(waitFirst);
        }

        // Clues then switch on 0.1 s apart, so 4 clues take 0.4 s. inventoryUp becomes true once
        // all are on, and inventoryComingUp clears a further waitMore seconds later.
        var waitMore = ilSS.SwitchState(1, StateSwitcher.How.Play);

        foreach (Clue c in clues)
        {
            c.gameObject.SetActive(true);
            yield return new WaitForSeconds(0.1f);
        }
        inventoryUp = true;
        yield return new WaitForSeconds(waitMore);
        inventoryComingUp = false;
    }

    IEnumerator MoveHeldLocIE(int pos, float dur, float waitFirst)
    {
        // The start pose is read before waitFirst, so the move begins from where heldLoc was when
        // it was requested.
        Quaternion fQ = heldLoc.localRotation;
        Vector3 fP = heldLoc.localPosition;
        Quaternion tQ = locs[pos].localRotation;
        Vector3 tP = locs[pos].localPosition;

        yield return new WaitForSeconds(waitFirst);
        for (float f = 0; f < dur; f += Time.deltaTime)
        {
            float easeT= Sinusoidal(f / dur);
            heldLoc.localPosition = Vector3.Lerp(fP, tP, easeT);
            heldLoc.localRotation = Quaternion.Slerp(fQ, tQ, easeT);
            yield return null;
        }

        // The loop ends before f / dur reaches 1, so the exact target is set afterwards.
        heldLoc.localPosition = tP;
        heldLoc.localRotation = tQ;
    }

    #region GrabM
    public void GoGrabItem(Item gi)
    {
        StopGrabCo();
        gi.Grabbed();
        // Items use grab position 2 and clues use position 0, set instantly before the object
        // flies to heldLoc.
        MoveHeldLoc(2);//Grab position
        grabCo = StartCoroutine(Grab(gi.transform, "Item"));//This'll move it
    }

    public void GoGrabClue(Clue gc)
    {
        StopGrabCo();
        MoveHeldLoc(0);//Grab position

        //Clues go right to the right place because clicking on inventory
        grabCo = StartCoroutine(Grab(gc.transform, "Clue"));//This'll move it
        AudioManager.MakeSource(gc.gameObject, "clue");

        // Only a clue that is not yet owned is counted and added, and re-grabbing an owned clue
        // from the inventory just moves it.
        if (!gc.owned)
        {
            cluesOwned += 1;
            gc.PickedUp();
            p.heldClue = gc;
            clues.Add(gc);
        }
    }

    /// <summary>
    /// Puts a clue straight into the next empty slot, hidden, with no animation or sound.
    /// </summary>
    public void InsertClue(Clue gc)
    {
        cluesOwned += 1;
        gc.PickedUp();
        clues.Add(gc);
        gc.transform.parent = FindEmptySlot();
        gc.ZeroLocPos();
        gc.gameObject.SetActive(false);
    }

    public void GoPut(Item it, Hole dest)
    {
        StopGrabCo();
        grabCo = StartCoroutine(Put(it, dest));
    }

    public void StopGrabCo()
    {
        if (grabCo != null)
            StopCoroutine(grabCo);
    }
    #endregion

    #region EasingF
    float Sinusoidal(float t)
    {
        // Eases from 0 to 1, slowly at both ends: t = 0.25 gives about 0.15 and t = 0.5 gives 0.5.
        return 0.5f * (1.0f - Mathf.Cos(Mathf.PI * t));
    }
    #endregion

    /// <summary>
    /// Reaches the same end state as Put without any motion, and without the AbortHold call.
    /// </summary>
    public void GoPutLoad(Item it, Hole dest)
    {
        var gt = it.transform;
        Transform dt = dest.holeLocs[0];

        gt.parent = dt;
        gt.position = dt.position;
        gt.rotation = dt.rotation;
        dest.Filled(it);
    }

    IEnumerator Put(Item it, Hole dest)
    {
        float dur = 0.5f;
        var gt = it.transform;
        Transform dt = dest.holeLocs[0];
        // holeLocs needs at least two entries. A null second entry means one 0.5 s move into
        // holeLocs[0], and otherwise there are two 0.25 s legs through holeLocs[1].
        Transform dt2 = dest.holeLocs[1];
        Quaternion fQ = gt.rotation;
        Vector3 fP = gt.position;
        gt.parent = dt;

        if (dt2 == null)
        {
            Quaternion tQ = dt.rotation;
            Vector3 tP = dt.position;

            for (float f = 0; f < dur; f += Time.deltaTime)
            {
                float easeT = Sinusoidal(f / dur);
                gt.position = Vector3.Lerp(fP, tP, easeT);
                gt.rotation = Quaternion.Slerp(fQ, tQ, easeT);
                yield return null;
            }
        }
        else
        {
            dur *= 0.5f;
            Quaternion tQ = dt2.rotation;
            Vector3 tP = dt2.position;

            for (float f = 0; f < dur; f += Time.deltaTime)
            {
                float easeT = Sinusoidal(f / dur);
                gt.position = Vector3.Lerp(fP, tP, easeT);
                gt.rotation = Quaternion.Slerp(fQ, tQ, easeT);
                yield return null;
            }

            fQ = dt2.rotation;
            fP = dt2.position;
            tQ = dt.rotation;
            tP = dt.position;

            for (float f = 0; f < dur; f += Time.deltaTime)
            {
                float easeT = Sinusoidal(f / dur);
                gt.position = Vector3.Lerp(fP, tP, easeT);
                gt.rotation = Quaternion.Slerp(fQ, tQ, easeT);
                yield return null;
            }
        }

        // The hole is told it is filled before the hand is released with AbortHold(true).
        dest.Filled(it);
        p.AbortHold(true);
    }

    IEnumerator Grab(Transform g, String which)//ITEM vs CLUE
    {
        float snapSpeed = 8f;//the closer t gets to 1, the faster it snaps
        float dur = 0.5f;
        Quaternion fQ = g.rotation;
        Vector3 fP = g.position;
        Quaternion tQ = heldLoc.rotation;
        // The target pose is captured once, so moving heldLoc during the grab is not followed.
        Vector3 tP = heldLoc.position;

        for (float f = 0; f < dur; f += Time.deltaTime)
        {
            // During the first third of the 0.5 s the move is eased, but it only reaches
            // Sinusoidal(0.33), about a quarter of the way. After that, each frame closes
            // deltaTime * 8 of the remaining gap, about 13% per frame at 60 fps.
            if (f < dur*0.33f)
            {
                float easeT = Sinusoidal(f / dur);

                g.position = Vector3.Lerp(fP, tP, easeT);

                g.rotation = Quaternion.Slerp(fQ, tQ, easeT);
            }
            else
            {//The dt makes it not overshoot... because the closer this target position is, the higher the delta t becomes...
                g.position = Vector3.Lerp(g.position, tP, Time.deltaTime * snapSpeed);

                g.rotation = Quaternion.Slerp(g.rotation, tQ, Time.deltaTime * snapSpeed);
            }
            
            yield return null;
        }
        
        // if called from grabbing an item
        if (which == "Item")
        {
            EndGrabItem(g);
        }
        else
        {
            // if called from grabbing a clue
            EndGrabClue(g);
        }
    }

    private void EndGrabClue(Transform g)
    {
        // Parenting keeps the world pose, and HeldSettle then eases the local offset to zero.
        // HeldSettle is stored in grabCo, so StopGrabCo cancels it too.
        g.SetParent(heldLoc, true);
        grabCo = StartCoroutine(HeldSettle(g));
        p.holding = true;
    }

    private void EndGrabItem(Transform g)
    {
        Item i = g.GetComponent<Item>();
        p.heldItem = i;
        p.grabbedItem = null;
        i.Held();
        g.SetParent(heldLoc, true);
        grabCo = StartCoroutine(HeldSettle(g));
        p.holding = true;
    }

    IEnumerator HeldSettle(Transform g)
    {//The bit that will make the G.o. rotate and shimmy into the right place in the player's hands
        float dur = 0.5f;
        float snapSpeed = 8f;
        for (float f = 0; f < dur; f += Time.deltaTime)
        {
            g.localPosition = Vector3.Lerp(g.localPosition, Vector3.zero, Time.deltaTime * snapSpeed);

            g.localRotation = Quaternion.Slerp(g.localRotation, Quaternion.identity, Time.deltaTime * snapSpeed);

            yield return null;
        }
        // Snaps exactly onto the hand after the 0.5 s approach, which never fully closes the gap.
        g.localPosition = Vector3.zero;
        g.localRotation = Quaternion.identity;
    }
}
