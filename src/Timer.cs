using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {
	
	private float gameTimer;
	
	private Text timeText;
	
	public bool displayText;
	
	// Use this for initialization
	void Start () {
		
		timeText = GetComponent<Text>();
		
		if (!displayText) timeText.enabled = false;
		
	}
	
	// Gets the timer as just a float
	public float GetTimer() {
		return gameTimer;
	}
	// Setting the timer
	public void SetTimer(float t) {
		gameTimer = t;
	}
	
	// Converts the game timer float into a readable minutes:seconds format.
	public string GetTimerString() {
		return ConvertTime(gameTimer);
	}
	
	// Every frame updates timer
	void Update () {
			// Counts scaled time, so pausing through timeScale also pauses the timer.
			gameTimer += Time.deltaTime;
		
		if (displayText) timeText.text = ConvertTime(gameTimer);
		
	}
	
	// Changes the timer to show minutes:seconds
	string ConvertTime(float t) {
		int hours = (int)Mathf.Floor(t/60/60);
		// Seconds within the minute, e.g. t = 3725 gives 1 h, 02 m, 05 s.
		int seconds = (int)(Mathf.Floor(t - hours*60*60) % 60);
		int minutes = (int)Mathf.Floor((t-hours*60*60)/60);
		
		// Hours appear only from 3600 s on; below that minutes can run up to 59.
		if (hours>0) {
			return hours.ToString() + " h  " + minutes.ToString("00") + " m  " + seconds.ToString("00") + " s";
		}
		return minutes.ToString("00") + " m  " + seconds.ToString("00") + " s";
	}
}
