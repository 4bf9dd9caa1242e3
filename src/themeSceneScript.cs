/*
 * Runs the theme selection screen. It reads gems, unlocked themes and the current choice from
 * handleXML string storage, then sets each theme's lock and selection icons. The player can pick
 * the default theme (index 0), random mode, or an unlocked theme n, which is
 * themesCollection[n-1]. Picking a locked theme opens a confirmation window when at least 199 gems
 * remain, and otherwise sets pS.ShowWindow. Confirming spends 199 gems, stores the unlock and
 * selects the theme.
 */
using GoogleMobileAds.Api;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class themeSceneScript : MonoBehaviour 
{

	public UnityEngine.UI.Text totalGemsTextObject;

	public AudioSource clickAudio,purchaseAudio;

	[System.Serializable]
	public class themeArray
	{
		public UnityEngine.UI.Image[] themeStatusRenderers;
	}

	[Header("Pop up window objects")]
	public GameObject windowObject;
	public UnityEngine.UI.Button closeButton,okButton;

	[Header("(0) Locked Sprite (1) Unselected Sprite (2) Selected Sprite")]
	public Sprite[] statusSprites;

	[Header("Sprite renderers for default objects")]
	public UnityEngine.UI.Image[] defaultRenderers;

	[Header("Sprite renderers for premium themes")]
	public themeArray[] themesCollection;

	/// <summary>
	/// Theme numbers from themesUnlocked, kept as strings so Contains compares stored tokens
	/// directly; okListener appends each purchase.
	/// </summary>
	private List<string> themeIndexes;

	private handleXML hXML;

	private int totalGemsLeft,totalThemesUnlocked;
	private int selectedThemeIndex;

	/// <summary>
	/// Transparent white used to hide a theme's lock overlay; set only when totalThemesUnlocked is
	/// not 0, otherwise the default Color, also alpha 0.
	/// </summary>
	private Color setAlpha;

	private bool indexFound, canClick;

	private GameObject pointerGameobject;

	public purchsesScript pS;

	void Start()
	{
		hXML = GetComponent<handleXML>();
		pS = GameObject.FindGameObjectWithTag ("purchaseObject").GetComponent<purchsesScript> ();
		if (hXML.fetchData ("music").Equals ("0")) 
		{
			clickAudio.volume = 0;
			purchaseAudio.volume = 0;
		}

		int.TryParse (hXML.fetchData ("gems"), out totalGemsLeft);
		int.TryParse (hXML.fetchData ("totalThemesUnlocked"), out totalThemesUnlocked);

		// An empty separator array splits on whitespace, and RemoveEmptyEntries drops blanks from
		// doubled spaces, so "1  3" gives two entries.
		themeIndexes = new List<string> (hXML.fetchData ("themesUnlocked").Split (new char[0], System.StringSplitOptions.RemoveEmptyEntries));

		if (totalThemesUnlocked != 0) 
		{
			setAlpha = new Color ();
			setAlpha = Color.white;
			setAlpha.a = 0;
			int iconIndex;
			// Starts at the second entry, so the first token is not applied; each later number n
			// hides the lock of themesCollection[n-1] and shows it unselected.
			for (int i = 1; i < themeIndexes.Count; i++) 
			{
				int.TryParse (themeIndexes [i], out iconIndex);
				iconIndex--;
				themesCollection [iconIndex].themeStatusRenderers [0].color = setAlpha;
				themesCollection [iconIndex].themeStatusRenderers [1].sprite = statusSprites [1];
			}
		}

		int.TryParse (hXML.fetchData ("selectedThemeIndex"), out selectedThemeIndex);
		// One icon gets the selected sprite. It is the random icon unless setRandomTheme is
		// "false". Otherwise it is the chosen theme, or the default icon when nothing is unlocked
		// or the index is 0.
		if (hXML.fetchData ("setRandomTheme").Equals ("false")) 
		{
			if (totalThemesUnlocked > 0) 
			{
				if (selectedThemeIndex != 0) 
				{
					themesCollection [selectedThemeIndex - 1].themeStatusRenderers [1].sprite = statusSprites [2];
				} 
				else 
				{
					defaultRenderers [1].sprite = statusSprites [2];
				}
			} 
			else 
			{
				defaultRenderers [1].sprite = statusSprites [2];
			}
		} 
		else 
		{
			defaultRenderers [0].sprite = statusSprites [2];
		}

		totalGemsTextObject.text = totalGemsLeft.ToString ();

		pS.hADS.revealBanner ();

	}

	/// <summary>
	/// Enters random mode only if it is off, selecting the random icon and unselecting the previous
	/// choice; selectedThemeIndex is kept.
	/// </summary>
	public void setRandomTheme()
	{
		if (hXML.fetchData ("setRandomTheme").Equals ("false")) 
		{
			hXML.writeData ("setRandomTheme", "true");
			defaultRenderers [0].sprite = statusSprites [2];
			if (selectedThemeIndex == 0) 
			{
				defaultRenderers [1].sprite = statusSprites [1];
			} 
			else 
			{
				themesCollection [selectedThemeIndex - 1].themeStatusRenderers [1].sprite = statusSprites [1];
			}
		}
	}

	public void setThemeWithIndex(int index)
	{
		clickAudio.Play ();
		if (hXML.fetchData ("setRandomTheme").Equals ("false")) 
		{
			if (selectedThemeIndex != index) 
			{
				if (index == 0) 
				{
					defaultRenderers [1].sprite = statusSprites [2];
					themesCollection [selectedThemeIndex - 1].themeStatusRenderers [1].sprite = statusSprites [1];
					hXML.writeData("selectedThemeIndex","0");
					selectedThemeIndex = 0;
				} 
				else 
				{
					checkThemeIndex (index);
				}
			}
		} 
		else 
		{
			// Choosing the default here also turns random mode off.
			if (index == 0) 
			{
				defaultRenderers [1].sprite = statusSprites [2];
				defaultRenderers [0].sprite = statusSprites [1];
				selectedThemeIndex = 0;
				hXML.writeData ("selectedThemeIndex", "0");
				hXML.writeData ("setRandomTheme", "false");
			} 
			else 
			{
				checkThemeIndex (index);
			}
		}
	}

	private void checkThemeIndex(int index)
	{
		if (themeIndexes.Contains (index.ToString ()))
			indexFound = true;
		if (indexFound) 
		{
			if (hXML.fetchData ("setRandomTheme").Equals ("false")) 
			{
				if (selectedThemeIndex == 0) 
				{
					defaultRenderers [1].sprite = statusSprites [1];
				} 
				else 
				{
					themesCollection [selectedThemeIndex - 1].themeStatusRenderers [1].sprite = statusSprites [1];
				}
			} 
			else 
			{
				defaultRenderers [0].sprite = statusSprites [1];
				hXML.writeData ("setRandomTheme", "false");
			}
			hXML.writeData ("selectedThemeIndex", index.ToString ());
			selectedThemeIndex = index;
			themesCollection [index - 1].themeStatusRenderers [1].sprite = statusSprites [2];
		} 
		else if (totalGemsLeft >= 199)
		{
			showWindow (index);
		}
		else
		{
			pS.ShowWindow = true;
		}
		indexFound = false;
	}

	public void goBack()
	{
		clickAudio.Play ();
		SceneManager.LoadSceneAsync ("levelSelectScene");
	}

	private void showWindow(int index)
	{
		windowObject.SetActive (true);
		// Clearing old listeners keeps only the current index bound, so one OK press unlocks one
		// theme.
		closeButton.onClick.RemoveAllListeners ();
		okButton.onClick.RemoveAllListeners ();
		closeButton.onClick.AddListener(closeListener);
		okButton.onClick.AddListener (() => {okListener(index);});
		closeButton.gameObject.SetActive (true);
		okButton.gameObject.SetActive (true);
	}

	private void okListener(int index)
	{
		string tempString = hXML.fetchData ("themesUnlocked");
		// The leading space keeps the whitespace-separated format that Start splits.
		hXML.writeData ("themesUnlocked", tempString + " " + index.ToString ());
		themesCollection [index - 1].themeStatusRenderers [0].color = setAlpha;
		hXML.writeData ("selectedThemeIndex", index.ToString ());
		defaultRenderers [0].sprite = statusSprites [1];
		hXML.writeData ("setRandomTheme", "false");
		if (selectedThemeIndex == 0) {
			defaultRenderers [1].sprite = statusSprites [1];
		} else {
			themesCollection [selectedThemeIndex - 1].themeStatusRenderers [1].sprite = statusSprites [1];
		}
		selectedThemeIndex = index;
		themesCollection [index - 1].themeStatusRenderers [1].sprite = statusSprites [2];

		// Example: 250 gems become 51, both stored and shown.
		hXML.writeData ("gems", (totalGemsLeft - 199).ToString ());
		totalGemsLeft -= 199;
		totalGemsTextObject.text = totalGemsLeft.ToString ();
		totalThemesUnlocked++;
		hXML.writeData ("totalThemesUnlocked", totalThemesUnlocked.ToString ());
		themeIndexes.Add (index.ToString ());
		purchaseAudio.Play ();
		hideWindow ();

        flurryUnity.Instance.logEvent("ThemeUnlocked");

    }

	private void closeListener()
	{
		clickAudio.Play ();
		hideWindow ();
	}

	public void hideWindow()
	{
		closeButton.gameObject.SetActive (false);
		okButton.gameObject.SetActive (false);
		windowObject.SetActive (false);
	}

}
