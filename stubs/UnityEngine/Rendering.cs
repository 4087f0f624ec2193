// A stand-in for the Unity engine, which can't run here: camera, sprites, text and the raycast, with
// only the members that the game and its start call. Nothing is drawn; the start prints a text view.
namespace UnityEngine {

	public enum CameraClearFlags {
		Skybox,
		SolidColor
	}

	public class Camera : Component {
		
		public bool orthographic;
		public CameraClearFlags clearFlags;
		public Color backgroundColor;

		/// <summary>
		/// The camera of the GameObject "Main Camera", or null.
		/// </summary>
		public static Camera main {
			get {
				GameObject go = GameObject.Find("Main Camera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}

		/// <summary>
		/// An orthographic camera of size 5 on a 480 x 800 pixel screen, origin at the bottom left:
		/// pixel (240, 400) is the camera's centre and a world unit is 80 pixels. The ray starts at the
		/// camera and points along +z.
		/// </summary>
		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 p = transform.position;
			return new Ray(new Vector3(p.x + (position.x - 240) / 80, p.y + (position.y - 400) / 80, p.z), new Vector3(0, 0, 1));
		}
	}

	public class Texture2D {
		
		public int width;
		public int height;
		private Color[] pixels;

		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
			pixels = new Color[width * height];
		}

		/// <summary>
		/// Takes the size from the PNG header: width and height, big-endian, at bytes 16 and 20.
		/// </summary>
		public void LoadImage(byte[] data) {
			width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
			height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
			pixels = new Color[width * height];
		}

		public void SetPixels(Color[] colors) {
			colors.CopyTo(pixels, 0);
		}

		/// <summary>
		/// There is no graphics card to upload the pixels to.
		/// </summary>
		public void Apply() {
		}
	}

	public class Sprite {
		
		public Rect rect;
		public float pixelsPerUnit;

		/// <summary>
		/// At 100 pixels per unit, as in Unity. The pivot is taken as the centre, the only one in use.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
			Sprite sprite = new Sprite();
			sprite.rect = rect;
			sprite.pixelsPerUnit = 100;
			return sprite;
		}
	}

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class TextMesh : Component {
		public string text;
	}

	public class BoxCollider : Component {
		
		/// <summary>
		/// The box takes the size of the GameObject's sprite, as in Unity, scaled by its transform.
		/// </summary>
		internal bool Holds(float x, float y) {
			Sprite sprite = gameObject.GetComponent<SpriteRenderer>().sprite;
			Vector3 p = transform.position;
			float w = sprite.rect.width / sprite.pixelsPerUnit * transform.localScale.x / 2;
			float h = sprite.rect.height / sprite.pixelsPerUnit * transform.localScale.y / 2;
			return x >= p.x - w && x <= p.x + w && y >= p.y - h && y <= p.y + h;
		}
	}

	public struct RaycastHit {
		public BoxCollider collider;
	}

	public static class Physics {
		
		/// <summary>
		/// The nearest box ahead of the ray that holds its x and y; rays run along +z, as the camera
		/// casts them.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) {
			hitInfo = new RaycastHit();
			float nearest = float.MaxValue;
			foreach (GameObject go in GameObject.live) {
				BoxCollider collider = go.GetComponent<BoxCollider>();
				float distance = go.transform.position.z - ray.origin.z;
				if (collider != null && distance >= 0 && distance < nearest && collider.Holds(ray.origin.x, ray.origin.y)) {
					nearest = distance;
					hitInfo.collider = collider;
				}
			}
			return hitInfo.collider != null;
		}
	}
}
