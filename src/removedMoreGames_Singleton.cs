using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Keeps the more-games lists and forwards banner and native ad calls to the handleAds on the same
/// object.
/// </summary>
public class removedMoreGames_Singleton : MonoBehaviour {
	
	[HideInInspector]
	public List<int> gameRemoved;
	[HideInInspector]
	public int gameIconIndex;
	[HideInInspector]
	public List<string[]> gbIconData;
	[HideInInspector]
	public List<string[]> moreGamesData;
	[HideInInspector]
	public bool moreGameShowing;
	[HideInInspector]
	public int bigGameIndex;
	[HideInInspector]
	public List<string[]> bigGameData;

	public string gameID;

	private handleAds hAD;

	/// <summary>
	/// The lists only exist after Start, so readers that run before it will find them null.
	/// </summary>
	void Start(){
		gbIconData = new List<string[]> ();
		moreGamesData = new List<string[]> ();
		gameRemoved = new List<int> ();
		bigGameData = new List<string[]> ();
		hAD = GetComponent<handleAds> ();
	}

	public void hideBanner() {
		hAD.hideBanner ();
	}
	public void showBanner() {
		hAD.revealBanner ();
	}
	public void showNative() {
		hAD.showNative ();
	}
	public void hideNative() {
		hAD.hideNative ();
	}
}
