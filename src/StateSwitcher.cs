/*
 * Runs a one-at-a-time queue of timed actions for a GameObject: animation switches, waits, a small
 * position nudge, disabling, destroying, and enabling a child Item. The first action pushed onto
 * an idle queue starts at once. While chewing is set, each Update counts timer down; once it drops
 * below zero, the head is popped, the next action starts, and EndOfAction is sent to the object's
 * components. Animation states are addressed by their index in the order the Animation component
 * enumerates them, and state records the last index applied.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StateSwitcher : MonoBehaviour {
	
	public int state; // can be set in the editor
	private float timer = 0;
	public bool chewing = false;
	public enum How { Play, NoPlay, Stay}
	
	private List<Qaction> actionQueue = new List<Qaction>();
	private Animation anim;
	private List<AnimationState> animList = new List<AnimationState>();
	private SoundToAnim sta;
	
	private void Awake() {
		anim = transform.GetComponent<Animation>();
		if (anim!=null) {
			foreach (AnimationState a in anim) { // grab the animations on your animation component into a list
				animList.Add(a);
			}
			// With an empty queue this runs at once and jumps to the last frame of the editor-set
			// state; the ClearMoBlur added next waits behind it.
			SwitchState(state, How.NoPlay);
			AddClearMoBlur();
		}
		sta = GetComponent<SoundToAnim>();	
	}
	
	public float GetTimer() {
		return timer;
	}
	
	private float checkAnimLength(int a) {
		string n = animList[a].name;
		return anim[n].length;
	}
	
	// a switch will make it chew the queue on update function
	public float SwitchState (int newState, How how = How.Play) {
		// The queued duration is the clip length, so the next action waits for the clip to end.
		float f = checkAnimLength(newState);
		AddActionToQueue(new Qaction("SwitchState", newState, f, how));
		return f;
	}
	
	public void AddClearMoBlur() { // this is needed since I can't detect the end of an animation to set it up anymore
		AddActionToQueue(new Qaction("ClearMoBlur", 1f));
	}
	
	public void AddDestroyMe() {
		AddActionToQueue(new Qaction("DestroyMe", 0f));
	}
	
	public void AddWait(float dur) {
		AddActionToQueue(new Qaction("Wait", dur));
	}
	public void AddDisable() {
		AddActionToQueue(new Qaction("Disable", 0));
	}
	
	public void AddDropItem() {
		AddActionToQueue(new Qaction("DropItem", 0));
	}
	
	public void ClearQueue () {
		timer = 0;
		chewing = false;
		actionQueue.Clear();
	}
	
	public void StopCurAction() {
		timer = .01f;
	}
	
	void AddActionToQueue(Qaction a) {
		
		// An action matching the last queued one in name and num is dropped, but only when one or
		// two are queued; with three or more, duplicates are added.
		if (actionQueue.Count == 1) {
			if (actionQueue[0].name == a.name && actionQueue[0].num == a.num) {
				return;
			}
		}
		else if (actionQueue.Count == 2) {
			if (actionQueue[1].name == a.name && actionQueue[1].num == a.num) {
				return;
			}
		}
		actionQueue.Add(a);
		if (!chewing) { // if it wasn't chewing already, aka not busy, run it now
			newAction(a);
		}
		chewing = true;
	}
	
	void chewQueue() { // runs while it's chewing it's queue
		timer -= Time.deltaTime;
		if (timer < 0) {
			// A lone NoPlay switch queues a ClearMoBlur behind itself before it is removed, so the
			// nudge runs next.
			if (actionQueue[0].how == How.NoPlay && actionQueue.Count == 1) {
				AddClearMoBlur();
			}
			actionQueue.RemoveAt(0);
			if (actionQueue.Count > 0) {
				newAction(actionQueue[0]);
			}
			else {
				timer = 0;
				chewing = false;
			}
			gameObject.SendMessage("EndOfAction", SendMessageOptions.DontRequireReceiver);
		}
	}

	void newAction (Qaction a) { // called when you need a new action in the list
		// This is set before dispatch so SwitchStateAnim can override it; NoPlay resets it to 0,
		// so that action ends on the next frame.
		timer = a.dur;
		if (a.name == "SwitchState") {
			SwitchStateAnim(a.num, a.how);
		}
		else if (a.name == "ClearMoBlur") {
			StartCoroutine(ClearMoBlur());
		}
		else if (a.name == "Wait") {
			return;
		}
		else if (a.name == "DestroyMe") {
			Destroy(gameObject);
		}
		else if (a.name == "Disable") {
			gameObject.SetActive(false);
		}
		else if (a.name == "DropItem") {
			Item i = transform.GetComponentInChildren<Item>();
			i.Enable();
		}
		else if (a.name == "ReturnItem") {
			Item i = transform.GetComponentInChildren<Item>();
		}
	}
	
	void Update () {
		if (chewing) {
			chewQueue();
		}
	}
	
	float SwitchStateAnim(int newState, How how) {
		string newAnim = animList[newState].name;
		float f = 0;

		anim.Stop();
		if (how == How.NoPlay) {
			anim[newAnim].time = anim[newAnim].length;
			anim[newAnim].enabled = true;
			anim[newAnim].weight = 1;
			anim[newAnim].speed = 0;
			anim.Sample();
			anim[newAnim].enabled = false;
			timer = 0;
		}
		else {
			anim.Play(newAnim);
			anim[newAnim].speed = 1;
			f = anim[newAnim].length;
			if (sta!=null) {
				sta.UpdateMe(newState);
			}
		}
		if (how == How.Stay) {
			// Stay plays newState but records one lower, e.g. SwitchState(2, Stay) leaves state at
			// 1.
			state = newState-1;
		}
		else {
			state = newState;
		}
		return f;
	}
	
	IEnumerator ClearMoBlur() {
		Vector3 startPos = transform.localPosition;
		// The object rises by 0.0001, waits 0.1 s and a frame, then eases back over 0.25 s and
		// snaps to its start position, all within the 1 s queue slot.
		transform.localPosition = startPos + Vector3.up*.0001f;
		yield return new WaitForSeconds(.1f);
		yield return null;
		float dur = .25f;
		for (float f = 0; f < dur; f+= Time.deltaTime) {
			transform.localPosition = Vector3.Lerp(transform.localPosition, startPos, (f/dur));
			yield return null;
		}
		yield return null;
		transform.localPosition = startPos;
	}
}
