using UnityEngine;

/// <summary>
/// Launches a shot for each letter typed, locked on the nearest target in range that holds it;
/// TimeManager enables it only while a round is in progress.
/// </summary>
public class LetterLauncher : MonoBehaviour {
	public GameObject shot;
	public float launchVelocity = 30.0f;
	public float lockRange = 40.0f;

	// Update is called once per frame
	void Update () {
		TargetBehaviour[] targets = FindObjectsOfType (typeof (TargetBehaviour)) as TargetBehaviour[];
		foreach (TargetBehaviour tb in targets) {
			tb.SetInRange (Distance (tb) < lockRange);
		}

		foreach (char c in Input.inputString.ToUpper ()) {
			if (! char.IsLetter (c))
				continue;

			GameObject released = Instantiate (shot, transform.position, transform.rotation) as GameObject;
			ShotBehaviour sb = released.GetComponent <ShotBehaviour> ();
			sb.SetLetter (c);

			TargetBehaviour nearest = null;
			foreach (TargetBehaviour tb in targets) {
				if (Distance (tb) < lockRange && tb.HasCharacter (c) &&
				    (null == nearest || Distance (tb) < Distance (nearest)))
					nearest = tb;
			}

			// Without a target the shot flies straight ahead.
			Vector3 direction = transform.forward;
			if (null != nearest) {
				sb.SetLockOnTarget (nearest.gameObject);
				nearest.SetLockedOn (true);
				direction = (nearest.transform.position - transform.position).normalized;
			}
			released.rigidbody.AddForce (direction * launchVelocity, ForceMode.VelocityChange);
		}
	}

	float Distance (TargetBehaviour tb) {
		return (tb.transform.position - transform.position).magnitude;
	}
}
