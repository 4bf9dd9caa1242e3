/*
 * Wraps AdMob banner, native and interstitial ads plus a Chartboost interstitial. They are enabled
 * only when the saved disableads value is exactly "0". Start loads a hidden native ad and a
 * banner, and showNative and revealBanner show or reload them on demand. showInterstitial prefers
 * a cached Chartboost ad, then a loaded AdMob one. After showing either, it records the target
 * scene and sets loadScene, so Update starts the async load on the next frame; with no ad ready,
 * the scene loads at once.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using UnityEngine.SceneManagement;
using ChartboostSDK;

public class handleAds : MonoBehaviour {
	private string bannerAdID, interstitialAdID;
	private BannerView bnr;
	private InterstitialAd intr;
	private NativeExpressAdView ntv;
	private handleXML hXML;
	private int index;
	[HideInInspector]
	public bool canLoadAds, intrLoaded;
	[HideInInspector]
	public bool loadScene;
	private bool nativeLoaded;
	[HideInInspector]
	public int gameOverCounter;
	
	private void Start(){
		bannerAdID = "YOUR_BANNER_AD_UNIT_ID";
		interstitialAdID = "YOUR_INTERSTITIAL_AD_UNIT_ID";
		hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
		if(string.Equals(hXML.fetchData("disableads"),"0")){
			canLoadAds = true;
		}		
		
		if(canLoadAds){
			ntv = new NativeExpressAdView("YOUR_NATIVE_AD_UNIT_ID",AdSize.MediumRectangle,AdPosition.Bottom);
			ntv.OnAdLoaded += Ntv_OnAdLoaded;
			ntv.OnAdFailedToLoad += Ntv_OnAdFailedToLoad;
			AdRequest request = new AdRequest.Builder().Build();
			ntv.LoadAd(request);
			// The native ad loads hidden and only appears through showNative.
			ntv.Hide();
			
			bnr = new BannerView(bannerAdID,AdSize.Banner,AdPosition.Bottom);
			AdRequest request1 = new AdRequest.Builder().Build();
			bnr.LoadAd(request1);
		}
	}
	
	private void Ntv_OnAdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
	{
		// Both handlers drop both subscriptions, so each ad view reports one result. After a
		// failure nativeLoaded stays false, and showNative requests a new ad.
		ntv.OnAdFailedToLoad -= Ntv_OnAdFailedToLoad;
		ntv.OnAdLoaded -= Ntv_OnAdLoaded;
	}
	
	private void Ntv_OnAdLoaded(object sender, System.EventArgs e)
	{
		nativeLoaded = true;
		ntv.OnAdFailedToLoad -= Ntv_OnAdFailedToLoad;
		ntv.OnAdLoaded -= Ntv_OnAdLoaded;
	}
	
	private void Update(){
		if(loadScene){
			loadScene = false;
			SceneManager.LoadSceneAsync(index);
		}
	}
	
	private void OnApplicationQuit(){
		if(bnr != null){
			bnr.Destroy();
		}
		if(intr != null){
			intr.Destroy();
		}
		if(ntv != null){
			ntv.Destroy();
		}
	}
	
	public void showNative(){
		if(ntv != null){
			if(nativeLoaded){
				ntv.Show();
			}else{
				// A native ad that never loaded is discarded and requested again, and the banner
				// is shown in its place meanwhile.
				ntv.Destroy();
				ntv = new NativeExpressAdView("YOUR_NATIVE_AD_UNIT_ID",AdSize.MediumRectangle,AdPosition.Bottom);
				ntv.OnAdLoaded += Ntv_OnAdLoaded;
				ntv.OnAdFailedToLoad += Ntv_OnAdFailedToLoad;
				AdRequest request = new AdRequest.Builder().Build();
				ntv.LoadAd(request);
				ntv.Hide();
				revealBanner();
			}
		}
	}
	
	public void hideNative(){
		if(ntv != null && nativeLoaded){
			ntv.Hide();
		}
	}
	
	public void hideBanner(){
		if(bnr != null){
			bnr.Hide();
		}
	}
	
	public void revealBanner(){
		if(bnr != null){
			bnr.Show();
		}else{
			if(canLoadAds){
				bnr = new BannerView(bannerAdID,AdSize.Banner,AdPosition.Bottom);
				AdRequest request = new AdRequest.Builder().Build();
				bnr.LoadAd(request);
			}   
		}
	}
	
	public void loadInterstitial(){
		if(canLoadAds){
			if(!Chartboost.hasInterstitial(CBLocation.HomeScreen)){
				Chartboost.cacheInterstitial(CBLocation.HomeScreen);
			}
			
			// Releases the previous interstitial before the field is replaced, so its native
			// object is not lost.
			if(intr != null){
				intr.Destroy();
			}
			
			intr = new InterstitialAd(interstitialAdID);
			AdRequest request = new AdRequest.Builder().Build();
			intr.LoadAd(request);
		}
	}
	
	public void showInterstitial(int SceneIndex){
		if(canLoadAds){
			if(Chartboost.hasInterstitial(CBLocation.HomeScreen)){
				Chartboost.showInterstitial(CBLocation.HomeScreen);
				flurryUnity.Instance.logEvent("InterstitialAdServed");
				index = SceneIndex;
			
				// intrLoaded is left unset when the destination is build index totalLevels+2.
				if(SceneIndex != hXML.totalLevels+2){
					intrLoaded = true;
				}
			
				loadScene = true;
			}
			else if (intr.IsLoaded()) {
				intr.Show();
				flurryUnity.Instance.logEvent("InterstitialAdServed");
				index = SceneIndex;
			
				if(SceneIndex != hXML.totalLevels+2){
					intrLoaded = true;
				}
			
				loadScene = true;
			}else{
				SceneManager.LoadSceneAsync(SceneIndex);
			}
		}else{
			SceneManager.LoadSceneAsync(SceneIndex);
		}
	}
}
