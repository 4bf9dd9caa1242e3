/*
 * Runs ads, store purchases, rewarded videos and revives through Play against Chartboost, Google
 * Mobile Ads, Unity Ads and Unity IAP, steered by static switches such as FailLoads and
 * NextResult. Store opens scene 101 and its store window; purchases started from buttons are
 * answered unpaid here, so only CompletePurchase, called by the test itself, makes a payment go
 * through. Revive tests die on level 1 with no tap, press the instant-life button and check where
 * and when the ball starts again.
 */
using System.Linq;
using ChartboostSDK;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.Purchasing;
using Xunit;

public class AdsTests
{
	[Fact]
	public void WithAdsOnTheBannerAndNativeLoadAndScreensShowAndHideThem()
	{
		using Play p = new Play();
		// The start output is read once: the native ad must be hidden after it loads, and opening
		// scene 101 gives exactly two ad lines, native hidden then banner shown.
		string[] start = p.Lines();
		Assert.Contains("[ad] native loaded YOUR_NATIVE_AD_UNIT_ID", start);
		Assert.Contains("[ad] banner loaded YOUR_BANNER_AD_UNIT_ID", start);
		Assert.True(start.ToList().IndexOf("[ad] native hidden") > start.ToList().IndexOf("[ad] native loaded YOUR_NATIVE_AD_UNIT_ID"));
		p.Run("load 101", "wait 0.1");
		Assert.Equal(new[] { "[ad] native hidden", "[ad] banner shown" }, p.Lines().Where(l => l.StartsWith("[ad]")).ToArray());
	}

	[Fact]
	public void TheInterstitialIsChartboostsWhenCachedElseAdMobsElseNone()
	{
		using Play p = new Play();
		p.Run("load 1", "wait 0.1");
		handleAds ads = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<handleAds>();
		p.Lines();
		ads.showInterstitial(102);
		p.Run("wait 0.1");
		// The filters keep only Chartboost, interstitial and scene lines, so each check shows
		// which network served the ad and that the scene loads after it.
		Assert.Equal(new[] { "[ad] chartboost interstitial shown at Home Screen", "[scene] 102 levelSelectScene" }, p.Lines().Where(l => l.StartsWith("[ad] c") || l.StartsWith("[ad] i") || l.StartsWith("[scene]")).ToArray());
		// Level 5 gets the Google interstitial, and intrLoaded is true again afterwards.
		ads.showInterstitial(5);
		p.Run("wait 0.1");
		Assert.Equal(new[] { "[ad] interstitial shown", "[scene] 5 level5" }, p.Lines().Where(l => l.StartsWith("[ad] interstitial s") || l.StartsWith("[scene]")).ToArray());
		Assert.True(ads.intrLoaded);
		// With both networks failing to load, showInterstitial(0) loads the home scene with no ad
		// line.
		Chartboost.FailLoads = true;
		GoogleMobileAds.Common.AdService.FailLoads = true;
		ads.loadInterstitial();
		p.Lines();
		ads.showInterstitial(0);
		p.Run("wait 0.1");
		Assert.Equal(new[] { "[scene] 0 homeScene" }, p.Lines().Where(l => l.StartsWith("[ad] interstitial s") || l.StartsWith("[ad] c") || l.StartsWith("[scene]")).ToArray());
	}

	[Fact]
	public void WithAdsRemovedNothingLoadsAndScenesLoadDirectly()
	{
		using Play p = new Play(("disableads", "1"));
		// With ads removed, no ad line appears at all and home goes straight to level select.
		p.Run("load 1", "wait 4", "click cancelLifeButton", "click homeButton", "wait 0.1");
		string[] lines = p.Lines();
		Assert.DoesNotContain(lines, l => l.StartsWith("[ad]"));
		Assert.Contains("[scene] 102 levelSelectScene", lines);
	}
}

public class StoreTests
{
	static Play Store()
	{
		Play p = new Play();
		p.Run("load 101", "click storeButton");
		return p;
	}

	[Fact]
	public void TheWindowShowsTheStoresPricesAndHidesTheBannerUntilClosed()
	{
		using Play p = Store();
		Assert.Contains("active=true", p.Show("storeWindow"));
		// The five price texts, price0 to price4, hold the store's prices, with Free in slot 3,
		// the rewarded-video button.
		Assert.Equal(new[] { "$0.99", "$1.99", "$9.99", "Free", "$2.99" }, Enumerable.Range(0, 5).Select(i => p.Get<UnityEngine.UI.Text>("price" + i).text).ToArray());
		Assert.Equal("[ad] banner hidden", p.Lines().Last(l => l.StartsWith("[ad]")));
		p.Run("click storeCloseButton");
		Assert.Contains("active=false", p.Show("storeWindow"));
		Assert.Equal("[ad] banner shown", p.Lines().Last(l => l.StartsWith("[ad]")));
	}

	[Fact]
	public void PurchasesAreAnsweredUnpaidAndWriteNothingAndOneBlocksAnother()
	{
		using Play p = Store();
		// The two buttons are clicked with no wait between, so the second meets the first still
		// pending; the first is then declined and no gems are written.
		p.Run("click purchaseButton1", "click purchaseButton4", "wait 1");
		string[] lines = p.Lines();
		Assert.Contains("[store] purchase tapdash.ruby.sack $1.99: not paid", lines);
		Assert.Contains("[dialog] A purchase is in progress. Please try again later", lines);
		Assert.Contains("[dialog] Purchase Failed : PaymentDeclined", lines);
		Assert.Equal("0", p.Save("gems"));
		p.Run("click removeAdsButton", "wait 1");
		Assert.Contains("[store] purchase tapdash.remove.ads $2.99: not paid", p.Lines());
		Assert.Equal("0", p.Save("disableads"));
		p.Run("click restorePurchasesButton");
		Assert.Contains("[dialog] Found nothing to restore", p.Lines());
		// Two skip presses give one purchase line and the in-progress dialog.
		p.Run("load 1", "wait 4", "click cancelLifeButton", "click skipButton", "click skipButton", "wait 1");
		lines = p.Lines();
		Assert.Single(lines, l => l.StartsWith("[store] purchase tapdash.skip"));
		Assert.Contains("[dialog] A purchase is in progress. Please try again later", lines);
	}

	[Fact]
	public void ATestsOwnPaymentAddsGemsRemovesAdsOrBuysTheLevel()
	{
		using Play p = Store();
		// Completing the ruby sack saves 30 gems and remove-ads saves disableads 1; afterwards the
		// button and restore both answer that ads are already removed, two dialogs in all.
		UnityPurchasing.CompletePurchase("tapdash.ruby.sack");
		Assert.Equal("30", p.Save("gems"));
		UnityPurchasing.CompletePurchase("tapdash.remove.ads");
		Assert.Equal("1", p.Save("disableads"));
		p.Run("click purchaseButton4");
		Assert.Contains("[dialog] Advertisements already removed", p.Out);
		p.Run("click restorePurchasesButton");
		Assert.Equal(2, p.Lines().Count(l => l == "[dialog] Advertisements already removed"));
		p.Run("load 1", "wait 4", "click cancelLifeButton", "click skipButton");
		// Completing the skip unlocks level 2, records it as lastLevel and loads it.
		UnityPurchasing.CompletePurchase("tapdash.skip");
		p.Run("wait 0.1");
		Assert.Equal("2", p.Save("totalLevelsUnlocked"));
		Assert.Equal("2", p.Save("lastLevel"));
		Assert.Contains("[scene] 2 level2", p.Out);
	}

	[Fact]
	public void FreeGemsComeFromAFinishedRewardedVideoOnly()
	{
		using Play p = new Play();
		// The gem panel opens the store on scene 103, and the free button plays a rewarded video
		// worth 2 gems; skipped or failed results only show dialogs and leave the total at 2.
		p.Run("load 103", "click totalGemsTextPanel", "click purchaseButton3", "wait 0.1");
		Assert.Contains("[dialog] You have got 2 rubies", p.Out);
		Assert.Equal("2", p.Save("gems"));
		Assert.Equal("2", p.Get<UnityEngine.UI.Text>("totalGemsText").text);
		Advertisement.NextResult = ShowResult.Skipped;
		p.Run("click purchaseButton3", "wait 0.1");
		Advertisement.NextResult = ShowResult.Failed;
		p.Run("click purchaseButton3", "wait 0.1");
		Assert.Contains("[dialog] Please watch full video to earn free gems", p.Out);
		Assert.Contains("[dialog] Showing reward advertisement failed, please try again later", p.Out);
		Assert.Equal("2", p.Save("gems"));
	}
}

public class ReviveTests
{
	[Fact]
	public void AWatchedVideoRevivesAtTheLastWaypointAfterACountdown()
	{
		using Play p = new Play();
		// The Chartboost rewarded video revives the ball at (0, 0.77, 4.14) facing 90 degrees with
		// a countdown from 3; it holds still for those 3 seconds, then rolls on to win.
		p.Run("load 1", "wait 4", "click instantLifeButton", "wait 0.1");
		Assert.Contains("[ad] chartboost rewarded video watched at Default", p.Out);
		Transform player = p.Get<Transform>("Player");
		Assert.Equal(new Vector3(0, 0.77f, 4.14f), player.position);
		Assert.Equal(90f, player.rotation.eulerAngles.y, 2);
		Assert.Equal("3", p.Get<UnityEngine.UI.Text>("countdownText").text);
		p.Run("wait 3");
		Assert.Equal(new Vector3(0, 0.77f, 4.14f), player.position);
		p.Run("wait 1.5");
		Assert.True(p.Get<gameOver>("GameController").isGameWon);
	}

	[Fact]
	public void AReviveAtTheFirstWaypointAfterAWonLevelFacesAlongThePath()
	{
		using Play p = new Play();
		// Level 1 is won first, then level 3 is lost soon after its first tap; 4 seconds after the
		// revive the ball is on the path at 0.77 and ahead of the start z of -5.86.
		p.Run("load 1", "wait 2.5", "tap", "wait 3");
		Assert.True(p.Get<gameOver>("GameController").isGameWon);
		p.Run("load 3", "wait 1.5", "tap", "wait 2", "click instantLifeButton", "wait 4");
		Vector3 position = p.Get<Transform>("Player").position;
		Assert.Equal(0.77f, position.y, 2);
		Assert.True(position.z > -5.86f);
	}

	[Fact]
	public void WithoutChartboostUnityAdsRevivesAndASkippedVideoShowsTheResult()
	{
		using Play p = new Play();
		// Chartboost failing to load hands the revive to Unity Ads; a skipped video shows a dialog
		// and brings the result panel back instead.
		Chartboost.FailLoads = true;
		p.Run("load 1", "wait 4", "click instantLifeButton", "wait 0.1");
		Assert.Contains("[ad] unity ads video finished", p.Out);
		Assert.Equal(new Vector3(0, 0.77f, 4.14f), p.Get<Transform>("Player").position);
		Advertisement.NextResult = ShowResult.Skipped;
		p.Run("load 1", "wait 4", "click instantLifeButton", "wait 0.1");
		Assert.Contains("[dialog] Please watch full video", p.Out);
		Assert.Equal("comeIn", p.Get<Animator>("resultPanel").lastTrigger);
	}

	[Fact]
	public void EscapeDeclinesTheReviveAndResetsTheStart()
	{
		using Play p = new Play();
		// Escape declines the revive: the stored start is reset to (0, 0.77, -5.86) with rotation
		// 0, and level select loads.
		p.Run("load 1", "wait 4", "key Escape");
		setPlayerInitPos start = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<setPlayerInitPos>();
		Assert.Equal(new Vector3(0, 0.77f, -5.86f), start.playerPosition);
		Assert.Equal(0f, start.rotationY);
		Assert.Contains("[scene] 102 levelSelectScene", p.Out);
	}
}
