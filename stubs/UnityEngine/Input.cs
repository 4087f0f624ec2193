// A stand-in for the Unity engine, which can't run here: input, time, chance and the application,
// with only the members that the game and its start call. The host (the start, or a test) sets the
// input and the frame time.
using System.Collections.Generic;

namespace UnityEngine {

	public enum KeyCode {
		Backspace,
		Escape,
		Question,
		Q,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow
	}

	public enum TouchPhase {
		Began,
		Stationary,
		Ended
	}

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	/// <summary>
	/// What the host set for the current frame: a press or a release is seen in the first frame after
	/// it, and in that frame only, as in Unity.
	/// </summary>
	public static class Input {
		
		private static HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		private static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		private static bool mouseDown = false;
		private static bool mouseUp = false;
		private static Touch touch;
		
		public static int touchCount = 0;
		public static Vector3 mousePosition;

		public static Touch GetTouch(int index) {
			return touch;
		}

		public static bool GetKeyDown(KeyCode key) {
			return keysDown.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key) {
			return keysUp.Contains(key);
		}

		public static bool GetMouseButtonDown(int button) {
			return button == 0 && mouseDown;
		}

		public static bool GetMouseButtonUp(int button) {
			return button == 0 && mouseUp;
		}

		public static void PressKey(KeyCode key) {
			keysDown.Add(key);
		}

		public static void ReleaseKey(KeyCode key) {
			keysUp.Add(key);
		}

		public static void PressMouse(Vector3 position) {
			mousePosition = position;
			mouseDown = true;
		}

		public static void ReleaseMouse() {
			mouseUp = true;
		}

		public static void PressTouch(Vector2 position) {
			touch.position = position;
			touch.phase = TouchPhase.Began;
			touchCount = 1;
		}

		public static void ReleaseTouch() {
			touch.phase = TouchPhase.Ended;
		}

		/// <summary>
		/// Called by the host after each frame: presses and releases have been seen, an ended touch is
		/// gone and a new one is held.
		/// </summary>
		public static void EndFrame() {
			keysDown.Clear();
			keysUp.Clear();
			mouseDown = false;
			mouseUp = false;
			if (touch.phase == TouchPhase.Ended) {
				touchCount = 0;
			} else {
				touch.phase = TouchPhase.Stationary;
			}
		}
	}

	public static class Time {
		public static float deltaTime = 0;
	}

	public static class Random {
		
		private static System.Random random = new System.Random();

		/// <summary>
		/// Both ends included.
		/// </summary>
		public static float Range(float minInclusive, float maxInclusive) {
			return minInclusive + (maxInclusive - minInclusive) * (float)(random.Next(int.MaxValue) / (double)(int.MaxValue - 1));
		}

		/// <summary>
		/// The upper end left out.
		/// </summary>
		public static int Range(int minInclusive, int maxExclusive) {
			return random.Next(minInclusive, maxExclusive);
		}
	}

	public static class Application {
		
		public static event System.Action quitting;

		/// <summary>
		/// There is no browser here: the address is printed on standard output.
		/// </summary>
		public static void OpenURL(string url) {
			System.Console.WriteLine(url);
		}

		/// <summary>
		/// Tells the host to end.
		/// </summary>
		public static void Quit() {
			if (quitting != null) {
				quitting();
			}
		}
	}
}
