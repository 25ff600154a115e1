/*
 * A pickable clue that remembers its starting pose and can snap back to it or to its parent's
 * origin. When picked up it fires a configured event. It slides along local X, playing a random
 * paper sound as it rises. Raise and Lower stop running moves first, so only one MoveClue runs at
 * a time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Clue: MonoBehaviour 
{
	public int num;
	public string niceName;
	public string EventTriggered;
	public bool owned;

	Vector3 startPos;
	Quaternion startRot;

	Coroutine moveCo;

	void Start()
	{
		startPos = transform.position;
		startRot = transform.rotation;
	}

	public void ResetToStart()
	{
		transform.parent = null;
		transform.position = startPos;
		transform.rotation = startRot;
	}

	public void ZeroLocPos()
	{
		StopAllCoroutines ();
		transform.localPosition = Vector3.zero;
		transform.localEulerAngles = Vector3.zero;
	}

	public void PickedUp()
	{
		owned = true;
		// An empty EventTriggered means no event.
		if (EventTriggered != string.Empty) {
			Events.TriggerEvent (EventTriggered);
		}
	}

	public void Raise()
	{
		StopAllCoroutines ();
		RandomNoise ();
		moveCo = StartCoroutine(MoveClue (new Vector3 (-0.15f, 0f, 0f)));
	}

	public void RandomNoise()
	{
		int r = Random.Range (0, 3);
		string[] s = new string[] { "paperFlip1", "paperFlip2", "paperFlip3" };
		AudioManager.MakeSource (this.gameObject, s[r]);
	}
	public void Lower()
	{
		StopAllCoroutines ();
		moveCo = StartCoroutine(MoveClue (Vector3.zero));
	}

	IEnumerator MoveClue(Vector3 goalPos)
	{
		float dur = 0.25f;
		for (float reps = 0; reps < dur; reps += Time.deltaTime) {
			// Each frame it covers a deltaTime*20 fraction of the remaining distance for 0.25 s,
			// then snaps to goalPos.
			transform.localPosition = Vector3.Lerp(transform.localPosition, goalPos, Time.deltaTime * 20f); 
			yield return null;
		}
		transform.localPosition = goalPos;
	}
}
