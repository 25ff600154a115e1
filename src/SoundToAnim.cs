/*
 * Plays the sound whose index matches the new state on sourceGo.
 */
using UnityEngine;

public class SoundToAnim : MonoBehaviour
{
	public GameObject sourceGo;
	public string[] soundsToPlay;

	public void UpdateMe(int newState)
	{
		AudioManager.MakeSource(sourceGo, soundsToPlay[newState]);
	}
}
