// Stand-in for the Unity engine's maths types, written from the scripts' calls. Not Unity's code.
using System;

namespace UnityEngine {
	/// <summary>
	/// Equality compares components exactly, as a record struct does; Unity's == on Vector3 counts
	/// vectors a tiny distance apart as equal.
	/// </summary>
	public record struct Vector3(float x, float y, float z) {
		public static Vector3 zero { get { return new Vector3(0.0f, 0.0f, 0.0f); } }
		public static Vector3 one { get { return new Vector3(1.0f, 1.0f, 1.0f); } }
		public static Vector3 up { get { return new Vector3(0.0f, 1.0f, 0.0f); } }
		public static Vector3 down { get { return new Vector3(0.0f, -1.0f, 0.0f); } }
		public static Vector3 right { get { return new Vector3(1.0f, 0.0f, 0.0f); } }
		public static Vector3 left { get { return new Vector3(-1.0f, 0.0f, 0.0f); } }
		public static Vector3 forward { get { return new Vector3(0.0f, 0.0f, 1.0f); } }
		public static Vector3 back { get { return new Vector3(0.0f, 0.0f, -1.0f); } }
		
		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
		
		public static float Dot(Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}
		
		public static float Distance(Vector3 a, Vector3 b) {
			return (float)Math.Sqrt(Dot(a - b, a - b));
		}
		
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return a + (b - a) * Mathf.Clamp(t, 0.0f, 1.0f);
		}
	}
	
	public record struct Vector2(float x, float y) {
		public static Vector2 zero { get { return new Vector2(0.0f, 0.0f); } }
	}
	
	// Stored only; there is no rotation maths.
	public record struct Quaternion(float x, float y, float z, float w) {
		public static Quaternion identity { get { return new Quaternion(0.0f, 0.0f, 0.0f, 1.0f); } }
	}
	
	public record struct Rect(float x, float y, float width, float height);
	
	public record struct Bounds(Vector3 center, Vector3 size) {
		public Vector3 extents {
			get { return size * 0.5f; }
		}
		
		/// <summary>
		/// The test is strict, so boxes that only touch at a face do not intersect here; Unity's
		/// Intersects counts them.
		/// </summary>
		public bool Intersects(Bounds other) {
			Vector3 gap = center - other.center;
			Vector3 reach = extents + other.extents;
			return Math.Abs(gap.x) < reach.x && Math.Abs(gap.y) < reach.y && Math.Abs(gap.z) < reach.z;
		}
	}
	
	public static class Mathf {
		public static float Clamp(float value, float min, float max) {
			return Math.Min(Math.Max(value, min), max);
		}
		
		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Clamp(t, 0.0f, 1.0f);
		}
	}
	
	// One generator with a fixed seed, so that the same input gives the same run.
	public static class Random {
		internal static System.Random generator = new System.Random(1);
		
		// Both ends can come out.
		public static float Range(float min, float max) {
			return min + (max - min) * generator.Next(1000001) / 1000000.0f;
		}
		
		// The upper end is left out.
		public static int Range(int min, int max) {
			return generator.Next(min, max);
		}
	}
}
