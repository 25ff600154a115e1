/*
 * Runs the menu scene: Start picks a white-room view from the saved "Won" flag, then listens for
 * "NewGame" and "LoadGame", which store a "Load" preference and fade to scene 2. SettingsSet reads
 * or cycles a stored integer setting and applies it to the player or AudioManager.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuMaster : MonoBehaviour
{
    public Player p;
    public WhiteRoom w;
    public CanvasControl cc;
    public CamControl camC;

    public static MenuMaster mm;            //public instance

    private void Awake()
    {
        p.transform.position = new Vector3(0, -51f, 0);

        // Set in Awake so other scripts can use mm from their own Start.
        mm = this;
    }

    void Start()
    {
        //change the white room depending on if they have won or not
        if (PlayerPrefs.GetInt("Won", 0) == 0)
        {
            // A missing or 0 flag shows the start menu, 1 the end-game view, and any other value
            // the about view.
            w.StartMenu();
            cc.FadeOffColor("w", 3f);
            cc.won = false;

            FindObjectOfType<AudioManager>().StartOverMenu();
            

        }
        else if (PlayerPrefs.GetInt("Won", 0) == 1)
        {
           
            w.EndGame();
            cc.FadeOffColor("w", 3f);
            cc.EndGameMessages();

            cc.won = true;
        }
        else
        {
            w.StartMenuAbout();
            cc.FadeOffColor("w", 3f);
            cc.won = false;

        }
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
        p.Demobilize();
        // Reset after reading, so the next menu load shows the start menu unless "Won" is set
        // again.
        PlayerPrefs.SetInt("Won", 0);

        Events.StartListening("NewGame", NewGame);
        Events.StartListening("LoadGame", LoadGame);
    }

    public void NewGame()
    {
        
        //overwrite the load
        PlayerPrefs.SetInt("Load", 0);
        StartCoroutine(FadeIntoPlay());
    }

    public void LoadGame()
    {
        // "Load" is stored before fading, so it is already set by the time scene 2 loads.
        PlayerPrefs.SetInt("Load", 1);
        StartCoroutine(FadeIntoPlay());
    }


    public void RestartAtMenu()
    {
        StartCoroutine(FadeIntoMenu());

    }


    public int SettingsSet(string setting, string which)
    {

        //get a default value
        int defaultInt = 0;     //used almost wall
        int maxInt = 1;
        if (setting == "Sensitivity")
        {
            defaultInt = 2;
            maxInt = 4;
        }
        else if (setting == "Reticle")
        {
            maxInt = 3;
        }
        else if (setting == "Music")
        {
            maxInt = 2;
        }
        
        int settingInt = PlayerPrefs.GetInt(setting, defaultInt);
        // Any other value of which only reads. TOGGLE steps up and wraps, e.g. Sensitivity 4
        // becomes 5, exceeds 4, and is stored as 0.
        if (which == "TOGGLE")
        {
            settingInt++;
            if (settingInt > maxInt)
            {
                settingInt = 0;
            }
            PlayerPrefs.SetInt(setting, settingInt);
        }

        //do audio specific settings updates
        if (setting == "Sensitivity" || setting == "InvertY")
        {
            // Runs on plain reads too, so querying a setting also re-applies it.
            p.InitInteractionModel();
        }
        else if (setting == "Music")
        {
            FindObjectOfType<AudioManager>().MusicSetting(settingInt);
        }
        else if (setting == "Sound")
        {
            FindObjectOfType<AudioManager>().SoundSetting(settingInt);
        }

        return settingInt;
    }

    IEnumerator FadeIntoPlay()
    {
        float delay = 1f;
        cc.FadeOnColor("b", delay);
        cc.FadeCurrent();
        FindObjectOfType<AudioManager>().FadeMusic(2f);
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(2);       //0 us unity logo on Desktop, mostly not the point, 

    }
    IEnumerator FadeIntoMenu()
    {
        float delay = 1f;
        cc.FadeOnColor("w", delay);
        cc.FadeCurrent();
        cc.FadeCurrent();
        yield return new WaitForSeconds(delay);
        SceneManager.LoadScene(1);

    }



}
