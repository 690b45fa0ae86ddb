// A plain stand-in for the Unity engine: the scene, its frames, time, input, logging, gizmos,
// resources and levels.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	/// <summary>
	/// Holds the scene and runs its frames in place of the engine; the console host drives it.
	/// </summary>
	public static class Engine {
		internal static int frame;
		internal static List<GameObject> scene = new List<GameObject> ();
		internal static List<KeyValuePair<GameObject, float>> doomed = new List<KeyValuePair<GameObject, float>> ();
		internal static Dictionary<string, Object> resources = new Dictionary<string, Object> ();
		internal static string nextLevel;
		static Dictionary<string, Action> levels = new Dictionary<string, Action> ();
		static HashSet<(Rigidbody, Rigidbody)> contacts = new HashSet<(Rigidbody, Rigidbody)> ();
		static string typed = "";

		/// <summary>
		/// Takes an object and its children out of the scene, to be copied by Instantiate.
		/// </summary>
		public static GameObject Prefab (GameObject prefab) {
			scene.Remove (prefab);
			foreach (Transform child in prefab.transform.children)
				Prefab (child.gameObject);
			return prefab;
		}

		public static void RegisterLevel (string name, Action build) {
			levels [name] = build;
		}

		public static void RegisterResource (string name, Object asset) {
			resources [name] = asset;
		}

		/// <summary>
		/// Keys typed go to Input.inputString in the next frame.
		/// </summary>
		public static void Type (string keys) {
			typed += keys;
		}

		/// <summary>
		/// Runs one frame of one fixed step: Start, FixedUpdate, physics, Update, then the objects
		/// destroyed, the texts shown once a second and a level asked for.
		/// </summary>
		public static void Step () {
			frame++;
			Input.inputString = typed;
			typed = "";

			GameObject[] live = scene.ToArray ();
			Broadcast (live, "Start");
			Broadcast (live, "FixedUpdate");
			Simulate (live);
			Broadcast (live, "Update");

			foreach (KeyValuePair<GameObject, float> doom in doomed.ToArray ()) {
				if (doom.Value <= Time.time) {
					doomed.Remove (doom);
					Remove (doom.Key);
				}
			}

			if (frame % 50 == 0)
				Render ();

			if (nextLevel != null) {
				foreach (GameObject g in scene.ToArray ())
					Remove (g);
				doomed.Clear ();
				contacts.Clear ();
				Action build = levels [nextLevel];
				nextLevel = null;
				build ();
			}
		}

		/// <summary>
		/// Calls OnDrawGizmos on every script, as the editor's scene view does.
		/// </summary>
		public static void DrawGizmos () {
			foreach (GameObject g in scene.ToArray ())
				foreach (MonoBehaviour b in g.GetComponents <MonoBehaviour> ())
					Send (b, "OnDrawGizmos", null);
		}

		/// <summary>
		/// Starts enabled scripts not started yet, then sends them the message.
		/// </summary>
		static void Broadcast (GameObject[] live, string message) {
			foreach (GameObject g in live) {
				foreach (MonoBehaviour b in g.GetComponents <MonoBehaviour> ()) {
					if (g.destroyed || ! b.enabled)
						continue;
					if (! b.started) {
						b.started = true;
						Send (b, "Start", null);
					}
					if (message != "Start")
						Send (b, message, null);
				}
			}
		}

		/// <summary>
		/// Calls a message by name, private ones included; an exception in it is printed.
		/// </summary>
		static void Send (MonoBehaviour b, string message, object argument) {
			MethodInfo method = b.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (method == null)
				return;
			try {
				method.Invoke (b, argument == null ? null : new object[] { argument });
			} catch (TargetInvocationException e) {
				Console.Error.WriteLine (e.InnerException);
			}
		}

		/// <summary>
		/// Moves the rigidbodies one step, then sends OnCollisionEnter to both of each pair whose
		/// spheres met along the step and did not touch before.
		/// </summary>
		static void Simulate (GameObject[] live) {
			List<Rigidbody> bodies = new List<Rigidbody> ();
			List<Vector3> starts = new List<Vector3> ();
			foreach (GameObject g in live) {
				Rigidbody body = g.rigidbody;
				if (g.destroyed || body == null)
					continue;
				bodies.Add (body);
				starts.Add (g.transform.position);
				if (body.isKinematic)
					continue;
				if (body.useGravity)
					body.velocity += new Vector3 (0, -9.81f, 0) * Time.deltaTime;
				g.transform.position += body.velocity * Time.deltaTime;
				if (body.angularVelocity.magnitude > 0)
					g.transform.rotation = Quaternion.AngleAxis (body.angularVelocity.magnitude * Time.deltaTime * Mathf.Rad2Deg, body.angularVelocity) * g.transform.rotation;
			}

			HashSet<(Rigidbody, Rigidbody)> touching = new HashSet<(Rigidbody, Rigidbody)> ();
			for (int i = 0; i < bodies.Count; i++) {
				for (int j = i + 1; j < bodies.Count; j++) {
					// Closest approach of the two centres over the step.
					Vector3 start = starts [i] - starts [j];
					Vector3 move = bodies [i].transform.position - bodies [j].transform.position - start;
					float t = Vector3.Dot (move, move) > 0 ? Math.Clamp (-Vector3.Dot (start, move) / Vector3.Dot (move, move), 0.0f, 1.0f) : 0.0f;
					if ((start + move * t).magnitude > Radius (bodies [i]) + Radius (bodies [j]))
						continue;
					touching.Add ((bodies [i], bodies [j]));
					if (contacts.Contains ((bodies [i], bodies [j])))
						continue;
					Collide (bodies [i], bodies [j]);
					Collide (bodies [j], bodies [i]);
				}
			}
			contacts = touching;
		}

		static float Radius (Rigidbody body) {
			Vector3 s = body.transform.localScale;
			return Math.Max (s.x, Math.Max (s.y, s.z)) / 2.0f;
		}

		static void Collide (Rigidbody body, Rigidbody other) {
			Collision collision = new Collision ();
			collision.gameObject = other.gameObject;
			foreach (MonoBehaviour b in body.gameObject.GetComponents <MonoBehaviour> ())
				Send (b, "OnCollisionEnter", collision);
		}

		/// <summary>
		/// Takes an object and its children out of the scene; they compare equal to null then.
		/// </summary>
		static void Remove (GameObject g) {
			g.destroyed = true;
			foreach (Component c in g.components)
				c.destroyed = true;
			scene.Remove (g);
			if (g.transform.parentTransform != null)
				g.transform.parentTransform.children.Remove (g.transform);
			foreach (Transform child in g.transform.children.ToArray ())
				Remove (child.gameObject);
		}

		/// <summary>
		/// The renderer's part: prints each shown text that changed since it was last printed.
		/// </summary>
		static void Render () {
			foreach (GameObject g in scene) {
				TextMesh mesh = g.GetComponent <TextMesh> ();
				if (mesh == null || mesh.text == mesh.shown || (g.renderer != null && ! g.renderer.enabled))
					continue;
				mesh.shown = mesh.text;
				Console.WriteLine ("[{0:F1}] {1}: {2}", Time.time, g.name, mesh.text.Replace ("\n", " | "));
			}
		}
	}

	public static class Time {
		/// <summary>
		/// Seconds of game time at this frame.
		/// </summary>
		public static float time { get { return Engine.frame * deltaTime; } }
		public static float deltaTime { get { return 0.02f; } }
	}

	public enum KeyCode {
		Space = ' '
	}

	public static class Input {
		/// <summary>
		/// The characters typed in this frame.
		/// </summary>
		public static string inputString { get; internal set; } = "";

		public static bool GetKey (KeyCode key) {
			return inputString.IndexOf ((char) key) >= 0;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.Error.WriteLine (message);
		}

		public static void LogWarning (object message) {
			Console.Error.WriteLine ("Warning: " + message);
		}
	}

	/// <summary>
	/// Prints the lines drawn in place of the scene view.
	/// </summary>
	public static class Gizmos {
		public static Color color;

		public static void DrawLine (Vector3 from, Vector3 to) {
			Console.WriteLine ("line " + from + " " + to + " " + color);
		}
	}

	public static class Resources {
		public static Object Load (string path) {
			return Engine.resources [path];
		}
	}

	public static class Application {
		/// <summary>
		/// Clears the scene and builds the level registered under the name at the end of the frame.
		/// </summary>
		public static void LoadLevel (string name) {
			Engine.nextLevel = name;
		}
	}
}

namespace UnityEditor {
	/// <summary>
	/// Prints labels in place of the editor's scene view.
	/// </summary>
	public static class Handles {
		public static void Label (UnityEngine.Vector3 position, string text) {
			System.Console.WriteLine ("label " + position + " " + text);
		}
	}
}
