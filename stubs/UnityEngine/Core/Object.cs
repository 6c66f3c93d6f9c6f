// Plain stand-in of the game engine's scripting API (not the engine): the object model.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		int id = ++nextId;
		internal string objectName = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return (object)c != null ? c.owner.objectName : objectName; }
			set { Component c = this as Component; if ((object)c != null) c.owner.objectName = value; else objectName = value; }
		}

		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public override int GetHashCode() { return id; }

		public override bool Equals(object other)
		{
			if (other != null && !(other is Object)) return false;
			return this == (Object)other;
		}

		static bool IsNull(Object o) { return (object)o == null || o.destroyed; }

		public static bool operator ==(Object a, Object b)
		{
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return Engine.Clone(original, null, null); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Engine.Clone(original, position, rotation); }

		/// <summary>A copy of a non-GameObject asset (material, clip...).</summary>
		internal Object CopyAsset()
		{
			// MemberwiseClone shares every reference field, arrays and lists too, with the
			// original, while Unity's Instantiate copies an asset through serialization, so its
			// serialized arrays and lists are not shared.
			Object copy = (Object)MemberwiseClone();
			copy.id = ++nextId;
			copy.objectName = objectName + "(Clone)";
			return copy;
		}

		/// <summary>Destroys the object at the end of the frame.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj)) Engine.pendingDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.transform.root.gameObject.keepOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.LiveObjects(type)) return o;
			return null;
		}

		public static Object[] FindObjectsOfType(Type type)
		{
			return (Object[])Engine.TypedArray(type, new List<Object>(Engine.LiveObjects(type)));
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }
		public T[] GetComponentsInChildren<T>() where T : Component { return owner.GetComponentsInChildren<T>(); }

		public AudioSource audio { get { return owner.audio; } }
		public Collider collider { get { return owner.collider; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Animation animation { get { return owner.animation; } }
		public Renderer renderer { get { return owner.renderer; } }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;

		/// <summary>Toggling calls OnEnable/OnDisable while the object is active.</summary>
		public bool enabled
		{
			get { return isEnabled; }
			set
			{
				if (isEnabled == value) return;
				isEnabled = value;
				MonoBehaviour script = this as MonoBehaviour;
				if (script != null && owner != null) Engine.UpdateEnabledState(script);
			}
		}
	}
}
