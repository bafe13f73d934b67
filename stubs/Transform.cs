// Stand-in of the engine (Unity 4): Transform, a node with a parent, local pose and world pose.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space { World, Self }

	public class Transform : Component, IEnumerable
	{
		[System.NonSerialized] internal Transform parentNode;
		[System.NonSerialized] internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return parentNode; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				Vector3 s = lossyScale;
				SetParentRaw(value);
				position = p;
				rotation = r;
				Vector3 ps = parentNode != null ? parentNode.lossyScale : Vector3.one;
				localScale = new Vector3(ps.x == 0 ? 0 : s.x / ps.x, ps.y == 0 ? 0 : s.y / ps.y, ps.z == 0 ? 0 : s.z / ps.z);
			}
		}

		internal void SetParentRaw(Transform value)
		{
			bool wasActive = gameObject.activeInHierarchy;
			if (parentNode != null) parentNode.children.Remove(this);
			parentNode = value;
			if (value != null) value.children.Add(this);
			if (!gameObject.IsTemplate)
			{
				if (!wasActive && gameObject.activeInHierarchy) Engine.Activate(gameObject);
				else if (wasActive && !gameObject.activeInHierarchy) Engine.Deactivate(gameObject);
			}
		}

		public Transform root { get { Transform t = this; while (t.parentNode != null) t = t.parentNode; return t; } }
		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }

		/// <summary>
		/// Only direct children are searched, by whole name, unlike Unity, whose Find also follows
		/// paths such as "a/b".
		/// </summary>
		public Transform Find(string name)
		{
			foreach (Transform c in children) if (c.name == name || c.gameObject.name == name) return c;
			return null;
		}

		public Vector3 lossyScale
		{
			get { Vector3 ps = parentNode != null ? parentNode.lossyScale : Vector3.one; return Vector3.Scale(ps, localScale); }
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.TRS(localPosition, localRotation, localScale);
				return parentNode != null ? parentNode.localToWorldMatrix * m : m;
			}
		}

		public Vector3 position
		{
			get { return parentNode != null ? parentNode.TransformPoint(localPosition) : localPosition; }
			set { localPosition = parentNode != null ? parentNode.InverseTransformPoint(value) : value; }
		}

		public Quaternion rotation
		{
			get { return parentNode != null ? parentNode.rotation * localRotation : localRotation; }
			set { localRotation = parentNode != null ? Quaternion.Inverse(parentNode.rotation) * value : value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } set { rotation = Quaternion.FromToRotation(Vector3.up, value); } }
		public Vector3 right { get { return rotation * Vector3.right; } set { rotation = Quaternion.FromToRotation(Vector3.right, value); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } set { rotation = Quaternion.LookRotation(value); } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(rotation) * (p - position), s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : l.x / s.x, s.y == 0 ? 0 : l.y / s.y, s.z == 0 ? 0 : l.z / s.z);
		}

		public void Rotate(Vector3 euler) { Rotate(euler, Space.Self); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z), Space.Self); }
		public void Rotate(float x, float y, float z, Space space) { Rotate(new Vector3(x, y, z), space); }
		public void Rotate(Vector3 euler, Space space)
		{
			Quaternion q = Quaternion.Euler(euler);
			if (space == Space.Self) localRotation = localRotation * q;
			else rotation = q * rotation;
		}
		public void Rotate(Vector3 axis, float angle) { Rotate(axis, angle, Space.Self); }
		public void Rotate(Vector3 axis, float angle, Space space)
		{
			if (space == Space.Self) localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
			else rotation = Quaternion.AngleAxis(angle, axis) * rotation;
		}
	}
}
