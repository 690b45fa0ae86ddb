// A plain stand-in for the Unity engine: rigidbodies, renderers, texts and sounds.
using System;

namespace UnityEngine {
	public enum ForceMode {
		VelocityChange
	}

	/// <summary>
	/// Moved by Engine.Step: velocity, gravity and spin, and touches with other rigidbodies.
	/// </summary>
	public sealed class Rigidbody : Component {
		public Vector3 velocity;
		/// <summary>
		/// Radians per second around its direction.
		/// </summary>
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;

		public void AddForce (Vector3 force, ForceMode mode) {
			velocity += force;
		}

		public void AddTorque (Vector3 torque, ForceMode mode) {
			angularVelocity += torque;
		}
	}

	public class Collision {
		public GameObject gameObject;
	}

	public sealed class Renderer : Component {
		public bool enabled = true;
	}

	public sealed class TextMesh : Component {
		public string text = "";
		/// <summary>
		/// The text as last printed by Engine.Step.
		/// </summary>
		internal string shown = "";
	}

	public sealed class AudioClip : Object {
	}

	public sealed class AudioSource : Component {
		public AudioClip clip;

		/// <summary>
		/// Prints the clip's name in place of playing it.
		/// </summary>
		public void Play () {
			Console.WriteLine ("[{0:F1}] {1} plays {2}", Time.time, name, clip.name);
		}
	}
}
