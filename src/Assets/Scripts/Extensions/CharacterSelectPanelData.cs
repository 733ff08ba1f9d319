/*
 * Drives one player's panel on the character select screen. It shows or hides the portrait and
 * name image as the player joins or leaves, slides in a new portrait when the cursor moves, and
 * cycles random portraits on the random button. On confirmation it flashes the portrait by
 * tweening flashAmount to zero and feeding it each frame to the material's _FlashAmount property.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CharacterSelectPanelData : MonoBehaviour {
	public enum SlideDirection{
		fromLeft = -1,
		fromRight = 1
	}

	public int _panelIndex = 0;
	public Image portrait;
	public Image characterName;
	public FlashText pressJump;

	CanvasRenderer playerCanvas;
	Game game;
	public SlideDirection slideDirection = SlideDirection.fromLeft;

	Vector3 originalPosition;
	protected float flashAmount;
	int lastRandomChoice;



	void Awake () {
		game = FindObjectOfType<Game>();
		portrait.enabled = false;
		// Slide tweens are measured from this start position.
		originalPosition = portrait.transform.position;
		playerCanvas = portrait.GetComponent<CanvasRenderer>();
		characterName.enabled = false;
	}
	
	public void PlayerEnter(int c){
		portrait.enabled = true;
		characterName.enabled = true;
		SwapCharacter(c);
		pressJump.Hide();
	}

	public void PlayerRemove(int c){
		portrait.enabled = false;
		characterName.enabled = false;
		pressJump.enabled = true;
		pressJump.Show();
	}

	/// <summary>
	/// Restarts a 0.1 s timer that swaps in a random portrait on each tick, and shows the given
	/// name sprite.
	/// </summary>
	public void CycleCharacters(Sprite sprite){
		CancelInvoke("Cycle");
		characterName.sprite = null;
		InvokeRepeating("Cycle", 0.1f, 0.1f);
		portrait.transform.position = originalPosition;
		characterName.sprite = sprite;
	}

	void Cycle(){
		// Rerolls until the index differs from the last one, so the same portrait never shows
		// twice in a row.
		int index = lastRandomChoice;
		while (index == lastRandomChoice)index = Random.Range(0, 4);
		lastRandomChoice = index;
		portrait.sprite = game.characters[index].characterFull;
	}

	void StopCycling(){
		CancelInvoke("Cycle");
	}

	public virtual void SwapCharacter(int c){
		StopCycling();
		portrait.sprite = game.characters[c].characterFull;
		characterName.sprite = game.characters[c].characterName;
		// Kills any running slide and resets the position so quick cursor moves don't stack
		// offsets. From() then animates from one panel width toward slideDirection back to the
		// start over 0.25 s.
		portrait.transform.DOKill();
		portrait.transform.position = originalPosition;
		portrait.transform.DOMoveX(originalPosition.x + (int)slideDirection * portrait.rectTransform.rect.width, 0.25f).From();
	}

	public virtual void Select(int charIndex){
		pressJump.Hide();
		flashAmount = 1;
		// Multiplayer shows this panel slot's alternate portrait for the character.
		if (!Game.inst.isSinglePlayer)portrait.sprite = game.characters[charIndex].characterAltPortraits[_panelIndex];
		StartFade(null);
	}

	public void StartFade(TweenCallback callback){
		// Waits 0.25 s, tweens flashAmount from its current value to 0 over 0.5 s, then runs the
		// callback.
		Sequence fadeTween = DOTween.Sequence();
		fadeTween.PrependInterval(0.25f);
		fadeTween.Append(DOTween.To(() => { return flashAmount; }, x => flashAmount = x, 0, 0.5f));
		fadeTween.AppendCallback(callback);
	}

	void Update () {
		if (flashAmount >= 0){
			portrait.materialForRendering.SetFloat("_FlashAmount", flashAmount);
		}
	}
}
