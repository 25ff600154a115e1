/*
 * Waits three seconds after Start, then loads scene index 1 asynchronously.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneLoadAsync : MonoBehaviour 
{
	int sceneToLoad = 1;

	// Start is called before the first frame update
	void Start()
	{
		StartCoroutine(LoadNewScene());
	}

	IEnumerator LoadNewScene()
	{
		yield return new WaitForSeconds(3);

		AsyncOperation async = Application.LoadLevelAsync(sceneToLoad);

		// The coroutine just yields each frame until loading finishes.
		while(!async.isDone)
		{
			yield return null;
		}
	}
}
