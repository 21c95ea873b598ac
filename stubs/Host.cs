// Stand-in for the Unity player's input and screen: runs frames of 1/30 s, passes typed commands on
// as pointer and keys, and prints what a screen would show. The player program and the tests use it.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Host
	{
		public static TextWriter Output { get { return Scene.output; } set { Scene.output = value; } }
		public static bool Quitting { get { return Scene.quit; } }

		public static void Start(string scene, int width = 1280, int height = 720)
		{
			Screen.width = width;
			Screen.height = height;
			Scene.quit = false;
			PlayerPrefs.Reload();
			Scene.Load(scene);
		}

		// wait S, hover NAME, click NAME, drag FROM TO, key NAME, show [NAME]; false once the player ends.
		public static bool Run(string line)
		{
			string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (w.Length == 0) return !Scene.quit;
			switch (w[0])
			{
				case "wait":
					for (int i = (int)Math.Round(float.Parse(w[1], CultureInfo.InvariantCulture) * 30); i > 0 && !Scene.quit; i--) Scene.Frame(null);
					break;
				case "hover": Hover(w[1]); break;
				case "click": if (Hover(w[1])) { Press(); Release(); } break;
				case "drag": if (Hover(w[1])) { Press(); if (Hover(w[2])) Release(); } break;
				case "key":
					if (!Enum.GetNames(typeof(KeyCode)).Contains(w[1]))
					{
						Scene.Print("unknown key " + w[1]);
						break;
					}
					Input.down = Enum.Parse<KeyCode>(w[1]);
					Scene.Frame(null);
					Input.up = Input.down;
					Input.down = null;
					Scene.Frame(null);
					Input.up = null;
					break;
				case "show": Scene.Print(Show(w.Length > 1 ? w[1] : null)); break;
				case "quit": Scene.quit = true; break;
				default: Scene.Print("unknown command " + w[0]); break;
			}
			return !Scene.quit;
		}

		// An active object's name, or a path Parent/Child.
		public static GameObject Resolve(string path)
		{
			string[] parts = path.Split('/');
			GameObject o = Scene.objects.FirstOrDefault(g => g.name == parts[0] && g.activeInHierarchy);
			foreach (string part in parts.Skip(1))
			{
				if (o == null) break;
				Transform t = o.transform.children.FirstOrDefault(c => c.name == part && c.gameObject.activeInHierarchy);
				o = t == null ? null : t.gameObject;
			}
			return o;
		}

		static bool Hover(string name)
		{
			GameObject target = Resolve(name);
			if (target == null)
			{
				Scene.Print("no active object " + name);
				return false;
			}
			// Unity picks the hovered object by casting the pointer against colliders; here the
			// named object becomes hovered wherever it lies.
			Scene.Frame(() =>
			{
				Scene.SendAll(Scene.hovered, "OnMouseExit");
				Scene.hovered = target;
				Scene.SendAll(target, "OnMouseEnter");
			});
			return true;
		}

		static void Press()
		{
			Scene.Frame(() =>
			{
				Scene.pressed = Scene.hovered;
				Scene.SendAll(Scene.pressed, "OnMouseDown");
			});
		}

		static void Release()
		{
			Scene.Frame(() =>
			{
				GameObject pressed = Scene.pressed;
				Scene.pressed = null;
				Scene.SendAll(pressed, "OnMouseUp");
				if (pressed != null && pressed == Scene.hovered) Scene.SendAll(pressed, "OnMouseUpAsButton");
			});
		}

		// The active hierarchy, one object a line: name, tag, sprite, text, scale, Animator state.
		public static string Show(string name = null)
		{
			var text = new StringBuilder();
			if (name != null)
			{
				GameObject o = Resolve(name);
				if (o != null) Show(o, 0, text);
			}
			else
				foreach (GameObject o in Scene.objects.Where(g => g.transform.parent == null && g.activeInHierarchy))
					Show(o, 0, text);
			return text.ToString().TrimEnd('\n');
		}

		static void Show(GameObject o, int depth, StringBuilder text)
		{
			text.Append(new string(' ', depth * 2)).Append(o.name);
			if (o.tag != "Untagged") text.Append(" #").Append(o.tag);
			foreach (Component c in o.components)
			{
				SpriteRenderer s = c as SpriteRenderer;
				if (s != null && s.enabled && s.sprite != null) text.Append(" sprite=").Append(s.sprite.name);
				TextMesh t = c as TextMesh;
				Renderer r = o.components.OfType<Renderer>().FirstOrDefault();
				if (t != null && (r == null || r.enabled)) text.Append(" text=\"").Append(t.text.Replace("\n", "\\n")).Append('"');
				Animator a = c as Animator;
				if (a != null && a.enabled) text.Append(" anim=").Append(a.state);
			}
			Vector3 scale = o.transform.localScale;
			if (scale.x != 1 || scale.y != 1 || scale.z != 1) text.Append(" scale=").Append(scale);
			text.Append('\n');
			foreach (Transform child in o.transform.children.Where(c => c.gameObject.activeSelf))
				Show(child.gameObject, depth + 1, text);
		}
	}
}
