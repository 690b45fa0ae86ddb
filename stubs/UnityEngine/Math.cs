// A plain stand-in for the Unity engine: vectors, rotations, colours and numbers, left-handed
// and in degrees as Unity counts them.
using System;
using System.Globalization;
using Numerics = System.Numerics;

namespace UnityEngine {
	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3 (0, 0, 0); } }
		public static Vector3 one { get { return new Vector3 (1, 1, 1); } }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 down { get { return new Vector3 (0, -1, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }

		public float magnitude { get { return (float) Math.Sqrt (Dot (this, this)); } }
		public Vector3 normalized { get { return magnitude > 1e-5f ? this / magnitude : zero; } }

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }

		internal static float Dot (Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		internal Vector3 (Numerics.Vector3 v) : this (v.X, v.Y, v.Z) {
		}

		internal Numerics.Vector3 numerics { get { return new Numerics.Vector3 (x, y, z); } }

		/// <summary>
		/// The point t of the way from a to b, t clamped to 0..1.
		/// </summary>
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			return a + (b - a) * Math.Clamp (t, 0.0f, 1.0f);
		}

		/// <summary>
		/// Turns current toward target by at most maxRadiansDelta, and its length by at most
		/// maxMagnitudeDelta.
		/// </summary>
		public static Vector3 RotateTowards (Vector3 current, Vector3 target, float maxRadiansDelta, float maxMagnitudeDelta) {
			float length = current.magnitude + Math.Clamp (target.magnitude - current.magnitude, -maxMagnitudeDelta, maxMagnitudeDelta);
			float angle = (float) Math.Acos (Math.Clamp (Dot (current.normalized, target.normalized), -1.0f, 1.0f));
			if (angle < 1e-6f)
				return target.normalized * length;
			Vector3 axis = new Vector3 (Numerics.Vector3.Cross (current.numerics, target.numerics));
			return Quaternion.AngleAxis (Math.Min (angle, maxRadiansDelta) * Mathf.Rad2Deg, axis) * current.normalized * length;
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion {
		public float x;
		public float y;
		public float z;
		public float w;

		Quaternion (Numerics.Quaternion q) {
			x = q.X;
			y = q.Y;
			z = q.Z;
			w = q.W;
		}

		Numerics.Quaternion numerics { get { return new Numerics.Quaternion (x, y, z, w); } }

		internal static Quaternion identity { get { return new Quaternion (Numerics.Quaternion.Identity); } }

		public static Quaternion operator * (Quaternion a, Quaternion b) { return new Quaternion (a.numerics * b.numerics); }
		public static Vector3 operator * (Quaternion q, Vector3 v) { return new Vector3 (Numerics.Vector3.Transform (v.numerics, q.numerics)); }

		internal static Quaternion Inverse (Quaternion q) {
			return new Quaternion (Numerics.Quaternion.Inverse (q.numerics));
		}

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			return new Quaternion (Numerics.Quaternion.CreateFromAxisAngle (axis.normalized.numerics, angle * Mathf.Deg2Rad));
		}

		/// <summary>
		/// Faces forward with no roll; a zero vector gives the identity.
		/// </summary>
		public static Quaternion LookRotation (Vector3 forward) {
			if (forward.magnitude < 1e-5f)
				return identity;
			Vector3 f = forward.normalized;
			return Euler ((float) Math.Asin (-f.y) * Mathf.Rad2Deg, (float) Math.Atan2 (f.x, f.z) * Mathf.Rad2Deg, 0);
		}

		/// <summary>
		/// Turns from toward to by at most maxDegreesDelta.
		/// </summary>
		public static Quaternion RotateTowards (Quaternion from, Quaternion to, float maxDegreesDelta) {
			float dot = Math.Min (Math.Abs (Numerics.Quaternion.Dot (from.numerics, to.numerics)), 1.0f);
			float angle = (float) Math.Acos (dot) * 2.0f * Mathf.Rad2Deg;
			if (angle < 1e-4f)
				return to;
			return new Quaternion (Numerics.Quaternion.Slerp (from.numerics, to.numerics, Math.Min (1.0f, maxDegreesDelta / angle)));
		}

		/// <summary>
		/// Rotation about Z, then X, then Y, in degrees.
		/// </summary>
		static Quaternion Euler (float x, float y, float z) {
			return new Quaternion (Numerics.Quaternion.CreateFromYawPitchRoll (y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad));
		}

		/// <summary>
		/// Euler angles in degrees from 0 to 360.
		/// </summary>
		public Vector3 eulerAngles {
			get {
				Vector3 f = this * Vector3.forward;
				Vector3 up = this * Vector3.up;
				Vector3 right = this * new Vector3 (1, 0, 0);
				return new Vector3 (Degrees (Math.Asin (Math.Clamp (-f.y, -1.0f, 1.0f))), Degrees (Math.Atan2 (f.x, f.z)), Degrees (Math.Atan2 (right.y, up.y)));
			}
			set { this = Euler (value.x, value.y, value.z); }
		}

		static float Degrees (double radians) {
			return (float) ((radians * Mathf.Rad2Deg % 360 + 360) % 360);
		}
	}

	public struct Color {
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b) {
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1.0f;
		}

		public override string ToString () {
			return string.Format (CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public static class Mathf {
		public const float PI = (float) Math.PI;
		internal const float Deg2Rad = PI / 180.0f;
		internal const float Rad2Deg = 180.0f / PI;

		public static int CeilToInt (float f) {
			return (int) Math.Ceiling (f);
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		/// <summary>
		/// From 0 to 1, both included.
		/// </summary>
		public static float value { get { return random.Next (0x1000001) / (float) 0x1000000; } }
	}
}
