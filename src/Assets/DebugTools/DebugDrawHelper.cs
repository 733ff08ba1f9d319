/*
 * Static helpers draw debug outlines and circles with Debug.DrawLine, and queue world-space text
 * labels. Callers add text through DrawDebugText at any point in a frame. An instance of this
 * component, kept across scene loads, draws the queued labels in OnGUI and empties the queue after
 * each repaint, so text must be added again every frame to stay on screen.
 */
using UnityEngine;
using System.Collections.Generic;

public class DebugDrawHelper : MonoBehaviour {
	
	/// <summary>
	/// Shared by all callers and by whichever instance runs OnGUI; filled by DrawDebugText and
	/// cleared after each repaint.
	/// </summary>
	static List<DebugText> onScreenText = new List<DebugText>();
	
	private void Start() {
		DontDestroyOnLoad(gameObject);
	}
	
	public class DebugText {
		public Vector3 position;
		public string text;
		public DebugText(Vector3 pos, string txt) {
			position = pos;
			text = txt;
		}
	}
	
	/// <summary>
	/// Returns the four corners of the object's Collider2D box in the order top-right,
	/// bottom-right, bottom-left, top-left, which DrawBounds2D joins into a closed outline.
	/// </summary>
	public static Vector3[] GetVertexPositions(GameObject go) {
		Vector3[] vertices = new Vector3[4];
		Matrix4x4 matrix = go.transform.localToWorldMatrix;
		Quaternion originalRotation = go.transform.rotation;
		// The matrix was taken before this line, so it still holds the original rotation; the
		// rotation is cleared only while the extents are read and is restored before returning.
		go.transform.rotation = Quaternion.identity;
	
		Vector3 extents = go.transform.GetComponent<Collider2D>().bounds.extents;
		vertices[0] = matrix.MultiplyPoint3x4(extents);
		vertices[1] = matrix.MultiplyPoint3x4(new Vector3(extents.x, -extents.y));
		vertices[2] = matrix.MultiplyPoint3x4(-extents);
		vertices[3] = matrix.MultiplyPoint3x4(new Vector3(-extents.x, extents.y));
		go.transform.rotation = originalRotation;
		return vertices;
	}
	
	public static void DrawBounds2D(Collider2D coll, Color color) {
		Vector3[] vertices = GetVertexPositions(coll.gameObject);
		Debug.DrawLine(vertices[0], vertices[1], color);
		Debug.DrawLine(vertices[1], vertices[2], color);
		Debug.DrawLine(vertices[2], vertices[3], color);
		Debug.DrawLine(vertices[3], vertices[0], color);
	}
	
	public static void DrawCircle(Transform transform, float size, Color color) {
		DrawCircle(transform.position, size, color);
	}
	
	/// <summary>
	/// Approximates a circle with 12 points spaced 2π/12 (30°) apart, starting at the top (sin 0,
	/// cos 0 gives (0, size)) and going clockwise; the loop draws 11 segments.
	/// </summary>
	public static void DrawCircle(Vector3 pos, float size, Color color) {
		
		Vector3[] verts = new Vector3[12];
		
		bool first = true;
		Vector3 lastPos = Vector3.zero;
		Vector3 currentPos = Vector3.zero;
		
		float interval = 2 * Mathf.PI / verts.Length;
		
		for (int i = 0; i < verts.Length; i++) {
			currentPos = pos + new Vector3(Mathf.Sin(i * interval), Mathf.Cos(i * interval)) * size;
			if (first) {
				first = false;
				lastPos = currentPos;
			} else {
				Debug.DrawLine(lastPos, currentPos, color);
				lastPos = currentPos;
			}
		}
		
		// The twelfth segment closes the ring by joining the last point back to the first point at
		// the top.
		currentPos = pos + new Vector3(0, size);
		Debug.DrawLine(lastPos, currentPos, color);
	}
	
	public static void DrawDebugText(Vector3 pos, string text) {
		onScreenText.Add(new DebugText(pos, text));
	}
	
	/// <summary>
	/// OnGUI can run more than once per frame (layout and repaint passes), so the queue is kept
	/// until the repaint pass has drawn it.
	/// </summary>
	void OnGUI() {
		foreach (DebugText text in onScreenText) {
			Vector3 screenPosition = Camera.main.WorldToScreenPoint(text.position);
			// Screen positions have their origin at the bottom left and GUI rects at the top left,
			// so y is flipped against Screen.height.
			GUI.Label(new Rect(screenPosition.x, Screen.height - screenPosition.y, 50, 50), text.text);
		}
		if (Event.current.type == EventType.Repaint) {
			onScreenText.Clear();
		}
	}
}
