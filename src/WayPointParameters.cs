/*
 * Per-waypoint settings read by the path driver: point kind, object to face, seconds after the
 * previous point, and a cumulative arrival time set from summed deltaTimes.
 */
using UnityEngine;

public class WayPointParameters : MonoBehaviour {
	public enum PointType {
		StartPoint,
		IntermediatePoint,
		ControlPoint,
		EndPoint
	};

	public PointType pointType = PointType.IntermediatePoint;
	public GameObject lookingObject;
	public float deltaTime = 10.0f;
	public float acceleration;

	private float totalTime;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void setTotalTime (float t) {
		totalTime = t;
	}

	public float getTotalTime () {
		return totalTime;
	}
}
