/*
 * Entering the box trigger notifies the master or raises an event, then turns the collider off so
 * it fires only once until Enable.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleTrigger : MonoBehaviour
{
	private Transform top;
	BoxCollider bc;
	public bool customTop;

	public string eventTriggered;

	void Awake()
	{
		// top is found only with customTop, the only case that uses it.
		if(customTop == true) top = GameMaster.FindMaster(transform);
		bc = transform.GetComponent<BoxCollider>();
	}

	public void OnTriggerEnter()
	{
		if(customTop == true) top.SendMessage("Triggered", gameObject.name);
      if(eventTriggered != string.Empty) Events.TriggerEvent(eventTriggered);
		Disable();
	}

	public void Enable()
	{
		bc.enabled = true;
	}

	public void Disable()
	{
		bc.enabled = false;
	}
}
