/*
 * Spawns target objects from a prefab at intervals and gives each a random letter or word. After
 * activationDelay, it counts down the interval and instantiates one target each time the interval
 * expires. LaunchingUp fires the target upward at a random tilt and heading under gravity. The
 * other types send it straight along the spawner's up without gravity. Every target is destroyed
 * after targetLife seconds.
 */
using UnityEngine;

public class TargetLetterSpawner : MonoBehaviour {
	public enum SpawnType {
		LaunchingUp,
		Liner,
		MultiLetters
	}

	public float spawnInterval = 1.0f;
	public float spawnDistance = 2.5f;
	public float initialVelocity = 20.0f;
	public float minLaunchAngle = 30.0f;
	public float targetLife = 10.0f;
	public SpawnType spawnType;
	public float spawnPhaseShift;
	public GameObject targetLetter;
	public float activationDelay;

	private float intervalCounter;
	private float activationDelayCounter;

	// Use this for initialization
	void Start () {
		// The phase shift brings the first spawn forward: an interval of 1 with a shift of 0.3
		// spawns after 0.7 s.
		intervalCounter = spawnInterval - spawnPhaseShift;
		activationDelayCounter = activationDelay;
	}
	
	// Update is called once per frame
	void Update () {
		// Once the delay has run out, this branch is skipped on later frames.
		if (activationDelayCounter > 0) {
			activationDelayCounter -= Time.deltaTime;
			
			if (activationDelayCounter > 0)
				return;
		}

		intervalCounter -= Time.deltaTime;
		if (intervalCounter <= 0) {
			GameObject released = Instantiate (targetLetter) as GameObject;
			TargetBehaviour tb = released.GetComponent <TargetBehaviour> ();

			if (spawnType == SpawnType.LaunchingUp) {
				Quaternion rotation = Quaternion.AngleAxis (Random.value * 360, this.transform.up);

				released.transform.position = this.transform.position + this.transform.up * spawnDistance;
				released.transform.rotation = this.transform.rotation;
				// Tilts up toward forward by a random 0 to (90 - minLaunchAngle) degrees converted
				// to radians; with 30, that is at most 60 degrees off vertical. The next line then
				// spins the direction to a random heading around up.
				Vector3 targetDirection = Vector3.RotateTowards (this.transform.up, this.transform.forward, Mathf.PI * (Random.value * (90 - minLaunchAngle)) / 180.0f, 1);
				targetDirection = rotation * targetDirection;
				released.rigidbody.AddForce (targetDirection * initialVelocity, ForceMode.VelocityChange);
			} else if (spawnType == SpawnType.Liner ||
			           spawnType == SpawnType.MultiLetters) {
				released.transform.position = this.transform.position + this.transform.up * spawnDistance;

				released.rigidbody.useGravity = false;
				released.rigidbody.AddForce (this.transform.up * initialVelocity, ForceMode.VelocityChange);
			}

			TextMesh mesh = released.GetComponent<TextMesh>();
			if (spawnType == SpawnType.MultiLetters) {
				string[] words = new string[] {"HELLO", "WORLD", "OCULUS", "RIFT", "UNITY", "RAPID", "PROTO",
					"TYPING", "FOREST", "PLAIN", "ISLAND", "SWAMP", "MOUNTAIN" };

				// Random.value can return 1.0; the remainder keeps the index inside the list.
				mesh.text = words [(int)(words.Length * Random.value) % words.Length];
				// Word targets score point per letter, so 10 points on "RIFT" makes 40.
				tb.point *= mesh.text.Length;
			} else {
				// The remainder keeps a Random.value of 1.0 from giving the character after Z.
				char c = (char)((int)(Random.value * 26) % 26 + 'A');
				mesh.text = c.ToString ();

				// A 'W' takes five hits and is worth ten times the points.
				if (c == 'W') {
					tb.hitPoint = 5;
					tb.point *= 10;
				}
			}

			Destroy (released, targetLife);
			// Resets to the full interval, so time overshot past zero in this frame is not carried
			// over.
			intervalCounter = spawnInterval;
		}
	}
}
