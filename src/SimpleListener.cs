/*
 * Advances the sibling StateSwitcher by one state when triggeredBy fires while active, adding a
 * wait first if one is set. enablingEvent and disablingEvent toggle whether it listens.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleListener : MonoBehaviour
{
	StateSwitcher ss;
	public string triggeredBy;
	public string enablingEvent;
	public string disablingEvent;
	public float waitBeforeSwitchState;
	public bool active = true;

	void Start()
	{
		ss = GetComponent<StateSwitcher>();
		// active as set in the Inspector picks the starting subscriptions.
		if(active)
		{
			Events.StartListening(disablingEvent, Disable);
			Events.StartListening(triggeredBy, Triggered);
		}
		else Events.StartListening(enablingEvent, Enable);
	}

	public void Triggered()
	{
		if(waitBeforeSwitchState> 0f)
		{
			ss.AddWait(waitBeforeSwitchState);
		}
		ss.SwitchState((ss.state + 1), StateSwitcher.How.Play);
		// It stops listening here, but disablingEvent stays subscribed, so Disable followed by
		// Enable can subscribe it again.
		Events.StopListening(triggeredBy, Triggered);
		Events.StopListening(enablingEvent, Enable);
	}

	void Enable()
	{
		Events.StartListening(disablingEvent, Disable);
		Events.StartListening(triggeredBy, Triggered);
		Events.StopListening(enablingEvent, Enable);
		active = true;
	}

	void Disable()
	{
		Events.StartListening(enablingEvent, Enable);
		Events.StopListening(disablingEvent, Disable);
		Events.StopListening(triggeredBy, Triggered);
		active = false;
	}	
}
