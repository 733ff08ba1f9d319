/*
 * Counts down from timeLimit while the game is playing; once time runs out it hands the win to the
 * player standing highest.
 */
using UnityEngine;
using UnityEngine.UI;

public class Timer : MonoBehaviour {

	float currentTime;
	public float timeLimit = 60;
	Text textObj;

	void Awake ()
	{
		textObj = GetComponent<Text>();
		Reset();
	}

	public void Reset()
	{
		currentTime = timeLimit;
		// {0:00} rounds, so 59.6 shows as 60.
		textObj.text = string.Format("{0:00}", currentTime);
	}
	
	void Update () 
	{	
		if(!Game.isPlaying)
			return;

		if(currentTime <= 0)
		{
			PlayerController winningPlayer = null;
			float maxHeight = -1;
			foreach(PlayerController p in Game.inst.GetAllPlayers())
			{
				// A strictly greater y is needed, so a tie keeps the first player found.
				if(p.transform.position.y > maxHeight)
				{
					winningPlayer = p;
					maxHeight = p.transform.position.y;
				}
			}
			FindObjectOfType<GameProgress>().ShowWinPanel(winningPlayer, false);
			return;
		}

		currentTime -= Time.deltaTime;
		textObj.text = string.Format("{0:00}", currentTime);
	}
}
