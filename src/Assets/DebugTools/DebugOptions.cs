/*
 * In Awake, caches the scene's Game and sets bgStyle's background to bgTexture; no other field is
 * read in this class.
 */
using UnityEngine;

public class DebugOptions : MonoBehaviour {

	private string[] cameraModeOptions = new[] {"Shared", "Split"};
	private int cameraSelectionInt = 0;
	public Texture2D bgTexture;
	GUIStyle bgStyle = new GUIStyle();
	private Game game;

	private bool debugMode;

	private void Awake () {
		game = FindObjectOfType<Game> ();
		bgStyle.normal.background = bgTexture;
	}
}
