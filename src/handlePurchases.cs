/*
 * Handles in-app purchases through Unity IAP and rewarded video ads, and grants rewards by writing
 * values to handleXML storage. Start keeps the object alive across scene loads and initializes the
 * store only while the static controller is null. doPurchase and buySceneWithIndex start purchases
 * behind the purchaseInProgress lock, and ProcessPurchase turns the product id into a reward. Gem
 * ads set a flag that Update turns into 2 rubies. Instant-life ads try Chartboost first and fall
 * back to Unity Ads; a finished ad reloads the current scene.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Security;
using Facebook.Unity;
using UnityEngine.Advertisements;
using UnityEngine.SceneManagement;
using ChartboostSDK;

public class handlePurchases : MonoBehaviour, IStoreListener {

	[HideInInspector]
	public List<string> localPrice;
	
	/// <summary>
	/// These are static so they outlive scene loads, and later instances skip store initialization.
	/// </summary>
	private static IStoreController controller;
	private static IExtensionProvider extension;

	/// <summary>
	/// purchaseInProgress allows one purchase at a time. chartboostCompleted is set on completion
	/// and read, then cleared, on dismissal.
	/// </summary>
	private bool purchaseInProgress, iapInitialized, wasShowingAd, chartboostCompleted;
	private handleXML hXML;
	/// <summary>
	/// Set by buySceneWithIndex and read by writeLevel when the skip product is delivered.
	/// </summary>
	private int levelToWrite;

	void Start()
	{
		hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
		localPrice = new List<string>();
		DontDestroyOnLoad(gameObject);
		if (controller == null)
		{
			var module = StandardPurchasingModule.Instance();
			var builder = ConfigurationBuilder.Instance(module);
			// doPurchase and buySceneWithIndex choose products by position in
			// controller.products.all. They treat 3 as remove-ads and 4 as skip, so those indexes
			// depend on that list following this order.
			builder.AddProduct("tapdash.ruby.heap", ProductType.Consumable,
				new IDs() {{ "tapdash.ruby.heap", GooglePlay.Name }});
			builder.AddProduct("tapdash.ruby.sack", ProductType.Consumable,
				new IDs() {{ "tapdash.ruby.sack", GooglePlay.Name }});
			builder.AddProduct("tapdash.ruby.crate", ProductType.Consumable,
				new IDs() {{ "tapdash.ruby.crate", GooglePlay.Name }});
			builder.AddProduct("tapdash.remove.ads", ProductType.NonConsumable,
				new IDs() {{ "tapdash.remove.ads", GooglePlay.Name }});
			builder.AddProduct("tapdash.skip", ProductType.Consumable, new IDs() {{ "tapdash.skip", GooglePlay.Name }});

			UnityPurchasing.Initialize(this, builder);
		}
		cacheChartboostVideo();
	}

	/// <summary>
	/// The flag is cleared before the grant, so one finished gem ad gives exactly 2 rubies once.
	/// </summary>
	void Update()
	{
		if(wasShowingAd)
		{
			wasShowingAd = false;
			writeRuby(2);
		}
	}

	public void OnInitialized(IStoreController cntrlr, IExtensionProvider extn)
	{
		controller = cntrlr;
		extension = extn;
		iapInitialized = true;
	}

	/// <summary>
	/// Any reason not listed here fails without a dialog.
	/// </summary>
	public void OnInitializeFailed(InitializationFailureReason reason)
	{
		switch (reason)
		{
			case InitializationFailureReason.AppNotKnown:
				showDialog("Billing Initialization Failed : Unknown Application");
				break;
			case InitializationFailureReason.NoProductsAvailable:
				showDialog("Billing Initialization Failed : Product not found. Contact developer");
				break;
			case InitializationFailureReason.PurchasingUnavailable:
				showDialog("Billing Initialization Failed : Billing disabled");
				break;
		}
	}

	/// <summary>
	/// The lock is released first. Every path returns Complete, including unknown products and the
	/// security exception, so the store treats each delivered purchase as consumed.
	/// </summary>
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
	{
		purchaseInProgress = false;

		try
		{
			if (String.Equals(e.purchasedProduct.definition.id, "tapdash.ruby.heap", StringComparison.Ordinal))
			{
				writeRuby(10);
				flurryUnity.Instance.logEvent("GemsPurchased_10");
			}
			else if (String.Equals(e.purchasedProduct.definition.id, "tapdash.ruby.sack", StringComparison.Ordinal))
			{
				writeRuby(30);
				flurryUnity.Instance.logEvent("GemsPurchased_30");
			}
			else if (String.Equals(e.purchasedProduct.definition.id, "tapdash.ruby.crate", StringComparison.Ordinal))
			{
				writeRuby(500);
				flurryUnity.Instance.logEvent("GemsPurchased_500");
			}
			else if (String.Equals(e.purchasedProduct.definition.id, "tapdash.remove.ads", StringComparison.Ordinal))
			{
				writeAds();
				flurryUnity.Instance.logEvent("AdsDisabled");
			}
			else if (String.Equals(e.purchasedProduct.definition.id, "tapdash.skip", StringComparison.Ordinal))
			{
				writeLevel();
				flurryUnity.Instance.logEvent("LevelPurchased");
			}
			else
			{
				showDialog("Purchase Failed : Unrecognized product");
				return PurchaseProcessingResult.Complete;
			}
		}
		catch (IAPSecurityException)
		{
			showDialog("Invalid reciept found");
		}

		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product item, PurchaseFailureReason reason)
	{
		purchaseInProgress = false;
		showDialog("Purchase Failed : " + reason.ToString());
	}

	/// <summary>
	/// Adds to the stored "gems" value; for example, a stored "25" plus 10 writes "35". int.Parse
	/// throws if the stored value is not numeric. The text updates only if that object exists in
	/// the scene.
	/// </summary>
	void writeRuby(int rubyCount)
	{
		showDialog("You have got "+rubyCount.ToString()+" rubies");
		rubyCount = rubyCount + int.Parse(hXML.fetchData("gems"));
		hXML.writeData("gems", rubyCount.ToString());
		GameObject textObj = GameObject.Find("totalGemsText");
		if (textObj != null)
		{
			textObj.GetComponent<Text>().text = rubyCount.ToString();
		}
	}

	/// <summary>
	/// A stored "1" means ads are removed, so a repeat grant only shows a dialog.
	/// </summary>
	void writeAds()
	{
		if (!String.Equals(hXML.fetchData("disableads"), "1"))
		{
			hXML.writeData("disableads", "1");
		}
		else
		{
			showDialog("Advertisements already removed");
		}
	}

	/// <summary>
	/// TryParse leaves 0 when the stored value is missing or invalid, so that case writes 1. The
	/// scene loaded is the build index saved in levelToWrite.
	/// </summary>
	void writeLevel()
	{
		int levelCount = 0;
		int.TryParse(hXML.fetchData("totalLevelsUnlocked"), out levelCount);
		levelCount = levelCount+1;
		hXML.writeData("totalLevelsUnlocked", levelCount.ToString());
		hXML.writeData("lastLevel", levelToWrite.ToString());
		SceneManager.LoadSceneAsync(levelToWrite);
	}

	/// <summary>
	/// 100 means a rewarded gem ad; any other value is a product position.
	/// </summary>
	public void doPurchase(int productIndex)
	{
		if (productIndex == 100)
		{
			//Reward
			if (Advertisement.isSupported)
			{
				if (Advertisement.isInitialized)
				{
					if (Advertisement.IsReady())
					{
						ShowOptions opt = new ShowOptions();
						opt.resultCallback = optCallback;
						Advertisement.Show(null, opt);
					}
					else
					{
						showDialog("Reward Advertisement is not ready, please try again");
					}
				}
				else
				{
					showDialog("Reward Advertisement was not initialized successfully\nPlease try again in your next Tap Dash session");
				}
			}
			else
			{
				showDialog("Reward Advertisements not supported on current platform");
			}
		}
		else
		{
			//Everything else
			if (controller != null)
			{
				if (!purchaseInProgress)
				{
					purchaseInProgress = true;
					// Remove-ads is bought only when the stored flag is exactly "0"; any other
					// value is reported as already removed.
					if (productIndex != 3)
					{
						// The lock is released later by ProcessPurchase or OnPurchaseFailed.
						controller.InitiatePurchase(controller.products.all[productIndex]);
					}
					else
					{
						if (String.Equals(hXML.fetchData("disableads"), "0"))
						{
							controller.InitiatePurchase(controller.products.all[productIndex]);
						}
						else
						{
							purchaseInProgress = false;
							showDialog("Advertisements already removed");
						}
					}
				}
				else
				{
					showDialog("A purchase is in progress. Please try again later");
				}
			}
			else
			{
				showDialog("Billing was not initialized successfully");
			}
		}
	}

	/// <summary>
	/// Only Finished grants gems, and it does so through the flag read in Update.
	/// </summary>
	void optCallback(ShowResult res)
	{
		switch (res)
		{
			case ShowResult.Failed:
				showDialog("Showing reward advertisement failed, please try again later");
				break;
			case ShowResult.Finished:
				wasShowingAd = true;
				flurryUnity.Instance.logEvent("FreeGemsEarned");
				break;
			case ShowResult.Skipped:
				showDialog("Please watch full video to earn free gems");
				break;
		}
	}

	public void buySceneWithIndex(int index)
	{
		if (controller != null)
		{
			if (!purchaseInProgress)
			{
				purchaseInProgress = true;
				levelToWrite = index;
				controller.InitiatePurchase(controller.products.all[4]);
			}
			else
			{
				showDialog("A purchase is in progress. Please try again later");
			}
		}
		else
		{
			showDialog("Billing was not initialized successfully");
		}
	}

	/// <summary>
	/// Off Apple platforms, restoring only checks whether the remove-ads product has a receipt and,
	/// if so, reapplies the flag.
	/// </summary>
	public void restorePurchases()
	{
		if (extension == null)
		{
			showDialog("Restore Failed : Billing was not initialised");
		}
		else
		{
			if ((Application.platform != RuntimePlatform.IPhonePlayer) && (Application.platform != RuntimePlatform.OSXPlayer))
			{
				var product = controller.products.WithStoreSpecificID("tapdash.remove.ads");
				if (product.hasReceipt)
				{
					writeAds();
				}
				else
				{
					showDialog("Found nothing to restore");
				}
			}
			else
			{
				var apple = extension.GetExtension<IAppleExtensions>();

				apple.RestoreTransactions((bool result) =>
				{
					Debug.Log("Apple Puchase Restore is not implemented from developer end. Contact Developer");
				});
			}
		}
	}

	/// <summary>
	/// Each call appends, so calling twice leaves each price in the list twice. It returns false
	/// and adds nothing before the store is initialized.
	/// </summary>
	public bool callPrice()
	{
		if (iapInitialized)
		{
			foreach (var product in controller.products.all)
			{
				localPrice.Add(product.metadata.localizedPriceString);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// If no Chartboost video is cached, it asks for one and then reports whether Unity Ads can
	/// show instead.
	/// </summary>
	public bool isRewardVideoReady()
	{
		if (Chartboost.hasRewardedVideo(CBLocation.Default))
		{
			return true;
		}
		cacheChartboostVideo();
		if (Advertisement.isSupported)
		{
			if (Advertisement.isInitialized)
			{
				if (Advertisement.IsReady())
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A Chartboost outcome arrives through rvCompleted and rvDismissed; a Unity Ads outcome
	/// arrives through instLfCallBack.
	/// </summary>
	public void giveInstantLife()
	{
		if (Chartboost.hasRewardedVideo(CBLocation.Default))
		{
			Chartboost.showRewardedVideo(CBLocation.Default);
		}
		else if (Advertisement.isSupported)
		{
			if (Advertisement.isInitialized)
			{
				if (Advertisement.IsReady())
				{
					ShowOptions opt = new ShowOptions();
					opt.resultCallback = instLfCallBack;
					Advertisement.Show(null, opt);
				}
				else
				{
					showDialog("Reward Advertisement is not ready, please try again");
				}
			}
			else
			{
				showDialog("Reward Advertisement was not initialized successfully\nPlease try again in your next Tap Dash session");
			}
		}
		else
		{
			showDialog("Reward Advertisements not supported on current platform");
		}
	}

	/// <summary>
	/// Finished marks a custom start position and reloads the active scene. Failed or Skipped hand
	/// control back through gameOver.toggleUI.
	/// </summary>
	void instLfCallBack(ShowResult res)
	{
		Boolean temp = false;
		switch (res)
		{
			case ShowResult.Failed:
				showDialog("Advertisement could not be loaded, please try again later");
				GameObject.FindGameObjectWithTag("GameController").GetComponent<gameOver>().toggleUI();
				break;
			case ShowResult.Finished:
				gameObject.GetComponent<setPlayerInitPos>().isCustomPos = true;
				flurryUnity.Instance.logEvent("InstantLifeGained");
				temp = true;
				break;
			case ShowResult.Skipped:
				showDialog("Please watch full video");
				GameObject.FindGameObjectWithTag("GameController").GetComponent<gameOver>().toggleUI();
				break;
		}
		if (temp)
		{
			SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
		}
	}

	/// <summary>
	/// Handlers are removed before being added, so repeated calls from Start, rvLoadFailed,
	/// rvDismissed and isRewardVideoReady leave each one subscribed once.
	/// </summary>
	void cacheChartboostVideo()
	{
		Chartboost.cacheRewardedVideo(CBLocation.Default);
		unregisterChartboostEvents();
		Chartboost.didDismissRewardedVideo += rvDismissed;
		Chartboost.didCompleteRewardedVideo += rvCompleted;
		Chartboost.didFailToLoadRewardedVideo += rvLoadFailed;
	}

	void rvLoadFailed(CBLocation arg1, CBImpressionError arg2)
	{
		cacheChartboostVideo();
	}

	void rvCompleted(CBLocation arg1, int arg2)
	{
		gameObject.GetComponent<setPlayerInitPos>().isCustomPos = true;
		flurryUnity.Instance.logEvent("InstantLifeGained");
		chartboostCompleted = true;
	}

	/// <summary>
	/// Dismissal decides the outcome. A completed video reloads the scene; otherwise it is treated
	/// like a skip. A new video is then cached.
	/// </summary>
	void rvDismissed(CBLocation obj)
	{
		if (chartboostCompleted)
		{
			chartboostCompleted = false;
			SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().buildIndex);
		}
		else
		{
			showDialog("Please watch full video");
			GameObject.FindGameObjectWithTag("GameController").GetComponent<gameOver>().toggleUI();
		}
		cacheChartboostVideo();
	}

	void unregisterChartboostEvents()
	{
		Chartboost.didDismissRewardedVideo -= rvDismissed;
		Chartboost.didCompleteRewardedVideo -= rvCompleted;
		Chartboost.didFailToLoadRewardedVideo -= rvLoadFailed;
	}

	private void showDialog(string msg)
	{
		AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject jobject = jclass.GetStatic<AndroidJavaObject>("currentActivity");
		jobject.Call("runOnUiThread", new AndroidJavaRunnable(() => {
			AndroidJavaObject alertDialogBuilder = new AndroidJavaObject("android/app/AlertDialog$Builder", jobject);
			alertDialogBuilder.Call<AndroidJavaObject>("setMessage", msg);
			alertDialogBuilder.Call<AndroidJavaObject>("setCancelable", false);
			alertDialogBuilder.Call<AndroidJavaObject>("setPositiveButton", "Ok", new PositiveButtonListener(this));
			AndroidJavaObject alertDialog = alertDialogBuilder.Call<AndroidJavaObject>("create");
			alertDialog.Call("show");
		}));
	}

	class PositiveButtonListener : AndroidJavaProxy
	{
		public PositiveButtonListener(handlePurchases hP) : base("android.content.DialogInterface$OnClickListener") {}

		public void onClick(AndroidJavaObject obj, int value)
		{
			
		}
	}
}
