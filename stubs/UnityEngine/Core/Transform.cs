// Plain stand-in of the game engine's scripting API (not the engine): the transform hierarchy.
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Unlike Unity's Transform, this one does not implement IEnumerable, so a foreach over a
	/// transform does not compile; children are reached through childCount and GetChild.
	/// </summary>
	public class Transform : Component
	{
		internal Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		internal Transform()
		{
		}

		/// <summary>Setting the parent keeps the world position, rotation and (roughly) scale.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				if (ReferenceEquals(value, parentTransform)) return;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				owner.ChangeHierarchy(delegate
				{
					if (parentTransform != null) parentTransform.children.Remove(this);
					parentTransform = value;
					if (value != null) value.children.Add(this);
				});
				position = pos;
				rotation = rot;
				if (value != null)
				{
					Vector3 p = value.lossyScale;
					scale = new Vector3(scale.x / p.x, scale.y / p.y, scale.z / p.z);
				}
				localScale = scale;
			}
		}

		public Transform root
		{
			get
			{
				Transform t = this;
				while (t.parentTransform != null) t = t.parentTransform;
				return t;
			}
		}

		public int childCount { get { return children.Count; } }

		/// <summary>True for the parent itself and every transform below it.</summary>
		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.parentTransform) if (t == parent) return true;
			return false;
		}

		public int GetChildCount() { return children.Count; }

		public Transform GetChild(int index) { return children[index]; }

		internal Transform FindActiveChild(string name)
		{
			foreach (Transform c in children)
			{
				if (c.owner.objectName == name && c.owner.activeFlag) return c;
			}
			return null;
		}

		/// <summary>This transform and all below it, parents before children.</summary>
		internal List<Transform> Subtree()
		{
			List<Transform> list = new List<Transform>();
			list.Add(this);
			for (int i = 0; i < list.Count; i++) list.AddRange(list[i].children);
			return list;
		}

		public Vector3 position
		{
			get { return parentTransform != null ? parentTransform.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parentTransform != null ? parentTransform.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentTransform != null ? parentTransform.rotation * localRotation : localRotation; }
			set { localRotation = parentTransform != null ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
		}

		public Vector3 lossyScale
		{
			// This multiplies the scale of each ancestor component by component and ignores
			// rotation between them, whereas Unity derives lossyScale from the world matrix, so
			// its result is skewed under a rotated child of a non-uniformly scaled parent.
			get { return parentTransform != null ? Vector3.Scale(parentTransform.lossyScale, localScale) : localScale; }
		}

		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 p = localRotation * Vector3.Scale(localScale, point) + localPosition;
			return parentTransform != null ? parentTransform.TransformPoint(p) : p;
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 p = parentTransform != null ? parentTransform.InverseTransformPoint(point) : point;
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(p.x / localScale.x, p.y / localScale.y, p.z / localScale.z);
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir != Vector3.zero) rotation = Quaternion.LookRotation(dir, Vector3.up);
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 local = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentTransform != null ? parentTransform.localToWorldMatrix * local : local;
			}
		}
	}
}
