using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine;

/// <summary>
/// String-keyed global event bus. The static instance is set in Awake, and StartListening and
/// TriggerEvent use it without a null check, so they need Awake to have run first.
/// </summary>
public class Events : MonoBehaviour
{
    //instance of itself
    public static Events events;

    //Event dictionary
    Dictionary<string, UnityEvent> eventsDic = new Dictionary<string, UnityEvent>();

    void Awake()
    {
        events = this;
    }

    /// <summary>
    /// Events are created on first subscription, so subscribing never fails for an unknown name.
    /// </summary>
    public static void StartListening(string eventName, UnityAction listener)
    {
        UnityEvent thisEvent = null;

        //check for the event in the dictionary
        if (events.eventsDic.TryGetValue(eventName, out thisEvent))
        {
            //if it's there, add the listener
            thisEvent.AddListener(listener);
        }
        else
        {
            //other wise make the event, add the listener, and add it to the wide dictionary
            thisEvent = new UnityEvent();
            thisEvent.AddListener(listener);
            events.eventsDic.Add(eventName, thisEvent);
        }
    }

    public static void StopListening(string eventName, UnityAction listener)
    {
        if (events == null) { return; }//so that no error when scene quits

        UnityEvent thisEvent = null;
        
        //check to see if the event is in the dictionary
        if (events.eventsDic.TryGetValue(eventName, out thisEvent))
        {
            //if it is, remove the listener
            thisEvent.RemoveListener(listener);
        }
    }

    /// <summary>
    /// A name nobody has subscribed to is silently ignored, so a misspelled event name gives no
    /// error.
    /// </summary>
    public static void TriggerEvent(string eventName)
    {
        UnityEvent thisEvent = null;

        //see if the eventName is the Dictionary
        if (events.eventsDic.TryGetValue(eventName, out thisEvent))
        {
            //if so, trigger it
            thisEvent.Invoke();
        }
    }
}
