// Instantiate's copy of a GameObject hierarchy, with the field rules of Unity's serialization: public and
// [SerializeField] fields of scripts (all fields of the engine's own components) are copied; [Serializable]
// class instances, arrays and lists are deep-copied; references into the copied hierarchy point at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

#pragma warning disable SYSLIB0050
namespace UnityEngine
{
	static class Cloner
	{
		const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null)
				throw new ArgumentException("The Object you want to instantiate is null.");
			// Only a GameObject or a Component can be cloned here: any other Object fails this
			// cast with an InvalidCastException, while Unity also copies other Objects, such as
			// materials and ScriptableObjects.
			GameObject source = original as GameObject ?? ((Component)original).m_go;
			var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source.transform, null, map);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = position ?? source.transform.position;
			root.transform.localRotation = rotation ?? source.transform.rotation;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform))
				{
					CopyFields(from.GetType(), from, pair.Value, !(from is MonoBehaviour), map, 0);
					if (from is Behaviour b)
						((Behaviour)pair.Value).enabled = b.enabled;
				}
			if (root.activeInHierarchy)
			{
				var woken = new List<MonoBehaviour>();
				foreach (GameObject go in root.Hierarchy(false))
					woken.AddRange(go.GetComponents<MonoBehaviour>());
				Engine.Activate(woken);
			}
			return map[original];
		}

		static GameObject CopyTree(Transform source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject from = source.m_go;
			var go = new GameObject(from.name) { layer = from.layer, tag = from.tag, m_active = from.m_active };
			Transform t = go.transform;
			map[from] = go;
			map[source] = t;
			t.localPosition = source.localPosition;
			t.localRotation = source.localRotation;
			t.localScale = source.localScale;
			if (parent != null)
			{
				t.m_parent = parent;
				parent.children.Add(t);
			}
			foreach (Component c in from.components)
				if (!(c is Transform))
				{
					var copy = (Component)Activator.CreateInstance(c.GetType(), true);
					copy.m_go = go;
					go.components.Add(copy);
					map[c] = copy;
				}
			foreach (Transform child in source.children)
				CopyTree(child, t, map);
			return go;
		}

		// Copies the serialized fields of type and its bases (all fields if all is set).
		static void CopyFields(Type type, object from, object to, bool all, Dictionary<Object, Object> map, int depth)
		{
			for (Type t = type; t != typeof(object) && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
				{
					if (f.IsInitOnly || f.IsNotSerialized)
						continue;
					if (Serialized(f.FieldType, true) && (all || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						f.SetValue(to, Copy(f.FieldType, f.GetValue(from), map, depth));
					else if (all)
						f.SetValue(to, f.GetValue(from));
				}
		}

		static bool Serialized(Type t, bool collection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType && t.Namespace == "UnityEngine")
				return true;
			if (collection && t.IsArray && t.GetArrayRank() == 1)
				return Serialized(t.GetElementType(), false);
			if (collection && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
				return Serialized(t.GetGenericArguments()[0], false);
			return (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericType
				&& !typeof(Delegate).IsAssignableFrom(t) && (t.Namespace == null || !t.Namespace.StartsWith("System"));
		}

		// A serialized value as Unity would load it back: no null strings, arrays, lists or class instances.
		static object Copy(Type t, object value, Dictionary<Object, Object> map, int depth)
		{
			if (typeof(Object).IsAssignableFrom(t))
				return value != null && map.TryGetValue((Object)value, out Object copy) ? copy : value;
			if (t == typeof(string))
				return value ?? "";
			// A struct is copied as it stands, so in a [Serializable] struct an Object reference
			// still points into the original hierarchy and an array or list is shared with the
			// original; Unity remaps such references to the copies and gives the clone its own
			// arrays and lists.
			if (t.IsValueType)
				return value;
			if (t.IsArray)
			{
				Type e = t.GetElementType();
				Array a = (Array)value ?? Array.CreateInstance(e, 0), result = Array.CreateInstance(e, a.Length);
				for (int i = 0; i < a.Length; i++)
					result.SetValue(Copy(e, a.GetValue(i), map, depth + 1), i);
				return result;
			}
			if (t.IsGenericType)
			{
				Type e = t.GetGenericArguments()[0];
				var result = (IList)Activator.CreateInstance(t);
				if (value != null)
					foreach (object item in (IList)value)
						result.Add(Copy(e, item, map, depth + 1));
				return result;
			}
			if (depth > 7)
				return null;
			object instance = t.GetConstructor(Fields, null, Type.EmptyTypes, null) != null ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
			if (value != null)
				CopyFields(t, value, instance, false, map, depth + 1);
			return instance;
		}
	}
}
