/*
 * Opens the hatch through its state switcher: a trigger while the child proximity reports close
 * plays state 2, raises YellowHatchOpened and disables the mesh collider, otherwise it holds state
 * 1.
 */
using UnityEngine;

public class YellowHatch : MonoBehaviour {
    
    StateSwitcher ss;
    Proximity prox;

    public MeshCollider mc;

    void Start () {
        ss = GetComponent<StateSwitcher>();
        prox = GetComponentInChildren<Proximity>();
    }

    public void Triggered () {
        // Once in state 2, further triggers do nothing.
        if(ss.state==0 || ss.state==1){
            if(prox.close){
                ss.SwitchState(2,StateSwitcher.How.Play);
                Events.TriggerEvent("YellowHatchOpened");
                mc.enabled = false;
            }else{
                ss.SwitchState(1,StateSwitcher.How.Stay);
            }
        }
    }
    public void TriggeredFromLoad () {
        ss.ClearQueue();
        ss.SwitchState(2,StateSwitcher.How.NoPlay);
        Events.TriggerEvent("YellowHatchOpened");
        mc.enabled = false;
    }
}
