using UnityEngine;

public class PointBillboardBehaviour : MonoBehaviour {
	public Vector3 initialVelocity;
	public float life = 1.0f;

	// Use this for initialization
	void Start () {
		// Removes itself after life seconds.
		Destroy (gameObject, life);
		rigidbody.AddForce (initialVelocity, ForceMode.VelocityChange);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
