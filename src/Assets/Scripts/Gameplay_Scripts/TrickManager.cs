using UnityEngine;

/****************************************
 * @description - Holds a player's trick definitions and combo score:
 *                each landed strike scores its trick, up to MaxCombo
 * 
 * **************************************/ 

public class TrickManager : MonoBehaviour
{
	public Trick[] tricks = new Trick[] {
		new Trick { name = "Strike", displayName = "Strike", score = 10 },
		new Trick { name = "GroundPoundStrike", displayName = "Ground Pound", score = 15 },
		new Trick { name = "ObjectStrike", displayName = "Object Strike", score = 20 },
		new Trick { name = "DangerousObjectStrike", displayName = "Danger Strike", score = 25 },
	};

	public int MaxCombo = 100;

	[HideInInspector]
	public int comboScore;

	public bool IsSuperAvailable {
		get { return comboScore >= MaxCombo; }
	}

	public void DoTrick(string trickName) {
		foreach (Trick t in tricks) {
			if (t.name == trickName) {
				comboScore = Mathf.Min(MaxCombo, comboScore + t.score);
				return;
			}
		}
	}

	public void ScreenOut() {
		comboScore = Mathf.Max(0, comboScore - (int) Game.inst.screenOutComboLoss);
	}

	// sent by PowerWave, SmallObject and DangerousObject to the attacker
	void Msg_GroundPoundStrike() {
		DoTrick("GroundPoundStrike");
	}

	void Msg_ObjectStrike() {
		DoTrick("ObjectStrike");
	}

	void Msg_DangerousObjectStrike() {
		DoTrick("DangerousObjectStrike");
	}

	public void Reset() {
		comboScore = 0;
	}
}
