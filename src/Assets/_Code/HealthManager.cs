/*
 * Tracks a PlayerController's health, clamped at zero, and flashes its sprite red in a looping
 * DOTween fade while health is low. Awake caches the owner and calls Reset to restore full health.
 */
using UnityEngine;
using DG.Tweening;

public class HealthManager : MonoBehaviour
{

	public float startingHealth;
	float currentHealth;
	PlayerController owner;
	
	bool flashing = false;
	Tween colorFade;

	/// <summary>
	/// For example, 10 health and 15 damage leaves 0, which kills the flash and restores white.
	/// </summary>
	public float Damage(float amt) {
		currentHealth = Mathf.Max(0, currentHealth - amt);
		if (currentHealth <= 0) {
			colorFade.Kill();
			owner.Sprite.color = Color.white;
		}
		return currentHealth;
	}
	
	public void SetLowHealthState() {
		// The flashing flag stops a second looping tween from starting.
		if (flashing || currentHealth <= 0)
			return;
		
		flashing = true;
		colorFade = owner.Sprite.DOColor(Color.red, 0.33f).SetEase(Ease.Linear).SetLoops(-1, LoopType.Yoyo);
	}
	
	public bool IsDead() {
		if (currentHealth <= 0)
			return true;
		
		return false;
	}
	
	public float Health() {
		return currentHealth;
	}
	
	public void Reset() {
		flashing = false;
		owner.Sprite.DOKill();
		owner.Sprite.color = Color.white;
		currentHealth = startingHealth;
	}
	
	void Awake()
	{
		owner = GetComponent<PlayerController>();
		Reset();
	}
	

}
