// Stand-in for the Unity engine's values and small helpers, not the real engine: only what the game's scripts call.
using System.Globalization;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		/// <summary>
		/// Any index other than 0 or 1 gives z here, where Unity throws for an index outside 0 to
		/// 2.
		/// </summary>
		public float this[int index] { get { return index == 0 ? x : index == 1 ? y : z; } }
		public float magnitude { get { return (float)System.Math.Sqrt(x * x + y * y + z * z); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator -(Vector3 a) {
			return new Vector3(-a.x, -a.y, -a.z);
		}

		public static Vector3 operator *(Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		public override string ToString() {
			return string.Format(CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
		}
	}

	public struct Bounds {
		public Vector3 center;
		public Vector3 extents;

		public Bounds(Vector3 center, Vector3 extents) {
			this.center = center;
			this.extents = extents;
		}
	}

	public struct LayerMask {
		public int value;

		public static implicit operator LayerMask(int value) {
			return new LayerMask { value = value };
		}
	}

	public static class Random {
		private static readonly System.Random generator = new System.Random();

		public static int Range(int min, int max) {
			return generator.Next(min, max);
		}
	}

	public static class Time {
		/// <summary>
		/// Fixed at 0.02 here, where Unity gives the measured length of each frame.
		/// </summary>
		public static float deltaTime { get { return 0.02f; } }
		public static float time { get; internal set; }
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public enum WrapMode { Once, Loop }

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class HideInInspector : System.Attribute { }
}
