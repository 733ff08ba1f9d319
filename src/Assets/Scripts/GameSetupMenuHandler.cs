/*
 * Handles the AI and round options on the character select setup menu. Each change plays a sound
 * and stores the value; AI count and level are pushed to CharacterSelect together, while the round
 * count goes straight into Game.inst.NumRounds. Cancel closes the menu only while it is enabled.
 */
using UnityEngine;

public class GameSetupMenuHandler : MonoBehaviour
{
	public CharacterSelect _characterSelect;

	public MenuSelector _countMenuOption;
	public MenuSelector _levelMenuOption;
	public MenuSelector _roundsCount;

    ScrollMenu menu;

    int aiCount = 0;
    int aiLevel = 0;
    int roundNum;

    public void SetDefaults()
	{
		aiCount = _characterSelect.minAiCount;
		_countMenuOption.SetCurrentValue (_characterSelect.minAiCount);

		aiLevel = _levelMenuOption.defaultOption;

		_characterSelect.SetUpAI (aiCount, (AILevel) aiLevel);

		roundNum = _roundsCount.defaultOption;
	}

    public void ChangeAICount(MenuOption m)
    {
        AudioController.Play("menu_move");
		// Clamped to CharacterSelect's AI range and written back so the menu shows the real value;
		// with a range of 1 to 3, a 5 becomes 3.
		aiCount = Mathf.Clamp((int)m.CurrentValue(), _characterSelect.minAiCount, _characterSelect.maxAiCount);
        m.SetCurrentValue(aiCount);

		_characterSelect.SetUpAI (aiCount, (AILevel) aiLevel);
    }

	public void ChangeAILevel(MenuOption m)
	{
		AudioController.Play("menu_move");
		aiLevel = (int) m.CurrentValue();

		_characterSelect.SetUpAI (aiCount, (AILevel) aiLevel);
	}

	public void ChangeRoundCount(MenuOption m)
	{
		AudioController.Play ("menu_move");
		Game.inst.NumRounds = (int) m.CurrentValue ();
	}

    void Awake()
    {
        menu = GetComponent<ScrollMenu>();
    }

    void Update()
    {
        if(menu.menuEnabled)
        {
            if(FrontEndInput.inst.GetAnyCancelButton())
            {
                _characterSelect.ShowSetupMenu(false);
            }
        }
    }
}
