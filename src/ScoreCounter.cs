using UnityEngine;

public class ScoreCounter : MonoBehaviour {
	private int score;
	private int showingScore;
	/// <summary>
	/// Ring of per-second score buckets; slot 0 collects the current second.
	/// </summary>
	private int[] scoreHistory;
	private float lastCount;
	private int scoreRate;

	// Use this for initialization
	void Start () {
		scoreHistory = new int[11];
		lastCount = 0.0f;
	}
	
	// Update is called once per frame
	void Update () {
		bool changed = false;

		float time = Time.time;
		// Zero means not started yet, so the first frame sets the window start.
		if (lastCount == 0.0f)
			lastCount = time;

		if (time - lastCount > 1.0f) {
			scoreRate = 0;
			for (int i = scoreHistory.Length - 1; i > 0; --i) {
				scoreRate += scoreHistory[i - 1];
				scoreHistory[i] = scoreHistory[i - 1];
			}
			// Scales the ten finished seconds to points per minute; e.g. 5 points over those
			// seconds gives 5*60/10 = 30.
			scoreRate = (scoreRate * 60) / (scoreHistory.Length - 1);
			scoreHistory[0] = 0;
			lastCount += 1.0f;

			changed = true;
		}

		// The shown score climbs by one per frame toward the real score.
		if (showingScore < score) {
			showingScore ++;
			changed = true;
		}

		if (changed) {
			TextMesh mesh = GetComponent <TextMesh> ();
			mesh.text = "SCORE:" + showingScore.ToString ()  + " RATE:" + scoreRate.ToString ();
		}
	}

	public void addScore (int point) {
		score += point;
		scoreHistory [0] += point;
	}

	public int Score {
		get { return score; }
	}
}
