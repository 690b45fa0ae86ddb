/*
 * Tests drive the host's scene by typing letters, stepping or running frames and waiting on
 * conditions, then check shots, targets, the lock marks, the score counter and the logged sound
 * output. Each test starts a round and narrows play to one chosen target with Only, so that hits
 * and scores come from that target alone.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Typed letters, shots, hits, lock marks and the score in the host's scene.
/// </summary>
public class TypingTests : Play {
	/// <summary>
	/// A one-hit letter in range that flies straight, so that a shot does not chase it down.
	/// </summary>
	static TargetBehaviour LetterInRange () {
		// Single-letter, one-hit targets without gravity let one typed letter end the target in a
		// single hit.
		return Wait (() => Targets ().FirstOrDefault (t => InRange (t) && Text (t).Length == 1 && t.hitPoint == 1 && ! t.rigidbody.useGravity));
	}

	static ShotBehaviour Shot () {
		// SingleOrDefault also makes the test fail if more than one shot exists at once.
		return (ShotBehaviour) UnityEngine.Object.FindObjectsOfType (typeof (ShotBehaviour)).SingleOrDefault ();
	}

	[Fact]
	public void TypingTheLetterOfATargetInRangeShootsAndScores () {
		// Before StartRound, typing must fire nothing.
		Engine.Type ("abc");
		Engine.Step ();
		Assert.Null (Shot ());

		StartRound ();
		TargetBehaviour target = LetterInRange ();
		Only (target);
		string letter = Text (target);
		// Typing the lower-case form must still match the target's letter.
		Engine.Type (letter.ToLower ());
		Engine.Step ();
		ShotBehaviour shot = Shot ();
		Assert.Equal (letter, Text (shot));

		// The lambda returns non-null only once the target is destroyed; Unity's overloaded ==
		// reports destroyed objects as null.
		Wait (() => target == null ? "" : null);
		Assert.True (shot == null);
		Assert.Contains ("plays explosion", output.ToString ());
		Assert.Equal ("10", Text (GameObject.Find ("PointBillboard(Clone)").transform));
		// 11 is 1 for the hit letter plus the target's 10 points shown on the billboard.
		Assert.Equal (11, Get <ScoreCounter> ("ScoreText").Score);
		// After 1.1 seconds the score text has caught up and the billboard is gone.
		Run (1.1f);
		Assert.StartsWith ("SCORE:11 ", Text (Get <ScoreCounter> ("ScoreText")));
		Assert.True (GameObject.Find ("PointBillboard(Clone)") == null);
	}

	[Fact]
	public void HardAndWordTargetsSpendTheirLettersOneHitAtATime () {
		ScoreCounter counter = Get <ScoreCounter> ("ScoreText");
		StartRound ();
		TargetBehaviour word = Wait (() => Targets ().FirstOrDefault (t => InRange (t) && Text (t).Length > 1));
		Only (word);
		string text = Text (word);
		int points = word.point;
		while (text.Length > 0) {
			// The last letter clears the target and adds its points.
			Hit (text [0], counter.Score + 1 + (text.Length == 1 ? points : 0));
			// Trim drops a space left between words so the next letter is at index 0.
			text = text.Substring (1).Trim ();
			if (text.Length > 0)
				Assert.Equal (text, Text (word));
		}
		Assert.True (word == null);

		TargetLetterSpawner launcher = Get <TargetLetterSpawner> ("LaunchingUpSpawner");
		launcher.enabled = true;
		// A short interval makes a hard "W" target appear soon.
		launcher.spawnInterval = 0.02f;
		TargetBehaviour hard = Wait (() => Targets ().FirstOrDefault (t => InRange (t) && Text (t) == "W"));
		Only (hard);
		// A kinematic target stays in range across all five hits.
		hard.rigidbody.isKinematic = true;
		for (int i = 0; i < 4; i++) {
			Hit ('W', counter.Score + 1);
			Assert.Equal ("W", Text (hard));
		}
		// The fifth hit adds 1 plus 100 for clearing the hard target.
		Hit ('W', counter.Score + 101);
		Assert.True (hard == null);
	}

	/// <summary>
	/// Types the letter and runs until the score reaches the given one.
	/// </summary>
	static void Hit (char letter, int score) {
		Engine.Type (letter.ToString ());
		Wait (() => Get <ScoreCounter> ("ScoreText").Score >= score ? "" : null);
		Assert.Equal (score, Get <ScoreCounter> ("ScoreText").Score);
	}

	[Fact]
	public void AShotMeetingATargetWithoutItsLetterBouncesBack () {
		StartRound ();
		TargetBehaviour target = LetterInRange ();
		Only (target);
		Transform player = GameObject.Find ("Player").transform;
		target.transform.position = player.position + player.forward * 10.0f;
		target.rigidbody.isKinematic = true;
		// The typed letter always differs from the target's, so the shot is repelled.
		Engine.Type (Text (target) == "A" ? "B" : "A");
		Engine.Step ();
		ShotBehaviour shot = Shot ();
		Wait (() => output.ToString ().Contains ("plays repel") ? "" : null);
		Transform cameraLeft = GameObject.Find ("CameraLeft").transform;
		float distance = (cameraLeft.position - shot.transform.position).magnitude;
		Engine.Step ();
		// After one step the shot must be more than 2 units closer to the camera, moving back.
		Assert.True ((cameraLeft.position - shot.transform.position).magnitude < distance - 2.0f);
		Assert.Equal (0, Get <ScoreCounter> ("ScoreText").Score);
	}

	[Fact]
	public void LockMarksShowTargetsInRangeAndStayWhileLocked () {
		StartRound ();
		TargetBehaviour target = LetterInRange ();
		Only (target);
		target.rigidbody.isKinematic = true;
		Transform player = GameObject.Find ("Player").transform;
		Assert.Single (target.gameObject.GetComponentsInChildren <Renderer> ());

		target.transform.position = player.position + Vector3.up * 100.0f;
		Run (0.1f);
		// Out of range, the target has no renderer, so the counted renderer is its lock mark.
		Assert.Empty (target.gameObject.GetComponentsInChildren <Renderer> ());

		target.transform.position = player.position + Vector3.up * 10.0f;
		Engine.Type (Text (target));
		Engine.Step ();
		Engine.Step ();
		Assert.Single (target.gameObject.GetComponentsInChildren <Renderer> ());
		target.transform.position = player.position + Vector3.up * 100.0f;
		Engine.Step ();
		Engine.Step ();
		// Once locked, the mark stays even out of range.
		Assert.Single (target.gameObject.GetComponentsInChildren <Renderer> ());
	}

	[Fact]
	public void ScoreTextClimbsToTheScoreAndShowsTheRatePerMinute () {
		ScoreCounter counter = Get <ScoreCounter> ("ScoreText");
		StartRound ();
		Run (1.0f);
		counter.addScore (5);
		Engine.Step ();
		// The shown score climbs by one per step instead of jumping to 5.
		Assert.StartsWith ("SCORE:1 ", Text (counter));
		Run (2.0f);
		Assert.Equal ("SCORE:5 RATE:30", Text (counter));
	}
}
