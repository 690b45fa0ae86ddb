/*
 * Steers a lettered shot toward a lock-on target and handles its collisions with targets. While a
 * target is set, each physics step adds a velocity change toward it. When the shot is very close
 * it snaps onto the target instead. A Target-tagged object containing the shot's letter loses that
 * letter, the shot spawns an effect, adds one point and destroys itself; any other target sends it
 * back toward the left camera.
 */
using UnityEngine;

public class ShotBehaviour : MonoBehaviour {
	public float hormingVelocity = 5.0f;
	public float initialRepelVelocity = 150.0f;
	public AudioClip hitSound;
	public AudioClip repelSound;
	public GameObject destroyEffect;
	private GameObject lockOnTarget;
	private char letter;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate () {
		if (null != lockOnTarget) {
			Vector3 d = lockOnTarget.transform.position - transform.position;
			// Snaps when the distance is under a tenth of hormingVelocity, for example under 0.5
			// units at 5; otherwise velocity changes pile up, so speed grows each step.
			if (d.magnitude * 10 < hormingVelocity) {
				transform.position = lockOnTarget.transform.position;
				rigidbody.AddForce (Vector3.zero, ForceMode.VelocityChange);
			} else {
				rigidbody.AddForce (d.normalized * hormingVelocity, ForceMode.VelocityChange);
			}
		}
	}

	public void SetLockOnTarget (GameObject target) {
		lockOnTarget = target;
	}

	public void SetLetter (char c) {
		letter = c;
		TextMesh mesh = GetComponent<TextMesh>();
		mesh.text = c.ToString ();
	}

	void OnCollisionEnter (Collision col) {
		if (col.gameObject.CompareTag ("Target")) {
			Debug.Log ("Hit");
			TargetBehaviour tb = col.gameObject.GetComponent <TargetBehaviour> ();
			if (tb.HasCharacter (letter)) {
				tb.HitCharacter (letter);
				GameObject ef = Instantiate (destroyEffect) as GameObject;
				ef.transform.position = transform.position;
				Destroy (ef, 2.0f);
				ef.audio.Play ();

				GameObject scoreBoard = GameObject.Find ("ScoreText");
				ScoreCounter counter = scoreBoard.GetComponent <ScoreCounter> ();
				counter.addScore (1);

				Destroy (gameObject);
			} else {
				// hit wrong target
				Vector3 direction = (GameObject.Find ("CameraLeft").transform.position - transform.position).normalized;
				// Steps one unit toward the camera before the repel push.
				transform.Translate (direction * 1.0f);
				rigidbody.AddForce (direction * initialRepelVelocity, ForceMode.VelocityChange);
				audio.clip = repelSound;
				audio.Play ();
			}
		}
	}
}
