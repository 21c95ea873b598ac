// Stand-in for the Unity engine: the media components and assets. Nothing is drawn or heard; the
// player prints what a screen and speakers would give.
namespace UnityEngine
{
	public class Sprite : Object { }

	public class AudioClip : Object
	{
		// A blank clip: every clip lasts one minute.
		public float length { get { return 60f; } }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public string sortingLayerName = "Default";
		public int sortingOrder;
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class TextMesh : Component
	{
		public string text = "";
		public Color color = Color.white;
	}

	public struct AnimatorStateInfo
	{
		public float length;
		public float normalizedTime;
	}

	public class Animator : Behaviour
	{
		// A blank Animator: it plays a default state from its creation, and every state lasts 1 s.
		internal string state = "Default";
		internal float time;

		public void Play(string stateName)
		{
			state = stateName;
			time = 0f;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo { length = 1f, normalizedTime = time };
		}
	}

	public class ParticleSystem : Component
	{
		public bool enableEmission = true;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public AudioClip clip;
		public bool loop;
		float startedAt = -1f;

		public bool isPlaying { get { return startedAt >= 0f && clip != null && (loop || Time.realtimeSinceStartup - startedAt < clip.length); } }

		public void Play()
		{
			startedAt = Time.realtimeSinceStartup;
			Scene.Print("[music] " + (clip == null ? "none" : clip.name));
		}

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			Scene.Print("[sound] " + oneShot.name);
		}
	}

	public class Camera : Behaviour
	{
		public static Camera main
		{
			get
			{
				GameObject o = GameObject.FindGameObjectWithTag("MainCamera");
				if (o == null)
				{
					o = new GameObject("Main Camera", true) { placeholder = true, tag = "MainCamera" };
				}
				return o.GetComponent<Camera>();
			}
		}

		// The screen shows 10 world units from bottom to top, centred on the origin.
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float unit = 10f / Screen.height;
			return new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
		}

		internal static Vector3 WorldToScreenPoint(Vector3 p)
		{
			float unit = 10f / Screen.height;
			return new Vector3(p.x / unit + Screen.width / 2f, p.y / unit + Screen.height / 2f, 0f);
		}
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);
	}

	public class CircleCollider2D : Collider2D { }
}
