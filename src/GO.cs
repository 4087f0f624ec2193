using UnityEngine;

public class GO {
	
	public static Color ColorClick = new Color(1.0f, 0.55f, 0.0f);
	public static Color ColorDarkBlue = new Color(0.1f, 0.1f, 0.45f);
	public static Color Color_bg = new Color(0.85f, 0.88f, 0.92f);
	
	// messages: shown in front of the panel, hidden off screen where Init parks its sprites
	
	private static Vector3 posRep = new Vector3(0, 0, -3.0f);
	private static Vector3 posHeapRep = new Vector3(100, 10, -3.0f);
	private static GameObject repStartGO = null;
	private static GameObject repUpdateGO = null;
	private static GameObject repStopGO = null;
	private static GameObject winGO = null;

	/// <summary>
	/// A new GameObject that draws the base64 PNG as a sprite. Only the buttons take a collider, for
	/// the raycast in Init.Update.
	/// </summary>
	public static GameObject CreateSprite(string name, string png, Vector3 position, Vector3 scale, bool collider) {
		Texture2D texture = new Texture2D(1, 1);
		texture.LoadImage(System.Convert.FromBase64String(png));
		return CreateSprite(name, texture, position, scale, collider);
	}
	
	/// <summary>
	/// The same with a sprite of width x height pixels in one colour.
	/// </summary>
	public static GameObject CreateSprite(string name, Color color, Vector3 position, int width, int height, bool collider) {
		Texture2D texture = new Texture2D(width, height);
		Color[] pixels = new Color[width * height];
		for (int i = 0; i < pixels.Length; i ++) {
			pixels[i] = color;
		}
		texture.SetPixels(pixels);
		texture.Apply();
		return CreateSprite(name, texture, position, new Vector3(1, 1, 1), collider);
	}
	
	static GameObject CreateSprite(string name, Texture2D texture, Vector3 position, Vector3 scale, bool collider) {
		GameObject go = new GameObject(name);
		go.transform.position = position;
		go.transform.localScale = scale;
		go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		if (collider) {
			go.AddComponent<BoxCollider>();
		}
		return go;
	}
	
	public static void ONrepStart() {
		repStartGO = ONrep(repStartGO, "repStart", "Error in Start");
	}
	
	public static void OFFrepStart() {
		OFFrep(repStartGO);
	}
	
	public static void ONrepUpdate() {
		repUpdateGO = ONrep(repUpdateGO, "repUpdate", "Error in Update");
	}
	
	public static void OFFrepUpdate() {
		OFFrep(repUpdateGO);
	}
	
	public static void ONrepStop() {
		repStopGO = ONrep(repStopGO, "repStop", "Stopped");
	}
	
	public static void OFFrepStop() {
		OFFrep(repStopGO);
	}
	
	public static void ONwin() {
		winGO = ONrep(winGO, "win", "You win!");
	}
	
	public static void OFFwin() {
		OFFrep(winGO);
	}
	
	/// <summary>
	/// Creates the message the first time it is shown.
	/// </summary>
	static GameObject ONrep(GameObject go, string name, string text) {
		if (go == null) {
			go = new GameObject(name);
			go.AddComponent<TextMesh>().text = text;
		}
		go.transform.position = posRep;
		return go;
	}
	
	static void OFFrep(GameObject go) {
		if (go != null) {
			go.transform.position = posHeapRep;
		}
	}
}
