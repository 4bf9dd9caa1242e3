/*
 * Runs the settings screen. Start picks each toggle's sprite from the saved notification and music
 * flags (through handleXML) and the Facebook login state, and it hides the native ad while showing
 * the banner. Each toggle handler flips its sprite, writes the matching "0" or "1" flag and plays
 * the button sound; the sprite currently shown is how the state is read. Other handlers open the
 * purchase window, the credits overlay or external links, or return to scene 0.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Facebook;
using Facebook.Unity;
using System.Collections.Generic;

public class settingsInput : MonoBehaviour {
	public GameObject blockerObject;
	public Button okButton;
	public Sprite[] notifications;
	public Sprite[] audioVolume;
	public Sprite[] fbStatus;
	public Image notifictionsImage;
	public Image avImage;
	public Image fbImage;
	AudioSource btnAudio;
	AudioSource ambienceAudio;
	handleXML hXML;
	purchsesScript pS;
	downloadImages dI;
	GameObject singletonObject;

	void Start(){
		hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
		pS = GameObject.FindGameObjectWithTag("purchaseObject").GetComponent<purchsesScript>();
		btnAudio = GameObject.Find("button").GetComponent<AudioSource>();
		singletonObject = GameObject.FindGameObjectWithTag("singletonObj");
		ambienceAudio = singletonObject.GetComponent<AudioSource>();
		singletonObject.GetComponent<removedMoreGames_Singleton>().hideNative();
		singletonObject.GetComponent<removedMoreGames_Singleton>().showBanner();
		dI = ambienceAudio.GetComponent<downloadImages>();

		// Only the "0" case swaps the sprite; otherwise the assigned sprite stays. Because the
		// toggles compare against element 0, the starting sprite decides which way the first press
		// flips.
		if(hXML.fetchData("notification").Equals("0")){
			notifictionsImage.sprite = notifications[1];
		}

		if(hXML.fetchData("music").Equals("0")){
			avImage.sprite = audioVolume[1];
		}

		if(!FB.IsLoggedIn){
			fbImage.sprite = fbStatus[0];
		}
		else{
			fbImage.sprite = fbStatus[1];
		}
	}

	public void handleNotifications(){
		if(notifictionsImage.sprite == notifications[0]){
			notifictionsImage.sprite = notifications[1];
			hXML.writeData("notification","0");
		}
		else{
			notifictionsImage.sprite = notifications[0];
			hXML.writeData("notification","1");
		}

		btnAudio.Play();
	}

	public void handleAudio(){
		if(avImage.sprite == audioVolume[0]){
			avImage.sprite = audioVolume[1];
			// Muting sets both sources' volume to 0 rather than stopping them, so the Play call
			// below runs silently.
			btnAudio.volume = 0;
			ambienceAudio.volume = 0;
			hXML.writeData("music","0");
		}
		else{
			avImage.sprite = audioVolume[0];
			btnAudio.volume = 1;
			ambienceAudio.volume = 1;
			hXML.writeData("music","1");
		}

		btnAudio.Play();
	}

	public void handleFacebook(){
		if(FB.IsInitialized){
			if(!FB.IsLoggedIn){
				List<string> perms = new List<string>();
				perms.Add("public_profile");
				perms.Add("user_friends");
				perms.Add("user_games_activity");
				// Login is asynchronous and its result arrives in loginCallback. Logging out, by
				// contrast, updates the sprite and writes "0" right away.
				FB.LogInWithReadPermissions(perms,loginCallback);
			}else{
				fbImage.sprite = fbStatus[0];
				hXML.writeData("fbStatus","0");
				FB.LogOut();
			}
		}
		else{
			showDialog("Facebook SDK is not initialized");
		}

		btnAudio.Play();
	}

	public void goBack(){
		btnAudio.Play();
		// Starts loading scene 0 asynchronously, and nothing here waits for it.
		SceneManager.LoadSceneAsync(0);
	}

	public void showPurchasesWindow(){
		pS.ShowWindow = true;
		btnAudio.Play();
	}

	public void launchTwitter(){
		
		// The using blocks dispose each Java reference. If looking up the Twitter package throws,
		// as it does when the app is absent, the web profile opens instead.
		using(AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){
			using(AndroidJavaObject currentActivity = up.GetStatic<AndroidJavaObject>("currentActivity")){
				using(AndroidJavaObject packageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager")){
					try{
						using(AndroidJavaObject twitterApp = packageManager.Call<AndroidJavaObject>("getApplicationInfo","com.twitter.android",0)){
							Application.OpenURL("twitter://user?user_id=TWITTER_USER_ID");
						}
					} catch (System.Exception){
						Application.OpenURL("http://www.twitter.com/sybetia");
					}
				}
			}
		}
	}

	public void showCredit(){
		blockerObject.SetActive(true);
		okButton.gameObject.SetActive(true);
		// Clearing the listeners first stops repeated calls from stacking extra hideCredits
		// handlers.
		okButton.onClick.RemoveAllListeners();
		okButton.onClick.AddListener(() => {
			hideCredits();
		});
	}

	public void handlePrivacyPolicy(){
		Application.OpenURL("http://www.sybetia.example/privacy.html");
	}

	void hideCredits(){
		okButton.gameObject.SetActive(false);
		blockerObject.SetActive(false);
	}

	void loginCallback(ILoginResult res){
		if(res.Error != null){
			showDialog("Facebook Login Failed : " + res.Error);
		}
		else if(res.Cancelled){
			showDialog("Facebook Login Failed : User cancelled operation");
		}
		else{
			// On success, the sprite changes, the flag becomes "1" and scores are requested
			// through the downloadImages component on the singleton.
			fbImage.sprite = fbStatus[1];
			hXML.writeData("fbStatus","1");
			dI.getScores();
		}
	}

	void showDialog(string msg){
		AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = up.GetStatic<AndroidJavaObject>("currentActivity");
		// Android UI must be created on its UI thread, so the dialog is built inside
		// runOnUiThread. The dialog cannot be cancelled and closes only through its Ok button.
		activity.Call("runOnUiThread",new AndroidJavaRunnable(() => {
			AndroidJavaObject dialogBuilder = new AndroidJavaObject("android/app/AlertDialog$Builder",activity);
			dialogBuilder.Call<AndroidJavaObject>("setMessage",msg);
			dialogBuilder.Call<AndroidJavaObject>("setCancelable",false);
			dialogBuilder.Call<AndroidJavaObject>("setPositiveButton","Ok",new PositiveButtonListener(this));
			
			AndroidJavaObject dialog = dialogBuilder.Call<AndroidJavaObject>("create");
			dialog.Call("show");
		}));
	}

	/// <summary>
	/// Java-side click listener for the Ok button. Its onClick has an empty body, so pressing Ok
	/// only closes the dialog.
	/// </summary>
	class PositiveButtonListener : AndroidJavaProxy{
		public PositiveButtonListener(settingsInput sI) : base ("android.content.DialogInterface$OnClickListener"){
		}
		public void onClick(AndroidJavaObject obj,int value){
		}
	}

}
