// Plain stand-in of the game engine's scripting API (not the engine): game objects and their components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeFlag = true;
		internal bool keepOnLoad;
		internal bool prefabAsset;
		internal bool destroying;
		Transform ownTransform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			objectName = name;
			ownTransform = new Transform();
			ownTransform.owner = this;
			components.Add(ownTransform);
			Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }

		public bool activeSelf { get { return activeFlag; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = ownTransform; t != null; t = t.parentTransform)
				{
					if (!t.owner.activeFlag) return false;
				}
				return true;
			}
		}

		/// <summary>The engine version's "active": reads the state in the hierarchy, writes SetActive.</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		/// <summary>True for objects the scripts run on: active in the hierarchy and not part of a prefab asset.</summary>
		internal bool Live { get { return !destroyed && activeInHierarchy && !ownTransform.root.owner.prefabAsset; } }

		public void SetActive(bool value)
		{
			ChangeHierarchy(delegate { activeFlag = value; });
		}

		public void SetActiveRecursively(bool state)
		{
			ChangeHierarchy(delegate
			{
				foreach (Transform t in ownTransform.Subtree()) t.owner.activeFlag = state;
			});
		}

		/// <summary>Applies a change to the hierarchy and enables/disables the scripts of the objects whose state changed.</summary>
		internal void ChangeHierarchy(Action change)
		{
			List<Transform> nodes = ownTransform.Subtree();
			bool[] before = new bool[nodes.Count];
			for (int i = 0; i < nodes.Count; i++) before[i] = nodes[i].owner.Live;
			change();
			for (int i = 0; i < nodes.Count; i++)
			{
				if (nodes[i].owner.Live != before[i]) Engine.LiveChanged(nodes[i].owner);
			}
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(require.m_Type0) == null) AddComponent(require.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.owner = this;
			components.Add(c);
			Engine.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component { return (T[])Collect(typeof(T), false); }

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>();
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component { return (T[])Collect(typeof(T), true); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return (T[])Collect(typeof(T), true, includeInactive); }

		/// <summary>Components of a type as an array of that type; with children only from active objects, unless includeInactive.</summary>
		Component[] Collect(Type type, bool children, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			IEnumerable<Transform> nodes = children ? ownTransform.Subtree() : new List<Transform> { ownTransform };
			foreach (Transform t in nodes)
			{
				if (children && !includeInactive && !t.owner.activeInHierarchy) continue;
				foreach (Component c in t.owner.components)
				{
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
				}
			}
			return (Component[])Engine.TypedArray(type, found);
		}

		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		/// <summary>Calls the method of that name on every script of the object (none while it is inactive).</summary>
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			if (!Engine.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver && Live)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver! (" + name + ")");
			}
		}

		/// <summary>Finds an active object by name, or by a path of names separated by '/'.</summary>
		public static GameObject Find(string name)
		{
			bool absolute = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.LiveGameObjects())
			{
				if (go.objectName != parts[0] || (absolute && go.transform.parent != null)) continue;
				Transform t = go.transform;
				for (int i = 1; i < parts.Length && t != null; i++) t = t.FindActiveChild(parts[i]);
				if (t != null) return t.owner;
			}
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.LiveGameObjects())
			{
				if (go.tag == tag) found.Add(go);
			}
			return found.ToArray();
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
	}
}
