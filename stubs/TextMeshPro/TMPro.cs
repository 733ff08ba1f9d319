// Stand-in for TextMesh Pro (TMPro): text components with a plain fixed-advance layout; no glyphs are drawn.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public enum TextAlignmentOptions { TopLeft, TopRight }
	public enum TextRenderFlags { Render, DontRender }

	public class TextMeshProFont : ScriptableObject { }
	public class SpriteAsset : ScriptableObject { }
	public class InlineGraphic : Graphic { }
	public class InlineGraphicManager : MonoBehaviour { public SpriteAsset spriteAsset; }

	public struct TMP_CharacterInfo
	{
		public char character;
		public int vertexIndex;
		public float baseLine;
	}

	public class TMP_MeshInfo { public UIVertex[] uiVertices = new UIVertex[0]; }

	// The layout: each character advances 0.6 * fontSize, lines are fontSize apart, the first line's top at the top
	// of the RectTransform's rect (else at the origin); rich-text tags (<color=...>, <size=48>, </size>) and '\r' are
	// no characters; lines split on '\n' (a trailing '\n' starts no line) and, when the rect has a width, wrap after
	// the last space that fits (a word wider than the rect breaks where it overflows).
	public class TMP_TextInfo
	{
		public int characterCount;
		public int lineCount;
		public TMP_CharacterInfo[] characterInfo = new TMP_CharacterInfo[0];
		public TMP_MeshInfo meshInfo = new TMP_MeshInfo();
		internal Bounds bounds;
		Component owner;
		string key;

		internal static TMP_TextInfo Layout(TMP_TextInfo old, Component owner, bool force, string text, float size, TextAlignmentOptions align, Color col)
		{
			RectTransform rt = owner.transform as RectTransform;
			Rect area = rt != null ? rt.rect : new Rect(0, 0, 0, 0);
			text = text ?? string.Empty;
			string key = text + "|" + size + "|" + align + "|" + area.xMin + "," + area.yMax + "," + area.width + "|" + col.r + "," + col.g + "," + col.b + "," + col.a;
			if (!force && old != null && old.owner == owner && old.key == key)
				return old;
			TMP_TextInfo t = new TMP_TextInfo();
			t.owner = owner;
			t.key = key;
			float adv = size * 0.6f;
			List<string> lines = new List<string>();
			foreach (string raw in text.Split('\n'))
			{
				string s = StripTags(raw);
				while (area.width > 0 && s.Length * adv > area.width)
				{
					int fit = Mathf.Max(1, (int)(area.width / adv)), cut = s.LastIndexOf(' ', fit) + 1;
					if (cut <= 1) cut = fit;
					lines.Add(s.Substring(0, cut));
					s = s.Substring(cut);
				}
				lines.Add(s);
			}
			if (lines[lines.Count - 1].Length == 0)
				lines.RemoveAt(lines.Count - 1);

			List<TMP_CharacterInfo> chars = new List<TMP_CharacterInfo>();
			List<UIVertex> verts = new List<UIVertex>();
			Vector3 min = Vector3.zero, max = Vector3.zero;
			for (int l = 0; l < lines.Count; l++)
			{
				float baseLine = area.yMax - size * (0.8f + l);
				float x = align == TextAlignmentOptions.TopRight ? area.xMax - lines[l].Length * adv : area.xMin;
				foreach (char c in lines[l])
				{
					TMP_CharacterInfo ci = new TMP_CharacterInfo();
					ci.character = c;
					ci.vertexIndex = verts.Count;
					ci.baseLine = baseLine;
					chars.Add(ci);
					Vector3 lo = new Vector3(x, baseLine - size * 0.2f, 0), hi = new Vector3(x + adv, baseLine + size * 0.8f, 0);
					Vector3[] corners = { lo, new Vector3(lo.x, hi.y, 0), hi, new Vector3(hi.x, lo.y, 0) };
					foreach (Vector3 p in corners)
					{
						UIVertex v = new UIVertex();
						v.position = p;
						v.color = col;
						verts.Add(v);
					}
					if (chars.Count == 1) { min = lo; max = hi; }
					min = Vector3.Min(min, lo);
					max = Vector3.Max(max, hi);
					x += adv;
				}
			}
			t.characterCount = chars.Count;
			t.characterInfo = chars.ToArray();
			t.lineCount = lines.Count;
			t.meshInfo.uiVertices = verts.ToArray();
			t.bounds = new Bounds((min + max) * 0.5f, max - min);
			return t;
		}

		static string StripTags(string s)
		{
			System.Text.StringBuilder sb = new System.Text.StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				int end = s[i] == '<' ? s.IndexOf('>', i) : -1;
				if (end > i + 1 && (char.IsLetter(s[i + 1]) || s[i + 1] == '/') && s.IndexOf('<', i + 1, end - i - 1) < 0)
					i = end;
				else if (s[i] != '\r')
					sb.Append(s[i]);
			}
			return sb.ToString();
		}
	}

	// The UI text (a Graphic on a RectTransform): laid out in the rect's local space.
	public class TextMeshProUGUI : Graphic
	{
		public TextMeshProFont font;
		public float fontSize = 36;
		public TextAlignmentOptions alignment;
		public TextRenderFlags renderMode;
		public string text = string.Empty;
		TMP_TextInfo info;

		public TMP_TextInfo textInfo { get { return info = Layout(false); } }
		public Bounds bounds { get { return textInfo.bounds; } }

		TMP_TextInfo Layout(bool force)
		{
			return TMP_TextInfo.Layout(info, this, force, text, fontSize, alignment, color);
		}

		// Lays the current text out again; while rendering, the canvas renderer (added if missing) gets the vertices.
		public void ForceMeshUpdate()
		{
			info = Layout(true);
			CanvasRenderer cr = canvasRenderer;
			if (renderMode == TextRenderFlags.Render)
				cr.SetVertices(info.meshInfo.uiVertices, info.meshInfo.uiVertices.Length);
		}
	}

	// The world-space text (a renderer-like component): laid out from the transform's origin.
	public class TextMeshPro : MonoBehaviour
	{
		public float fontSize = 36;
		public Color color = Color.white;
		public TextAlignmentOptions alignment;
		public string text = string.Empty;
		TMP_TextInfo info;

		public TMP_TextInfo textInfo { get { return info = Layout(false); } }

		TMP_TextInfo Layout(bool force)
		{
			return TMP_TextInfo.Layout(info, this, force, text, fontSize, alignment, color);
		}

		public void ForceMeshUpdate() { info = Layout(true); }
	}
}
