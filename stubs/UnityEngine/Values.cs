// A stand-in for the Unity engine, which can't run here: its value types, with only the members that
// the game and its start call.
namespace UnityEngine {

	public struct Vector2 {
		
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3(Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}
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

		public Vector3(float x, float y) : this(x, y, 0) {
		}

		public static implicit operator Vector2(Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Color {
		
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float r, float g, float b) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = 1;
		}
	}

	public struct Rect {
		
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
	}

	public struct Ray {
		
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction) {
			this.origin = origin;
			// The direction is stored as given in this stub, unlike Unity, which normalizes it;
			// the camera's ray along +z already has length 1.
			this.direction = direction;
		}

		public Vector3 GetPoint(float distance) {
			return new Vector3(origin.x + direction.x * distance, origin.y + direction.y * distance, origin.z + direction.z * distance);
		}
	}
}
