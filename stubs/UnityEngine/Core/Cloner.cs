// Stand-in for Unity's engine (UnityEngine): what Object.Instantiate does. It copies a GameObject with its
// children and components; each component's fields are copied by Component.CopyFrom with references to objects
// inside the copied hierarchy remapped to their copies. The copy is built inactive and then activated, so its
// Awake and OnEnable run once everything is in place.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Cloner
	{
		public static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcGo = original as GameObject;
			Component srcComp = original as Component;
			if (srcGo == null && srcComp == null)
			{
				Object fresh = Reinstance(original);
				fresh.name = original.name + "(Clone)";
				return fresh;
			}
			if (srcGo == null) srcGo = srcComp.go;

			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceComparer.Instance);
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			GameObject clone = CloneTree(srcGo, map, pairs, true);
			clone.name = srcGo.name + "(Clone)";
			Func<Object, Object> remap = o =>
			{
				Object m;
				return !ReferenceEquals(o, null) && map.TryGetValue(o, out m) ? m : o;
			};
			foreach (KeyValuePair<Component, Component> p in pairs)
			{
				try { p.Value.CopyFrom(p.Key, remap); }
				catch (Exception e) { EngineHost.Report(e); }
			}

			Transform t = clone._transform;
			Vector3 worldPos = srcGo._transform.position;
			Quaternion worldRot = srcGo._transform.rotation;
			if (!Object.IsNull(parent))
			{
				t.SetParent(parent, false);
				if (worldPositionStays) { t.position = worldPos; t.rotation = worldRot; }
			}
			else { t._localPosition = worldPos; t._localRotation = worldRot; }
			if (position.HasValue) t.position = position.Value;
			if (rotation.HasValue) t.rotation = rotation.Value;
			clone.SetActive(srcGo.activeSelfFlag);
			if (srcComp == null) return clone;
			Object mapped;
			return map.TryGetValue(srcComp, out mapped) ? mapped : null;
		}

		static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		// A new object of the same type (with its own instance id) holding the original's field values.
		static Object Reinstance(Object copy)
		{
			Object fresh;
			try { fresh = (Object)Activator.CreateInstance(copy.GetType(), true); }
			catch (Exception) { fresh = (Object)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(copy.GetType()); }
			for (Type t = copy.GetType(); t != null && t != typeof(Object); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly) f.SetValue(fresh, f.GetValue(copy));
			return fresh;
		}

		static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map, List<KeyValuePair<Component, Component>> pairs, bool isRoot)
		{
			GameObject c = new GameObject(src.name, false, isRoot ? false : src.activeSelfFlag);
			c.layer = src.layer;
			c.tag = src.tag;
			c.isStatic = src.isStatic;
			map[src] = c;
			map[src._transform] = c._transform;
			pairs.Add(new KeyValuePair<Component, Component>(src._transform, c._transform));
			foreach (Component comp in src.components)
			{
				if (comp is Transform || comp.destroyed) continue;
				Component copy = EngineHost.CreateComponent(comp.GetType());
				c.Attach(copy);
				if (comp is Behaviour) ((Behaviour)copy).enabledNoMessage = ((Behaviour)comp).enabled;
				map[comp] = copy;
				pairs.Add(new KeyValuePair<Component, Component>(comp, copy));
			}
			foreach (Transform child in src._transform.children)
			{
				if (child.destroyed) continue;
				GameObject cc = CloneTree(child.go, map, pairs, false);
				cc._transform._parent = c._transform;
				c._transform.children.Add(cc._transform);
			}
			return c;
		}

		// --- Serialized fields of a new component ---------------------------------------------------------------------

		// Unity's serializer never leaves a serialized field of the game's types null: a string is "", an array or
		// List<T> is empty, and a [Serializable] class gets an instance (nested ones too, to a limited depth).
		public static void InitSerializedFields(object o, int depth)
		{
			if (depth > 6) return;
			for (Type t = o.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					if (f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if (ft == typeof(string)) f.SetValue(o, "");
					else if (ft.IsArray && ft.GetArrayRank() == 1) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(o, Activator.CreateInstance(ft));
					else if (IsSerializableClass(ft))
					{
						object v = Activator.CreateInstance(ft, true);
						InitSerializedFields(v, depth + 1);
						f.SetValue(o, v);
					}
				}
			}
		}

		// A component made on the spot for scene or prefab data: each unset public or [SerializeField] field of the
		// game's own class that holds a plain engine component (Button, Text, RawImage, Transform...) gets the one on a
		// child named after the field (found, or made as Transform.Find makes it), as the scene would have set it.
		// Fields of the game's own component types, GameObject and assets (Sprite...) stay unset.
		public static void FillSceneReferences(Component c)
		{
			for (Type t = c.GetType(); t != null && t.Assembly != engine; t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					Type ft = f.FieldType;
					if (ft.Assembly != engine || !GameObject.CanAdd(ft) || !Object.IsNull((Object)f.GetValue(c))) continue;
					f.SetValue(c, c.transform.Find(f.Name).gameObject.GetComponent(ft));
				}
			}
		}

		static bool IsSerializableClass(Type t)
		{
			return t.IsClass && !t.IsAbstract && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t)
				&& t.IsDefined(typeof(SerializableAttribute), false) && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
		}

		// --- Field copying (the default Component.CopyFrom) --------------------------------------------------------

		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly object Skip = new object();

		public static void CopyFields(Component from, Component to, Func<Object, Object> remap)
		{
			for (Type t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engineType = t.Assembly == engine;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly && !engineType) continue;
					if (!engineType && (f.IsNotSerialized || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)))) continue;
					object v = CopyValue(f.GetValue(from), remap, engineType, 0);
					if (v != Skip) f.SetValue(to, v);
				}
			}
		}

		// Unity's rule for the game's types: engine objects (remapped), plain values, strings, arrays and lists of
		// those, and [Serializable] classes are copied; anything else keeps the copy's own initial value. The engine's
		// own stand-in types copy everything (their class-typed values deeply, other values shallowly).
		static object CopyValue(object v, Func<Object, Object> remap, bool engineType, int depth)
		{
			if (v == null) return null;
			if (v is Object) return remap((Object)v);
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (v is Delegate) return engineType ? v : Skip;
			if (depth > 8) return engineType ? v : Skip;
			if (t.IsArray)
			{
				Array a = (Array)v;
				if (a.Rank != 1) return engineType ? v : Skip;
				Array n = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++)
				{
					object e = CopyValue(a.GetValue(i), remap, engineType, depth + 1);
					if (e != Skip) n.SetValue(e, i);
				}
				return n;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(t);
				foreach (object e in (IList)v)
				{
					object c = CopyValue(e, remap, engineType, depth + 1);
					n.Add(c == Skip ? null : c);
				}
				return n;
			}
			bool serializable = t.IsSerializable && !(v is IDictionary) && !(v is ICollection) && t.Assembly != typeof(object).Assembly;
			if (serializable || (engineType && t.Assembly == engine))
			{
				object n = memberwiseClone.Invoke(v, null);
				for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
					foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object fv = f.GetValue(v);
						if (fv == null || fv.GetType().IsValueType || fv is string) continue;
						object c = CopyValue(fv, remap, engineType || bt.Assembly == engine, depth + 1);
						if (c != Skip) f.SetValue(n, c);
					}
				return n;
			}
			return engineType ? v : Skip;
		}

		sealed class ReferenceComparer : IEqualityComparer<Object>
		{
			public static readonly ReferenceComparer Instance = new ReferenceComparer();
			public bool Equals(Object a, Object b) { return ReferenceEquals(a, b); }
			public int GetHashCode(Object o) { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(o); }
		}
	}
}
