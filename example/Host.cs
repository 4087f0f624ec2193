// The start: does the Unity engine's part for the game. It makes the scene's "Main Camera" and a
// GameObject with Init, sends Start once and Update every frame, reads commands from standard input
// and prints a text view of the panel.
using System.Diagnostics;
using System.Globalization;
using System.Text;
using System.Threading;
using UnityEngine;

public class Host {
	
	private const int widthPanel = 20;
	private const int heightPanel = 37;
	
	private static GameObject initGO = null;
	private static Stopwatch clock = Stopwatch.StartNew();
	private static double lastFrame = 0;
	
	public static bool quit = false;

	static void Main() {
		Begin();
		string line;
		while (!quit && (line = System.Console.ReadLine()) != null) {
			try {
				Command(line);
			} catch (System.Exception e) {
				System.Console.WriteLine(e.Message);
			}
		}
	}
	
	public static void Begin() {
		new GameObject("Main Camera").AddComponent<Camera>();
		initGO = new GameObject("Init");
		initGO.AddComponent<Init>();
		Application.quitting += Quit;
		initGO.SendMessage("Start");
		lastFrame = clock.Elapsed.TotalSeconds;
	}
	
	static void Quit() {
		quit = true;
	}
	
	/// <summary>
	/// One frame: Update, then the presses and releases are spent.
	/// </summary>
	public static void Frame(float deltaTime) {
		Time.deltaTime = deltaTime;
		lastFrame = clock.Elapsed.TotalSeconds;
		initGO.SendMessage("Update");
		Input.EndFrame();
	}
	
	/// <summary>
	/// Frames at about 60 a second for that many seconds, each with the time since the last frame.
	/// </summary>
	public static void Wait(double seconds) {
		double end = clock.Elapsed.TotalSeconds + seconds;
		do {
			Thread.Sleep(16);
			Frame((float)(clock.Elapsed.TotalSeconds - lastFrame));
		} while (clock.Elapsed.TotalSeconds < end);
	}
	
	public static void Command(string line) {
		string[] w = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) {
			return;
		}
		if (w[0] == "key") {
			Input.PressKey(System.Enum.Parse<KeyCode>(w[1]));
		} else if (w[0] == "up") {
			Input.ReleaseKey(System.Enum.Parse<KeyCode>(w[1]));
		} else if (w[0] == "click") {
			Input.PressMouse(new Vector3(Number(w[1]), Number(w[2]), 0));
		} else if (w[0] == "release") {
			Input.ReleaseMouse();
		} else if (w[0] == "touch") {
			Input.PressTouch(new Vector2(Number(w[1]), Number(w[2])));
		} else if (w[0] == "untouch") {
			Input.ReleaseTouch();
		} else if (w[0] == "wait") {
			Wait(Number(w[1]));
		} else if (w[0] == "show") {
			System.Console.Write(Show());
		} else {
			System.Console.WriteLine("unknown command: " + line);
		}
	}
	
	static float Number(string s) {
		return float.Parse(s, CultureInfo.InvariantCulture);
	}
	
	/// <summary>
	/// The panel, one character a cell, row 0 at the top; under it the text of each message on screen.
	/// </summary>
	public static string Show() {
		char[,] cells = new char[heightPanel, widthPanel];
		for (int h = 0; h < heightPanel; h ++) {
			for (int w = 0; w < widthPanel; w ++) {
				cells[h, w] = '.';
			}
		}
		GameObject block;
		for (int i = 0; (block = GameObject.Find("block" + i)) != null; i ++) {
			Mark(cells, block.transform.position, '#');
		}
		foreach (string arrow in new string[] { "Up", "Down", "Right", "Left" }) {
			for (int n = 1; n <= 2; n ++) {
				Line(cells, GameObject.Find("piko" + arrow + n + "off"), '-');
				Line(cells, GameObject.Find("piko" + arrow + n + "on"), '=');
			}
		}
		for (int i = 0; i < 3; i ++) {
			Mark(cells, GameObject.Find("purple" + i).transform.position, 'p');
		}
		for (int i = 0; i < 5; i ++) {
			Mark(cells, GameObject.Find("red" + i).transform.position, 'o');
		}
		Mark(cells, GameObject.Find("black").transform.position, '@');
		Mark(cells, GameObject.Find("black_red").transform.position, 'X');
		StringBuilder view = new StringBuilder();
		for (int h = 0; h < heightPanel; h ++) {
			for (int w = 0; w < widthPanel; w ++) {
				view.Append(cells[h, w]);
			}
			view.Append('\n');
		}
		foreach (string name in new string[] { "repStart", "repUpdate", "repStop", "win" }) {
			GameObject go = GameObject.Find(name);
			if (go != null && System.Math.Abs(go.transform.position.x) < 3) {
				view.Append(go.GetComponent<TextMesh>().text).Append('\n');
			}
		}
		return view.ToString();
	}
	
	/// <summary>
	/// The cell of the panel under a point, as Init lays them out: 0.25 apart from (-2.375, 4.2).
	/// </summary>
	static void Mark(char[,] cells, Vector3 p, char c) {
		int w = (int)System.Math.Round((p.x + 2.375f) / 0.25f);
		int h = (int)System.Math.Round((4.2f - p.y) / 0.25f);
		if (h >= 0 && h < heightPanel && w >= 0 && w < widthPanel) {
			cells[h, w] = c;
		}
	}
	
	/// <summary>
	/// The cells along a line sprite, turned by its rotation.
	/// </summary>
	static void Line(char[,] cells, GameObject go, char c) {
		Sprite sprite = go.GetComponent<SpriteRenderer>().sprite;
		Vector3 p = go.transform.position;
		float half = sprite.rect.width / sprite.pixelsPerUnit * go.transform.localScale.x / 2;
		double angle = go.transform.eulerAngles.z * System.Math.PI / 180;
		for (float t = -half; t <= half; t += 0.125f) {
			Mark(cells, new Vector3(p.x + t * (float)System.Math.Cos(angle), p.y + t * (float)System.Math.Sin(angle)), c);
		}
	}
}
