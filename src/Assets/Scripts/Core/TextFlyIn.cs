/*
 * Replaces a TextMeshPro label's rendering with a per-character animation. All glyph vertices are
 * first made transparent, then each non-space character in turn is flown into place by moving its
 * four vertices along a temporary tweened RectTransform. The whole label then slides down.
 * InitialFlyInComplete fires after the last character lands and FlyOutComplete after the slide;
 * subscribers remove themselves, and ResetDelegates clears both.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using DG.Tweening;

public class TextFlyIn : MonoBehaviour {

	public delegate void TextFlyInComplete();
	public static event TextFlyInComplete InitialFlyInComplete;
	public static event TextFlyInComplete FlyOutComplete;

	public static void ResetDelegates()
	{
		InitialFlyInComplete = null;	
		FlyOutComplete = null;	
	}

	private TextMeshProUGUI textObject;
	private UIVertex[] uiVertices;
	private CanvasRenderer uiRenderer;
	private RectTransform rectPos;
	private float charFlyTime;
	
	private bool flyInComplete;
	private float currentOffset;

	void Awake ()
	{
		textObject = GetComponent<TextMeshProUGUI>();
		rectPos = GetComponent<RectTransform>();
	}

	IEnumerator FlyCharacter(TMP_CharacterInfo character)
	{
		int vertIndex = character.vertexIndex;
		// x is the midpoint of vertices 0 and 2, which are opposite quad corners, and y is the
		// baseline; vertex offsets are kept relative to this point.
		Vector2 centerPoint = new Vector2((uiVertices[vertIndex + 0].position.x + uiVertices[vertIndex + 2].position.x) / 2, character.baseLine);

		GameObject go = new GameObject();
		RectTransform rectPos = go.AddComponent<RectTransform>();
		go.transform.SetParent(uiRenderer.transform);

		// Digits drop from 200 units above with an elastic settle; other glyphs rise 50 units from
		// below at a linear pace.
		if(char.IsDigit(character.character))
		{
			rectPos.anchoredPosition = centerPoint + new Vector2(0, 200);
			rectPos.DOAnchorPos(centerPoint , charFlyTime).SetEase(Ease.OutElastic, 1f, 0.05f).OnComplete(FlyInComplete);
		}
		else
		{
			Sequence s = DOTween.Sequence();
			rectPos.anchoredPosition = centerPoint + new Vector2(0, -50);
			rectPos.DOAnchorPos(centerPoint , charFlyTime).SetEase(Ease.Linear).OnComplete(FlyInComplete);
		}

		Vector3[] relativePos = new Vector3[4];
		//the reveal animation
		for (int i = 0; i < 4; i++)
		{
			relativePos[i] = uiVertices[vertIndex + i].position - new Vector3(centerPoint.x, centerPoint.y);
			Color col = uiVertices[vertIndex + i].color;
			col.a = 1;
			uiVertices[vertIndex + i].color = col;
		}
		
		// The quad follows the tweened point each frame until the tween's OnComplete sets
		// flyInComplete, which FlyIn clears before each character.
		while(!flyInComplete)
		{
			for (int i = 0; i < 4; i++)
			{
				uiVertices[vertIndex + i].position = rectPos.anchoredPosition + new Vector2(relativePos[i].x, relativePos[i].y);
			}

			uiRenderer.SetVertices(uiVertices, uiVertices.Length);
			yield return null;
		}

		//set it to exact position
		for (int i = 0; i < 4; i++)
		{
			uiVertices[vertIndex + i].position = rectPos.anchoredPosition + new Vector2(relativePos[i].x, relativePos[i].y);
		}

		uiRenderer.SetVertices(uiVertices, uiVertices.Length);
		// The helper object only carries the tween and is destroyed once the glyph is placed.
		Destroy(go);
	}

	void FlyInComplete()
	{
		flyInComplete = true;
	}

	void AllComplete()
	{
		if(FlyOutComplete != null)
			FlyOutComplete();
	}

	IEnumerator FlyIn(float time)
	{
		textObject.ForceMeshUpdate();
		textObject.renderMode = TextRenderFlags.DontRender;
		textObject.ForceMeshUpdate();

		uiVertices = textObject.textInfo.meshInfo.uiVertices;
		uiRenderer = textObject.canvasRenderer;
		// Half the total time is split over characterCount, spaces included even though they are
		// skipped: 1 s over 5 characters gives 0.1 s each.
		charFlyTime = time * 0.5f / textObject.textInfo.characterCount;

		for(int i=0; i<uiVertices.Length; i++)
		{
			Color col = uiVertices[i].color;
			col.a = 0;
			uiVertices[i].color = col;
		}

		//Spawn a character animation
		for(int i=0; i<textObject.textInfo.characterCount; i++)
		{
			//skip spaces
			if(textObject.textInfo.characterInfo[i].character != ' ')
			{
				flyInComplete = false;
				// Characters run in sequence; the next starts only after this coroutine finishes.
				yield return StartCoroutine(FlyCharacter((textObject.textInfo.characterInfo[i])));
			}
		}

		if(InitialFlyInComplete != null)
			InitialFlyInComplete();

		Sequence s = DOTween.Sequence();
		s.AppendInterval(0.2f);
		// After a 0.2 s hold the label drops to y -450 over 0.2 s, then FlyOutComplete fires.
		s.Append(rectPos.DOAnchorPos(new Vector2(0, -450f), 0.2f).OnComplete(AllComplete));
	}

	public void Msg_StartFlyIn(float time)
	{
		StartCoroutine(FlyIn(time));
	}

}
