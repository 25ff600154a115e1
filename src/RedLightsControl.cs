/*
 * Runs the red-light stage. The first RedModeOn reveals the child lights and fades them in, and
 * after that RedModeOn and RedModeOff toggle fading in and out. Each AddOne call hides the next
 * indicator and raises AllRedButLast once the count reaches 14. The next RedModeOff after that
 * ends the stage: it hides the lights, turns off the final indicator and raises DoneWithRedLights.
 */
using UnityEngine;
using UnityEngine.Events;

public class RedLightsControl : MonoBehaviour
{
	public int lightsOutCount;
	private GameObject sub;
	/// <summary>
	/// Indicators hidden before AllRedButLast fires; AddOne uses the running count as the index, so
	/// it hides indices 0 to 13.
	/// </summary>
	private int total = 14;
	public RedLightIndicators RLI;
	
	void Start()
	{
		sub = transform.GetChild(0).gameObject;
		sub.SetActive(false);
		Events.StartListening("RedModeOn", RedLightsBegin);
	}

	public void AddOne()
	{
		RLI.turnOffOne(lightsOutCount);
		lightsOutCount += 1;
		if(lightsOutCount >= total)
		{
			Events.TriggerEvent("AllRedButLast");
			print("got 'em all. Now turn off the thing...");
		}
	}

	public void KillAllButLastLoad()
	{
		// From a count of zero, total AddOne calls fire AllRedButLast.
		for(int i = 0; i < total; i++)
		{
			AddOne();
		}
		
		// Removes the child lights so the reloaded stage has none left to fade.
		foreach(Transform red in sub.transform)
		{
			Destroy(red.gameObject);
		}
	}


	public void DoneWithRedLights()
	{		
		Events.StopListening("RedModeOn", FadeInLights);
		Events.StopListening("RedModeOff", FadeOutLights);
		sub.SetActive(false);
		RLI.turnOffLast();
	}

	private void RedLightsBegin()
	{
		Events.StopListening("RedModeOn", RedLightsBegin);
		sub.SetActive(true);
		FadeInLights();
		Events.StartListening("RedModeOff", RedLightsComplete);
	}

	private void RedLightsComplete()
	{
		if(lightsOutCount >= total)
		{
			DoneWithRedLights();
			Events.StopListening("RedModeOff", RedLightsComplete);
			Events.TriggerEvent("DoneWithRedLights");
		}
	}

	public void FadeInLights()
	{
		sub.SetActive(true);
		foreach(Transform red in sub.transform)
		{
			red.gameObject.SetActive(true);
			RedLight2 dl = red.GetComponent<RedLight2>();
			dl.FadeIn();
		}
		Events.StartListening("RedModeOff", FadeOutLights);
		Events.StopListening("RedModeOn", FadeInLights);
	}

	public void FadeOutLights()
	{
		foreach(Transform red in sub.transform)
		{
			RedLight2 dl = red.GetComponent<RedLight2>();
			dl.FadeOut();
		}
		Events.StartListening("RedModeOn", FadeInLights);
		Events.StopListening("RedModeOff", FadeOutLights);
	}
}
