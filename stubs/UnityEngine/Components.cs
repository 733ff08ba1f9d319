// Stand-in for Unity (UnityEngine): cameras, renderers, sprites, animation, audio sources, canvases and IMGUI; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f, depth, fieldOfView = 60f;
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
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			return transform.position + new Vector3((v.x - 0.5f) * orthographicSize * aspect * 2, (v.y - 0.5f) * orthographicSize * 2, v.z);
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
		public void Stop() { endTime = -1f; }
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

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Shader shader;
		public Texture mainTexture;
		public Material(Material source) { color = source.color; shader = source.shader; name = source.name; }
		public Material(Shader shader) { this.shader = shader; }
		Dictionary<string, object> values = new Dictionary<string, object>();
		public void SetFloat(string property, float value) { values[property] = value; }
		public float GetFloat(string property) { object v; return values.TryGetValue(property, out v) ? (float)v : 0f; }
		public void SetColor(string property, Color value) { values[property] = value; }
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
		public bool flipX, flipY;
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
		Dictionary<string, object> parameters = new Dictionary<string, object>();

		public static int StringToHash(string name) { return name.GetHashCode(); }
		public void Play(string stateName, int layer = -1, float normalizedTime = 0f) { state = stateName; stateStart = Time.time - normalizedTime; }
		/// A state's normalizedTime advances one per second of game time.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) { return new AnimatorStateInfo { hash = StringToHash(state), normalizedTime = (Time.time - stateStart) * speed, length = 1f }; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
	}

	public class AudioClip : Object
	{
		public float length = 1f;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f, pitch = 1f;
		public bool loop, isPlaying;
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode;
		public Camera worldCamera;
		public float scaleFactor = 1f;
		public int sortingOrder;
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
		public bool blocksRaycasts = true;
	}

	public class CanvasRenderer : Component
	{
		public UIVertex[] vertices = new UIVertex[0];
		public Color color = Color.white;
		/// Keeps the vertices it is given, as the mesh it would draw.
		public void SetVertices(UIVertex[] vertices, int size) { this.vertices = (UIVertex[])vertices.Clone(); System.Array.Resize(ref this.vertices, size); }
		public void SetColor(Color c) { color = c; }
	}

	public struct UIVertex
	{
		public Vector3 position, normal;
		public Color color;
		public Vector2 uv0, uv1;
	}

	public enum EventType { MouseDown, MouseUp, KeyDown, KeyUp, Repaint, Layout }

	public class Event
	{
		public EventType type = EventType.Repaint;
		public static Event current = new Event();
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class GUIStyleState
	{
		public Texture2D background;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public int fontSize;
		public TextAnchor alignment;
	}

	public static class GUI
	{
		public static Color color = Color.white;
		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Box(Rect position, string text) { }
	}
}
