// Stand-in for Unity's serializer: the serialized-field defaults AddComponent gives, and the tree copy Instantiate makes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	static class Serialization
	{
		const int MaxDepth = 7;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		// Public and [SerializeField] instance fields of a serializable type, base classes included, as Unity serializes them.
		// Stand-ins (this assembly) also keep their auto-properties, as Unity's own components serialize their state.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && IsSerializable(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField))
						|| (t.Assembly == typeof(Object).Assembly && f.IsDefined(typeof(CompilerGeneratedAttribute)))))
						list.Add(f);
			return fieldCache[type] = list.ToArray();
		}

		static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);

		static bool IsPlainClass(Type t) => t.IsClass && !t.IsAbstract && t.IsDefined(typeof(SerializableAttribute), false)
			&& t.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t);

		static bool IsSerializable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			if (IsList(t)) return IsSerializable(t.GetGenericArguments()[0]);
			return IsPlainClass(t);
		}

		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
			? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);

		// Null strings become "", null lists and arrays empty ones, null [Serializable] plain classes new instances (recursively).
		internal static void FillDefaults(object obj, int depth = 0)
		{
			if (depth > MaxDepth) return;
			foreach (FieldInfo f in Fields(obj.GetType()))
			{
				Type t = f.FieldType;
				object v = f.GetValue(obj);
				if (v == null)
				{
					if (t == typeof(string)) v = "";
					else if (t.IsArray) v = Array.CreateInstance(t.GetElementType(), 0);
					else if (IsList(t) || IsPlainClass(t)) v = New(t);
					else continue;
					f.SetValue(obj, v);
				}
				if (IsPlainClass(v.GetType())) FillDefaults(v, depth + 1);
				else if (v is IList items && !t.IsValueType)
					foreach (object item in items)
						if (item != null && IsPlainClass(item.GetType())) FillDefaults(item, depth + 1);
			}
		}

		// Instantiate: copies the object tree of original (a GameObject or a component's GameObject) under parent, then wakes it.
		internal static Object Clone(Object original, Transform parent)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CopyTree(source, parent, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is not Component c) continue;
				foreach (FieldInfo f in Fields(c.GetType())) f.SetValue(pair.Value, Copy(f.GetValue(c), map, 0));
				FillDefaults(pair.Value);
			}
			clone.name = source.name + "(Clone)";
			Host.Refresh(clone);
			return (Object)map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name) { tag = source.tag, active = source.active };
			if (source.transform.GetType() != typeof(Transform)) go.Add(source.transform.GetType());
			if (parent is not null) go.transform.Attach(parent);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
				if (c is not Transform) map[c] = go.Add(c.GetType());
			foreach (Transform child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
			return go;
		}

		// A reference into the copied tree points to its copy; lists, arrays and plain classes are copied deep.
		static object Copy(object v, Dictionary<object, object> map, int depth)
		{
			switch (v)
			{
				case null: return null;
				case Object o: return map.TryGetValue(o, out object m) ? m : o;
				case Array a:
					var na = (Array)a.Clone();
					for (int i = 0; i < a.Length; i++) na.SetValue(Copy(a.GetValue(i), map, depth), i);
					return na;
				case IList l when IsList(v.GetType()):
					var nl = (IList)New(v.GetType());
					foreach (object e in l) nl.Add(Copy(e, map, depth));
					return nl;
			}
			Type t = v.GetType();
			if (!IsPlainClass(t) || depth > MaxDepth) return v;
			object n = New(t);
			foreach (FieldInfo f in Fields(t)) f.SetValue(n, Copy(f.GetValue(v), map, depth + 1));
			return n;
		}
	}
}
