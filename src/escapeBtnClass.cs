/*
 * Handles the Android back key, which Unity reads as Escape, unless the more-games singleton
 * reports its panel is showing. On scene 0 it checks for a connected network through Android's
 * connectivity service, then either shows the rating prompt or quits. Build indices totalLevels+1
 * and totalLevels+2 return to scene 0, and any other scene goes to totalLevels+2. The rating state
 * and unlocked level count are read once in Start.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class escapeBtnClass : MonoBehaviour {
	public GameObject ratingWindowPanel;
	public Button laterButton, nowButton;
	public moreGamesClass mGC;
	
	private handleXML hXML;
	private string isRated;
	private int totalLevels;

	private void Start () {
		hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
		isRated = hXML.fetchData("isRated");
		int.TryParse(hXML.fetchData("totalLevelsUnlocked"),out totalLevels);
	}
	
	private void Update () {
		if(Input.GetKeyUp(KeyCode.Escape)){
			if(!GameObject.FindGameObjectWithTag("singletonObj").GetComponent<removedMoreGames_Singleton>().moreGameShowing){
				if(SceneManager.GetActiveScene().buildIndex == 0){
					using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer")){ 
						using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity")){ 
							using (AndroidJavaClass contextJavaClass = new AndroidJavaClass("android.content.Context")) { 
								using (AndroidJavaObject conObj= currentActivity.Call<AndroidJavaObject>("getSystemService",contextJavaClass.GetStatic<string>("CONNECTIVITY_SERVICE"))){ 
									try{
										using (AndroidJavaObject netInfoObj= conObj.Call<AndroidJavaObject>("getActiveNetworkInfo")){
											bool isInternetAvailable = netInfoObj.Call<bool> ("isConnected");
											// The prompt needs all three conditions: a connection,
											// isRated exactly "no", and 20 or more unlocked
											// levels. If any is missing, the back key quits.
											if(isInternetAvailable && isRated.Equals("no") && totalLevels >= 20){
												showPopUp();
											}else{
												
												Application.Quit();
											}
										}
									}catch (System.Exception){  
										// Any exception from the Java calls inside the try also
										// quits instead of prompting.
										Application.Quit();
									} 
								}
							}
						}
					}
				}else if(SceneManager.GetActiveScene().buildIndex == hXML.totalLevels+1 || SceneManager.GetActiveScene().buildIndex == hXML.totalLevels+2){
					SceneManager.LoadScene(0);
				}else{
					SceneManager.LoadScene(hXML.totalLevels+2);
				}
			}
		}
	}
	
	public void showPopUp(){
		if(ratingWindowPanel != null){
			if(mGC!=null){
				mGC.hideAllAds();
			}
			ratingWindowPanel.SetActive(true);
			// Clearing first keeps repeated showings from stacking duplicate runtime listeners.
			laterButton.onClick.RemoveAllListeners();
			laterButton.onClick.AddListener(rateLater);
			nowButton.onClick.RemoveAllListeners();
			nowButton.onClick.AddListener(rateNow);
			laterButton.gameObject.SetActive(true);
			nowButton.gameObject.SetActive(true);
		}else{
			if(Debug.isDebugBuild){
				Debug.Log("Window object not assigned");
			}
		}
	}
	
	public void rateNow(){
		// isRated is set and written as "yes" before the store opens, so the prompt never comes back.
		isRated = "yes";
		hXML.writeData("isRated",isRated);
		Application.OpenURL("http://play.google.com/store/apps/details?id="+ Application.bundleIdentifier);
	}
	
	public void rateLater(){
		// Declining hides the prompt after 0.2 s, and hidePopUp then quits the app.
		Invoke("hidePopUp",0.2f);
	}
	
	private void hidePopUp(){
		laterButton.gameObject.SetActive(false);
		nowButton.gameObject.SetActive(false);
		ratingWindowPanel.SetActive(false);
		Application.Quit();
	}
}
