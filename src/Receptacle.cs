/*
 * Checks the items held in holes against unlockCombo position by position, either by exact
 * niceName or by substring, and raises a named event only on a change between locked and unlocked.
 * CheckCombo has to be called whenever hole contents change.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class Receptacle : MonoBehaviour {
    public string[] unlockCombo;
    public bool onlyCheckSubstrings;
    public bool unlocked;
    public string EventTriggered;
    public string EventTriggeredRelock;
    public List<Hole> holes = new List<Hole>();

    public void CheckCombo() {
        int correct = 0;
        int i = 0;
        foreach(Hole hole in holes) {
            if(hole.heldItem != null) {
                if(onlyCheckSubstrings) {
                    // Substring mode: a niceName of "Red Key" matches an entry of "Key".
                    if(hole.heldItem.niceName.Contains(unlockCombo[i])) {
                        correct++;
                    }
                } else {
                    if(hole.heldItem.niceName == unlockCombo[i]) {
                        correct++;
                    }
                }
            }
            // Advances for empty holes too, so each hole stays paired with the same combo entry.
            i++;
        }
        // With a three-entry combo, three matches while locked unlocks, and two matches while
        // unlocked relocks.
        if(correct == unlockCombo.Length && !unlocked) {
            Unlocked();
        } else {
            if(unlocked && correct != unlockCombo.Length) {
                Relocked();
            }
        }
    }

    void Unlocked() {
        print("Unlocked");
        if(EventTriggered != string.Empty) {
            Events.TriggerEvent(EventTriggered);
        }
        unlocked = true;
    }

    void Relocked() {
        print("Relocked");
        if(EventTriggeredRelock != string.Empty) {
            Events.TriggerEvent(EventTriggeredRelock);
        }
        unlocked = false;
    }
}
