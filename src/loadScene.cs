/*
 * Handles menu buttons. theScene plays the click sound; only while the shared disableInput flag is
 * clear does it set the flag, hide the banner and native ads, and start loading the named scene
 * asynchronously. loadFB opens the Facebook app when its package is installed and a web page
 * otherwise. Start initialises Flurry analytics.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class loadScene : MonoBehaviour {
	public AudioSource btnAudio;
	
	private disableInput dI;
	
	private void Start(){
		dI = GameObject.FindGameObjectWithTag("GameController").GetComponent<disableInput>();
		flurryUnity.Instance.initFlurry();
	}
	
	public void theScene(string scenePath){
		// The sound restarts on every press, including presses ignored below.
		if(btnAudio.isPlaying){
			btnAudio.Stop();
		}
		btnAudio.Play();
		if(!dI.inputDisabled){
			dI.inputDisabled = true;
			removedMoreGames_Singleton rmgs = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<removedMoreGames_Singleton>();
			rmgs.hideBanner();
			rmgs.hideNative();
			SceneManager.LoadSceneAsync(scenePath);
		}
	}
	
	public void loadFB(){
		using(AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using(AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
			{
				using(AndroidJavaObject PackageManager = currentActivity.Call<AndroidJavaObject>("getPackageManager"))
				{
					try
					{
						// getApplicationInfo throws when the package is absent, which sends
						// control to the web page in the catch.
						using(var appInfo = PackageManager.Call<AndroidJavaObject>("getApplicationInfo","com.facebook.katana",0))
						{
							Application.OpenURL("fb://page/000000000000000");
						} 
					}catch (System.Exception)
					{
						Application.OpenURL("https://www.facebook.com/examplestudio"); 
					}
					flurryUnity.Instance.logEvent("ReachedFacebook");
				}
			}
		}
	}
}
