using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serialised with BinaryFormatter. Renaming, removing or retyping a field stops existing save
/// files from reading back.
/// </summary>
[System.Serializable]
public class PlayerData
{
    public string name;
    public int progress;
    public float timer;
}

//only lets the saved player data through when reading the save file
public class PlayerDataBinder : System.Runtime.Serialization.SerializationBinder
{
    /// <summary>
    /// Any type other than PlayerData makes Deserialize throw, so a file holding other objects
    /// fails to load instead of building them.
    /// </summary>
    public override System.Type BindToType(string assemblyName, string typeName)
    {
        if (typeName == typeof(PlayerData).FullName)
        {
            return typeof(PlayerData);
        }
        throw new System.Runtime.Serialization.SerializationException("Unexpected type in save file: " + typeName);
    }
}


//A script that uses the Saver data to laod up the game.
public class Loader : MonoBehaviour
{
    public Player p;
    public CamControl camC;
    public Timer td;
    public CanvasControl cc;
    public SunCubesMaster scm;
    public ColorSunControl csc;
    private string filePath;
    private int loadedProgress;

    //pieces to position
    [Header("Stuff to Set...")]
    public Fox fox;
    public YellowHatch yellowHatch;
    public SimpleManip lever;
    public SimpleManip sheath;
    public GreenButton greenButton;
    public Item key;
    public Hole keyhole;
    public FarPylon farp;
    public RedLightsControl rlc;
    public HutDoor hutdoor;
    public Receptacle tableRec;
    public Receptacle basementRec;
    public Receptacle towerRec;
    public Hole apseFloor;
    public TopHeavy topHeavy;
    public Hole jamb0;
    public Item board;
    public Apse apse;

    //clues
    public List<Clue> clues = new List<Clue>();

    //color buttons
    public List<ColorPodiumButton> colorButtons = new List<ColorPodiumButton>();

    //key temp transform 
    private List<Transform> scList = new List<Transform>();

    //now awake instead of start, to go early due to the async loading of scenes
    private void Awake()
    {
        //get the file path
        filePath = Saver.FilePath();

        //gather the SC temp transforms onto a list to use to set the cubes in different positions
        foreach (Transform a in scm.sunCubes)
        {
            // scList fixes the cube order. SunCubesToNiches uses that order to index
            // tableRec.holes.
            scList.Add(a);
        }
    }


    /// <summary>   
    /// //overridden integer takes presedence on loading (like from menu)
    /// </summary>
    /// <returns>The load the progress int as the loaded game progress</returns>
    /// <param name="prog">Progress, if -1, use from file.</param>
    public int Load(int prog=-1)
    {

        // A prog other than -1 wins even when a save file exists, and the timer then stays 0. With
        // no file and prog -1, progress stays -1, so no stage block in SetMapOnLoad runs.
        int progress = 0;
        float timer = 0f;
        //start off with 0, unless loading a previous presaved game
        if (System.IO.File.Exists(filePath) && prog==-1)
        {
            
            System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
            bf.Binder = new PlayerDataBinder();
            using System.IO.FileStream file = System.IO.File.Open(filePath, System.IO.FileMode.Open);
            PlayerData data = (PlayerData)bf.Deserialize(file);
            file.Close();
            print("Loading, " + data.name + " prog: " +data.progress + " t: " +data.timer);
            progress = data.progress;
            timer = data.timer;
        }
        else
        {
            progress = prog;
        }
        //set the timer
        print("setting timer: " + timer);
        td.SetTimer(timer);
        // Returns before the map is set. The stages are applied over the following frames.
        StartCoroutine(SetMapOnLoad(progress));

        return progress;

    }


    /// <summary>
    /// Replays every stage up to prog in order behind a black screen; e.g. prog 5 runs blocks 1 to
    /// 5. Each block relies on the earlier ones having run, and later blocks overwrite the player
    /// position and camera. Timed waits run only for the stage equal to prog, so earlier stages
    /// pass quickly.
    /// </summary>
    IEnumerator SetMapOnLoad(int prog)
    {
        
        cc.BlackOn();
        yield return null;
        

        //load all the ones that should be active after p01
        if (prog >= 1)
        {
            yield return null;
            // clues needs at least 10 entries for prog 11 or more. colorButtons needs at least 4
            // entries for prog 8 or more.
            p.gg.InsertClue(clues[0]);
            //do the first static meshes arrangement
            
            fox.SetLoad(1);
            yellowHatch.TriggeredFromLoad();
            
            //move the positions
            p.transform.position = new Vector3(-0.6f, 0f, 3.8f); //onfoot position
            camC.SetRot(new Vector3(-8f, 164f, 0f));

        }
        //done
        if (prog >= 2)
        {
            yield return null;
            p.gg.InsertClue(clues[1]);
            p.gg.InsertClue(clues[2]);

            //next position    
            p.transform.position = new Vector3(5.6f, 0f, -27.5f);
            camC.SetRot(new Vector3(8f, 0f, 0f));
        }

        //p3
        if (prog >= 3)
        {
            yield return null;

            //fix the camera look so that the validcamlook ranges are set correctly 
            camC.UpdateEvents(prog);
            lever.TriggeredFromLoad();

            //next position
            p.transform.position = new Vector3(-27.5f, 0f, 18.4f);
            camC.SetRot(new Vector3(8f, 162f, 0f));

            if (prog > 3)
            {
                csc.RaisePodiumFromLoad();
            }
            else
            {
                yield return new WaitForSeconds(1.5f); //wait for the camera to fade up
            }
        }

        
        //p4
        if (prog >= 4)
        {

            yield return null;
            camC.UpdateEvents(prog);
            p.gg.InsertClue(clues[3]);
            sheath.TriggeredFromLoad();
            //set fox to mid way rotations
            fox.SetLoad(4);
            Events.TriggerEvent("YellowModeOff");

            //color the ColorPodium Button for yellow, which should get loaded already
            colorButtons[1].TriggeredFromLoad();
            
            //next position
            p.transform.position = new Vector3(3.2f, 0f, -2f);
            camC.SetRot(new Vector3(23f, 290f, 0f));

            //if not completed, start it running
            if (prog == 4)
            {
                yield return new WaitForSeconds(0.4f);
                greenButton.Triggered();
            }
            //if done, set the objects
            else
            {
                greenButton.TriggeredFromLoad();
            }
        }
        

        //p5
        if (prog >= 5)
        {
            yield return null;
            p.gg.InsertClue(clues[4]);

            //next position
            p.transform.position = new Vector3(-110f, 0f, -30f);
            camC.SetRot(new Vector3(38f, 96f, 0f));
            if (prog == 5)
            {

                // At exactly stage 5 the key is put in the keyhole and disabled. Past it, the hole
                // is marked filled and the key object destroyed.
                p.gg.GoPut(key, keyhole);
                key.Disable();
                yield return new WaitForSeconds(0.15f);
            }
            else
            {
                keyhole.Filled(key);
                Destroy(key.gameObject);
            }


        }

        //p6
        if (prog >= 6)
        {
            yield return null;
            camC.UpdateEvents(prog);
            p.gg.InsertClue(clues[5]);
            farp.TriggeredFromLoad();

            //next position
            p.transform.position = new Vector3(-21.5f, 3.05f, 3.1f);
            camC.SetRot(new Vector3(28f, 108f, 0f));
            yield return null;

            //re-enable the color buttons
            colorButtons[2].TriggeredFromLoad();
            if (prog == 6)
            {
                yield return new WaitForSeconds(0.25f);
            }

        }

        //p7
        if (prog >= 7)
        {
            yield return null;
            p.gg.InsertClue(clues[6]);
            rlc.KillAllButLastLoad();

            //next position
            yield return null;
            p.transform.position = new Vector3(3f, 0f, 7f);
            camC.SetRot(new Vector3(6f, 200f, 0f));
        }

        //p8
        if (prog >= 8)
        {
            yield return null;
            Events.TriggerEvent("DoneWithRedLights");
            rlc.DoneWithRedLights();


            camC.UpdateEvents(prog);
            camC.UpdateEvents(85);
            yield return null;
            //re-enable the color buttons
            colorButtons[3].TriggeredFromLoad();

            //next position
            p.transform.position = new Vector3(-1f, 0f, -3.5f);
            camC.SetRot(new Vector3(6f, 0f, 0f));

            hutdoor.OpenFromLoad();
        }

        //p9
        if (prog >= 9)
        {
            yield return null;
            camC.UpdateEvents( prog);
            p.gg.InsertClue(clues[7]);

            //next position
            p.transform.position = new Vector3(3f, -6f, 12f);
            camC.SetRot(new Vector3(16f, 152f, 0f));
            //sun cubes

            yield return null;

            // Cubes are dropped first, then placed one per table hole in scList order. tableRec
            // needs at least as many holes as there are cubes.
            SunCubesToNiches();
            yield return null;

            //set up the sun cubes master SGA
            Events.TriggerEvent("SunCubesGathered");
            //if p9, wait just a couple of seconds, if further, almost alraedy done
            if (prog == 9)
            {
                yield return new WaitForSeconds(0.5f); //long enough to see
            }
        }

        //p10
        if (prog >= 10)
        {
            yield return null;
            //camera stuff
            camC.UpdateEvents(prog);
            cc.StopListeningCloseUp();

            //sun cube stuff
            p.gg.InsertClue(clues[8]);

            //next position
            p.transform.position = new Vector3(6f, -6f, 8f);
            camC.SetRot(new Vector3(6f, 180f, 0f));
            ActivateAllSunCubes();

            if (prog == 10)
            {
                yield return new WaitForSeconds(2f); //wait for them to rotate quite a bit, looks cool
            }

            // Cubes are matched by niceName. A cube matching none of the four names is left where
            // it is.
            SunCubesToBaseRec();
        }

        //p11
        if (prog >= 11)
        {
            //gui stuff
            yield return null;
            fox.SetLoad( 11);
            p.gg.InsertClue(clues[9]);

            //next position
            p.transform.position = new Vector3(20.5f, 0f, 6.1f);
            camC.SetRot(new Vector3(-3f, 35f, 0f));

            //sun cubes
            yield return null;

            StateSwitcher tss = towerRec.transform.GetComponent<StateSwitcher>();
            // The tower receptacle jumps to state 1 without playing its transition.
            tss.SwitchState(1, StateSwitcher.How.NoPlay);
            camC.UpdateEvents(105);

            if (prog == 11)
            {
                yield return new WaitForSeconds(1.75f); //wait for the tower sunfall to have not happened - does not look as good already done
            }
            // Sets the camera events back to the stage value after the 105 call.
            camC.UpdateEvents(prog);
            
            SunCubesToTowerRec();

        }

        //p12
        if (prog >= 12)
        {
            //gui stuff
            yield return null;

            //sc board
            p.transform.position = new Vector3(30f, 1.2f, 33.2f);
            camC.SetRot(new Vector3(36f, 200f, 0f));
            p.gg.GoPutLoad(board, jamb0);
            // Tower hole 2 is the red cube's hole in SunCubesToTowerRec. It is emptied before
            // RedCubeToApse moves that cube to the apse floor.
            towerRec.holes[2].Unfilled();


            yield return null;

            apse.ApseCloseFromLoad();
            //wait for the top heavy to have gone down
            if (prog == 12)
            {
                yield return new WaitForSeconds(1.1f);
            }
            else
            {
                yield return null;
            }

            //panel stuff
            RedCubeToApse();

        }


        //p13
        if (prog >= 13)
        {
            if (prog == 13)
            {
                
                yield return new WaitForSeconds(1.1f); //wait for any topheavy staff to complete
                

            }
            else
            {
                yield return null;
            }
        }
        

        loadedProgress = prog;
        //when all assigned, turn the camera control back on
        cc.FadeOffColor("black", 3f);
        p.FadeOnCtrl(3f);
        // Removes only this component. Load cannot be run again on it, and this coroutine ends
        // here.
        Destroy(this);

    }

    private void ActivateAllSunCubes()
    {
        //for each of the sun cubes
        foreach (Transform sc in scList)
        {
            //get the SG script
            SunCube scg = sc.GetComponent<SunCube>();

            //make it active
            scg.AutoActivate();
        }

    }

    private void SunCubesToNiches()
    {
        //drop all SC first
        scm.DropCubes();
        int i = 0;

        //for each of the sun cubes
        foreach (Transform sc in scList)
        {
            Item sci = sc.GetComponent<Item>();
            print(sci.name);
            p.gg.GoPutLoad(sci, tableRec.holes[i]);
            i++;
        }

        print("cubes active and in Niches");
    }

    private void SunCubesToBaseRec()
    {
        //for each of the sun cubes
        foreach (Transform sc in scList)
        {
            Item sci = sc.GetComponent<Item>();
            if (sci.niceName == "Activated Green SunCube")
            {
                p.gg.GoPutLoad(sci, basementRec.holes[0]);
            }
            else if (sci.niceName == "Activated Blue SunCube")
            {
                p.gg.GoPutLoad(sci, basementRec.holes[1]);
            }
            else if (sci.niceName == "Activated Yellow SunCube")
            {
                p.gg.GoPutLoad(sci, basementRec.holes[2]);
            }
            else if (sci.niceName == "Activated Red SunCube")
            {
                p.gg.GoPutLoad(sci, basementRec.holes[3]);
            }
        }

        print("cubes in Base Rec");
    }

    private void SunCubesToTowerRec()
    {
        //for each of the sun cubes
        foreach (Transform sc in scList)
        {
            Item sci = sc.GetComponent<Item>();
            if (sci.niceName == "Activated Blue SunCube")
            {
                p.gg.GoPutLoad(sci, towerRec.holes[0]);
            }
            else if (sci.niceName == "Activated Green SunCube")
            {
                p.gg.GoPutLoad(sci, towerRec.holes[1]);
            }
            else if (sci.niceName == "Activated Red SunCube")
            {
                p.gg.GoPutLoad(sci, towerRec.holes[2]);
            }
            else if (sci.niceName == "Activated Yellow SunCube")
            {
                p.gg.GoPutLoad(sci, towerRec.holes[3]);
            }
        }

        print("cubes in Tower Rec");
    }

    private void RedCubeToApse()
    {
        //for each of the sun cubes
        foreach (Transform sc in scList)
        {
            Item sci = sc.GetComponent<Item>();
            if (sci.niceName == "Activated Red SunCube")
            {
                //set its prefiinalpos to this apse pos
                sc.position = new Vector3(30f, 1.6f, 32f);
                // Only the first red cube found is moved, because of the break below.
                p.gg.GoPutLoad(sci, apseFloor);
                sci.Disable();
                break;
            }
        }
    }
}
