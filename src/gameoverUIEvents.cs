/*
 * Handlers for the game-over screen buttons: retry, home and an app-rating popup. All of them act
 * through components on the GameController object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class gameoverUIEvents : MonoBehaviour 
{

	public GameObject ratingWindowPanel;

	public GameObject gC;
	public Button laterButton,nowButton;

	private gameOver gO;

	void Start () 
	{
		gC = GameObject.FindGameObjectWithTag("GameController");
		gO = gC.GetComponent<gameOver>();
	}

	/// <summary>
	/// Slides the UI out. A won level moves on through skipScene. A lost one reloads after 0.2 s,
	/// and that reload counts toward the interstitial cadence.
	/// </summary>
	public void retryGame()
	{
		gC.GetComponent<controlAnim>().goOut();
		if(gO.isGameWon)
		{
			gC.GetComponent<skipScene>().sceneSkip();
		}
		else
		{
			Invoke("reloadScene",0.2f);
		}
	}

	public void loadHome()
	{
		gO.hAD.hideBanner();
		gO.showIntr();
	}

	void reloadScene()
	{
		gO.hAD.hideBanner();
		gO.checkForInterstitial(SceneManager.GetActiveScene().buildIndex);
	}

	/// <summary>
	/// Clearing the listeners first keeps repeated calls from registering rateLater or rateNow
	/// twice.
	/// </summary>
	public void showPopUp()
	{
		ratingWindowPanel.SetActive(true);
		laterButton.onClick.RemoveAllListeners();
		laterButton.onClick.AddListener(rateLater);
		nowButton.onClick.RemoveAllListeners();
		nowButton.onClick.AddListener(rateNow);
		laterButton.gameObject.SetActive(true);
		nowButton.gameObject.SetActive(true);
	}

	/// <summary>
	/// Saves isRated as yes before opening the store page, then hides the popup as rateLater does.
	/// </summary>
	public void rateNow()
	{
		gC.GetComponent<handleXML>().writeData("isRated","yes");
		Application.OpenURL("https://play.google.com/store/apps/details?id=" + Application.bundleIdentifier);
		rateLater();
	}

	public void rateLater()
	{
		Invoke("hidePopUp",0.2f);
	}

	void hidePopUp()
	{
		laterButton.gameObject.SetActive(false);
		nowButton.gameObject.SetActive(false);
		ratingWindowPanel.SetActive(false);
	}

}
