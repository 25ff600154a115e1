/*
 * Rotates its object between its starting rotation and the rotations of marker transforms, and
 * plays a sunfall sequence that dims its Light in steps while firing four colour-mode events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Overlight : MonoBehaviour
{
    Quaternion startQ;
    Quaternion raisedQ;
    Quaternion sunfallQ;

    public Transform raisedLoc;
    public Transform sunfallLoc;

    // Start is called before the first frame update
    void Start()
    {
        // Targets are read once here, so moving raisedLoc or sunfallLoc later does not change
        // them.
        startQ = transform.rotation;
        raisedQ = raisedLoc.rotation;
        sunfallQ = sunfallLoc.rotation;
    }

    public void GoToRaised(float wait)
    {
        StartCoroutine(RotCo(raisedQ,wait,9.5f));
    }

    public void GoToStart(float wait)
    {
        StartCoroutine(RotCo(startQ, wait, 5.1f));
    }

    //featuring sunfall
    public void GoToSunfall()
    {
        StartCoroutine(SunFallCo());
    }

    IEnumerator SunFallCo()
    {
        print("Now turning on all...");
        float inc = 0.25f;

        Light l = GetComponent<Light>();
        l.intensity = 0.9f;
        yield return new WaitForSeconds(inc);

        Events.TriggerEvent("YellowModeOn");
        l.intensity = 0.75f;
        yield return new WaitForSeconds(inc);

        Events.TriggerEvent("BlueModeOn");

        l.intensity = 0.5f;
        yield return new WaitForSeconds(inc);
        Events.TriggerEvent("GreenModeOn");
        l.intensity = 0.1f;

        yield return new WaitForSeconds(inc);
        Events.TriggerEvent("RedModeOn");

        l.enabled = false;

        yield return null;
    }
    
    IEnumerator RotCo(Quaternion goalQ, float wait, float dur)
    {

        yield return new WaitForSeconds(wait);

        // Starts from the current rotation, not startQ, so a turn continues from wherever the
        // object is.
        Quaternion fromQ = transform.rotation;

        for (float t = 0f; t < dur; t += Time.deltaTime)
        {
            transform.rotation = Quaternion.Slerp(fromQ, goalQ, Sinusoidal(t / dur));
            yield return null;
        }
        // Snaps to the goal because the loop stops once t reaches dur, before a weight of 1 is
        // applied.
        transform.rotation = goalQ;
    }

    float Sinusoidal(float t)
    {
        // Ease-in-out weight from 0 to 1: t=0 gives 0, t=0.5 gives 0.5, t=1 gives 1.
        return 0.5f *(1f- Mathf.Cos(Mathf.PI * t));
    }
}
