/*
 * Sways child 1 along a sine path inside a box given by child 0's scale. When triggered while
 * Proximity perc is above 0.5, it counts as caught on the grandparent's RedLightsControl and plays
 * a poof with particles.
 */
using UnityEngine;

public class RedLight2 : MonoBehaviour {
    Transform bound;
    Transform rl;
    Vector2 bounds;
    Vector2 rando;
    float timer;
    StateSwitcher ss;
    RedLightsControl RLC;
    float baseSpeed = 0.3f;

    Proximity prox;
    Transform part;

    void Awake() {
        ss = GetComponent<StateSwitcher>();
        RLC = transform.parent.parent.GetComponent<RedLightsControl>();
        prox = transform.GetComponent<Proximity>();
        part = transform.GetChild(1).GetChild(0);
    }

    void Start() {
        bound = transform.GetChild(0);
        rl = transform.GetChild(1);
        // Half-extents minus a margin of half the depth. A scale of (4,2,1) gives (1.75, 0.75).
        bounds = new Vector2((bound.localScale.x - bound.localScale.z / 2f) / 2f, (bound.localScale.y - bound.localScale.z / 2f) / 2f);

        // Hidden only after its scale has been read for bounds.
        bound.gameObject.SetActive(false);
        timer = 0;
        // Dividing by the half-extent makes the peak speed, bounds times rate, equal to 0.21–0.39
        // on each axis whatever the box size.
        rando = new Vector2(Random.Range(baseSpeed * .7f, baseSpeed * 1.3f) / bounds.x, Random.Range(baseSpeed * .7f, baseSpeed * 1.3f) / bounds.y);
    }

    // Update is called once per frame
    void Update() {
        timer += Time.deltaTime;
        rl.localPosition = new Vector2(bounds.x * Mathf.Sin(timer * rando.x), bounds.y * Mathf.Sin(timer * rando.y));
    }

    public void Triggered() {
        // Uses the shared Proximity value; with its default range this means closer than 4 units.
        if(prox.perc > .5f) {
            RLC.AddOne();
            ss.SwitchState(1, StateSwitcher.How.Play);
            ss.AddDestroyMe();
            AudioManager.MakeSource(gameObject, "poof");
            part.gameObject.SetActive(true);
            print("Got one");
        }
    }

    public void FadeIn() {
        ss.ClearQueue();
        // Sets state 3 without playing it, then waits and plays state 2, so the fade-in always
        // starts from state 3.
        ss.SwitchState(3, StateSwitcher.How.NoPlay);        
        ss.AddWait(Random.Range(0f, 2f));
        ss.SwitchState(2, StateSwitcher.How.Play);
    }

    public void FadeOut() {
        ss.AddWait(Random.Range(0f, 2f));
        ss.SwitchState(3, StateSwitcher.How.Play);
        ss.AddDisable();
    }
}
