/*
 * Moves a rigidbody along a timed path of waypoints by setting its velocity each physics step so
 * it lands on the interpolated target position. GetWayPoints builds the ordered list and gives
 * every point a cumulative arrival time; both the editor gizmos and the runtime motion read that
 * list. A control-point entry turns the segment around it into a quadratic Bezier and is dropped
 * from the list once used. With a TimeManager present, its Elapsed clock drives the motion and its
 * Starting and Ending states pause it.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerMotionDriver : MonoBehaviour {
	public Vector3 initialVelocity;
	public GameObject wayPoints;
	public float maxRotationDegree;
	public float maxAcceleration;
	public bool hideWayPoints;
	public GameObject absoluteBox;
	public GameObject timeManagerObject;
	public float delayTime = 1.0f;

	private float startTime;
	/// <summary>
	/// Index of the point the current segment starts from; -1 means the first point's arrival time
	/// has not yet passed, so nothing moves.
	/// </summary>
	private int currentIndex;
	private bool bezier;
	private Vector3 controlPoint;
	private float integral;
	private Vector3 lastTargetPosition;
	private Vector3 p0v;	// Velocity on previous WayPoint
	private List <WayPointParameters> pts;
	private TimeManager timeManager;

	/// <summary>
	/// Rebuilds its own list on every call, so removing control points here never touches the
	/// runtime list.
	/// </summary>
	void OnDrawGizmos () {
		List<WayPointParameters> pts = GetWayPoints ();

		if (pts == null || pts.Count < 2)
			return;

		for (int i = 0; i < pts.Count - 1; i++) {
			bool isBezier = false;
			Vector3 controlPoint = Vector3.zero;
			if (pts [i + 1].pointType == WayPointParameters.PointType.ControlPoint) {
				isBezier = true;
				controlPoint = pts [i + 1].transform.position;

				Gizmos.color = new Color (0, 0, 1);
				Gizmos.DrawLine (pts [i].transform.position, controlPoint);

				// Removing the control point from the local list lets the segment end at the point
				// after it, and the next loop pass starts from that point.
				pts.RemoveAt (i + 1);

				// Drawing stops when no point follows a removed control point.
				if (i >= pts.Count - 1) {
					Debug.Log ("Last point should not be conrol: i is " + i + " pts.Count is" + pts.Count);
					break;
				}

				Gizmos.DrawLine (controlPoint, pts [i + 1].transform.position);
			}

			Vector3 p0 = pts [i].transform.position;
			Vector3 p2 = pts [i + 1].transform.position;
			Vector3 lastPoint = pts [i].transform.position;
			float distance = 0.0f;

			// Ten samples at t = 0.1 to 1.0; the summed chord lengths approximate the segment's
			// length.
			for (int j = 1; j < 11; j++) {
				Vector3 p;
				float t = j / 10.0f;
				if (isBezier) {
					// Expanded quadratic Bezier (p2 - 2c + p0)t² + 2(c - p0)t + p0 per axis; at t
					// = 0.5 it gives (p0 + 2c + p2) / 4.
					p = new Vector3 ((p2.x - 2.0f * controlPoint.x + p0.x) * t * t + 2.0f * (controlPoint.x - p0.x) * t + p0.x,
						(p2.y - 2.0f * controlPoint.y + p0.y) * t * t + 2.0f * (controlPoint.y - p0.y) * t + p0.y,
						(p2.z - 2.0f * controlPoint.z + p0.z) * t * t + 2.0f * (controlPoint.z - p0.z) * t + p0.z);
				} else {
					p = Vector3.Lerp (p0, p2, t);
				}

				Gizmos.color = new Color (1.0f, 0.0f, 0.0f);
				Gizmos.DrawLine (lastPoint, p);

				distance += (lastPoint - p).magnitude;

				lastPoint = p;
			}

			// Label shows length, arrival time and average speed over the segment's time, a removed
			// control point's included; e.g. a 100 unit segment taking 10 shows v10.
			TextGizmo.Draw ((p0 + p2) / 2 + Vector3.up * 5.0f,
			               string.Format ("d{0:F0} t{1:F0} v{2:F0}",
				distance, pts[i + 1].getTotalTime (), distance / (pts[i + 1].getTotalTime () - pts[i].getTotalTime ())));
		}
	}

	// Use this for initialization
	void Start () {
		// Without a waypoint root the body is only pushed once with initialVelocity.
		if (null == wayPoints) {
			rigidbody.AddForce (initialVelocity, ForceMode.VelocityChange);
		} else {
			pts = GetWayPoints ();

			if (hideWayPoints) {
				foreach (WayPointParameters p in pts) {
					p.renderer.enabled = false;
				}
			}

			currentIndex = -1;
		}

		startTime = Time.time;

		timeManager = timeManagerObject.GetComponent <TimeManager> ();
	}

	List<WayPointParameters> GetWayPoints () {
		if (wayPoints == null)
			return null;

		List <WayPointParameters> paramList = new List <WayPointParameters> ();

		WayPointParameters firstParam = wayPoints.GetComponent <WayPointParameters> ();

		// GetComponentsInChildren also returns the root's own component, so it is taken out before
		// sorting and put back first.
		paramList.AddRange (wayPoints.GetComponentsInChildren <WayPointParameters> ());
		paramList.Remove (firstParam);

		// Children sort by name as strings, so a child named "P10" comes before "P2".
		paramList.Sort (compWayPoints);

		paramList.Insert (0, firstParam);

		// Arrival times are running sums that include the root's deltaTime; deltaTimes 10, 5 and 8
		// give 10, 15 and 23.
		float total = 0.0f;
		foreach (WayPointParameters p in paramList) {
			total += p.deltaTime;
			p.setTotalTime (total);
		}

		return paramList;
	}

	static int compWayPoints (WayPointParameters p1, WayPointParameters p2) {
		return p1.name.CompareTo (p2.name);
	}
	
	// Update is called once per frame
	void Update () {
	}

	void FixedUpdate () {
		float elapsed;

		// The TimeManager clock restarts at every state change; without it, time counts from
		// Start.
		if (timeManager != null) {
			if (timeManager.State == TimeManager.GameState.Starting ||
			    timeManager.State == TimeManager.GameState.Ending) {
				Debug.Log ("timeManager stops");
				return;
			}

			Debug.Log ("run");

			elapsed = timeManager.Elapsed;
		} else
			elapsed = Time.time - startTime;

		// Also stops when there is no path, because pts is null.
		if (pts == null || currentIndex + 2 > pts.Count)
			return;

		// Advances at most one point per physics step, once elapsed passes the next point's
		// arrival time.
		if (elapsed > pts[currentIndex + 1].getTotalTime ()) {
			Debug.Log ("Elapsed: " + elapsed);

			currentIndex ++;

			// Reaching an EndPoint stops the body and makes it kinematic.
			if (pts[currentIndex].pointType == WayPointParameters.PointType.EndPoint) {
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				rigidbody.isKinematic = true;
			}

			if (currentIndex + 2 > pts.Count)
				return;

			// The control point is removed from pts, so the curve runs from the current point's
			// arrival time to that of the point after the control point.
			if (pts[currentIndex + 1].pointType == WayPointParameters.PointType.ControlPoint) {
				bezier = true;
				controlPoint = pts [currentIndex + 1].transform.position;
				pts.RemoveAt (currentIndex + 1);
				Debug.Log ("bezier point" + controlPoint.ToString ());
			} else {
				bezier = false;
			}

			if (pts[currentIndex + 1].acceleration > 0)
				p0v = rigidbody.velocity;
		}

		// Still -1 here until the first point's time has passed.
		if (currentIndex < 0 || currentIndex + 2 > pts.Count)
			return;

		Vector3 p0 = pts [currentIndex].transform.position;
		Vector3 p2 = pts [currentIndex + 1].transform.position;
		float st = pts [currentIndex].getTotalTime ();
		float et = pts [currentIndex + 1].getTotalTime ();
		// Segment progress: st 10, et 15 and elapsed 12 give t = 0.4.
		float t = (elapsed - st) / (et - st);

		Vector3 targetPosition;
		if (bezier) {
			targetPosition = new Vector3 ((p2.x - 2.0f * controlPoint.x + p0.x) * t * t + 2.0f * (controlPoint.x - p0.x) * t + p0.x,
				(p2.y - 2.0f * controlPoint.y + p0.y) * t * t + 2.0f * (controlPoint.y - p0.y) * t + p0.y,
				(p2.z - 2.0f * controlPoint.z + p0.z) * t * t + 2.0f * (controlPoint.z - p0.z) * t + p0.z);
		} else {
			targetPosition = Vector3.Lerp (p0, p2, t);
		}

		if (null != absoluteBox)
			absoluteBox.transform.position = targetPosition;

		// The velocity that closes the gap to the target in exactly one physics step.
		Vector3 v = (targetPosition - transform.position) / Time.deltaTime;

		rigidbody.velocity = v;

		GameObject g = pts [currentIndex + 1].lookingObject;
		// Without an object to look at, the body faces its direction of travel with pitch zeroed,
		// so it stays level.
		if (g == null) {
			Quaternion rot = Quaternion.LookRotation (targetPosition - transform.position);
			Vector3 angles = rot.eulerAngles;
			angles.x = 0;
			rot.eulerAngles = angles;
			transform.rotation = rot;
		} else {
			// Turning toward the looked-at object is limited to maxRotationDegree per second,
			// starting from a rotation rebuilt from forward alone.
			Quaternion targetRotation = Quaternion.LookRotation (g.transform.position - transform.position);
			Quaternion currentRotation = Quaternion.LookRotation (transform.forward);
			transform.rotation = Quaternion.RotateTowards(
				currentRotation, targetRotation, maxRotationDegree * Time.deltaTime);
		}

		lastTargetPosition = targetPosition;
	}
}
