/*
 * Handles a trigger on a manipulable object by advancing the StateSwitcher on its master
 * transform, or by forwarding the trigger to the master when customTop is set. Disable turns its
 * collider off and Enable turns it back on. These are driven by enablingEvent, by disablingEvent,
 * or by the special value self, which disables the object after its own trigger fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleManip : MonoBehaviour 
{
	Transform top;

	public bool customTop;
	public string eventTriggered;
	public string soundTriggered;
	public string enablingEvent;
	public int fromStateTriggered;
	public string disablingEvent = "self";

	BoxCollider bc; MeshCollider mc;
	public ManipShaker shaker;
	public bool active = true;

	void Start()
	{
		top = GameMaster.FindMaster(transform);
		mc = GetComponent<MeshCollider>();
		if(mc == null)
		{
			bc = GetComponent<BoxCollider>();
		}

		// With an enabling event, the object starts disabled and waits for that event.
		if(enablingEvent!= string.Empty)
		{
			Disable();
			Events.StartListening(enablingEvent, Enable);
		}

		if(disablingEvent != string.Empty && disablingEvent != "self")
		{
			Events.StartListening(disablingEvent, Disable);
		}
	}

	public void Triggered()
	{
		if(customTop == true) 
		{
			top.SendMessage("Triggered", gameObject.name);
			return;
		}
		StateSwitcher ss = top.GetComponent<StateSwitcher>();
		if(ss == null)
		{
			Debug.LogError("Can't find a stateSwitcher on " + top.name);
			return;
		}


		// Example with fromStateTriggered 2: state 0 becomes 1, and state 2 becomes 3 and fires
		// the event and sound. State 3 or above returns without switching.
		int newState = 0;
		if(ss.state < fromStateTriggered)
		{
			newState = ss.state + 1;
		}
		else if(ss.state == fromStateTriggered)
		{
			newState = fromStateTriggered + 1;
			if(eventTriggered != string.Empty) 
			{
				Events.TriggerEvent(eventTriggered);
			}
			if(soundTriggered != string.Empty)
            {
				AudioManager.MakeSource(gameObject, soundTriggered);
            }
			if(disablingEvent == "self") Disable();
		}
		else return;

		ss.SwitchState(newState, StateSwitcher.How.Play);
	}

	public void TriggeredFromLoad()
	{
		// Clears the queue and jumps straight to the post-trigger state without playback, playing
		// no sound.
		int newState = fromStateTriggered + 1;
		if(eventTriggered != string.Empty) 
		{
			Events.TriggerEvent(eventTriggered);
		}
		if(disablingEvent == "self") Disable();
		StateSwitcher ss = top.GetComponent<StateSwitcher>();
		ss.ClearQueue();
		ss.SwitchState(newState, StateSwitcher.How.NoPlay);
	}


	void Enable()
	{
		if(mc != null)
		{
			mc.enabled = true;
		}
		else if(bc != null)
		{
			bc.enabled = true;
		}
		Events.StopListening(enablingEvent, Enable);
		active = true;
	}
	void Disable()
	{
		if(mc != null)
		{
			mc.enabled = false;
		}
		else if(bc != null)
		{
			bc.enabled = false;
		}
		if(disablingEvent != string.Empty && disablingEvent != "self")
		{
			Events.StopListening(disablingEvent, Disable);
		}
		active = false;
	}
}
