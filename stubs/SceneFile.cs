// Stand-in for the Unity engine: reads the scene and prefab files (JSON) of Assets/.
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	internal static class SceneFile
	{
		static readonly JsonDocumentOptions options = new JsonDocumentOptions { AllowTrailingCommas = true };
		static readonly string[] objectKeys = { "name", "tag", "active", "position", "scale", "components", "children", "prefab" };

		internal static void LoadScene(string name)
		{
			// A scene with no file throws here, unlike Unity's LoadLevel, which logs an error and
			// loads nothing.
			string file = Path.Combine(AppContext.BaseDirectory, "Assets", "Scenes", name + ".json");
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
				foreach (JsonElement e in doc.RootElement.EnumerateArray())
					Build(e, null, true);
		}

		internal static GameObject LoadPrefab(string file)
		{
			using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(file), options))
				return Build(doc.RootElement, null, false);
		}

		// One object tree: name, tag, active, position, scale, components by type name, children;
		// or a prefab to instantiate.
		static GameObject Build(JsonElement e, Transform parent, bool inScene)
		{
			foreach (JsonProperty p in e.EnumerateObject())
				if (!objectKeys.Contains(p.Name)) throw new Exception("unknown key " + p.Name);
			JsonElement v;
			GameObject o;
			if (e.TryGetProperty("prefab", out v))
			{
				GameObject prefab = Resources.Load<GameObject>(v.GetString());
				o = ((GameObject)Scene.Copy(prefab, null));
				o.name = prefab.name;
			}
			else
				o = new GameObject(e.GetProperty("name").GetString(), inScene);
			o.transform.parent = parent;
			if (e.TryGetProperty("name", out v)) o.name = v.GetString();
			if (e.TryGetProperty("tag", out v)) o.tag = v.GetString();
			if (e.TryGetProperty("active", out v)) o.active = v.GetBoolean();
			if (e.TryGetProperty("position", out v)) o.transform.localPosition = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("scale", out v)) o.transform.localScale = (Vector3)Convert(v, typeof(Vector3), null);
			if (e.TryGetProperty("components", out v))
				foreach (JsonProperty p in v.EnumerateObject())
				{
					Type type = FindType(p.Name);
					Component c = o.components.FirstOrDefault(x => x.GetType() == type) ?? Scene.Create(type, o);
					Apply(c, p.Value);
				}
			if (e.TryGetProperty("children", out v))
				foreach (JsonElement child in v.EnumerateArray())
					Build(child, o.transform, inScene);
			return o;
		}

		static Type FindType(string name)
		{
			Type t = typeof(Object).Assembly.GetType("UnityEngine." + name) ?? Assembly.Load("Game").GetType(name);
			if (t == null || !typeof(Component).IsAssignableFrom(t)) throw new Exception("unknown component " + name);
			return t;
		}

		static void Apply(object target, JsonElement fields)
		{
			foreach (JsonProperty p in fields.EnumerateObject())
			{
				FieldInfo f = target.GetType().GetField(p.Name, BindingFlags.Public | BindingFlags.Instance);
				if (f == null) throw new Exception("unknown field " + p.Name + " of " + target.GetType().Name);
				f.SetValue(target, Convert(p.Value, f.FieldType, f.GetValue(target)));
			}
		}

		// A Sprite or AudioClip takes a name; a GameObject, Transform or component takes a Resources path.
		static object Convert(JsonElement v, Type t, object current)
		{
			if (v.ValueKind == JsonValueKind.Null) return null;
			if (t == typeof(string)) return v.GetString();
			if (t == typeof(int)) return v.GetInt32();
			if (t == typeof(float)) return v.GetSingle();
			if (t == typeof(bool)) return v.GetBoolean();
			if (t.IsEnum) return Enum.Parse(t, v.GetString());
			if (t == typeof(Sprite) || t == typeof(AudioClip))
			{
				Object asset = (Object)Activator.CreateInstance(t);
				asset.name = v.GetString();
				return asset;
			}
			if (t == typeof(GameObject)) return Resources.Load<GameObject>(v.GetString());
			if (typeof(Component).IsAssignableFrom(t)) return Resources.Load<GameObject>(v.GetString()).GetComponent(t);
			if (t.IsArray)
			{
				Array a = Array.CreateInstance(t.GetElementType(), v.GetArrayLength());
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) a.SetValue(Convert(e, t.GetElementType(), null), i++);
				return a;
			}
			if (typeof(IList).IsAssignableFrom(t))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (JsonElement e in v.EnumerateArray()) l.Add(Convert(e, t.GetGenericArguments()[0], null));
				return l;
			}
			object o = current ?? Scene.New(t, 0);
			if (v.ValueKind == JsonValueKind.Array)
			{
				FieldInfo[] fields = t.GetFields(BindingFlags.Public | BindingFlags.Instance);
				int i = 0;
				foreach (JsonElement e in v.EnumerateArray()) fields[i].SetValue(o, Convert(e, fields[i++].FieldType, null));
			}
			else
				Apply(o, v);
			return o;
		}
	}
}
