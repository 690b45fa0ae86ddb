using UnityEngine;

public class VelocityDisplay : MonoBehaviour {
	public GameObject target;
	public bool measuring;
	private Vector3 lastPosition;
	private Vector3 measuredVelocity;
	private Vector3 lastVelocity;

	// Use this for initialization
	void Start () {
		lastPosition = target.transform.position;
	}

	void FixedUpdate () {
		if (measuring) {
			// Measuring mode works out speed from the change in position between steps, not from
			// the rigidbody; the first step counts from where the target was at Start.
			measuredVelocity = (target.transform.position - lastPosition) / Time.deltaTime;
			lastPosition = target.transform.position;
		} else {
			measuredVelocity = target.rigidbody.velocity;
		}

		TextMesh mesh = GetComponent <TextMesh> ();
		mesh.text = string.Format ("SPD:{0:F1}{1}m/s ACC:{2:F1}m/s2",
		                           measuredVelocity.magnitude, measuredVelocity.ToString (),
		                           ((measuredVelocity - lastVelocity).magnitude / Time.deltaTime));
		lastVelocity = measuredVelocity;
	}

	Vector3 getMeasuredVelocity () {
		return measuredVelocity;
	}
}
