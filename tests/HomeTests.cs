/*
 * Covers start-up saving, the home screen, the back key and settings by driving Play with commands
 * and reading its printed lines, saved values through Save, and component state. Play takes pairs
 * of save keys and values to start from, and Restart starts again over the same save folder, as
 * the damaged-save case relies on.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class SaveDataTests
{
	[Fact]
	public void FirstStartWritesTheDefaultsThatEveryScreenReadsBack()
	{
		using Play p = new Play();
		Assert.Equal("1", p.Save("music"));
		Assert.Equal("no", p.Save("isRated"));
		Assert.Equal("null", p.Save("badgeOwnerLevels"));
		// Per-level lists hold 100 space-separated entries, matching totalLevels of 100; every
		// lastPos entry starts as 0.0,0.0,100,100.
		Assert.Equal(100, p.Save("levelTiming").Split(' ').Length);
		Assert.Equal(100, p.Save("lastPos").Split(' ').Count(e => e == "0.0,0.0,100,100"));
		handleXML xml = p.Get<handleXML>("GameController");
		xml.writeData("gems", "42");
		Assert.Equal("42", xml.fetchData("gems"));
		Assert.Equal("100", xml.fetchData("totalLevels"));
	}

	[Fact]
	public void ADamagedSaveShowsTheDialogAndOkQuits()
	{
		using Play p = new Play();
		// An unclosed element makes the file unreadable, so the restart shows the load dialog and
		// quits only once ok is pressed.
		File.WriteAllText(Path.Combine(p.Dir, "cgProjectData.xml"), "<dataRoot><gems>");
		p.Restart();
		Assert.Contains("[dialog] fetchData Loading XML : FAILED", p.Out);
		Assert.DoesNotContain("[quit]", p.Out);
		p.Run("ok");
		Assert.Contains("[quit]", p.Out);
	}
}

public class HomeTests
{
	[Fact]
	public void PlayLoadsLevelSelectOnceHoweverOftenPressedWithAClick()
	{
		using Play p = new Play();
		p.Lines();
		// Two clicks still give one scene load, to level select, and hide the banner ad.
		p.Run("click playButton", "click playButton", "wait 0.1");
		string[] lines = p.Lines();
		Assert.Single(lines, l => l.StartsWith("[scene]"));
		Assert.Contains("[scene] 102 levelSelectScene", lines);
		Assert.Contains("[ad] banner hidden", lines);
	}

	[Fact]
	public void FacebookPageOpensTheAppWhenInstalledElseTheWeb()
	{
		using Play p = new Play();
		// Without the Facebook app the first click opens the web page; once the package is
		// installed the second opens the app's page address.
		p.Run("click facebookPageButton", "install com.facebook.katana", "click facebookPageButton");
		string[] urls = p.Lines().Where(l => l.StartsWith("[url]")).ToArray();
		Assert.Equal(new[] { "[url] https://www.facebook.com/examplestudio", "[url] fb://page/000000000000000" }, urls);
	}

	[Fact]
	public void ShareSendsATextIntentThroughAChooserAndAnalyticsRecords()
	{
		using Play p = new Play();
		Assert.Contains("[flurry] session started", p.Lines());
		p.Run("click shareButton", "click facebookPageButton");
		string[] lines = p.Lines();
		// The share text carries the store page for Application.bundleIdentifier and goes out
		// through a chooser.
		Assert.Contains(lines, l => l.StartsWith("[intent] android.intent.action.SEND type=text/plain") && l.Contains("details?id=com.example.game") && l.EndsWith("via chooser \"Share Via\""));
		Assert.Contains("[flurry] event ReachedFacebook recorded", lines);
	}

	[Fact]
	public void MusicSyncerStoresItsIndexAndLoadsLevelOne()
	{
		using Play p = new Play();
		p.Run("click musicSyncer");
		Assert.Contains("[scene] 1 level1", p.Out);
		// The syncer's index is kept on the singleton as an unsigned 1.
		Assert.Equal(1u, singletonClass.instance.camRotationEnumIndex);
	}
}

public class BackKeyTests
{
	[Fact]
	public void BackQuitsHomeAndLeadsHomeOrToLevelSelectElsewhere()
	{
		using Play p = new Play();
		p.Lines();
		p.Run("load 101", "key Escape", "load 103", "key Escape", "load 5", "key Escape");
		// Each load line is followed by where Escape leads: settings to home, theme unlock and a
		// level to level select.
		Assert.Equal(new[] { "[scene] 101 settingsScene", "[scene] 0 homeScene", "[scene] 103 unlockTheme", "[scene] 102 levelSelectScene", "[scene] 5 level5", "[scene] 102 levelSelectScene" },
			p.Lines().Where(l => l.StartsWith("[scene]")).ToArray());
		p.Run("load 0", "key Escape");
		Assert.Contains("[quit]", p.Out);
	}

	[Fact]
	public void OnlineUnratedPlayersWithTwentyLevelsAreAskedToRate()
	{
		using Play p = new Play(("totalLevelsUnlocked", "20"));
		// With 20 levels, online and unrated, Escape opens the rating window instead of quitting.
		p.Run("key Escape");
		Assert.DoesNotContain("[quit]", p.Out);
		Assert.True(p.Get<Transform>("ratingWindowPanel").gameObject.activeSelf);
		p.Run("click nowButton");
		Assert.Equal("yes", p.Save("isRated"));
		Assert.Contains("[url] http://play.google.com/store/apps/details?id=com.example.game", p.Out);
		// Rating now has saved yes and opened the store page; later hides the window within 0.3 s,
		// and by then a quit has been printed.
		p.Run("click laterButton", "wait 0.3");
		Assert.False(p.Get<Transform>("ratingWindowPanel").gameObject.activeSelf);
		Assert.Contains("[quit]", p.Out);
	}

	[Fact]
	public void OfflineOrRatedPlayersQuitAtOnce()
	{
		using Play p = new Play(("totalLevelsUnlocked", "20"));
		// Going offline, or having rated already, skips the prompt and quits at once.
		p.Run("online off", "key Escape");
		Assert.Contains("[quit]", p.Out);
		using Play rated = new Play(("totalLevelsUnlocked", "30"), ("isRated", "yes"));
		rated.Run("key Escape");
		Assert.Contains("[quit]", rated.Out);
	}

	[Fact]
	public void BackDoesNothingWhileMoreGamesShow()
	{
		using Play p = new Play();
		// While the more-games view shows, Escape is ignored; once it is closed, Escape quits.
		p.Run("wait 1", "click moreGamesButton", "key Escape", "wait 0.2");
		Assert.DoesNotContain("[quit]", p.Out);
		p.Run("wait 7", "click closeButton", "wait 0.3", "key Escape");
		Assert.Contains("[quit]", p.Out);
	}
}

public class SettingsTests
{
	[Fact]
	public void TogglesFlipTheirSpriteAndSaveAndSoundMutesMusicAndClicks()
	{
		using Play p = new Play();
		// Turning sound off saves music 0 and mutes this scene's music and click sources, and
		// later loads start muted too.
		p.Run("load 101", "click notificationsButton", "click soundButton");
		Assert.Contains("sprite=off", p.Show("notificationsButton"));
		Assert.Contains("sprite=off", p.Show("soundButton"));
		Assert.Equal("0", p.Save("notification"));
		Assert.Equal("0", p.Save("music"));
		Assert.Equal(0f, p.Get<AudioSource>("ambientAudio_PFB").volume);
		Assert.Equal(0f, p.Get<AudioSource>("button").volume);
		p.Run("load 1", "wait 0.1");
		Assert.Equal(0f, p.Get<AudioSource>("collectable").volume);
		Assert.Equal(0f, p.Get<AudioSource>("purchaseAudio").volume);
		// Back in settings the sound toggle still shows off, and turning it on restores music 1
		// and full volume.
		p.Run("load 101", "wait 0.1");
		Assert.Contains("sprite=off", p.Show("soundButton"));
		p.Run("click soundButton");
		Assert.Equal("1", p.Save("music"));
		Assert.Equal(1f, p.Get<AudioSource>("ambientAudio_PFB").volume);
	}

	[Fact]
	public void CreditsOpenAndOkClosesThemAndLinksOpen()
	{
		using Play p = new Play();
		p.Run("load 101", "click creditsButton");
		Assert.Contains("active=true", p.Show("creditsBlocker"));
		p.Run("click okButton");
		Assert.Contains("active=false", p.Show("creditsBlocker"));
		// Privacy and Twitter links open in order, Twitter first on the web and then in its app
		// once installed; back then returns home.
		p.Run("click privacyButton", "click twitterButton", "install com.twitter.android", "click twitterButton", "click backButton", "wait 0.1");
		string[] lines = p.Lines();
		Assert.Equal(new[] { "[url] http://www.sybetia.example/privacy.html", "[url] http://www.twitter.com/sybetia", "[url] twitter://user?user_id=TWITTER_USER_ID" },
			lines.Where(l => l.StartsWith("[url]")).ToArray());
		Assert.Contains("[scene] 0 homeScene", lines);
	}
}
