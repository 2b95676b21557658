// Stand-in for UnityEngine (the engine is not rebuilt): time, application, input, screen, PlayerPrefs,
// resources, yield instructions, textures, materials, animations and the inspector attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1;
		public static float fixedDeltaTime = 0.02f;

		public static float time
		{
			get { return (float)Engine.time; }
		}

		public static float deltaTime { get; internal set; }
	}

	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11 }

	public static class Application
	{
		/// <summary>An Android phone, unless the host says otherwise.</summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static int targetFrameRate = 60;

		/// <summary>The folder named by UNITY_PERSISTENT_DATA_PATH, else PersistentData in the working folder.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit()
		{
			Engine.SendAll("OnApplicationQuit");
			Engine.Running = false;
		}

		/// <summary>Host side: the application goes to the background (true) or comes back (false).</summary>
		public static void SendPause(bool paused)
		{
			Engine.background = paused;
			Engine.SendAll("OnApplicationPause", paused);
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended }

	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		private sealed class Finger
		{
			public Touch touch;
			public int frames;
		}

		private static readonly Queue<Finger> waiting = new Queue<Finger>();
		private static Finger finger;
		private static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		private static readonly HashSet<KeyCode> released = new HashSet<KeyCode>();

		public static int touchCount
		{
			get { return finger == null ? 0 : 1; }
		}

		public static Touch GetTouch(int index)
		{
			return finger.touch;
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return released.Contains(key);
		}

		/// <summary>Host side: a finger goes down at the position in the next free frame, is held for the seconds, then lifted.</summary>
		public static void AddTouch(Vector2 position, float seconds)
		{
			waiting.Enqueue(new Finger { touch = new Touch { position = position }, frames = (int)Math.Round(seconds * Application.targetFrameRate) });
		}

		/// <summary>Host side: the key is pressed and released in the next frame.</summary>
		public static void PressKey(KeyCode key)
		{
			pressed.Add(key);
		}

		internal static void NextFrame()
		{
			released.Clear();
			released.UnionWith(pressed);
			pressed.Clear();
			if (finger != null && finger.touch.phase == TouchPhase.Ended)
				finger = null;
			if (finger == null)
			{
				if (waiting.Count > 0)
				{
					finger = waiting.Dequeue();
					finger.touch.phase = TouchPhase.Began;
				}
			}
			else
			{
				finger.touch.phase = finger.frames-- > 0 ? TouchPhase.Stationary : TouchPhase.Ended;
			}
		}

		internal static void Clear()
		{
			waiting.Clear();
			finger = null;
			pressed.Clear();
			released.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 1080;
		public static int height = 1920;
	}

	/// <summary>Keeps values in memory; Save writes them to PlayerPrefs.json in persistentDataPath, read back at the next start.</summary>
	public static class PlayerPrefs
	{
		private sealed class Store
		{
			public Dictionary<string, int> ints = new Dictionary<string, int>();
			public Dictionary<string, float> floats = new Dictionary<string, float>();
			public Dictionary<string, string> strings = new Dictionary<string, string>();
		}

		private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
		private static Store store;

		private static string file
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		}

		private static Store data
		{
			get
			{
				if (store == null)
					store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file), options) : new Store();
				return store;
			}
		}

		internal static void Unload()
		{
			store = null;
		}

		private static void remove(string key)
		{
			data.ints.Remove(key);
			data.floats.Remove(key);
			data.strings.Remove(key);
		}

		public static void SetInt(string key, int value)
		{
			remove(key);
			data.ints[key] = value;
		}

		public static void SetFloat(string key, float value)
		{
			remove(key);
			data.floats[key] = value;
		}

		public static void SetString(string key, string value)
		{
			remove(key);
			data.strings[key] = value;
		}

		public static int GetInt(string key, int defaultValue)
		{
			return data.ints.TryGetValue(key, out int v) ? v : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0)
		{
			return data.floats.TryGetValue(key, out float v) ? v : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return data.strings.TryGetValue(key, out string v) ? v : defaultValue;
		}

		public static void Save()
		{
			File.WriteAllText(file, JsonSerializer.Serialize(data, options));
		}
	}

	public static class Resources
	{
		/// <summary>Reads Resources/&lt;path&gt;.json beside the program: "script" names the ScriptableObject class, the other members its fields. Null when there is no such file.</summary>
		public static Object Load(string path)
		{
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
			if (!File.Exists(file))
				return null;
			using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file));
			string script = doc.RootElement.GetProperty("script").GetString();
			Type type = null;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				type = type ?? a.GetType(script);
			object asset = Engine.Create(type);
			JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };
			foreach (JsonProperty p in doc.RootElement.EnumerateObject())
			{
				FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (f != null)
					f.SetValue(asset, p.Value.Deserialize(f.FieldType, options));
			}
			return (Object)asset;
		}
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	/// <summary>Reads a file: URL at once; Dispose lets go of what it read.</summary>
	public sealed class WWW : IDisposable
	{
		private byte[] bytes;

		public WWW(string url)
		{
			string path = new Uri(url).LocalPath;
			bytes = File.Exists(path) ? File.ReadAllBytes(path) : null;
		}

		public bool isDone
		{
			get { return true; }
		}

		public Texture2D texture
		{
			get
			{
				if (bytes == null)
					return null;
				Texture2D t = new Texture2D(2, 2, TextureFormat.RGB24, false);
				t.LoadImage(bytes);
				return t;
			}
		}

		public void Dispose()
		{
			bytes = null;
		}
	}

	public enum TextureFormat { RGB24 = 3 }

	/// <summary>Holds its image bytes as they were loaded.</summary>
	public class Texture2D : Object
	{
		private byte[] image;

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
		}

		public bool LoadImage(byte[] data)
		{
			image = data;
			return true;
		}

		public byte[] EncodeToPNG()
		{
			return image;
		}
	}

	public sealed class Material : Object
	{
		public Color color;
	}

	public sealed class Renderer : Component
	{
		public Material material = new Material();
	}

	/// <summary>Nothing is drawn here, so clips have nothing to move.</summary>
	public sealed class Animation : Behaviour
	{
		public void Play() { }
		public void Stop() { }
		public void Rewind() { }
		public void Sample() { }
	}

	public sealed class SerializeField : Attribute { }
	public sealed class HideInInspector : Attribute { }
	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) { }
	}

	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max) { }
	}

	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName;
		public string menuName;
		public int order;
	}
}
