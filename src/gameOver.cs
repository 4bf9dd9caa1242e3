/*
 * Runs the end of a level. gameOverFunc latches the first call, and 0.8 s later callUI picks win
 * or loss art, saves gems and badges, and, when writePlayerPos is set, saves the player's position
 * and time. It then either offers a rewarded revive or slides the result UI in. Flags such as
 * gameIsOver, isGameWon and uiCalled are public so fbClass, gameWon and gameoverUIEvents can read
 * or set them. Ads and purchases come from components on the singleton object, and saved data goes
 * through handleXML. A separate countdown shows 3, 2 and 1 by fading text in and out.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class gameOver : MonoBehaviour {

	/// <summary>
	/// gameIsOver and funcCalled latch on the first gameOverFunc call. uiCalled is set once the
	/// result panel slides in, and reviveable gates the revive offer.
	/// </summary>
	[HideInInspector]
	public bool gameIsOver, isGameWon, funcCalled, writePlayerPos, uiCalled, reviveable;
	/// <summary>
	/// posToWrite holds two comma-separated numbers and timeToWrite one value. Both are written
	/// into the level's saved slot when writePlayerPos is set.
	/// </summary>
	[HideInInspector]
	public string posToWrite, timeToWrite;
	[HideInInspector]
	public handleAds hAD;

	public Image gameResultDisplay;
	public Sprite[] gameResultDisplaySprite;
	public Text levelText;
	public Text currentScoreText;
	public Sprite[] bigButtonSprite;
	public Button bigButtonRenderer;


	private float smoothing;
	Color newColor;
	bool closeLifeWindow;
	Button themeAlertButton;
	Text themeAlertText;
	Text cntdwnText;
	Image mainPanelImage;
	handleXML hXML;
	handlePurchases hP;
	controlAnim cA;
	string[] allLevels;
	string[] perLevelData;
	string[] allTimings;
	GameObject instantLifeWindow;
	GameObject cntdwnPanel;
	Coroutine lifeWindowRoutine;

	/// <summary>
	/// totalGems is loaded from saved data and written back at game over. gemsLeftForCurrentLevel
	/// is saved with the position, and it must be 0 for a won level to earn a badge.
	/// </summary>
	[HideInInspector]
	public int totalGems, gemsLeftForCurrentLevel;

	void Start () 
	{
		hXML = GetComponent<handleXML>();
		instantLifeWindow = GameObject.Find("instantLifeWindow");
		// Windows are found by name before being hidden, since GameObject.Find returns only active
		// objects.
		instantLifeWindow.SetActive(false);
		cntdwnText = GameObject.Find("countdownText").GetComponent<Text>();
		cntdwnPanel = GameObject.Find("countdownPanel");
		// Starts at 4 because countdownFadeIn decrements before showing, so the first visible
		// number is 3.
		cntdwnText.text = "4";
		cntdwnText.canvasRenderer.SetAlpha(0.0f);
		cntdwnPanel.SetActive(false);
		GameObject singleton = GameObject.FindGameObjectWithTag("singletonObj");
		hAD = singleton.GetComponent<handleAds>();
		hAD.hideBanner();
		hAD.loadInterstitial();
		hP = singleton.GetComponent<handlePurchases>();
		cA = gameObject.GetComponent<controlAnim>();
		mainPanelImage = GameObject.Find("mainPanel").GetComponent<Image>();
		themeAlertButton = GameObject.Find("themeAlertButton").GetComponent<Button>();
		themeAlertText = GameObject.Find("themeAlertText").GetComponent<Text>();
		themeAlertButton.onClick.RemoveAllListeners();
		themeAlertButton.onClick.AddListener(() => 
			{
				SceneManager.LoadSceneAsync("unlockTheme");
			});
		string lastLevel = hXML.fetchData("lastLevel");
		string totalLevels = hXML.fetchData("totalLevels");
		levelText.text = lastLevel + " / " + totalLevels;
		// Unparsable gem data leaves totalGems at 0.
		int.TryParse(hXML.fetchData("gems"),out totalGems);
		posToWrite = "0.0,0.0";
		// Captures the button colour so gameOverFunc can reuse it with alpha 0.
		newColor = themeAlertButton.image.color;
	}

	/// <summary>
	/// Only the first call has any effect. Below 199 gems, the theme unlock button is made
	/// invisible and unclickable. The UI follows 0.8 s later.
	/// </summary>
	public void gameOverFunc()
	{
		if(!funcCalled)
		{
			funcCalled = true;
			gameIsOver = true;
			if(totalGems < 199)
			{
				newColor.a = 0.0f;
				themeAlertButton.interactable = false;
				themeAlertButton.image.raycastTarget = false;
				themeAlertButton.image.color = newColor;
				themeAlertText.color = newColor;
			}
			Invoke("callUI",0.8f);
		}
	}

	public void showIntr()
	{
		hAD.showInterstitial(102);
	}

	/// <summary>
	/// For the first seven calls after a reset, it loads the scene directly and counts each on
	/// handleAds. On the next call it hands the index to showInterstitial. If an interstitial was
	/// loaded, it then clears the counter and the loaded flag.
	/// </summary>
	public void checkForInterstitial(int index)
	{
		if(hAD.gameOverCounter < 7)
		{
			hAD.gameOverCounter++;
			SceneManager.LoadScene(index);
		}
		else
		{
			hAD.showInterstitial(index);
			if(hAD.intrLoaded)
			{
				hAD.intrLoaded = false;
				hAD.gameOverCounter = 0;
			}
		}
	}

	void callUI()
	{
		gameResultDisplay.sprite = isGameWon ? gameResultDisplaySprite[0] : gameResultDisplaySprite[1];
		bigButtonRenderer.image.sprite = isGameWon ? bigButtonSprite[1] : bigButtonSprite[0];
		setScoreAndBadge();
		hXML.writeData("gems",totalGems.ToString());
		currentScoreText.text = totalGems.ToString();
		if(writePlayerPos)
		{
			// lastPos holds one whitespace-separated record per level, indexed by buildIndex - 1,
			// each with at least four comma-separated fields. The fourth field is kept and the
			// first three are replaced. In scene 2, the record 1.5,2.0,3,x with posToWrite 0.0,0.0
			// and 0 gems left becomes 0.0,0.0,0,x.
			allLevels = hXML.fetchData("lastPos").Split((string[])null,System.StringSplitOptions.RemoveEmptyEntries);
			perLevelData = allLevels[SceneManager.GetActiveScene().buildIndex - 1].Split(',');
			string perLevelVal = posToWrite + "," + gemsLeftForCurrentLevel.ToString() + "," + perLevelData[3];
			allLevels[SceneManager.GetActiveScene().buildIndex - 1] = perLevelVal;
			System.Text.StringBuilder tempBuilder = new System.Text.StringBuilder();
			tempBuilder.Append(allLevels[0]);
			// Rejoins exactly totalLevels records, so lastPos must hold at least that many.
			for(int i = 1;i < hXML.totalLevels;i++)
			{
				tempBuilder.Append(" " + allLevels[i]);
			}
			hXML.writeData("lastPos",tempBuilder.ToString());
			// levelTiming is rewritten the same way, but all of its entries are rejoined.
			allTimings = hXML.fetchData("levelTiming").Split((string[])null,System.StringSplitOptions.RemoveEmptyEntries);
			allTimings[SceneManager.GetActiveScene().buildIndex - 1] = timeToWrite;
			System.Text.StringBuilder tempBuilderFive = new System.Text.StringBuilder();
			tempBuilderFive.Append(allTimings[0]);
			for(int i = 1;i < allTimings.Length;i++)
			{
				tempBuilderFive.Append(" " + allTimings[i]);
			}
			hXML.writeData("levelTiming",tempBuilderFive.ToString());
		}
		// A lost, reviveable level with a rewarded video ready opens the instant-life window
		// instead of the result UI. The instant-life button stops the waiting coroutine before
		// granting the life.
		if(!isGameWon && hP.isRewardVideoReady() && reviveable)
		{
			cA.askingForInstantLife = true;
			instantLifeWindow.SetActive(true);
			Button instantLifeButton = GameObject.Find("instantLifeButton").GetComponent<Button>();
			instantLifeButton.onClick.RemoveAllListeners();
			instantLifeButton.onClick.AddListener(() =>
			{
				if(lifeWindowRoutine != null)
				{
					StopCoroutine(lifeWindowRoutine);
				}
				hP.giveInstantLife();
				instantLifeWindow.SetActive(false);
			});
			Button cancelLifeButton = GameObject.Find("cancelLifeButton").GetComponent<Button>();
			cancelLifeButton.onClick.RemoveAllListeners();
			cancelLifeButton.onClick.AddListener(() =>
			{
				closeLifeWindow = true;
			});
			lifeWindowRoutine = StartCoroutine(instLfWndw());
		}
		else
		{
			slideUIIn();
		}
		hAD.revealBanner();
	}

	/// <summary>
	/// A won level with no gems left adds the scene name to badgeOwnerLevels unless it is already
	/// listed. When the stored text is "null", the name is appended to it without that check.
	/// </summary>
	void setScoreAndBadge()
	{
		if(isGameWon && gemsLeftForCurrentLevel == 0)
		{
			string badgeOwnerLevels = hXML.fetchData("badgeOwnerLevels");
			if(!badgeOwnerLevels.Equals("null"))
			{
				string[] badgeLevels = badgeOwnerLevels.Split((string[])null,System.StringSplitOptions.RemoveEmptyEntries);
				bool flag = false;
				foreach(string badge in badgeLevels)
				{
					if(badge.Equals(SceneManager.GetActiveScene().name))
					{
						flag = true;
					}
				}
				if(!flag)
				{
					hXML.writeData("badgeOwnerLevels",badgeOwnerLevels + " " + SceneManager.GetActiveScene().name);
				}
			}
			else
			{
				hXML.writeData("badgeOwnerLevels",badgeOwnerLevels + " " + SceneManager.GetActiveScene().name);
			}

		}
	}

	/// <summary>
	/// Waits each frame for Escape (Android back) or the cancel button. It then resets the
	/// singleton's spawn position and rotation before showing the result UI. Taking the instant
	/// life stops this coroutine, so the reset is skipped in that case.
	/// </summary>
	IEnumerator instLfWndw()
	{
		while(true)
		{
			if(Input.GetKeyDown(KeyCode.Escape) || closeLifeWindow)
			{
				break;
			}
			yield return null;
		}
		setPlayerInitPos sPIP = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<setPlayerInitPos>();
		sPIP.playerPosition = new Vector3(0,0.77f,-5.86f);
		sPIP.rotationY = 0.0f;
		toggleUI();
	}

	public void toggleUI()
	{
		instantLifeWindow.SetActive(false);
		slideUIIn();
	}

	/// <summary>
	/// Dims the main panel to 0.3 alpha and lets it catch clicks, then sets uiCalled, which fbClass
	/// waits on.
	/// </summary>
	void slideUIIn()
	{
		Color tempCol1 = mainPanelImage.color;
		tempCol1.a = 0.3f;
		mainPanelImage.color = tempCol1;
		cA.askingForInstantLife = false;
		cA.comeIn();
		uiCalled = true;
		mainPanelImage.raycastTarget = true;
	}

	public void enableCountDown()
	{
		cntdwnPanel.SetActive(true);
		countdownFadeIn();
	}

	/// <summary>
	/// Each step decrements the number and fades it in over 0.5 s. countdownFadeOut then fades it
	/// out over 0.5 s and calls back. At 0 the cycle stops with the text invisible, so 3, 2 and 1
	/// each show for one second.
	/// </summary>
	void countdownFadeIn()
	{
		int tempCount;
		int.TryParse(cntdwnText.text,out tempCount);
		tempCount--;
		cntdwnText.text = tempCount.ToString();
		cntdwnText.canvasRenderer.SetAlpha(0.0f);
		if(tempCount >= 1)
		{
			cntdwnText.CrossFadeAlpha(1.0f,0.5f,true);
			Invoke("countdownFadeOut",0.5f);
		}
	}

	void countdownFadeOut()
	{
		cntdwnText.canvasRenderer.SetAlpha(1.0f);
		cntdwnText.CrossFadeAlpha(0.0f,0.5f,true);
		Invoke("countdownFadeIn",0.5f);
	} 

}
