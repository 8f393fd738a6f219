// Stand-in for the game engine's services (UnityEngine): time, input, screen, resources, sound,
// particles, the camera and ray hits, the on-screen keyboard and the Android locale call.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float timeScale = 1f;
		internal static double time;

		public static float deltaTime { get; internal set; }

		public static float unscaledDeltaTime { get; internal set; }
	}

	public static class Application
	{
		public static int targetFrameRate = 60;

		public static string loadedLevelName { get { return EngineHost.loadedLevel; } }

		/// <summary>
		/// The folder named by the setting PERSISTENT_DATA_PATH, else one in the user's data folder.
		/// </summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "picnic-bugs");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void LoadLevel(string name)
		{
			EngineHost.levelToLoad = name;
		}
	}

	public static class Screen
	{
		public static int width { get { return 480; } }

		public static int height { get { return 320; } }
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogError(object message)
		{
			Console.Error.WriteLine("error: " + message);
		}
	}

	public static class Random
	{
		private static readonly System.Random generator = new System.Random();

		public static int Range(int min, int max)
		{
			return generator.Next(min, max);
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>
	/// Files under Resources beside the build, found by path with any extension, and the prefabs
	/// the host registered.
	/// </summary>
	public static class Resources
	{
		public static Object Load(string path)
		{
			return Load(path, typeof(Object));
		}

		public static Object Load(string path, Type systemTypeInstance)
		{
			Object found;
			if (!EngineHost.prefabs.TryGetValue(path, out found))
			{
				string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
				string[] files = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*") : new string[0];
				if (files.Length == 0)
					return null;
				string extension = Path.GetExtension(files[0]);
				if (extension == ".json" || extension == ".txt")
					found = new TextAsset { name = Path.GetFileNameWithoutExtension(files[0]), text = File.ReadAllText(files[0]) };
				else
					found = new AudioClip { name = Path.GetFileNameWithoutExtension(files[0]) };
			}
			return systemTypeInstance.IsInstanceOfType(found) ? found : null;
		}

		public static void UnloadUnusedAssets()
		{
		}
	}

	/// <summary>
	/// A blank placeholder: its length is 0 unless the scene gives one.
	/// </summary>
	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>
	/// Keeps its state; nothing is heard. A clip that does not loop plays for its length.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		public bool playOnAwake = true;
		private bool playing;
		private double playedAt;

		public bool isPlaying
		{
			get { return playing && (loop || Time.time - playedAt < clip.length); }
		}

		public void Play()
		{
			playing = true;
			playedAt = Time.time;
		}

		public void Stop()
		{
			playing = false;
		}
	}

	public class ParticleSystem : Component
	{
		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}

		public void Clear()
		{
		}
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public TouchPhase phase;
		public Vector2 position;
	}

	public static class Input
	{
		public static int touchCount { get { return EngineHost.touches.Length; } }

		public static Touch GetTouch(int index)
		{
			return EngineHost.touches[index];
		}
	}

	public struct Ray
	{
		public Vector3 origin;
		public Vector3 direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit
	{
		public float distance;
	}

	/// <summary>
	/// World units are screen pixels: a ray goes straight into the screen from the camera's depth.
	/// </summary>
	public class Camera : Behaviour
	{
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(new Vector3(position.x, position.y, transform.position.z), new Vector3(0, 0, 1));
		}
	}

	public class Collider : Component
	{
		public virtual bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			return false;
		}
	}

	/// <summary>
	/// A box of the given size around its object's position.
	/// </summary>
	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;

		public override bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			hitInfo = new RaycastHit();
			float near = 0f, far = distance;
			for (int axis = 0; axis < 3; axis++)
			{
				float low = transform.position[axis] - size[axis] / 2, high = transform.position[axis] + size[axis] / 2;
				if (ray.direction[axis] == 0)
				{
					if (ray.origin[axis] < low || ray.origin[axis] > high)
						return false;
					continue;
				}
				float t1 = (low - ray.origin[axis]) / ray.direction[axis], t2 = (high - ray.origin[axis]) / ray.direction[axis];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if (near > far)
					return false;
			}
			hitInfo.distance = near;
			return true;
		}
	}

	public static class Physics
	{
		/// <summary>
		/// True when the ray meets any collider of an active object within the distance.
		/// </summary>
		public static bool Raycast(Ray ray, float distance)
		{
			RaycastHit hit;
			foreach (GameObject go in EngineHost.objects)
				if (go.activeInHierarchy)
					foreach (Component component in go.components)
						if (component is Collider collider && collider.Raycast(ray, out hit, distance))
							return true;
			return false;
		}
	}

	public enum TouchScreenKeyboardType { Default }

	/// <summary>
	/// The on-screen keyboard: the host types into text and sets done when the player closes it.
	/// </summary>
	public class TouchScreenKeyboard
	{
		public string text;
		public bool active;
		public bool done;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType)
		{
			return new TouchScreenKeyboard { text = text, active = true };
		}
	}

	/// <summary>
	/// Answers only java.util.Locale.getDefault().getLanguage(), from the machine's LANG setting.
	/// </summary>
	public class AndroidJavaObject : IDisposable
	{
		private readonly string className;

		public AndroidJavaObject(string className)
		{
			this.className = className;
		}

		public T CallStatic<T>(string methodName)
		{
			if (className != "java.util.Locale" || methodName != "getDefault")
				throw new NotSupportedException(className + "." + methodName);
			return (T)(object)new AndroidJavaObject(className);
		}

		public T Call<T>(string methodName)
		{
			if (className != "java.util.Locale" || methodName != "getLanguage")
				throw new NotSupportedException(className + "." + methodName);
			string language = (Environment.GetEnvironmentVariable("LANG") ?? string.Empty).Split('_', '.', '@')[0].ToLowerInvariant();
			return (T)(object)(language == string.Empty || language == "c" || language == "posix" ? "en" : language);
		}

		public void Dispose()
		{
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
