/*
 * Turns and shakes the player's camera (this object's first child) toward marker transforms in
 * response to story events. Each handler calls UpdateEvents with a progress code that stops
 * listening to its own event and starts the next, so every look runs once and in order. RotCam
 * slerps the camera toward a marker along the curve ac, clearing lookFree while it turns, then
 * hands the result to the Player. ShakeCam jitters the local position, and SetRot cancels both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class CamControl : MonoBehaviour
{

    Player p;
    Transform cam;

    /// <summary>
    /// Filled in child order of lookLocT. Handlers use indices 0 to 8, so nine markers are needed.
    /// </summary>
    private List<Transform> lookLocs = new List<Transform>();
    public bool lookFree;
    public Transform lookLocT;
    public AnimationCurve ac;

    // Use this for initialization
    void Start()
    {
        // Needs a Player on the parent and the camera as this object's first child.
        p = transform.parent.GetComponent<Player>();
        cam = transform.GetChild(0);

        if (lookLocT != null)
        {
            foreach (Transform t in lookLocT)
            {
                lookLocs.Add(t);
            }
        }

        lookFree = true;
    }

    public void AddEvents ()
    {
        Events.StartListening("AnchorLeverPushed", LookPodium);
        Events.StartListening("RaiseTowerRec", LookTowerRec);
        Events.StartListening("SunCode", SunDrop);
    }

    public void SunDrop ()
    {
        StartCoroutine(SunDropCO());
    }

    public void SetRot (Vector3 rot)
    {
        // Cancels any running turn or shake so neither overrides the rotation set here, and gives
        // back the free look and the rest position that they would have restored.
        StopAllCoroutines();
        lookFree = true;
        cam.localPosition = Vector3.zero;
        cam.localEulerAngles = rot;
        p.setPitchYaw();
    }

    IEnumerator SunDropCO ()
    {
        // The shake and turn start together. After 10 seconds the far clip plane grows to 2000,
        // and a growing "in" shake starts 16 seconds later and lasts 40.
        StartCoroutine(ShakeCam("out", 0.2f, 0.45f));
        StartCoroutine(RotCam(lookLocs[1], 0.7f, 0.1f));
        Events.StopListening("SunCode", SunDrop);
        yield return new WaitForSeconds(10f);
        Camera camera = cam.GetComponent<Camera>();
        camera.farClipPlane = 2000f;
        StartCoroutine(ShakeCam("in", 0.3f, 40f, 16f));
    }

    /// <summary>
    /// Codes mark story stages: 85 and 105 fall between 8 and 9 and between 10 and 11. Each handler
    /// passes its own code, so only one branch matches per call.
    /// </summary>
    public void UpdateEvents (int prog)
    {
        if (prog == 3)
        {
            Events.StopListening("AnchorLeverPushed", LookPodium);
            Events.StartListening("GreenModeOn", LookSunGreen);
        }
        if (prog == 4)
        {
            Events.StopListening("GreenModeOn", LookSunGreen);
            Events.StartListening("RedModeOn", LookSunRed);
        }
        if (prog == 6)
        {
            Events.StopListening("RedModeOn", LookSunRed);
            Events.StartListening("DoneWithRedLights", LookPodiumBlue);
        }
        if (prog == 8)
        {
            Events.StopListening("DoneWithRedLights", LookPodiumBlue);
            Events.StartListening("SunCubesGathered", LookTable);
            Events.StartListening("BlueModeOn", LookBlueLatch);
        }
        if (prog == 85)
        {
            Events.StopListening("BlueModeOn", LookBlueLatch);
        }
        if (prog == 9)
        {
            Events.StopListening("SunCubesGathered", LookTable);
            Events.StartListening("BasementUnlocked", LookBaseHatch);
        }
        if (prog == 10)
        {
            Events.StopListening("BasementUnlocked", LookBaseHatch);
        }
        if (prog == 105)
        {
            Events.StopListening("RaiseTowerRec", LookTowerRec);
            Events.StartListening("CubeTowerUnlocked", LookApse);
        }
        if (prog == 11)
        {
            Events.StopListening("CubeTowerUnlocked", LookApse);
        }
    }

    void LookPodium ()
    {
        StartCoroutine(ShakeCam("out", 0.2f, 1f));
        StartCoroutine(RotCam(lookLocs[0], 1.5f, 0.5f));
        UpdateEvents(3);
    }

    void LookSunGreen()
    {
        StartCoroutine(ShakeCam("out", 0.1f, 0.25f));
        StartCoroutine(RotCam(lookLocs[1], 1f, 0.1f));
        UpdateEvents(4);
    }

    void LookSunRed()
    {
        StartCoroutine(ShakeCam("out", 0.1f, 0.25f));
        StartCoroutine(RotCam(lookLocs[1], 1f, 0.1f));
        UpdateEvents(6);

        // This second turn starts after 2.7, once the first (0.1 wait plus 1 of turning) has ended
        // at 1.1.
        StartCoroutine(RotCam(lookLocs[3], 0.7f, 2.7f));
    }

    void LookPodiumBlue()
    {
        StartCoroutine(RotCam(lookLocs[2], 0.6f, 0.5f));
        UpdateEvents(8);
    }

    void LookBlueLatch ()
    {
        StartCoroutine(RotCam(lookLocs[8], 0.6f, 0.2f));
        UpdateEvents(85);
    }

    void LookTowerRec()
    {
        UpdateEvents(105);

        StartCoroutine(ShakeCam("out", 0.1f, 0.25f));
        StartCoroutine(RotCam(lookLocs[4], 0.8f, 0.1f));
    }
    
    void LookApse()
    {
        UpdateEvents(11);

        StartCoroutine(ShakeCam("out", 0.1f, 0.5f));
        StartCoroutine(RotCam(lookLocs[5], 2f, 0.1f));
    }

    void LookTable ()
    {
        UpdateEvents(9);
        StartCoroutine(RotCam(lookLocs[6], 1f, 0.1f));
    }

    void LookBaseHatch ()
    {
        UpdateEvents(10);
        StartCoroutine(RotCam(lookLocs[7], 1f, 0.1f));
    }

    IEnumerator RotCam(Transform lookLoc, float dur, float waitFirst = 0f)
    {
        yield return new WaitForSeconds(waitFirst);

        // Cleared only after the wait and set again at the end; overlapping turns each do the
        // same.
        lookFree = false;

        Quaternion fQ = cam.rotation;
        // The target is computed once after the wait, so the turn ends facing where the marker was
        // from the camera's position at that moment.
        Vector3 relativePos = lookLoc.position - cam.position;
        Quaternion tQ = Quaternion.LookRotation(relativePos, Vector3.up);

        for (float t = 0f; t < dur; t += Time.deltaTime)
        {
            // The curve is sampled over normalised time from 0 to 1, so its shape sets the easing.
            // The loop stops before t reaches dur, so the rotation is set exactly to tQ
            // afterwards.
            cam.rotation = Quaternion.Slerp(fQ, tQ, ac.Evaluate(t / dur));
            yield return null;
        }

        lookFree = true;

        cam.rotation = tQ;
        p.setPitchYaw();
    }

    IEnumerator ShakeCam(string which = "out", float intensity = 0.1f, float dur = 0.5f, float waitFirst = 0f)
    {
        yield return new WaitForSeconds(waitFirst);

        for (float t = 0f; t < dur; t += Time.deltaTime)
        {
            // Each axis offset lies within ±0.05·intensity, and y spans 1.5 times as far. "out"
            // fades from full to zero and "in" grows from zero. For example, with intensity 0.2
            // halfway through "out", x stays within ±0.005.
            if (which == "out")
                cam.localPosition = (0.1f * new Vector3(Random.value - 0.5f, (Random.value - 0.5f) * 1.5f, Random.value - 0.5f)) * intensity * (1f - (t / dur));
            else
                cam.localPosition = (0.1f * new Vector3(Random.value - 0.5f, (Random.value - 0.5f) * 1.5f, Random.value - 0.5f)) * intensity * (t / dur);
            yield return null;
        }

        // "in" ends by chaining a 0.4-second "out" shake at the same intensity, which then resets
        // the position.
        if (which == "out")
            cam.localPosition = Vector3.zero;
        else
            StartCoroutine(ShakeCam("out", intensity, 0.4f));
    }
}
