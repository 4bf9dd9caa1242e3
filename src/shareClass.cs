/*
 * Binds shareButton to an Android share sheet that sends a fixed subject plus a message carrying
 * the store link for this app's bundle identifier.
 */
using UnityEngine;
using UnityEngine.UI;

public class shareClass : MonoBehaviour {
	public Button shareButton;
	string sub;
	string bdy;

	void Start(){
		sub = "Tap Dash";
		bdy = "Download this super cool game http://play.google.com/store/apps/details?id=" + Application.bundleIdentifier;
		shareButton.onClick.RemoveAllListeners();
		shareButton.onClick.AddListener(() => {
			shareBtn();
		});
	}

	void shareBtn(){
		AndroidJavaClass intentClass =new AndroidJavaClass("android.content.Intent");
		
		AndroidJavaObject intentObject =new AndroidJavaObject("android.content.Intent");
		
		// Builds a plain-text ACTION_SEND intent with subject and text extras. createChooser wraps
		// it so the user picks the target app, and it launches from the current Unity activity.
		intentObject.Call<AndroidJavaObject>("setAction",intentClass.GetStatic<string>("ACTION_SEND"));
		
		intentObject.Call<AndroidJavaObject>("setType","text/plain");
		
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_SUBJECT"),sub);
		
		intentObject.Call<AndroidJavaObject>("putExtra",intentClass.GetStatic<string>("EXTRA_TEXT"),bdy);
		
		AndroidJavaClass unity=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject currentActivity=unity.GetStatic<AndroidJavaObject>("currentActivity");
		
		AndroidJavaObject jChooser = intentClass.CallStatic<AndroidJavaObject>("createChooser", intentObject, "Share Via");
		
		currentActivity.Call("startActivity", jChooser);
	}
}
