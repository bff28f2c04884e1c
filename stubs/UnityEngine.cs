// Plain stand-in for the Unity engine (UnityEngine and UnityEngine.UI), which can't be had here: only
// the members that src/ and the start call, with no rendering, sound or device behind them.
using System;
using System.IO;
using System.Reflection;
using System.Text;

namespace UnityEngine {

	public class Object {
		public string name;

		public static implicit operator bool (Object o) {
			return o != null;
		}

		/// <summary>
		/// Copies the object with the components that its fields hold, so each copy has its own.
		/// </summary>
		public static T Instantiate<T> (T original) where T : Object {
			T copy = (T)original.MemberwiseClone ();
			foreach (FieldInfo field in copy.GetType ().GetFields ()) {
				if (field.GetValue (copy) is Component part) {
					field.SetValue (copy, part.MemberwiseClone ());
				}
			}
			return copy;
		}
	}

	public class Component : Object {
		/// <summary>
		/// Calls the method of that name, private or not, as the engine calls Awake, Start and Update.
		/// </summary>
		public void SendMessage (string methodName) {
			GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke (this, null);
		}
	}

	public class MonoBehaviour : Component {
		public static void print (object message) {
			Debug.Log (message);
		}
	}

	public class ScriptableObject : Object {
	}

	public class GameObject : Object {
		public bool activeSelf;

		public void SetActive (bool value) {
			activeSelf = value;
		}
	}

	public class Sprite : Object {
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color operator * (Color c, float f) {
			return new Color (c.r * f, c.g * f, c.b * f, c.a * f);
		}

		public static Color operator + (Color x, Color y) {
			return new Color (x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a);
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool isPlaying;

		public void Play () {
			isPlaying = true;
		}

		public void Pause () {
			isPlaying = false;
		}
	}

	public static class Resources {
		internal static string folder;

		/// <summary>
		/// Loads path.wav from the start's folder; the length is the data chunk's size over the byte rate.
		/// </summary>
		public static Object Load (string path, Type systemTypeInstance) {
			string file = Path.Combine (folder, path + ".wav");
			if (!File.Exists (file)) {
				return null;
			}
			byte[] wav = File.ReadAllBytes (file);
			int byteRate = 0;
			for (int pos = 12; pos + 8 <= wav.Length; pos += 8 + BitConverter.ToInt32 (wav, pos + 4)) {
				string chunk = Encoding.ASCII.GetString (wav, pos, 4);
				if (chunk == "fmt ") {
					byteRate = BitConverter.ToInt32 (wav, pos + 16);
				} else if (chunk == "data") {
					return new AudioClip { name = path, length = (float)BitConverter.ToInt32 (wav, pos + 4) / byteRate };
				}
			}
			return null;
		}
	}

	public static class Application {
		public static string persistentDataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "Songbook");
		public static event Action quitting;

		public static void OpenURL (string url) {
			Debug.Log ("OpenURL " + url);
		}

		public static void Quit () {
			Debug.Log ("Application.Quit");
			quitting?.Invoke ();
		}
	}

	/// <summary>
	/// One file a key under persistentDataPath, written at once, so Save has nothing left to do.
	/// </summary>
	public static class PlayerPrefs {
		static string KeyFile (string key) {
			return Path.Combine (Application.persistentDataPath, "PlayerPrefs." + key);
		}

		public static bool HasKey (string key) {
			return File.Exists (KeyFile (key));
		}

		public static int GetInt (string key) {
			return HasKey (key) ? int.Parse (File.ReadAllText (KeyFile (key))) : 0;
		}

		public static void SetInt (string key, int value) {
			File.WriteAllText (KeyFile (key), value.ToString ());
		}

		public static void Save () {
		}
	}

	public static class Screen {
		public static int sleepTimeout;
	}

	public static class SleepTimeout {
		public const int NeverSleep = -1;
	}

	public enum KeyCode { None, Escape }

	public static class Input {
		internal static KeyCode keyDown;

		public static bool GetKeyDown (KeyCode key) {
			return key == keyDown;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}

	public class Image : Component {
		public Sprite sprite;
		public Color color;
		public float fillAmount;
	}

	public class ScrollRect : Component {
		public float verticalNormalizedPosition;
	}
}
