/*
 * Covers the promotion lists fetched after the app starts, using Play's configure action, which
 * changes device and web settings before the first frame of each start: which games are listed,
 * icons and banner images cached under device storage, the floating bubbles, the big banner, the
 * promotion icon on level select and in levels, download timeouts, and the offline, no-ads and
 * missing-list cases. Lists is evaluated on each use, so it reads the singleton of the current
 * start.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MoreGamesTests
{
	static removedMoreGames_Singleton Lists => GameObject.FindGameObjectWithTag("singletonObj").GetComponent<removedMoreGames_Singleton>();

	[Fact]
	public void TheListSkipsThisAndInstalledGamesAndIconsAreCached()
	{
		using Play p = new Play(() => AndroidDevice.Installed.Add("com.example.cubedrift"));
		p.Run("wait 0.5");
		// With one game marked installed, six entries remain and the more-games button becomes
		// usable.
		Assert.Equal(new[] { "1", "3", "4", "5", "6", "8" }, Lists.moreGamesData.Select(g => g[0]).ToArray());
		Assert.True(p.Get<Button>("moreGamesButton").interactable);
		Assert.True(File.Exists(Path.Combine(AndroidDevice.StoragePath, "sybetia", "i_1_1.png")));
		Assert.False(File.Exists(Path.Combine(AndroidDevice.StoragePath, "sybetia", "i_2_1.png")));
	}

	[Fact]
	public void CachedIconsAreReadWithoutDownloading()
	{
		string web = null;
		using Play p = new Play(() => WWW.Root = web ?? WWW.Root);
		p.Run("wait 0.5");
		web = Path.Combine(p.Dir, "web");
		Directory.CreateDirectory(Path.Combine(web, "www.promo-host.example"));
		File.Copy(Path.Combine(WWW.Root, "www.promo-host.example", "linksGBMore.txt"), Path.Combine(web, "www.promo-host.example", "linksGBMore.txt"));
		p.Restart();
		p.Run("wait 0.5");
		Assert.True(p.Get<Button>("moreGamesButton").interactable);
		Assert.False(p.Get<Transform>("bannerPanel").gameObject.activeSelf);
	}

	[Fact]
	public void BubblesFloatInTheScreenATapOpensAndRemovesAGameAndCloseHidesThem()
	{
		using Play p = new Play();
		p.Run("wait 1");
		p.Lines();
		p.Run("click moreGamesButton");
		Assert.Contains("[flurry] event MoreGamesRequested recorded", p.Lines());
		Assert.True(Lists.moreGameShowing);
		// Five bubbles appear; the close button shows after about 7 seconds, and 10 seconds later
		// every bubble body is still within a 0.1 margin of the viewport.
		Assert.Equal(5, UnityEngine.Object.FindObjectsOfType(typeof(bubbleClick)).Length);
		p.Run("wait 7.1");
		Assert.True(p.Get<Transform>("closeButtonPanel").gameObject.activeSelf);
		p.Run("wait 10");
		foreach (moveWorldPosObject body in UnityEngine.Object.FindObjectsOfType(typeof(moveWorldPosObject)).Cast<moveWorldPosObject>())
		{
			Vector3 v = Camera.main.WorldToViewportPoint(body.transform.position);
			Assert.True(v.x > -0.1f && v.x < 1.1f && v.y > -0.1f && v.y < 1.1f);
		}
		Vector3 before = GameObject.Find("bubbleBody(Clone)").transform.position;
		// Dragging moves a bubble body; tapping one opens its game, records index 0 as removed and
		// leaves four bubbles.
		p.Run("drag bubble(Clone) 300 600 400 700", "wait 0.1");
		Assert.True((GameObject.Find("bubbleBody(Clone)").transform.position - before).magnitude > 0.1f);
		p.Run("click bubble(Clone)", "wait 0.1");
		Assert.Contains("[url] http://play.google.com/store/apps/details?id=com.example.skyhopper", p.Out);
		Assert.Equal(new[] { 0 }, Lists.gameRemoved.ToArray());
		Assert.Equal(4, UnityEngine.Object.FindObjectsOfType(typeof(bubbleClick)).Length);
		// Close removes every bubble and brings the big banner back.
		p.Run("click closeButton", "wait 0.2");
		Assert.Empty(UnityEngine.Object.FindObjectsOfType(typeof(bubbleClick)));
		Assert.False(Lists.moreGameShowing);
		Assert.True(p.Get<Transform>("bannerPanel").gameObject.activeSelf);
	}

	[Fact]
	public void TheBigBannerOpensItsGameAndMovesToTheNext()
	{
		using Play p = new Play();
		p.Run("wait 0.5");
		Assert.True(p.Get<Transform>("bannerPanel").gameObject.activeSelf);
		// Tapping the banner opens its game and moves bigGameIndex to 1, with the banner still
		// shown and f_2_p_1.jpg in the cache.
		p.Run("click bannerPanel", "wait 0.3");
		Assert.Contains("[url] http://play.google.com/store/apps/details?id=com.example.skyhopper", p.Out);
		Assert.Equal(1, Lists.bigGameIndex);
		Assert.True(p.Get<Transform>("bannerPanel").gameObject.activeSelf);
		Assert.True(File.Exists(Path.Combine(AndroidDevice.StoragePath, "sybetia", "f_2_p_1.jpg")));
	}

	[Fact]
	public void ADownloadSlowerThanItsTimeoutIsDroppedForTheNext()
	{
		using Play p = new Play(() =>
		{
			// Latencies of 4 and 6 seconds on the first icon and first banner image exceed their
			// timeouts, so neither is cached after 8 seconds and the banner moves on to index 1
			// and is shown.
			WWW.Latency["http://www.promo-host.example/css/images/more/i_1_1.png"] = 4;
			WWW.Latency["http://www.promo-host.example/css/images/full/f_1_p_1.jpg"] = 6;
		});
		p.Run("wait 8");
		Assert.False(File.Exists(Path.Combine(AndroidDevice.StoragePath, "sybetia", "i_1_1.png")));
		Assert.False(File.Exists(Path.Combine(AndroidDevice.StoragePath, "sybetia", "f_1_p_1.jpg")));
		Assert.Equal(1, Lists.bigGameIndex);
		Assert.True(p.Get<Transform>("bannerPanel").gameObject.activeSelf);
	}

	[Fact]
	public void OfflineOrWithAdsRemovedTheHomeButtonsMoveDownAndNothingIsFetched()
	{
		using Play p = new Play(() => AndroidDevice.Online = false);
		p.Run("wait 0.5");
		// Offline, the home buttons move down to y -180 and no list is fetched; a second Play with
		// ads removed moves its buttons the same way and leaves the more-games button off.
		Assert.Equal(-180f, ((RectTransform)p.Get<Transform>("playButton")).anchoredPosition.y);
		Assert.Empty(Lists.moreGamesData);
		using Play removed = new Play(("disableads", "1"));
		removed.Run("wait 0.5");
		Assert.Equal(-180f, ((RectTransform)removed.Get<Transform>("settingsButton")).anchoredPosition.y);
		Assert.False(removed.Get<Button>("moreGamesButton").interactable);
	}

	[Fact]
	public void AMissingListLeavesTheButtonOff()
	{
		using Play p = new Play(() => WWW.Root = Path.Combine(Path.GetTempPath(), "no-such-web-" + Guid.NewGuid().ToString("N")));
		p.Run("wait 1");
		// A missing web root must fail quietly: no exception line, the button off and the list
		// empty.
		Assert.DoesNotContain("[exception]", p.Out);
		Assert.False(p.Get<Button>("moreGamesButton").interactable);
		Assert.Empty(Lists.moreGamesData);
	}
}

public class PromotionIconTests
{
	[Fact]
	public void TheIconSitsInItsCornerPulsesAndATapOpensItsGameAndMovesOn()
	{
		using Play p = new Play(() => AndroidDevice.Installed.Add("com.example.skyhopper"));
		// With one game marked installed, the level-select icon sits at the top-right anchor and
		// pulses, its renderer alpha changing within 0.3 seconds; each tap opens a game and
		// advances gameIconIndex, and the in-level icon continues from the same index.
		p.Run("load 102", "wait 0.5");
		RectTransform icon = (RectTransform)p.Get<Transform>("gbIcon");
		Assert.Equal(new Vector2(1, 1), icon.anchorMin);
		Assert.Equal(1f, p.Get<Image>("gbIcon").color.a);
		float alpha = p.Get<Image>("gbIcon").canvasRenderer.GetAlpha();
		p.Run("wait 0.3");
		Assert.NotEqual(alpha, p.Get<Image>("gbIcon").canvasRenderer.GetAlpha());
		p.Run("click gbIcon");
		Assert.Contains("[url] http://play.google.com/store/apps/details?id=com.example.cubedrift", p.Out);
		removedMoreGames_Singleton lists = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<removedMoreGames_Singleton>();
		Assert.Equal(1, lists.gameIconIndex);
		p.Run("load 1", "wait 0.1");
		Assert.True(p.Get<Transform>("inGameGBIcon").gameObject.activeSelf);
		p.Lines();
		p.Run("click inGameGBIcon");
		Assert.Contains("[url] http://play.google.com/store/apps/details?id=com.example.orbitrun", p.Lines());
		Assert.Equal(2, lists.gameIconIndex);
		// With a cached icon deleted and the device offline, the level-select icon must still get
		// a sprite and print no exception line.
		File.Delete(Path.Combine(AndroidDevice.StoragePath, "sybetia", "i_2_1.png"));
		p.Run("online off", "load 102", "wait 0.5");
		Assert.DoesNotContain("[exception]", p.Out);
		Assert.NotNull(p.Get<Image>("gbIcon").sprite);
	}
}
