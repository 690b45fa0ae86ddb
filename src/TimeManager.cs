/*
 * Runs three game phases: a ready countdown, play, and a game-over screen. Setting State records
 * the start time and switches scene objects for that phase: the Player's launcher, the target
 * mark, the HUD background, the ready text, the time counter and every letter spawner. FixedUpdate
 * counts the ready text down each second and starts play when readyTime runs out. In Ending it
 * types the score message and loads nextScene on Space. Elapsed serves other components as a clock
 * since the last state change.
 */
using UnityEngine;

public class TimeManager : MonoBehaviour {
	public enum GameState {
		Starting,
		InProgress,
		Ending
	};

	public float readyTime = 3.0f;
	public float gameTime = 60.0f;
	public string nextScene;
	public float endingDelay = 0.2f;

	private float stateStartTime;
	private float stateTimeCounter;
	private float secondCounter;
	private GameState currentState;
	private string showingMessage;

	// Use this for initialization
	void Start () {
		// Hides this object's own renderer.
		renderer.enabled = false;

		State = GameState.Starting;
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate () {
		if (currentState == GameState.Starting) {
			secondCounter -= Time.deltaTime;
			stateTimeCounter -= Time.deltaTime;

			// Adding the negative overshoot keeps whole-second ticks; -0.02 becomes 0.98.
			if (secondCounter < 0) {
				updateReadyText ();

				// Play starts only once the ready time has gone below zero, after the final
				// countdown number has been shown.
				if (stateTimeCounter < 0.0f) {
					State = GameState.InProgress;
					return;
				}

				secondCounter = 1.0f + secondCounter;
			}
		} else if (currentState == GameState.InProgress) {
		} else if (currentState == GameState.Ending) {
			// Characters shown so far: with endingDelay 0.2, one second shows 5 characters.
			int charNum = (int) ((Time.time - stateStartTime) / endingDelay);

			// typing effect
			if (charNum > showingMessage.Length) {
				// typing ended
				if (Input.GetKey (KeyCode.Space)) {
					Application.LoadLevel (nextScene);
				}
			} else {
				GameObject.Find ("GetReadyText").GetComponent <TextMesh> ().text =
					showingMessage.Substring (0, charNum);
			}
		}
	}

	public float Elapsed {
		get {
			return Time.time - stateStartTime;
		}
	}

	public GameState State {
		get { return currentState; }
		set {
			currentState = value;
			// Every state change resets Elapsed, so path timing that uses it starts from zero when
			// play begins.
			stateStartTime = Time.time;

			switch (value) {
			case GameState.Starting:
				stateTimeCounter = readyTime;
				secondCounter = 1.0f;
				updateReadyText ();

				GameObject.Find ("Player").GetComponent <LetterLauncher> ().enabled = false;
				GameObject.Find ("TargetMark").renderer.enabled = false;
				GameObject.Find ("HUDBackground").renderer.enabled = true;
				GameObject.Find ("GetReadyText").renderer.enabled = true;

				TimeCounter counter = GameObject.Find ("TimeText").GetComponent <TimeCounter> ();
				// Init before disabling leaves the full time limit on display during the
				// countdown.
				counter.Init ();
				counter.enabled = false;

				// disable spawners
				foreach (GameObject g in FindObjectsOfType (typeof (GameObject)) as GameObject[]) {
					foreach (TargetLetterSpawner spawner in g.GetComponents <TargetLetterSpawner> ()) {
						spawner.enabled = false;
					}
				}

				break;
			case GameState.InProgress:
				stateTimeCounter = gameTime;
				GameObject.Find ("Player").GetComponent <LetterLauncher> ().enabled = true;
				GameObject.Find ("TargetMark").renderer.enabled = true;
				GameObject.Find ("HUDBackground").renderer.enabled = false;
				GameObject.Find ("GetReadyText").renderer.enabled = false;

				foreach (GameObject g in FindObjectsOfType (typeof (GameObject)) as GameObject[]) {
					foreach (TargetLetterSpawner spawner in g.GetComponents <TargetLetterSpawner> ()) {
						spawner.enabled = true;
					}
				}

				TimeCounter timeCounter = GameObject.Find ("TimeText").GetComponent <TimeCounter> ();
				timeCounter.Init ();
				timeCounter.enabled = true;

				break;
			case GameState.Ending:
				GameObject.Find ("TargetMark").renderer.enabled = false;
				GameObject.Find ("HUDBackground").renderer.enabled = true;
				GameObject.Find ("GetReadyText").renderer.enabled = true;

				TimeCounter endCounter = GameObject.Find ("TimeText").GetComponent <TimeCounter> ();
				endCounter.enabled = false;

				foreach (GameObject g in FindObjectsOfType (typeof (GameObject)) as GameObject[]) {
					foreach (TargetLetterSpawner spawner in g.GetComponents <TargetLetterSpawner> ()) {
						spawner.enabled = false;
					}
				}
				GameObject.Find ("Player").GetComponent <LetterLauncher> ().enabled = false;

				ScoreCounter scoreCounter = GameObject.Find ("ScoreText").GetComponent <ScoreCounter> ();
				showingMessage = "GAME OVER\n\nYOUR SCORE IS:\n" + scoreCounter.Score + "\n\nHIT [SPACE]\nTO CONTINUE";
				// Clears the text so the typing effect starts from empty.
				GameObject.Find ("GetReadyText").GetComponent <TextMesh> ().text = string.Empty;

				break;
			}
		}
	}

	void updateReadyText () {
		TextMesh mesh = GameObject.Find ("GetReadyText").GetComponent <TextMesh> ();
		mesh.text = "GET READY\n" + Mathf.CeilToInt (stateTimeCounter).ToString ();
	}
}
