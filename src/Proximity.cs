/*
 * Drives a renderer's emission colour, optional alpha and an optional light from the distance
 * between this object and proxTrans. While active, each frame maps that distance to perc, shapes
 * it with falloffCurve and applies it, and switches the glow off once when perc falls to 0.1 or
 * lower. Named events toggle active through Enable and Disable, and each of those subscribes to
 * the opposite event. Start must run first so that homeTrans and origColor are captured.
 */
using UnityEngine;
using UnityEngine.Events;

public class Proximity : MonoBehaviour {
    public Transform proxTrans;
    Transform homeTrans;
    public Renderer ren;
    public Light glowLight;
    public Color glowColor;
    Color origColor;
    public bool fadeAlphaToo;
    public Vector2 distRange = new Vector2(3, 5);
    public float glowLightMult = 2;
    public float glowColorMult = 2;
    public AnimationCurve falloffCurve;
    public bool active;
    public string enablingEvent;
    public string disablingEvent;

    public float perc;
    public bool close;

    void Start() {
        homeTrans = ren.transform;
        // Read before Enable or Disable, so a GlowOff run from Start keeps the material's own colour.
        origColor = ren.material.GetColor("_Color");
        if(glowLight != null) {
            glowLight.color = glowColor;
        }
        if(active) {
            Enable();
        } else {
            Disable();
        }
    }

    // Update is called once per frame
    void Update() {
        if(active) {
            proxTest();
        }
    }

    public void GlowOff() {
        // Multiplying by zero gives black with zero alpha, so the emission is fully cleared.
        ren.material.SetColor("_EmissionColor", glowColor * 0);
        if(fadeAlphaToo) {
            // Restores the original RGB with zero alpha, so the object becomes invisible rather
            // than tinted.
            ren.material.SetColor("_Color", new Color(origColor.r, origColor.g, origColor.b, 0));
        }
        if(glowLight != null) {
            glowLight.intensity = 0;
        }
    }

    void proxTest() {
        var dist = Vector3.Distance(transform.position, proxTrans.position);
        // Linear map where distRange.x gives 1 and distRange.y gives 0, with no clamping: with
        // (3,5), dist 4 gives 0.5 and dist 2 gives 1.5.
        perc = 1 - (dist - distRange.x) / (distRange.y - distRange.x);
        // With the default range, this holds while the distance is below 4.8.
        if(perc > .1f) {
            // close records that glow is being applied, so that GlowOff runs only once on leaving
            // the range instead of every frame.
            if(!close) {
                close = true;
            }
            var powers = falloffCurve.Evaluate(perc);
            ren.material.SetColor("_EmissionColor", glowColor * powers * glowColorMult);
            if(fadeAlphaToo) {
                // While near, alpha follows the curve and RGB comes from glowColor, not origColor.
                ren.material.SetColor("_Color", new Color(glowColor.r, glowColor.g, glowColor.b, powers));
            }
            if(glowLight != null) {
                glowLight.intensity = powers * glowLightMult;
            }
        } else {
            if(close) {
                close = false;
                GlowOff();
            }

        }
    }

    void Enable() {
        // The unsubscribe is skipped when no enabling event is set.
        if(enablingEvent != string.Empty) {
            Events.StopListening(enablingEvent, Enable);
        }
        Events.StartListening(disablingEvent, Disable);
        active = true;
    }

    void Disable() {
        Events.StartListening(enablingEvent, Enable);
        Events.StopListening(disablingEvent, Disable);
        active = false;
        // Clears the glow at once, since Update stops calling proxTest once active is false.
        GlowOff();
    }
}
