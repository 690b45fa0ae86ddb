/*
 * A target whose TextMesh holds letters; it shows a lock mark while in range or locked and loses
 * letters to matching shots. Each hit releases a falling, spinning copy of the letter and costs
 * one hit point. A character is blanked only once hit points reach zero. When no letters remain,
 * the target is destroyed, a point billboard is spawned and the point value is added to the score.
 */
using UnityEngine;

public class TargetBehaviour : MonoBehaviour {
	public bool isLockableTarget;
	public GameObject effectLetter;
	public int hitPoint = 1;
	public float destroyRotationSpeed = 50.0f;
	public int point = 10;
	public bool fixedDirection;

	private bool isInRange;
	private bool isLocked;
	private GameObject lockMark; 

	// Use this for initialization
	void Start () {
		GameObject player = GameObject.Find ("Player");
		if (null != player && fixedDirection == false)
			transform.rotation = Quaternion.LookRotation (transform.position - player.transform.position);
	}

	// Update is called once per frame
	void Update () {
		// Each frame the mark is pointed at the player, then re-aimed along the up direction that
		// LookAt gave it.
		if (isInRange || isLocked) {
			GameObject player = GameObject.Find ("Player");
			lockMark.transform.LookAt (player.transform);
			lockMark.transform.rotation = Quaternion.LookRotation (lockMark.transform.up);
		}
	}

	public void SetInRange (bool ranged) {
		if (isLockableTarget == false)
			return;

		// The mark is made on entering range unless a locked target keeps its mark, and removed on
		// leaving range only if not locked.
		if (isInRange == false && isLocked == false && ranged == true) {
			SetupLockMark ();
		}
		else if (isInRange == true && isLocked == false && ranged == false) {
			Destroy (lockMark);
		}

		isInRange = ranged;
	}

	public void SetLockedOn (bool locked) {
		if (isLockableTarget == false)
			return;

		// Makes sure a mark exists before locking; it is removed again when the target is neither
		// in range nor locked.
		if (null == lockMark)
			SetupLockMark ();

		if (isInRange == false &&
		    locked == false &&
		    null != lockMark) {
			Destroy (lockMark);
		}

		isLocked = locked;
	}

	private void SetupLockMark () {
		// Clones the scene object named TargetMark, parents it to this target and halves its
		// scale.
		lockMark = Instantiate (GameObject.Find ("TargetMark")) as GameObject;
		lockMark.transform.position = transform.position;
		lockMark.transform.parent = transform;
		lockMark.transform.localScale = Vector3.one / 2.0f;
	}

	public bool HasCharacter (char c) {
		TextMesh mesh = GetComponent <TextMesh> ();
		return ! (mesh.text.IndexOf (c) == -1);
	}

	public void HitCharacter (char c) {
		TextMesh mesh = GetComponent <TextMesh> ();
		int idx = mesh.text.IndexOf (c);

		if (idx == -1) {
			Debug.LogWarning ("Hit wrong letter " + c + " on " + mesh.text);
			return;
		}

		if (null != effectLetter) {
			GameObject released = Instantiate (effectLetter, transform.position, transform.rotation)as GameObject;
			released.GetComponent <TextMesh> ().text = c.ToString ();

			released.rigidbody.AddForce (Vector3.down, ForceMode.VelocityChange);
			released.rigidbody.AddTorque (new Vector3 (Random.value, Random.value, Random.value) * destroyRotationSpeed, ForceMode.VelocityChange);
		}

		// With hitPoint 5, the first four hits only release effect letters and the fifth removes
		// the character; after that, hitPoint stays at or below zero, so later hits remove letters
		// at once.
		hitPoint -= 1;
		if (hitPoint > 0)
			return;

		char[] letters = mesh.text.ToCharArray ();
		// IndexOf finds the first match, and Trim removes only outer blanks, so a hit on 'L' in
		// "HELLO" leaves "HE LO".
		letters [idx] = ' ';

		mesh.text = new string (letters).Trim ();

		if (mesh.text.Length == 0) {
			Destroy (gameObject);
			GameObject pointBillboard = Instantiate (Resources.Load("PointBillboard")) as GameObject;
			pointBillboard.GetComponent <TextMesh> ().text = point.ToString ();
			Vector3 distance = transform.position - GameObject.Find ("Player").transform.position;
			pointBillboard.transform.position = transform.position;
			pointBillboard.transform.rotation = Quaternion.LookRotation (distance);
			// Billboards farther than 50 units scale up in proportion, so at 100 units they are
			// doubled.
			if (distance.magnitude > 50) {
				pointBillboard.transform.localScale *= distance.magnitude / 50;
			}

			GameObject.Find ("ScoreText").GetComponent <ScoreCounter> ().addScore (point);
		}
	}
}
