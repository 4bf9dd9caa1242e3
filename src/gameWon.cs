/*
 * A goal trigger that, when the Player enters it, marks the game as won, saves placeholder
 * position and time, and unlocks the next level.
 */
using UnityEngine;

public class gameWon : MonoBehaviour 
{

	public string maxScore;

	private gameOver gO;
	private skipScene sS;
	private handleXML hXML;

	void Start()
	{
		GameObject genObj = GameObject.FindGameObjectWithTag("GameController");
		gO = genObj.GetComponent<gameOver>();
		sS = genObj.GetComponent<skipScene>();
		hXML = genObj.GetComponent<handleXML>();
	}
	
	void OnTriggerEnter(Collider coll)
	{
		if(coll.gameObject.tag == "Player")
		{
			playerWin();
		}
	}

	void playerWin()
	{
		// Ignored once the game is over, so a second entry or an earlier loss has no effect.
		if(!gO.gameIsOver)
		{
			gO.isGameWon = true;
			gO.posToWrite = "0.0,0.0";
			gO.timeToWrite = "0.0";
			gO.gameOverFunc();
			uint lastLevel;
			uint.TryParse(hXML.fetchData("lastLevel"),out lastLevel);
			uint unlockedLevels;
			uint.TryParse(hXML.fetchData("totalLevelsUnlocked"),out unlockedLevels);
			uint totalLevels;
			uint.TryParse(hXML.fetchData("totalLevels"),out totalLevels);
			// Unlocks one more level only when the finished level is the highest unlocked and not
			// the last. For example, lastLevel 3 with 3 unlocked out of 10 unlocks 4. Unparsable
			// values count as 0.
			if(lastLevel == unlockedLevels && unlockedLevels != totalLevels)
			{
				unlockedLevels++;
				hXML.writeData("totalLevelsUnlocked",unlockedLevels.ToString());
			}
			sS.setButton(false);
		}
	}

}
