// A stand-in for the Unity engine, which can't run here: the scene's objects, with only the members
// that the game and its start call.
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class GameObject {
		
		internal static List<GameObject> live = new List<GameObject>();
		
		private List<Component> components = new List<Component>();
		
		public string name;
		public bool isStatic;
		public readonly Transform transform = new Transform();

		public GameObject(string name) {
			this.name = name;
			live.Add(this);
		}

		public T AddComponent<T>() where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component component in components) {
				if (component is T) {
					return (T)component;
				}
			}
			return null;
		}

		public static GameObject Find(string name) {
			foreach (GameObject go in live) {
				if (go.name == name) {
					return go;
				}
			}
			return null;
		}

		/// <summary>
		/// Calls the method of that name, private ones too, on each MonoBehaviour of this GameObject,
		/// as the engine calls Start and Update.
		/// </summary>
		public void SendMessage(string methodName) {
			foreach (Component component in components) {
				MethodInfo method = component.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (component is MonoBehaviour && method != null) {
					method.Invoke(component, null);
				}
			}
		}
	}

	public class Component {
		
		public GameObject gameObject { get; internal set; }
		
		public Transform transform {
			get {
				return gameObject.transform;
			}
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Transform {
		
		public Vector3 position;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 eulerAngles;

		public void Rotate(float xAngle, float yAngle, float zAngle) {
			eulerAngles = new Vector3(eulerAngles.x + xAngle, eulerAngles.y + yAngle, eulerAngles.z + zAngle);
		}
	}
}
