/*
 * Opens a store page when the banner is tapped, then advances the singleton's index, sets
 * moreGamesClass.canFetchBigImage, and hides the banner.
 */
using UnityEngine;

public class bannerClick : MonoBehaviour {
	private removedMoreGames_Singleton rMGS;
	private moreGamesClass mGC;

	void Start() {
		rMGS = GameObject.FindGameObjectWithTag("singletonObj").GetComponent <removedMoreGames_Singleton> ();
		mGC = GameObject.Find ("scriptsObject").GetComponent <moreGamesClass> ();
	}

	public void onBannerClick() {
		// Column 1 of the current row, with double quotes trimmed from both ends, becomes the id
		// value.
		Application.OpenURL("http://play.google.com/store/apps/details?id="+ rMGS.bigGameData [rMGS.bigGameIndex] [1].Trim (new char[] { '"' }));
        rMGS.bigGameIndex++;
        mGC.canFetchBigImage = true;
		gameObject.SetActive (false);
	}
}
