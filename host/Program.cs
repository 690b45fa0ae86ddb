// The console host: does the engine's part for the game, building its one scene in code and
// running its frames in real time with the keys typed passed to Input.
using System;
using System.Diagnostics;
using System.Text;
using System.Threading;
using UnityEngine;

public static class Program {
	/// <summary>
	/// The scene is registered and loaded under this name, and TimeManager.nextScene gets it too,
	/// so it must match the key given to Engine.RegisterLevel.
	/// </summary>
	public const string sceneName = "Main";

	/// <summary>
	/// The reader thread and the frame loop share this buffer; every append, read and clear happens
	/// under a lock on this builder.
	/// </summary>
	static StringBuilder keys = new StringBuilder ();

	/// <summary>
	/// Plays the game at 50 frames a second; with "gizmos" draws the scene's gizmos once instead.
	/// </summary>
	static void Main (string[] args) {
		// Load runs before the gizmo branch so that DrawGizmos has a built scene to walk.
		Load ();
		if (args.Length > 0 && args [0] == "gizmos") {
			Engine.DrawGizmos ();
			return;
		}

		Thread reader = new Thread (ReadKeys);
		// A background thread does not keep the process alive on its own.
		reader.IsBackground = true;
		reader.Start ();

		Stopwatch clock = Stopwatch.StartNew ();
		for (long frame = 1; ; frame++) {
			lock (keys) {
				// Taking and clearing the keys under one lock means a key the reader appends lands
				// in this frame or the next, never lost between the two calls.
				Engine.Type (keys.ToString ());
				keys.Clear ();
			}
			// Each Step advances game time by a fixed 0.02 s, however long the frame really took.
			Engine.Step ();
			// Deadlines count from the start at 20 ms a frame. Frame 3 is due at 60 ms, so if the
			// clock reads 75 ms, wait is -15 and there is no sleep. Late frames then catch up
			// instead of the delay adding up.
			long wait = frame * 20 - clock.ElapsedMilliseconds;
			if (wait > 0)
				Thread.Sleep ((int) wait);
		}
	}

	/// <summary>
	/// Passes on each key as typed, without Enter in a terminal; piped input ends at its end.
	/// </summary>
	static void ReadKeys () {
		int c;
		// Redirected input uses Console.Read, which gives -1 at its end and stops the loop. In a
		// terminal, ReadKey(true) reads without echo and a key's char is never negative, so the
		// loop runs for the life of the process.
		while ((c = Console.IsInputRedirected ? Console.Read () : Console.ReadKey (true).KeyChar) >= 0) {
			lock (keys)
				keys.Append ((char) c);
		}
	}

	/// <summary>
	/// Registers the scene under TimeManager.nextScene and loads it, as the engine does at launch.
	/// </summary>
	public static void Load () {
		// The builder must be registered first, because Step looks it up under nextLevel when the
		// frame ends.
		Engine.RegisterLevel (sceneName, BuildScene);
		Application.LoadLevel (sceneName);
		// LoadLevel only records the name. This Step removes whatever scene was there and then
		// calls BuildScene at its end, so the new scene exists once Load returns.
		Engine.Step ();
	}

	/// <summary>
	/// Builds the game's scene: the managers, the player on its path, the HUD, the spawners and the
	/// prefabs they copy.
	/// </summary>
	public static void BuildScene () {
		GameObject manager = new GameObject ("TimeManager");
		manager.AddComponent <TimeManager> ().nextScene = sceneName;
		manager.AddComponent <Renderer> ();

		// Prefab takes the object out of the scene, so it gets no messages or physics; only its
		// Instantiate copies play.
		GameObject effectLetter = Engine.Prefab (new GameObject ("EffectLetter"));
		effectLetter.AddComponent <TextMesh> ();
		effectLetter.AddComponent <Rigidbody> ();

		GameObject target = Engine.Prefab (new GameObject ("TargetLetter"));
		target.tag = "Target";
		// A scale of 2 gives the target a collision radius of 1 (the largest scale over two),
		// against 0.5 for unscaled objects. A shot therefore touches it within 1.5 of its centre.
		target.transform.localScale = Vector3.one * 2.0f;
		target.AddComponent <TextMesh> ();
		target.AddComponent <Rigidbody> ();
		TargetBehaviour targetBehaviour = target.AddComponent <TargetBehaviour> ();
		targetBehaviour.isLockableTarget = true;
		targetBehaviour.effectLetter = effectLetter;

		GameObject destroyEffect = Engine.Prefab (new GameObject ("DestroyEffect"));
		destroyEffect.AddComponent <AudioSource> ().clip = Clip ("explosion");

		GameObject shot = Engine.Prefab (new GameObject ("Shot"));
		shot.AddComponent <TextMesh> ();
		// Without gravity, Simulate never changes the shot's velocity, so unless a script does, it
		// flies straight at its launch speed.
		shot.AddComponent <Rigidbody> ().useGravity = false;
		shot.AddComponent <AudioSource> ();
		ShotBehaviour shotBehaviour = shot.AddComponent <ShotBehaviour> ();
		shotBehaviour.destroyEffect = destroyEffect;
		shotBehaviour.repelSound = Clip ("repel");

		GameObject pointBillboard = Engine.Prefab (new GameObject ("PointBillboard"));
		pointBillboard.AddComponent <TextMesh> ();
		pointBillboard.AddComponent <Rigidbody> ();
		pointBillboard.AddComponent <PointBillboardBehaviour> ().initialVelocity = Vector3.up * 5.0f;
		// Resources.Load finds this prefab only by this exact name; any other name throws from the
		// dictionary lookup.
		Engine.RegisterResource ("PointBillboard", pointBillboard);

		GameObject liner = Spawner (TargetLetterSpawner.SpawnType.Liner, new Vector3 (-10, -5, 30), target);
		liner.GetComponent <TargetLetterSpawner> ().initialVelocity = 1.0f;
		liner.GetComponent <TargetLetterSpawner> ().spawnPhaseShift = 1.0f;
		GameObject launchingUp = Spawner (TargetLetterSpawner.SpawnType.LaunchingUp, new Vector3 (10, -5, 20), target);
		launchingUp.GetComponent <TargetLetterSpawner> ().initialVelocity = 12.0f;
		launchingUp.GetComponent <TargetLetterSpawner> ().targetLife = 5.0f;
		GameObject multiLetters = Spawner (TargetLetterSpawner.SpawnType.MultiLetters, new Vector3 (35, -5, 40), target);
		multiLetters.GetComponent <TargetLetterSpawner> ().initialVelocity = 0.5f;
		// This overrides the 2-second interval that Spawner sets.
		multiLetters.GetComponent <TargetLetterSpawner> ().spawnInterval = 4.0f;

		// The path through the round: a curve bent by the control point while looking at the word
		// spawner, then a straight run.
		GameObject path = WayPoint ("Path", null, Vector3.zero, 0.0f, WayPointParameters.PointType.StartPoint);
		WayPoint ("Point1", path, new Vector3 (0, 0, 30), 0.0f, WayPointParameters.PointType.ControlPoint);
		WayPoint ("Point2", path, new Vector3 (30, 0, 30), 15.0f, WayPointParameters.PointType.IntermediatePoint).
			GetComponent <WayPointParameters> ().lookingObject = multiLetters;
		WayPoint ("Point3", path, new Vector3 (30, 0, 60), 15.0f, WayPointParameters.PointType.EndPoint);

		GameObject player = new GameObject ("Player");
		player.AddComponent <Rigidbody> ().useGravity = false;
		PlayerMotionDriver driver = player.AddComponent <PlayerMotionDriver> ();
		driver.wayPoints = path;
		driver.timeManagerObject = manager;
		driver.maxRotationDegree = 90.0f;
		driver.hideWayPoints = true;
		// This prefab is copied once for each letter LetterLauncher handles.
		player.AddComponent <LetterLauncher> ().shot = shot;
		GameObject cameraLeft = new GameObject ("CameraLeft");
		// The position is set before parenting, and the parent setter keeps the world place. With
		// the player at the origin and unrotated, this is also the camera's offset from it.
		cameraLeft.transform.position = new Vector3 (-0.03f, 1.0f, 0);
		cameraLeft.transform.parent = player.transform;

		GameObject scoreText = new GameObject ("ScoreText");
		scoreText.AddComponent <TextMesh> ();
		scoreText.AddComponent <ScoreCounter> ();
		GameObject timeText = new GameObject ("TimeText");
		timeText.AddComponent <TextMesh> ();
		timeText.AddComponent <TimeCounter> ();
		GameObject readyText = new GameObject ("GetReadyText");
		readyText.AddComponent <TextMesh> ();
		readyText.AddComponent <Renderer> ();
		GameObject speedText = new GameObject ("SpeedText");
		speedText.AddComponent <TextMesh> ();
		speedText.AddComponent <VelocityDisplay> ().target = player;
		new GameObject ("HUDBackground").AddComponent <Renderer> ();
		GameObject targetMark = new GameObject ("TargetMark");
		targetMark.transform.position = new Vector3 (0, -100, 0);
		targetMark.AddComponent <Renderer> ();
	}

	static GameObject Spawner (TargetLetterSpawner.SpawnType type, Vector3 position, GameObject target) {
		// The enum name gives names such as "LinerSpawner", which GameObject.Find can look up.
		GameObject spawner = new GameObject (type + "Spawner");
		spawner.transform.position = position;
		TargetLetterSpawner s = spawner.AddComponent <TargetLetterSpawner> ();
		s.spawnType = type;
		s.targetLetter = target;
		s.spawnInterval = 2.0f;
		return spawner;
	}

	static GameObject WayPoint (string name, GameObject root, Vector3 position, float deltaTime, WayPointParameters.PointType type) {
		GameObject point = new GameObject (name);
		point.transform.position = position;
		// Only the start point has no root; the others become its children, and the parent setter
		// keeps their given positions as world positions.
		if (root != null)
			point.transform.parent = root.transform;
		WayPointParameters p = point.AddComponent <WayPointParameters> ();
		p.deltaTime = deltaTime;
		p.pointType = type;
		point.AddComponent <Renderer> ();
		return point;
	}

	static AudioClip Clip (string name) {
		// The clip holds only a name, which AudioSource.Play prints.
		AudioClip clip = new AudioClip ();
		clip.name = name;
		return clip;
	}
}
