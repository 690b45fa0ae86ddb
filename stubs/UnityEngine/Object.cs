// A plain stand-in for the Unity engine: objects, game objects, components and transforms.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	/// <summary>
	/// Base of everything in a scene; a destroyed object compares equal to null.
	/// </summary>
	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		public static bool operator == (Object a, Object b) {
			bool aNull = (object) a == null || a.destroyed;
			bool bNull = (object) b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : (object) a == (object) b;
		}

		public static bool operator != (Object a, Object b) {
			return ! (a == b);
		}

		/// <summary>
		/// Copies a game object with its components and children into the scene.
		/// </summary>
		public static Object Instantiate (Object original) {
			return ((GameObject) original).Copy (null);
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = (GameObject) Instantiate (original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy (Object obj) {
			Destroy (obj, 0.0f);
		}

		/// <summary>
		/// Takes the game object out of the scene at the end of the frame t seconds on.
		/// </summary>
		public static void Destroy (Object obj, float t) {
			Engine.doomed.Add (new KeyValuePair<GameObject, float> ((GameObject) obj, Time.time + t));
		}

		/// <summary>
		/// Returns an array of the type asked for: live game objects, or their components.
		/// </summary>
		public static Object[] FindObjectsOfType (Type type) {
			List<Object> found = new List<Object> ();
			foreach (GameObject g in Engine.scene) {
				if (type.IsInstanceOfType (g))
					found.Add (g);
				foreach (Component c in g.components)
					if (type.IsInstanceOfType (c))
						found.Add (c);
			}
			Object[] result = (Object[]) Array.CreateInstance (type, found.Count);
			found.CopyTo (result);
			return result;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal List<Component> components = new List<Component> ();

		/// <summary>
		/// Makes an object with a transform in the scene.
		/// </summary>
		public GameObject (string name) {
			this.name = name;
			AddComponent <Transform> ();
			Engine.scene.Add (this);
		}

		public Transform transform { get { return (Transform) components [0]; } }
		public Rigidbody rigidbody { get { return GetComponent <Rigidbody> (); } }
		public Renderer renderer { get { return GetComponent <Renderer> (); } }
		public AudioSource audio { get { return GetComponent <AudioSource> (); } }

		public T AddComponent <T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent <T> () where T : Component {
			T[] found = GetComponents <T> ();
			return found.Length > 0 ? found [0] : null;
		}

		public T[] GetComponents <T> () where T : Component {
			return components.FindAll (c => c is T).ConvertAll (c => (T) c).ToArray ();
		}

		/// <summary>
		/// Components of this object first, then those of its children, depth first.
		/// </summary>
		public T[] GetComponentsInChildren <T> () where T : Component {
			List<T> found = new List<T> (GetComponents <T> ());
			foreach (Transform child in transform.children)
				found.AddRange (child.gameObject.GetComponentsInChildren <T> ());
			return found.ToArray ();
		}

		public bool CompareTag (string tag) {
			return this.tag == tag;
		}

		/// <summary>
		/// Finds a live object of the scene by name; prefabs are not in the scene.
		/// </summary>
		public static GameObject Find (string name) {
			return Engine.scene.Find (g => g.name == name);
		}

		internal GameObject Copy (Transform parent) {
			GameObject copy = new GameObject (parent == null ? name + "(Clone)" : name);
			copy.tag = tag;
			copy.components.Clear ();
			foreach (Component c in components)
				copy.components.Add (c.CopyTo (copy));
			copy.transform.children = new List<Transform> ();
			copy.transform.parentTransform = parent;
			if (parent == null) {
				copy.transform.position = transform.position;
				copy.transform.rotation = transform.rotation;
			} else {
				parent.children.Add (copy.transform);
			}
			foreach (Transform child in transform.children)
				child.gameObject.Copy (copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public override string name {
			get { return gameObject.name; }
			set { gameObject.name = value; }
		}

		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public AudioSource audio { get { return gameObject.audio; } }

		public T GetComponent <T> () where T : Component {
			return gameObject.GetComponent <T> ();
		}

		/// <summary>
		/// Copies the component with its field values onto another object.
		/// </summary>
		internal Component CopyTo (GameObject owner) {
			Component copy = (Component) MemberwiseClone ();
			copy.gameObject = owner;
			if (copy is MonoBehaviour)
				((MonoBehaviour) copy).started = false;
			return copy;
		}
	}

	/// <summary>
	/// Base of the game's scripts; the engine calls their messages by name.
	/// </summary>
	public class MonoBehaviour : Component {
		public bool enabled = true;
		internal bool started;
	}

	/// <summary>
	/// Place, rotation and scale, kept relative to the parent.
	/// </summary>
	public sealed class Transform : Component {
		public Vector3 localScale = Vector3.one;
		internal Vector3 localPosition;
		internal Quaternion localRotation = Quaternion.identity;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.position + parentTransform.rotation * localPosition; }
			set { localPosition = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * (value - parentTransform.position); }
		}

		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse (parentTransform.rotation) * value; }
		}

		/// <summary>
		/// Setting the parent keeps the place and rotation in the world.
		/// </summary>
		public Transform parent {
			get { return parentTransform; }
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null)
					parentTransform.children.Remove (this);
				parentTransform = value;
				if (value != null)
					value.children.Add (this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public void LookAt (Transform target) {
			rotation = Quaternion.LookRotation (target.position - position);
		}

		/// <summary>
		/// Moves along the object's own axes.
		/// </summary>
		public void Translate (Vector3 translation) {
			position += rotation * translation;
		}
	}
}
