/*
 * Boots the play scene. Awake registers the static instance and resets the Won flag, and Start
 * picks a load path from begin, using the Loader and Saver on the same object. Dev loads slot 0
 * and then replays a fixed series of events. SunCode ends the game, fading to white and returning
 * to scene 1 after a long music sequence. FindMaster searches a transform's ancestors for the Top
 * tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(Loader))]
public class GameMaster : MonoBehaviour
{
    public static GameMaster gm;
    public static float mapBound = 250;

    //player
    public Player p;

    //camera
    public CanvasControl cc;
    public CamControl camC;

    //sets
    public Transform farsets;

    //stream load position
    public int whichToLoad;
    /// <summary>
    /// Start calls camC.AddEvents only when this is set.
    /// </summary>
    public bool camLooks;

    public enum Beginning
    {
        Default, NewGame, Load, Menu, Dev, Milestone
    }
    public Beginning begin = Beginning.NewGame;

    void Awake()
    {
        gm = this;
        farsets.gameObject.SetActive(true);
        PlayerPrefs.SetInt("Won", 0);
    }

    void Start()
    {
        if (camLooks)
        {
            camC.AddEvents();
        }

        Loader l = GetComponent<Loader>();
        Saver s = GetComponent<Saver>();
        FindObjectOfType<AudioManager>().StartOverPlay();
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;

        if (begin == Beginning.Default)
        {
            // A stored Load of 0 means a fresh game: slot 0 is saved, its events are saved and it
            // is loaded, and the intro plays. Otherwise Load(-1) returns the index it loaded, that
            // index's events are saved, and the intro plays only when the index is 0.
            int ppLoad = PlayerPrefs.GetInt("Load", 0);
            print("pp load: " + ppLoad);
            if (ppLoad == 0)
            {
                s.Save(0);
                s.SaveEvents(0);
                l.Load(0);
                p.PlayBeginning();
            }
            else
            {
                int indFin = l.Load(-1);
                s.SaveEvents(indFin);
                if (indFin == 0)
                {
                    p.PlayBeginning();
                }
            }
        }
        else if (begin == Beginning.NewGame)
        {
            l.Load(0);
            p.PlayBeginning();
        }
        else if (begin == Beginning.Load)
        {
            l.Load(-1);
        }
        else if (begin == Beginning.Milestone)
        {
            l.Load(whichToLoad);
        }
        else if (begin == Beginning.Menu)
        {
            SceneManager.LoadScene(1);
        }
        else
        {
            l.Load(0);
            // Only Dev reaches here, since every other enum value is handled above.
            StartCoroutine(EventQueue());
        }

        Events.StartListening("SunCode", Won);

    }

    IEnumerator EventQueue()
    {
        // Each step waits 0.5 s, so all five events have fired about 1.5 s after Start.
        float waitFirst = 0.5f;

        yield return new WaitForSeconds(waitFirst);

        Events.TriggerEvent("CaveCluePickedUp");
        Events.TriggerEvent("RaiseTowerRec");

        yield return new WaitForSeconds(waitFirst);

        Events.TriggerEvent("AnchorLeverPushed");

        yield return new WaitForSeconds(waitFirst);

        Events.TriggerEvent("DoneWithRedLights");
        Events.TriggerEvent("FarPylonSwitched");
    }

    void Won()
    {
        PlayerPrefs.SetInt("Won", 1);
        cc.LongWhiteout();
        StartCoroutine(EndGameIntoMenu());
        // Unsubscribing keeps a repeated SunCode from restarting the ending sequence.
        Events.StopListening("SunCode", Won);
    }

    #region MenuMethods  
    public void QuitToMenu()
    {
        StartCoroutine(FadeIntoMenu());
    }

    public void LoadPlay()
    {
        StartCoroutine(FadeIntoPlay());
    }

    IEnumerator FadeIntoMenu()
    {
        float delay = 1f;
        // The fade is white here and black in FadeIntoPlay, and both switch scenes once the 1 s
        // delay has passed.
        cc.FadeOnColor("w", delay);
        cc.FadeCurrent();
        FindObjectOfType<AudioManager>().FadeMusic(4f);
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(1);
    }

    IEnumerator FadeIntoPlay()
    {
        float delay = 1f;
        cc.FadeOnColor("b", delay);
        cc.FadeCurrent();
        FindObjectOfType<AudioManager>().FadeMusic(4f);
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(2);
    }

    IEnumerator EndGameIntoMenu()
    {
        AudioManager am = FindObjectOfType<AudioManager>();
        am.FadeMusic(8f);
        // The waits add up to 5 + 32 + 28 + 2 = 67 s: the second music starts at 5 s, the whoosh
        // plays at 37 s and the menu loads at 67 s.
        yield return new WaitForSeconds(5f);
        am.StartMusic2();
        yield return new WaitForSeconds(32f);
        AudioManager.MakeSource(am.gameObject, "sunEndWhoosh");
        yield return new WaitForSeconds(28f);
        yield return new WaitForSeconds(2f);
        SceneManager.LoadScene(1);
    }
    #endregion

    static public Transform FindMaster(Transform inT)
    {
        // Checks the parent and then up to three more ancestors, nearest first, and returns the
        // first one tagged Top. A Top more than four levels up is not found, so null is returned
        // with a log line.
        Transform up1 = inT.parent;
        if (up1.tag == "Top") { return up1; }
        Transform up2 = up1.parent;
        if (up2.tag == "Top") { return up2; }
        Transform up3 = up2.parent;
        if (up3.tag == "Top") { return up3; }
        Transform up4 = up3.parent;
        if(up4.tag == "Top") { return up4; }
        print("uh oh..." + inT.name + " doesn't have a master within range");
        return null;
    }

}
