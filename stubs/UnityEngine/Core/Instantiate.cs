// Plain stand-in of the game engine's scripting API (not the engine): copying objects for Object.Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public static partial class Engine
	{
		/// <summary>
		/// Copies a GameObject (or a component's GameObject) with its children and components. Field values follow
		/// the engine's serialization: scripts copy public and [SerializeField] fields, the stand-in's own components
		/// all fields; [NonSerialized] never. References into the copied hierarchy point to the copies, arrays, lists
		/// and [Serializable] classes are copied, other references shared. Awake/OnEnable run on the copy.
		/// </summary>
		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original is Component ? ((Component)original).owner : original as GameObject;
			if (source == null) return original.CopyAsset();
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<Component[]> pairs = new List<Component[]>();
			List<GameObject> created = new List<GameObject>();
			foreach (Transform node in source.transform.Subtree())
			{
				GameObject from = node.owner;
				GameObject copy = new GameObject(from.objectName);
				copy.tag = from.tag;
				copy.layer = from.layer;
				copy.activeFlag = from.activeFlag;
				copy.transform.localPosition = node.localPosition;
				copy.transform.localRotation = node.localRotation;
				copy.transform.localScale = node.localScale;
				if (node != source.transform)
				{
					Transform parent = (Transform)map[node.parentTransform];
					copy.transform.parentTransform = parent;
					parent.children.Add(copy.transform);
				}
				map[from] = copy;
				map[node] = copy.transform;
				created.Add(copy);
				foreach (Component c in from.components)
				{
					if (c is Transform || c.destroyed) continue;
					Component nc = (Component)Activator.CreateInstance(c.GetType(), true);
					nc.owner = copy;
					copy.components.Add(nc);
					map[c] = nc;
					pairs.Add(new Component[] { c, nc });
				}
			}
			foreach (Component[] pair in pairs)
			{
				CopyFields(pair[0], pair[1], map, pair[0].GetType().Assembly == typeof(Engine).Assembly);
				Behaviour b = pair[0] as Behaviour;
				if (b != null) ((Behaviour)pair[1]).enabled = b.enabled;
			}
			GameObject root = created[0];
			root.objectName += "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (Component[] pair in pairs)
			{
				if (pair[1] is MonoBehaviour) scripts.Add((MonoBehaviour)pair[1]);
			}
			foreach (GameObject go in created) Activate(go);
			return (Object)map[original];
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map, bool allFields)
		{
			for (Type t = from.GetType(); t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
					if (!allFields && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)) || !Serialized(f.FieldType))) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, allFields));
				}
			}
		}

		/// <summary>Whether the engine would store a script field of this type.</summary>
		static bool Serialized(Type t)
		{
			// Every value type passes, structs without [Serializable] included, which Unity does
			// not serialize; such fields are copied here but not by Unity's Instantiate.
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			// Nested containers pass here (for int[][] the element int[] is itself a one-rank
			// array, so the result is true), though Unity serializes no nested arrays or lists, so
			// such fields are copied where Unity would not copy them.
			if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serialized(t.GetGenericArguments()[0]);
			return PlainSerializable(t);
		}

		static bool PlainSerializable(Type t)
		{
			return t.IsClass && t.IsDefined(typeof(SerializableAttribute), false) && !t.FullName.StartsWith("System.") && !typeof(Delegate).IsAssignableFrom(t);
		}

		static object CopyValue(object value, Dictionary<object, object> map, bool allFields)
		{
			// A null [Serializable] class field stays null in the copy; Unity's serializer keeps
			// no null for such fields and gives the copy a fresh instance.
			if (value == null || value is string || value.GetType().IsValueType) return value;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Array array = value as Array;
			if (array != null && array.Rank == 1)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, allFields), i);
				return copy;
			}
			Type t = value.GetType();
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CopyValue(item, map, allFields));
				return copy;
			}
			if (PlainSerializable(t))
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				CopyFields(value, copy, map, allFields);
				return copy;
			}
			return value;
		}
	}
}
