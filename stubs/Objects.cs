// Stand-in for the game engine's object model (UnityEngine): objects, components, transforms and the
// scripts' base classes. Only the members the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		public static Object Instantiate(Object original)
		{
			return EngineHost.Clone((GameObject)original);
		}

		/// <summary>
		/// The rotation is ignored here, where Unity applies it to the copy. Like the overload
		/// above, only a GameObject can be cloned: any other object fails the cast, where Unity
		/// also clones components.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject copy = EngineHost.Clone((GameObject)original);
			copy.transform.position = position;
			return copy;
		}

		public static void Destroy(Object obj)
		{
			EngineHost.Destroy(obj as GameObject);
		}

		/// <summary>
		/// Only a GameObject passes this cast, where Unity also takes a component and keeps its
		/// object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).kept = true;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool kept, destroyed, asset;
		private bool activeSelf = true;
		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			EngineHost.Register(this);
		}

		public Transform transform { get; private set; }

		public bool active
		{
			get { return activeSelf; }
			set { activeSelf = value; }
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType);
			component.gameObject = this;
			components.Add(component);
			EngineHost.Added(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component component in components)
				if (component is T found)
					return found;
			return null;
		}

		public List<T> GetComponentsInChildren<T>() where T : Component
		{
			List<T> found = new List<T>();
			if (!activeInHierarchy)
				return found;
			foreach (Component component in components)
				if (component is T item)
					found.Add(item);
			foreach (Transform child in transform.children)
				found.AddRange(child.gameObject.GetComponentsInChildren<T>());
			return found;
		}

		/// <summary>
		/// Calls the method of that name on every script of this object: with the value where the
		/// method takes one that fits it, else without it. Inactive objects get no message.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			if (activeInHierarchy && !destroyed)
				foreach (Component component in components.ToArray())
					if (component is MonoBehaviour)
						received |= EngineHost.Call(component, methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}

		public static GameObject Find(string name)
		{
			return EngineHost.objects.Find(go => go.name == name && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			// A tag that no object has gives null here, where Unity throws for a tag that is not
			// defined.
			return EngineHost.objects.Find(go => go.tag == tag && go.activeInHierarchy);
		}
	}

	public class Component : Object
	{
		internal bool awake, started;

		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public Collider collider { get { return GetComponent<Collider>(); } }

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.SendMessage(methodName, value, options);
		}

		internal Component Copy()
		{
			return (Component)MemberwiseClone();
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field here: switching it calls no OnEnable or OnDisable, where Unity calls them.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time)
		{
			EngineHost.AddInvoke(this, methodName, time);
		}

		public void StartCoroutine(IEnumerator routine)
		{
			EngineHost.AddCoroutine(this, routine);
		}
	}

	/// <summary>
	/// Position only adds up along the parents: world = parent's position + localPosition.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform mParent;
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		public Vector3 eulerAngles;

		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}

		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 world = position;
				SetParent(value);
				position = world;
			}
		}

		internal void SetParent(Transform newParent)
		{
			if (mParent != null)
				mParent.children.Remove(this);
			mParent = newParent;
			if (mParent != null)
				mParent.children.Add(this);
		}

		public int GetChildCount()
		{
			return children.Count;
		}

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Transform FindChild(string name)
		{
			return children.Find(child => child.gameObject.name == name);
		}
	}

	[AttributeUsage(AttributeTargets.All)]
	public class HideInInspector : Attribute
	{
	}
}
