// Stand-in for Unity (UnityEngine.UI, UnityEngine.Events, UnityEngine.SceneManagement): UI components and events; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform)), RequireComponent(typeof(CanvasRenderer))]
	public class Graphic : MonoBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		public CanvasRenderer canvasRenderer { get { return GetComponent<CanvasRenderer>(); } }
		public Material materialForRendering { get { return material; } }
	}

	public class MaskableGraphic : Graphic { }

	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		/// Sizes the RectTransform to the sprite's pixel size.
		public void SetNativeSize() { if (sprite != null && rectTransform != null) rectTransform.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height); }
	}

	public class Text : MaskableGraphic
	{
		public string text = "";
	}

	public class Mask : MonoBehaviour
	{
		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class CanvasScaler : MonoBehaviour { }
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	[System.Serializable]
	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction call) { listeners.Add(call); }
		public void Invoke() { foreach (UnityAction call in listeners.ToArray()) call(); }
	}
}

namespace UnityEngine.SceneManagement
{
	// SaveLoad's `using` names this namespace; nothing in it is called
	public static class SceneManager { }
}
