/*
 * Sets up level-select buttons from saved progress. Buttons named "level1" to "levelN", where N is
 * totalLevelsUnlocked, get a click handler and the unlocked sprite and become interactable.
 * Entries in badgeOwnerLevels then switch their buttons to the badge sprite. A click hides the
 * banner, saves lastLevel and loads the scene with that build index.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class setSceneName : MonoBehaviour {

	[Header("[0] With Badge, [1] Unlocked")]
	public Sprite[] buttonSprites;
	public AudioSource btnAudio;

	private Button[] currentButton;
	private handleXML hXML;

	void Start()
	{
		hXML = gameObject.GetComponent<handleXML>();
		// A stored "0" mutes the button sound.
		if (hXML.fetchData("music").Equals("0"))
		{
			btnAudio.volume = 0f;
		}
		UInt32 totalUnlocked = 0;
		UInt32.TryParse(hXML.fetchData("totalLevelsUnlocked"), out totalUnlocked);
		currentButton = new Button[totalUnlocked];
		String badgeOwnerLevels = hXML.fetchData("badgeOwnerLevels");
		for (UInt32 i=0; i<totalUnlocked; i++)
		{
			currentButton[i] = GameObject.Find("level"+(i+1)).GetComponent<Button>();
			currentButton[i].onClick.RemoveAllListeners();
			// Copying i gives each closure its own value; for example, button level3 loads scene
			// 3.
			UInt32 j = i;
			currentButton[i].onClick.AddListener(()=>{
				sceneIndex(j+1);
			});
			currentButton[i].interactable = true;
			currentButton[i].image.sprite = buttonSprites[1];
		}

		if (!badgeOwnerLevels.Equals("null"))
		{
			String[] array = new String[totalUnlocked];
			// An empty separator array splits on whitespace. The digits after each token's last
			// "l" give the level number, so "level7" marks button index 6. Tokens equal to "null"
			// are skipped.
			array = badgeOwnerLevels.Split(new Char[0], StringSplitOptions.RemoveEmptyEntries);
			foreach (String badgeOwner in array)
			{
				if (!badgeOwner.Equals("null"))
				{
					Int32 lastL = badgeOwner.LastIndexOf("l");
					String lastVal = badgeOwner.Substring(lastL+1);
					Int32.TryParse(lastVal, out lastL);
					currentButton[lastL-1].image.sprite = buttonSprites[0];
				}
			}
		}
	}

	public void sceneIndex(UInt32 index)
	{
		GameObject.FindGameObjectWithTag("singletonObj").GetComponent<handleAds>().hideBanner();
		hXML.writeData("lastLevel", index.ToString());
		SceneManager.LoadSceneAsync((Int32)index);
		btnAudio.Play();
	}
}
