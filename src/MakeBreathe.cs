using UnityEngine;
using UnityEngine.UI;

//A script made to make the CAP text float
public class MakeBreathe : MonoBehaviour
{
    public CanvasGroup cg;

    private float timer;


    // Update is called once per frame
    void Update()
    {
        timer += Time.deltaTime;
        // Alpha swings between 0.35 and 1.15. One cycle takes about 2.1 seconds (2π / 3).
        cg.alpha = 0.75f + 0.4f * Mathf.Sin(timer * 3f);
    }
}
