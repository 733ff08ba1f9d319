// Stand-in for Unity (UnityEngine): cameras, renderers, sprites, animation, audio sources, canvases and IMGUI; nothing is drawn.

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public Rect rect = new Rect(0, 0, 1, 1);
		public int cullingMask = -1;

		public static Camera main
		{
			get
			{
				foreach (GameObject go in GameObject.FindGameObjectsWithTag("MainCamera"))
				{
					Camera c = go.GetComponent<Camera>();
					if (c != null && c.enabled) return c;
				}
				return null;
			}
		}
		public int pixelWidth { get { return Mathf.RoundToInt(Screen.width * rect.width); } }
		public int pixelHeight { get { return Mathf.RoundToInt(Screen.height * rect.height); } }
		public float aspect { get { return pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight; } }

		/// <summary>
		/// Treats the camera as orthographic and unrotated, and z is just the world z difference,
		/// whereas Unity applies the camera's full view and projection and gives z as the distance
		/// along the camera's forward axis.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = p - transform.position;
			return new Vector3(local.x / (orthographicSize * aspect * 2) + 0.5f, local.y / (orthographicSize * 2) + 0.5f, local.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = WorldToViewportPoint(p);
			return new Vector3((rect.x + v.x * rect.width) * Screen.width, (rect.y + v.y * rect.height) * Screen.height, v.z);
		}
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class MovieTexture : Texture
	{
		public float duration = 5f;
		float endTime = -1f;
		public bool isPlaying { get { return Time.unscaledTime < endTime; } }
		public void Play() { endTime = Time.unscaledTime + duration; }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		public Vector4 border;
		public float pixelsPerUnit = 100f;
		public Bounds bounds { get { return new Bounds(new Vector3((rect.width / 2 - pivot.x) / pixelsPerUnit, (rect.height / 2 - pivot.y) / pixelsPerUnit), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit)); } }

		/// Makes a (placeholder) sprite; pivot is normalised as in Unity.
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
		{
			return new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "Sprite" };
		}
	}

	public class Shader : Object { }

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Material(Shader shader) { this.shader = shader; }
		/// <summary>
		/// The value is dropped in this stub; Unity stores the float on the material.
		/// </summary>
		public void SetFloat(string property, float value) { }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material((Shader)null);
		public int sortingOrder, sortingLayerID;
		public string sortingLayerName = "Default";
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
		public Color color = Color.white;
		/// <summary>
		/// Ignores rotation: the size is the sprite's size times lossyScale, with no depth, while
		/// Unity's bounds enclose the rotated sprite.
		/// </summary>
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds local = sprite.bounds;
				Vector3 s = transform.lossyScale;
				return new Bounds(transform.TransformPoint(local.center), new Vector3(Mathf.Abs(local.size.x * s.x), Mathf.Abs(local.size.y * s.y), 0));
			}
		}
	}

	public class RuntimeAnimatorController : Object { }
	public class AnimatorOverrideController : RuntimeAnimatorController { }

	public struct AnimatorStateInfo
	{
		internal int hash;
		public float normalizedTime, length;
	}

	public class Animator : Behaviour
	{
		public RuntimeAnimatorController runtimeAnimatorController;
		public float speed = 1f;
		[System.NonSerialized] string state = "";
		[System.NonSerialized] float stateStart = Time.time;

		/// <summary>
		/// string.GetHashCode gives values that need not match Unity's hashes.
		/// </summary>
		public static int StringToHash(string name) { return name.GetHashCode(); }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { state = stateName; stateStart = Time.time - normalizedTime; }
		/// A state's normalizedTime advances one per second of game time.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { hash = StringToHash(state), normalizedTime = (Time.time - stateStart) * speed, length = 1f }; }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool isPlaying;
		/// <summary>
		/// isPlaying stays true from then on, unlike Unity, where it turns false when the clip
		/// ends.
		/// </summary>
		public void Play() { isPlaying = true; }
	}

	public class AudioListener : Behaviour { }

	public class Canvas : Behaviour
	{
		public Camera worldCamera;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	public class CanvasRenderer : Component
	{
		public UIVertex[] vertices = new UIVertex[0];
		/// Keeps the vertices it is given, as the mesh it would draw.
		public void SetVertices(UIVertex[] vertices, int size) { this.vertices = (UIVertex[])vertices.Clone(); System.Array.Resize(ref this.vertices, size); }
	}

	public struct UIVertex
	{
		public Vector3 position;
		public Color color;
	}

	public enum EventType { Repaint }

	public class Event
	{
		public EventType type = EventType.Repaint;
		public static Event current = new Event();
	}

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
	}

	public static class GUI
	{
		public static void Label(Rect position, string text) { }
	}
}
