using UnityEngine;


//A script making an object shake, optional consequence or audclip upon describe, to be put on a Clue Target, or anything
public class ManipShaker : MonoBehaviour
{

    private Vector3 startPos;
    private Vector3 startRot;
        
    //pass a string to an event triggered on start shake
    public string eventTriggeredOnTouch;

    public string audClipName;  //triggerable aud clips
    private AudioSource a;  //audio

    // strength perc
    float strength = 0.006f;

    //how long it takes to grab the object, in seconds
    public float grabTime = 0.5f;

    //which ways it shakes
    public bool rotate = true;
    public bool translate = true;


    // Start is called before the first frame update
    void Start()
    {
        // Start captures a rest pose. startShake captures it again before each shake.
        startPos = transform.localPosition;
        startRot = transform.localEulerAngles;
    }


    /// <summary>   
    /// stores the rest pose, fires the touch event and starts the audio clip
    /// </summary>
    public void startShake()
    {
        // Re-capturing here makes endShake return to the pose at shake start. Calling startShake
        // mid-shake would capture the jittered pose.
        startPos = transform.localPosition;
        startRot = transform.localEulerAngles;
        if (eventTriggeredOnTouch != string.Empty)
        {
            Events.TriggerEvent(eventTriggeredOnTouch);
        }

        if (audClipName != string.Empty)
        {
            a = AudioManager.MakeSource(gameObject, audClipName);
        }
    }

    /// <summary>   
    /// to be called in late update while hand is describing, and fade off ctrl as well
    /// </summary>
    public void shakeMe(float perc)
    {

        if (translate)
        {
            // Each axis is offset by up to ±(perc + 0.2) × 0.006. For example, perc 1 gives
            // ±0.0072 units.
            transform.localPosition = startPos + new Vector3(Random.value * 2 - 1, Random.value * 2 - 1, Random.value * 2 - 1) * (perc + 0.2f) * strength;
        }

        if (rotate)
        {
            // Rotation jitter is 0.18 degrees per unit of (perc + 0.2). For example, perc 1 gives
            // ±0.216 degrees per axis.
            transform.localEulerAngles = startRot + new Vector3(Random.value * 2 - 1, Random.value * 2 - 1, Random.value * 2 - 1) * 10 * (perc + 0.2f) * strength * 3;
        }
        
    }

    public void endShake()
    {
        transform.localPosition = startPos;
        transform.localEulerAngles = startRot;
        if (a != null)
        {
            // Destroys only the AudioSource component, which ends the clip. The GameObject stays.
            Destroy(a);
        }
    }

}
