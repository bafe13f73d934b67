// Stand-in of the engine (Unity 4): Instantiate, a deep copy of a game object's hierarchy. Public and
// [SerializeField] fields of scripts (and every stored field of the engine's own parts) are copied;
// references into the copied hierarchy are pointed at the copies; the copy wakes at once.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		public static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = Engine.GameObjectOf(original);
			if (source == null)
			{
				Object asset = (Object)CopyValue(original, null, true);
				asset.name = original.name + "(Clone)";
				return asset;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(new RefEq());
			GameObject copy = CopyTree(source, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = position ?? source.transform.position;
			copy.transform.localRotation = rotation ?? source.transform.rotation;
			copy.transform.localScale = source.transform.lossyScale;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map, !(pair.Key is MonoBehaviour));
			if (copy.activeInHierarchy) Engine.Activate(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name) { tag = source.tag, layer = source.layer };
			if (!source.activeSelf) copy.SetActive(false);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			foreach (Component c in source.components)
				if (!(c is Transform) && !c.destroyed)
				{
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.gameObject = copy;
					n.name = copy.name;
					copy.components.Add(n);
					map[c] = n;
				}
			foreach (Transform child in source.transform.children)
			{
				GameObject cc = CopyTree(child.gameObject, map);
				cc.transform.parentNode = copy.transform;
				copy.transform.children.Add(cc.transform);
			}
			return copy;
		}

		static IEnumerable<FieldInfo> Fields(Type t, bool all)
		{
			for (; t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsNotSerialized && (all || f.IsPublic || f.IsDefined(typeof(SerializeField), true)))
						yield return f;
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map, bool all)
		{
			foreach (FieldInfo f in Fields(from.GetType(), all))
			{
				if (!all && !Serializable(f.FieldType)) continue;
				f.SetValue(to, CopyValue(f.GetValue(from), map, all));
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Namespace == "UnityEngine") || (t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType);
		}

		static object CopyValue(object v, Dictionary<Object, Object> map, bool all)
		{
			// A null field stays null in the copy. Unity's serializer does not keep null for
			// fields of serializable plain classes and gives a new instance instead.
			if (v == null || v is string || v.GetType().IsValueType) return v;
			Object o = v as Object;
			if (o != null)
			{
				Object mapped;
				if (map != null && map.TryGetValue(o, out mapped)) return mapped;
				if (map != null) return v;
			}
			if (v is Array)
			{
				Array a = (Array)v, n = Array.CreateInstance(v.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, all), i);
				return n;
			}
			if (v is IList && v.GetType().IsGenericType)
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object e in (IList)v) n.Add(CopyValue(e, map, all));
				return n;
			}
			if (v is Delegate || (!v.GetType().IsSerializable && o == null)) return v;
			// The copy has the value's runtime type, so a subclass keeps its own fields. Unity
			// copies such a field by its declared type.
			object copy = Activator.CreateInstance(v.GetType(), true);
			CopyFields(v, copy, map, all);
			if (o != null) ((Object)copy).name = o.name;
			return copy;
		}

		class RefEq : IEqualityComparer<Object>
		{
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
