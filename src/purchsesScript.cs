using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Drives the store window: wires the purchase, restore and close buttons each time it opens, and
/// hides the banner ad while it is up.
/// </summary>
public class purchsesScript : MonoBehaviour {

	public GameObject windowObject;
	public Button[] purchaseButtons;
	public Button restorePurchasesButton;
	public Button closeButton;

	[HideInInspector]
	public bool ShowWindow;

	private Text[] btnTexts;
	private handlePurchases hP;

	[HideInInspector]
	public handleAds hADS;

	private void Start(){
		btnTexts = new Text[purchaseButtons.Length];

		for (int i = 0; i < purchaseButtons.Length; i++) {
			btnTexts [i] = purchaseButtons [i].gameObject.GetComponentInChildren<Text> ();
		}

		hP = GameObject.FindGameObjectWithTag ("singletonObj").GetComponent<handlePurchases> ();
		hADS = hP.gameObject.GetComponent<handleAds> ();
	}
	private void Update(){
		if (ShowWindow) {
			ShowWindow = false;
			showWindow ();
		}
	}
	private void showWindow(){
		windowObject.SetActive (true);

		for (int i = 0; i < purchaseButtons.Length; i++) {
			// Copy the loop index so each listener keeps its own button number instead of sharing
			// the loop variable.
			int placeHolder = i;

			// Listeners are cleared first because this runs every time the window opens; without
			// it a click would fire once per earlier opening.
			purchaseButtons [i].onClick.RemoveAllListeners ();
			purchaseButtons [i].onClick.AddListener (
				delegate{
					purchaseButtonClick(placeHolder);
				}
			);
			purchaseButtons [i].gameObject.SetActive (true);
		}

		restorePurchasesButton.onClick.RemoveAllListeners ();
		restorePurchasesButton.onClick.AddListener (restorePurchases);

		closeButton.onClick.RemoveAllListeners ();
		closeButton.onClick.AddListener (closeWindow);

		restorePurchasesButton.gameObject.SetActive (true);
		closeButton.gameObject.SetActive (true);

		//set Prices
		if (hP.callPrice ()) {
			int txtCount = 0;

			// Prices fill text slots 0, 1, 2, then jump to 4, so slot 3 keeps its own text. With
			// five prices the fourth lands in slot 4 and the fifth never shows.
			foreach (string s in hP.localPrice) {
				if (txtCount <= 4) {
					btnTexts [txtCount].text = s;
					txtCount++;

					if (txtCount == 3) {
						txtCount = 4;
					}
				}
			}
		}

		hADS.hideBanner ();
	}
	private void closeWindow(){
		hADS.revealBanner ();

		for (int i = 0; i < purchaseButtons.Length; i++) {
			purchaseButtons [i].gameObject.SetActive (false);
		}

		restorePurchasesButton.gameObject.SetActive (false);
		closeButton.gameObject.SetActive (false);

		windowObject.SetActive (false);
	}
	/// <summary>
	/// Button 3 buys with 100 and button 4 with 3; every other button passes its own index
	/// unchanged.
	/// </summary>
	private void purchaseButtonClick(int actionIndex){
		switch (actionIndex) {
		case 3:
			//buy levels
			hP.doPurchase (100);
			break;
		case 4:
			//subscription
			hP.doPurchase (3);
			break;
		default:
			hP.doPurchase (actionIndex);
			break;
		}
	}
	private void restorePurchases(){
		hP.restorePurchases ();
	}
}
