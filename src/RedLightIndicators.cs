/*
 * Gathers direct children in Start, then hides them by index when told.
 */
using System.Collections.Generic;
using UnityEngine;

public class RedLightIndicators : MonoBehaviour 
{
	private List<Transform> lights = new List<Transform>();

	void Start()
	{
		// Hierarchy order fixes each light's index.
		foreach(Transform t in transform)
		{
			lights.Add(t);
		}
	}

	public void turnOffOne(int which)
	{
		lights[which].gameObject.SetActive(false);
	}

	public void turnOffLast()
	{
		lights[14].gameObject.SetActive(false);
	}
}
