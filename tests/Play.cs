using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in's scene and time are shared.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>
/// Loads the host's scene afresh for each test and runs its frames, with what is printed kept.
/// </summary>
public class Play {
	protected StringWriter log = new StringWriter ();
	protected StringWriter output = new StringWriter ();

	public Play () {
		Console.SetError (log);
		Console.SetOut (output);
		Program.Load ();
	}

	protected static void Run (float seconds) {
		for (int i = 0; i < Math.Round (seconds / Time.deltaTime); i++)
			Engine.Step ();
	}

	/// <summary>
	/// Runs frames until find gives something, for at most 40 seconds.
	/// </summary>
	protected static T Wait <T> (Func<T> find) where T : class {
		for (int i = 0; i < 2000 && find () == null; i++)
			Engine.Step ();
		Assert.NotNull (find ());
		return find ();
	}

	protected static T Get <T> (string name) where T : Component {
		return GameObject.Find (name).GetComponent <T> ();
	}

	protected static void StartRound () {
		Wait (() => Get <TimeManager> ("TimeManager").State == TimeManager.GameState.InProgress ? "" : null);
	}

	protected static TargetBehaviour[] Targets () {
		return UnityEngine.Object.FindObjectsOfType (typeof (TargetBehaviour)) as TargetBehaviour[];
	}

	protected static string Text (Component c) {
		return c.GetComponent <TextMesh> ().text;
	}

	protected static bool InRange (TargetBehaviour t) {
		return (t.transform.position - GameObject.Find ("Player").transform.position).magnitude < Get <LetterLauncher> ("Player").lockRange;
	}

	/// <summary>
	/// Leaves the target alone in the round: the spawners stop and the other targets go.
	/// </summary>
	protected static void Only (TargetBehaviour keep) {
		foreach (TargetLetterSpawner s in UnityEngine.Object.FindObjectsOfType (typeof (TargetLetterSpawner)))
			s.enabled = false;
		foreach (TargetBehaviour t in Targets ().Where (t => t != keep))
			UnityEngine.Object.Destroy (t.gameObject);
		Engine.Step ();
	}
}
