// Stands in for the Unity engine; it is not the engine. It draws nothing and decodes no sound: it holds
// the members that src/ and example/ call, and Engine, the host's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using StbImageSharp;

namespace UnityEngine {
	public class Object {
		public string name;

		/// <summary>
		/// Only null tests false here, whereas in Unity a destroyed object also tests false.
		/// </summary>
		public static implicit operator bool (Object o) { return (object)o != null; }

		public static GameObject Instantiate (GameObject original) {
			var copies = new Dictionary<Object, Object>();
			var copy = Clone(original, copies);
			copy.name = original.name + "(Clone)";
			foreach (var component in copies.Values.OfType<Component>())
				foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
					if (field.GetValue(component) is Object target && copies.TryGetValue(target, out var mapped))
						field.SetValue(component, mapped);
			return copy;
		}

		static GameObject Clone (GameObject original, Dictionary<Object, Object> copies) {
			var copy = new GameObject(original.name);
			copy.SetActive(original.activeSelf);
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localScale = original.transform.localScale;
			copies[original.transform] = copy.transform;
			foreach (var component in original.components.Skip(1)) {
				var clone = (Component)component.MemberwiseClone();
				clone.gameObject = copy;
				copy.components.Add(clone);
				copies[component] = clone;
			}
			for (int i = 0; i < original.transform.childCount; i++)
				Clone(original.transform.GetChild(i).gameObject, copies).transform.SetParent(copy.transform);
			return copy;
		}

		public static void DontDestroyOnLoad (GameObject target) { target.kept = true; }

		public static T[] FindObjectsOfType<T> () {
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		internal bool kept;
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<RectTransform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public T GetComponent<T> () { return components.OfType<T>().FirstOrDefault(); }

		public T AddComponent<T> () where T : Component, new() {
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public void SetActive (bool value) { activeSelf = value; }

		/// <summary>
		/// This matches the name only, while Unity's GameObject.Find also takes a slash-separated
		/// path.
		/// </summary>
		public static GameObject Find (string name) { return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public T GetComponent<T> () { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine (string methodName) {
			var routine = new Engine.Coroutine { routine = (IEnumerator)GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, null) };
			if (routine.Next())
				Engine.coroutines.Add(routine);
		}
	}

	public class Transform : Component {
		List<Transform> children = new List<Transform>();
		public Transform parent { get; private set; }
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 position { get { return parent == null ? localPosition : parent.position + localPosition; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild (int index) { return children[index]; }

		public void SetParent (Transform newParent) {
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
		}
	}

	public class RectTransform : Transform {
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}

	public record struct Vector2 (float x, float y);

	public record struct Vector3 (float x, float y, float z = 0) {
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) { return new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t)); }
	}

	public record struct Rect (float x, float y, float width, float height);

	public struct Color {
		public float r, g, b, a;
	}

	public class SerializeField : Attribute { }

	public static class Mathf {
		public static int Clamp (int value, int min, int max) { return value < min ? min : value > max ? max : value; }
		public static float Abs (float f) { return Math.Abs(f); }
		public static float Lerp (float a, float b, float t) { return a + (b - a) * t; }
	}

	public static class Time {
		/// <summary>
		/// This is fixed at one sixtieth of a second, whereas in Unity it is the measured frame
		/// time.
		/// </summary>
		public const float deltaTime = 1f / 60;
	}

	public static class Cursor {
		public static bool visible;
	}

	public enum KeyCode { Escape, Space, UpArrow, DownArrow }

	public static class Input {
		static HashSet<string> pressed = new HashSet<string>();
		static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static bool GetKey (KeyCode key) { return pressed.Contains(key.ToString()); }
		/// <summary>
		/// In Unity, GetKeyDown is true only in the frame a key goes down, but here it equals
		/// GetKey. Because Engine.Step clears input each frame, a key pressed every frame counts as
		/// down every frame.
		/// </summary>
		public static bool GetKeyDown (KeyCode key) { return GetKey(key); }
		public static bool GetButtonDown (string buttonName) { return pressed.Contains(buttonName); }
		public static float GetAxis (string axisName) { return axes.GetValueOrDefault(axisName); }

		// The host's input, held for the next frame only.
		public static void Press (string keyOrButton) { pressed.Add(keyOrButton); }
		public static void SetAxis (string axisName, float value) { axes[axisName] = value; }
		internal static void Clear () { pressed.Clear(); axes.Clear(); }
	}

	public static class Application {
		public static string loadedLevelName;
		public static bool hasQuit;

		/// <summary>
		/// Unlike Unity, this loads no scene: it records the name and at once drops every object
		/// that is neither kept by DontDestroyOnLoad nor under a kept parent.
		/// </summary>
		public static void LoadLevel (string name) {
			loadedLevelName = name;
			bool Kept (GameObject g) { return g.kept || g.transform.parent != null && Kept(g.transform.parent.gameObject); }
			Engine.objects.RemoveAll(g => !Kept(g));
		}

		public static void Quit () { hasQuit = true; }
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public class Camera : Behaviour {
		public int framesRendered;
		public void Render () { framesRendered++; }
	}

	public enum AudioDataLoadState { Unloaded, Loaded, Failed }

	public class AudioClip : Object {
		public AudioDataLoadState loadState;
	}

	public class WWW {
		string url;
		public WWW (string url) { this.url = url; }

		public AudioClip GetAudioClip (bool threeD, bool stream) {
			// This reads the file at once and returns a loaded clip named by the path, whereas
			// Unity's WWW loads asynchronously and decodes the audio.
			File.ReadAllBytes(url);
			return new AudioClip { name = url, loadState = AudioDataLoadState.Loaded };
		}
	}

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1;
		public float time;
		public bool isPlaying { get; private set; }

		/// <summary>
		/// Unlike Unity, this plays nothing and never stops on its own; it only records the
		/// object's name in Engine.played.
		/// </summary>
		public void Play () {
			isPlaying = true;
			Engine.played.Add(gameObject.name);
		}

		public void Stop () { isPlaying = false; }
	}

	public class Texture2D : Object {
		public int width, height;
		public Texture2D (int width, int height) { this.width = width; this.height = height; }

		public bool LoadImage (byte[] data) {
			var image = ImageResult.FromMemory(data);
			width = image.Width;
			height = image.Height;
			return true;
		}
	}

	public class Sprite : Object {
		public Texture2D texture;
		public static Sprite Create (Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture }; }
	}

	// The host: the scene's objects, and one frame at a time of Start, FixedUpdate, Update, the
	// cameras and the coroutines.
	public static class Engine {
		internal static List<GameObject> objects = new List<GameObject>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		static HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		public static List<string> played = new List<string>();

		public static void NewScene () {
			objects.Clear();
			coroutines.Clear();
			started.Clear();
			played.Clear();
			Application.loadedLevelName = null;
			Application.hasQuit = false;
		}

		public static void Step () {
			var waiting = coroutines.ToList();
			foreach (var call in new[] { "Start", "FixedUpdate", "Update" })
				foreach (var behaviour in Object.FindObjectsOfType<MonoBehaviour>())
					if (behaviour.enabled && behaviour.gameObject.activeInHierarchy && (call == "Start" ? started.Add(behaviour) : started.Contains(behaviour)))
						Run(() => behaviour.GetType().GetMethod(call, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance)?.Invoke(behaviour, null));
			foreach (var camera in Object.FindObjectsOfType<Camera>())
				if (camera.enabled)
					camera.Render();
			foreach (var coroutine in waiting)
				if ((coroutine.wait -= Time.deltaTime) <= 0 && !coroutine.Next())
					coroutines.Remove(coroutine);
			Input.Clear();
		}

		// As in the engine, a script's exception is written to standard error and the frame goes on.
		internal static void Run (Action action) {
			try {
				action();
			} catch (Exception e) {
				Console.Error.WriteLine((e as TargetInvocationException)?.InnerException ?? e);
			}
		}

		internal class Coroutine {
			public IEnumerator routine;
			public float wait;

			public bool Next () {
				bool more = false;
				Run(() => more = routine.MoveNext());
				// A null or WaitForEndOfFrame yield resumes in the next Step, whereas Unity
				// resumes WaitForEndOfFrame at the end of the same frame.
				wait = (routine.Current as WaitForSeconds)?.seconds ?? 0;
				return more;
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Image : Behaviour {
		public Sprite sprite;
		public Color color;
	}

	public class Text : Behaviour {
		public string text;
	}
}

namespace UnityEngine.EventSystems {
	public class EventSystem : Behaviour {
		public GameObject currentSelectedGameObject { get; private set; }
		public void SetSelectedGameObject (GameObject selected) { currentSelectedGameObject = selected; }
	}
}
