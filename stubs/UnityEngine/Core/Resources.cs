// Stand-in for Unity's engine (UnityEngine): Resources, TextAsset, ScriptableObject, AssetBundle and Caching.
// Resources.Load(path) reads files under <program>/Resources (src/Resources is copied there by the build):
// - path + .txt/.json/.xml/.bytes/.csv is a TextAsset, or fills the public and [SerializeField] fields of the
//   ScriptableObject type asked for (JSON). An untyped Load of a JSON file whose top object has "$type": "Name"
//   gives that ScriptableObject type, for callers that write `Resources.Load(path) as SomeData`.
// - a ScriptableObject type without a file: a blank instance.
// - a GameObject (or an untyped Load without a file): a blank prefab named after the path's last part, carrying
//   the game's MonoBehaviour of that name when there is one; a component type: that component on such a prefab.
//   A JSON file whose top object has "$prefab": {"child/path": ["Image", "Text"], ...} is such a prefab that also
//   holds those children with those components (what the prefab holds that its code lists rather than finds);
//   "$fields": {"Component.field": "child/path"} sets reference fields that the prefab points at its own children;
//   "$inactive": ["child/path", ...] are the children that the prefab holds inactive (effects its code shows).
// - anything else (sprites, textures, audio, materials...): a blank placeholder of the asked type; but a TextAsset
//   without a file is null, as a missing data file is in Unity.
// Loads are cached, so one path gives one asset until EngineHost.Reset.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		internal byte[] _bytes = new byte[0];

		public TextAsset() { }
		public TextAsset(string text) { _bytes = Encoding.UTF8.GetBytes(text ?? ""); }

		public string text
		{
			get
			{
				int skip = _bytes.Length >= 3 && _bytes[0] == 0xEF && _bytes[1] == 0xBB && _bytes[2] == 0xBF ? 3 : 0;
				return Encoding.UTF8.GetString(_bytes, skip, _bytes.Length - skip);
			}
		}

		public byte[] bytes { get { return _bytes; } }

		public override string ToString() { return text; }
	}

	public class ScriptableObject : Object
	{
		public ScriptableObject() { }

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		public static ScriptableObject CreateInstance(Type type)
		{
			ScriptableObject so = (ScriptableObject)Activator.CreateInstance(type, true);
			so.name = "";
			SendCreated(so);
			return so;
		}

		public static ScriptableObject CreateInstance(string className)
		{
			Type t = Resources.FindGameType(className, typeof(ScriptableObject));
			return t == null ? null : CreateInstance(t);
		}

		internal static void SendCreated(ScriptableObject so)
		{
			foreach (string m in new[] { "Awake", "OnEnable" })
			{
				for (Type t = so.GetType(); t != null && t != typeof(ScriptableObject); t = t.BaseType)
				{
					MethodInfo mi = t.GetMethod(m, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
					if (mi == null) continue;
					try { mi.Invoke(so, null); } catch (Exception e) { EngineHost.Report(e); }
					break;
				}
			}
		}
	}

	public static class Resources
	{
		static readonly string[] extensions = { ".txt", ".json", ".xml", ".bytes", ".csv" };
		static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();

		internal static void ResetCache() { cache.Clear(); }

		public static string root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			string key = path + "|" + type.FullName;
			Object o;
			if (cache.TryGetValue(key, out o) && !Object.IsNull(o)) return o;
			o = LoadUncached(path, type);
			if (!Object.IsNull(o)) cache[key] = o;
			return o;
		}

		public static ResourceRequest LoadAsync(string path) { return LoadAsync(path, typeof(Object)); }

		public static ResourceRequest LoadAsync<T>(string path) where T : Object { return LoadAsync(path, typeof(T)); }

		public static ResourceRequest LoadAsync(string path, Type type)
		{
			ResourceRequest r = new ResourceRequest();
			r._asset = Load(path, type);
			r.Finish();
			return r;
		}

		public static T[] LoadAll<T>(string path) where T : Object { return new T[0]; }
		public static Object[] LoadAll(string path) { return new Object[0]; }
		public static Object[] LoadAll(string path, Type type) { return new Object[0]; }

		public static void UnloadAsset(Object assetToUnload) { }

		public static AsyncOperation UnloadUnusedAssets()
		{
			AsyncOperation op = new AsyncOperation();
			op.Finish();
			return op;
		}

		internal static string FindFile(string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			string basePath = Path.Combine(root, path.Replace('\\', '/'));
			foreach (string ext in extensions)
				if (File.Exists(basePath + ext)) return basePath + ext;
			return null;
		}

		static string LastPart(string path)
		{
			string p = (path ?? "").Replace('\\', '/').TrimEnd('/');
			int i = p.LastIndexOf('/');
			return i < 0 ? p : p.Substring(i + 1);
		}

		static Object LoadUncached(string path, Type type)
		{
			string name = LastPart(path);
			string file = FindFile(path);
			if (file != null)
			{
				byte[] data = File.ReadAllBytes(file);
				if (type == typeof(Object) || type == typeof(GameObject))
				{
					GameObject described = DescribedPrefab(name, data);
					if (described != null) return described;
				}
				Type soType = null;
				if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) soType = type;
				else if (type == typeof(Object)) soType = DeclaredType(data);
				if (soType != null)
				{
					ScriptableObject so = ScriptableObject.CreateInstance(soType);
					so.name = name;
					JsonFiller.Fill(so, data, file);
					return so;
				}
				if (type.IsAssignableFrom(typeof(TextAsset))) return new TextAsset { name = name, _bytes = data };
			}
			return Placeholder(name, type);
		}

		static Type DeclaredType(byte[] data)
		{
			try
			{
				Utf8JsonReader reader = new Utf8JsonReader(data, new JsonReaderOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
				using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
				{
					JsonElement t;
					if (doc.RootElement.ValueKind == JsonValueKind.Object && doc.RootElement.TryGetProperty("$type", out t) && t.ValueKind == JsonValueKind.String)
						return FindGameType(t.GetString(), typeof(ScriptableObject));
				}
			}
			catch (Exception) { }
			return null;
		}

		// A prefab file: {"$prefab": {"child/path": ["ComponentType", ...], ...}}, else null.
		static GameObject DescribedPrefab(string name, byte[] data)
		{
			try
			{
				Utf8JsonReader reader = new Utf8JsonReader(data, new JsonReaderOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
				using (JsonDocument doc = JsonDocument.ParseValue(ref reader))
				{
					JsonElement children;
					if (doc.RootElement.ValueKind != JsonValueKind.Object || !doc.RootElement.TryGetProperty("$prefab", out children)) return null;
					GameObject prefab = MakePrefab(name);
					foreach (JsonProperty child in children.EnumerateObject())
					{
						GameObject g = prefab.transform.Find(child.Name).gameObject;
						foreach (JsonElement c in child.Value.EnumerateArray())
						{
							Type t = FindGameType(c.GetString(), typeof(Component));
							if (t != null && g.GetComponentNoAdd(t) == null) g.AddComponent(t, true);
						}
					}
					JsonElement fields;
					if (doc.RootElement.TryGetProperty("$fields", out fields)) LinkFields(prefab, fields);
					JsonElement inactive;
					if (doc.RootElement.TryGetProperty("$inactive", out inactive))
						foreach (JsonElement path in inactive.EnumerateArray()) prefab.transform.Find(path.GetString()).gameObject.SetActive(false);
					return prefab;
				}
			}
			catch (JsonException) { return null; }
		}

		// "$fields": {"Component.field": "child/path", ...}: the prefab's reference fields that point at its own objects,
		// set as the prefab holds them (the GameObject at that path, or its component of the field's type). The
		// component is the prefab's own, else the first in its children. A JSON array fills an array or List field
		// element by element, and a JSON object a serializable class's fields, by the same rule; true or false sets a
		// bool field.
		static void LinkFields(GameObject prefab, JsonElement fields)
		{
			foreach (JsonProperty link in fields.EnumerateObject())
			{
				int dot = link.Name.LastIndexOf('.');
				Type t = FindGameType(link.Name.Substring(0, dot), typeof(Component));
				Component c = t != null ? prefab.GetComponentNoAdd(t) ?? prefab.Collect(t, true, true, true).Find(x => true) : null;
				FieldInfo f = c != null ? t.GetField(link.Name.Substring(dot + 1), BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic) : null;
				if (f == null) continue;
				f.SetValue(c, LinkValue(prefab, link.Value, f.FieldType));
			}
		}

		static object LinkValue(GameObject prefab, JsonElement value, Type type)
		{
			if (value.ValueKind == JsonValueKind.True || value.ValueKind == JsonValueKind.False) return value.GetBoolean();
			if (value.ValueKind == JsonValueKind.Array)
			{
				Type element = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				List<JsonElement> items = new List<JsonElement>(value.EnumerateArray());
				IList list = type.IsArray ? (IList)Array.CreateInstance(element, items.Count) : (IList)Activator.CreateInstance(type);
				for (int i = 0; i < items.Count; i++)
				{
					object v = LinkValue(prefab, items[i], element);
					if (type.IsArray) list[i] = v; else list.Add(v);
				}
				return list;
			}
			if (value.ValueKind == JsonValueKind.Object)
			{
				object o = Activator.CreateInstance(type, true);
				foreach (JsonProperty p in value.EnumerateObject())
				{
					FieldInfo f = type.GetField(p.Name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
					if (f != null) f.SetValue(o, LinkValue(prefab, p.Value, f.FieldType));
				}
				return o;
			}
			GameObject target = prefab.transform.Find(value.GetString()).gameObject;
			return type == typeof(GameObject) ? (object)target : target.GetComponent(type);
		}

		// A blank asset of the asked type, named after the path's last part.
		internal static Object Placeholder(string name, Type type)
		{
			if (type == typeof(Object) || type == typeof(GameObject)) return MakePrefab(name);
			if (typeof(Component).IsAssignableFrom(type))
			{
				GameObject prefab = MakePrefab(name);
				return typeof(Transform).IsAssignableFrom(type) ? prefab.transform : prefab.GetComponent(type);
			}
			if (typeof(ScriptableObject).IsAssignableFrom(type))
			{
				if (type.IsAbstract) return null;
				ScriptableObject so = ScriptableObject.CreateInstance(type);
				so.name = name;
				return so;
			}
			if (!typeof(Object).IsAssignableFrom(type) || type.IsAbstract || type == typeof(TextAsset)) return null;
			Object o = null;
			try { o = (Object)Activator.CreateInstance(type, true); }
			catch (Exception)
			{
				try { o = (Object)Activator.CreateInstance(type, 2, 2); } catch (Exception) { }
			}
			if (o != null) o.name = name;
			return o;
		}

		// A prefab (not in the scene): a GameObject carrying the game's MonoBehaviour of that name, if any.
		internal static GameObject MakePrefab(string name)
		{
			GameObject prefab = new GameObject(name, true, true);
			Type t = FindGameType(name, typeof(MonoBehaviour));
			if (t != null && !t.IsAbstract && !t.ContainsGenericParameters) prefab.AddComponent(t, true);
			return prefab;
		}

		// A type of that name (global namespace first) deriving from baseType, in the loaded assemblies.
		internal static Type FindGameType(string name, Type baseType)
		{
			if (string.IsNullOrEmpty(name)) return null;
			string key = baseType.FullName + "|" + name;
			Type found;
			if (typeCache.TryGetValue(key, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try { types = a.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types; }
				foreach (Type t in types)
				{
					if (t == null || !baseType.IsAssignableFrom(t)) continue;
					if (t.FullName == name) { found = t; break; }
					if (found == null && t.Name == name) found = t;
				}
				if (found != null && found.FullName == name) break;
			}
			if (found != null) typeCache[key] = found;
			return found;
		}
	}

	// Fills an object's fields from JSON: public and [SerializeField] instance fields, nested serializable classes
	// and structs (Color r,g,b,a; Vector3 x,y,z...), arrays, List<T>, Dictionary<string,T>, enums (number or name);
	// a string in an engine-object field is loaded with Resources.Load.
	internal static class JsonFiller
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };

		public static void Fill(object target, byte[] json, string source)
		{
			try
			{
				using (JsonDocument doc = JsonDocument.Parse(json, options))
					FillFields(target, doc.RootElement);
			}
			catch (Exception e) { Debug.LogError("Cannot read " + source + ": " + e.Message); }
		}

		static void FillFields(object target, JsonElement obj)
		{
			if (obj.ValueKind != JsonValueKind.Object) return;
			for (Type t = target.GetType(); t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))) continue;
					JsonElement v;
					if (!Find(obj, f.Name, out v)) continue;
					f.SetValue(target, Convert(v, f.FieldType, f.GetValue(target)));
				}
			}
		}

		static bool Find(JsonElement obj, string name, out JsonElement v)
		{
			if (obj.TryGetProperty(name, out v)) return true;
			foreach (JsonProperty p in obj.EnumerateObject())
				if (string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase)) { v = p.Value; return true; }
			return false;
		}

		static object Convert(JsonElement v, Type type, object existing)
		{
			Type nullable = Nullable.GetUnderlyingType(type);
			if (v.ValueKind == JsonValueKind.Null) return type.IsValueType && nullable == null ? Activator.CreateInstance(type) : null;
			if (nullable != null) type = nullable;
			if (type == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
			if (type == typeof(bool)) return v.ValueKind == JsonValueKind.String ? bool.Parse(v.GetString()) : v.GetBoolean();
			if (type.IsEnum)
			{
				if (v.ValueKind == JsonValueKind.String) return Enum.Parse(type, v.GetString(), true);
				return Enum.ToObject(type, v.GetInt64());
			}
			if (type.IsPrimitive || type == typeof(decimal))
			{
				double d = v.ValueKind == JsonValueKind.String ? double.Parse(v.GetString(), System.Globalization.CultureInfo.InvariantCulture) : v.GetDouble();
				return System.Convert.ChangeType(d, type, System.Globalization.CultureInfo.InvariantCulture);
			}
			if (typeof(Object).IsAssignableFrom(type))
			{
				if (v.ValueKind == JsonValueKind.String) return Resources.Load(v.GetString(), type);
				if (v.ValueKind == JsonValueKind.Object && typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
				{
					ScriptableObject so = ScriptableObject.CreateInstance(type);
					FillFields(so, v);
					return so;
				}
				return null;
			}
			if (type.IsArray)
			{
				Type et = type.GetElementType();
				List<object> items = new List<object>();
				if (v.ValueKind == JsonValueKind.Array) foreach (JsonElement e in v.EnumerateArray()) items.Add(Convert(e, et, null));
				Array a = Array.CreateInstance(et, items.Count);
				for (int i = 0; i < items.Count; i++) a.SetValue(items[i], i);
				return a;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList list = (IList)Activator.CreateInstance(type);
				Type et = type.GetGenericArguments()[0];
				if (v.ValueKind == JsonValueKind.Array) foreach (JsonElement e in v.EnumerateArray()) list.Add(Convert(e, et, null));
				return list;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				IDictionary dict = (IDictionary)Activator.CreateInstance(type);
				Type[] kv = type.GetGenericArguments();
				if (v.ValueKind == JsonValueKind.Object)
					foreach (JsonProperty p in v.EnumerateObject())
						dict[System.Convert.ChangeType(p.Name, kv[0], System.Globalization.CultureInfo.InvariantCulture)] = Convert(p.Value, kv[1], null);
				return dict;
			}
			if (v.ValueKind != JsonValueKind.Object) return existing;
			object target = existing ?? CreateBlank(type);
			if (target == null) return null;
			FillFields(target, v);
			return target;
		}

		static object CreateBlank(Type type)
		{
			if (type.IsInterface || type.IsAbstract) return null;
			try { return Activator.CreateInstance(type, true); }
			catch (Exception) { return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type); }
		}
	}

	public class AssetBundle : Object
	{
		public AssetBundle() { }

		public Object mainAsset { get { return Resources.Load(name); } }

		public bool Contains(string name) { return true; }

		public Object LoadAsset(string name) { return Resources.Load(name, typeof(Object)); }
		public Object LoadAsset(string name, Type type) { return Resources.Load(name, type); }
		public T LoadAsset<T>(string name) where T : Object { return Resources.Load(name, typeof(T)) as T; }

		public AssetBundleRequest LoadAssetAsync(string name) { return LoadAssetAsync(name, typeof(Object)); }
		public AssetBundleRequest LoadAssetAsync<T>(string name) where T : Object { return LoadAssetAsync(name, typeof(T)); }

		public AssetBundleRequest LoadAssetAsync(string name, Type type)
		{
			AssetBundleRequest r = new AssetBundleRequest();
			r._asset = Resources.Load(name, type);
			r.Finish();
			return r;
		}

		public Object Load(string name) { return LoadAsset(name); }
		public Object Load(string name, Type type) { return LoadAsset(name, type); }

		public Object[] LoadAllAssets() { return new Object[0]; }
		public string[] GetAllAssetNames() { return new string[0]; }

		public void Unload(bool unloadAllLoadedObjects) { }

		public static AssetBundle LoadFromFile(string path) { return new AssetBundle { name = Path.GetFileNameWithoutExtension(path) }; }

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			AssetBundleCreateRequest r = new AssetBundleCreateRequest { _bundle = LoadFromFile(path) };
			r.Finish();
			return r;
		}

		public static AssetBundle LoadFromMemory(byte[] binary) { return new AssetBundle(); }
	}

	public static class Caching
	{
		public static bool ready { get { return true; } }
		public static bool enabled { get { return true; } set { } }
		public static long spaceFree { get { return 1L << 32; } }
		public static long spaceOccupied { get { return 0; } }
		public static long maximumAvailableDiskSpace { get; set; }
		public static int expirationDelay { get; set; }
		public static bool IsVersionCached(string url, int version) { return false; }
		public static bool CleanCache() { return true; }
	}
}
