/*
 * Counts a time limit down in whole seconds on a TextMesh and switches the TimeManager to Ending
 * once the count passes zero.
 */
using UnityEngine;

public class TimeCounter : MonoBehaviour {
	public float timeLimit = 30.0f;
	private float leftTime;
	private float lastTime;

	// Use this for initialization
	void Start () {
		Init ();
	}
	
	// Update is called once per frame
	void Update () {
		float time = Time.time;
		// lastTime advances by exactly one second per tick, so ticks stay on whole-second steps
		// from Init.
		if (time - lastTime > 1.0f) {
			leftTime -= 1.0f;
			lastTime += 1.0f;

			// Ending comes one tick after 0 is shown: a limit of 30 ends on the 31st tick.
			if (leftTime < 0) {
				leftTime = 0;
				GameObject.Find ("TimeManager").GetComponent <TimeManager> ().State = TimeManager.GameState.Ending;
			}

			updateTimeText();
		}
	}

	void updateTimeText () {
		TextMesh mesh = GetComponent <TextMesh> ();
		mesh.text = "TIME:" + Mathf.CeilToInt (leftTime).ToString ();
	}

	public void Init () {
		lastTime = Time.time;
		leftTime = timeLimit;
		updateTimeText ();
	}
}
