/*
 * Scrolls this object's texture endlessly from Awake, and on request moves a clue six units in
 * front of the camera and hands it to the player's grab routine. StartMenu and StartMenuAbout grab
 * the menu clue after one second, then switch the canvas to the menu or about state 0.6 seconds
 * later; EndGame grabs the last clue after five seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class WhiteRoom : MonoBehaviour {
    public Player p;
    public Clue lastClue;
    public Clue menuClue;
    public CanvasControl cc;
    Renderer ren;
    public Transform cam;

    void Awake(){
        ren = GetComponent<Renderer>();
        StartCoroutine(ScrollTexOn());
    }

    public void StartMenu(){
        StartCoroutine(StartMenuCo());
    }
    public void EndGame(){
        StartCoroutine(EndGameCo());
    }
    public void StartMenuAbout(){
        StartCoroutine(StartMenuCo("about"));
    }

    IEnumerator EndGameCo(){
        yield return new WaitForSeconds(5f);
        ClueGrab(lastClue);
    }

    IEnumerator StartMenuCo(string which="menu"){
        yield return new WaitForSeconds(1);
        ClueGrab(menuClue);
        yield return new WaitForSeconds(.6f);
        if(which=="about"){
            cc.SwitchMS(CanvasControl.MenuState.About);
        }else{
            cc.SwitchMS(CanvasControl.MenuState.Menu);
        }
    }

    void ClueGrab(Clue c){
        c.transform.position = cam.position + cam.forward*6;
        p.gg.GoGrabClue(c);
    }

    IEnumerator ScrollTexOn(){
        ren.enabled = true;
        while(true){
            // The vertical offset grows by 0.1 per second, so after 10 seconds it has moved by 1.
            ren.material.mainTextureOffset += new Vector2(0,.1f*Time.deltaTime);
            yield return null;
        }
    }
}
