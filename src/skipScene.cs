using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Sets up the skip button either to skip or buy the next level, or to retry the current scene.
/// </summary>
public class skipScene : MonoBehaviour {

	public Sprite retrySprite;

	private Button skipButton;
	private handleXML hXML;
	private handlePurchases hP;
	private handleAds hAD;
	private bool funcCalled;

	private void Start() {
		skipButton = GameObject.Find ("skipButton").GetComponent<Button> ();
		hXML = GetComponent<handleXML> ();
		hP = GameObject.FindGameObjectWithTag ("singletonObj").GetComponent<handlePurchases> ();
		hAD = GameObject.FindGameObjectWithTag ("singletonObj").GetComponent<handleAds> ();
	}

	public void setButton(bool forBuy) {
		// Only the first call sets the button up; later calls do nothing, even if forBuy changes.
		if (!funcCalled) {
			funcCalled = true;

			skipButton.onClick.RemoveAllListeners ();

			if (forBuy) {
				skipButton.onClick.AddListener (
					delegate { 
						buttonMethod (); 
					}
				);

			} else {
				skipButton.image.sprite = retrySprite;

				skipButton.onClick.AddListener (
					delegate { 
						retryGameMethod (); 
					}
				);
			}
		}
	}

	public void retryGameMethod(){
		hAD.hideBanner ();
		SceneManager.LoadSceneAsync (SceneManager.GetActiveScene ().name);
	}

	public void buttonMethod(){
		uint currLevel;
		uint totalUnlocked;

		// A stored value that fails to parse leaves the level at 0.
		uint.TryParse (hXML.fetchData("lastLevel"),out currLevel);
		uint.TryParse (hXML.fetchData ("totalLevelsUnlocked"), out totalUnlocked);

		// If the current level is below the highest unlocked level the player simply moves on; at
		// the highest unlocked level the next one has to be bought.
		if (currLevel != totalUnlocked) {
			sceneSkip ();
		} else {
			buyLevel (currLevel);
		}
	}

	private void buyLevel(uint index){
		hAD.hideBanner ();

		uint lvl = index;

		if (!noScenesLeft (lvl)) {
			// Buys the level after the current one, so at level 7 this asks for scene 8.
			hP.buySceneWithIndex ((int)lvl + 1);
		} else {		
			// On the last level there is nothing to buy, so 0 is passed instead.
			GameObject.FindGameObjectWithTag ("GameController").GetComponent<gameOver> ().checkForInterstitial (0);
		}
	}
		
	public void sceneSkip(){
		hAD.hideBanner ();

		uint currLevel;

		uint.TryParse (hXML.fetchData ("lastLevel"), out currLevel);

		if (!noScenesLeft (currLevel)) {
			// The next level is saved before the scene changes.
			hXML.writeData ("lastLevel", (currLevel + 1).ToString ());
			GameObject.FindGameObjectWithTag ("GameController").GetComponent<gameOver> ().checkForInterstitial ((int)currLevel + 1);
		} else {
			GameObject.FindGameObjectWithTag ("GameController").GetComponent<gameOver> ().checkForInterstitial (0);
		}
	}
	/// <summary>
	/// True only when flagScene equals the stored total; a level beyond the total gives false.
	/// </summary>
	private bool noScenesLeft(uint flagScene){
		uint totalScenes;

		uint.TryParse (hXML.fetchData ("totalLevels"), out totalScenes);

		if (flagScene == totalScenes) {
			return true;
		} else {
			return false;
		}
	}
}
