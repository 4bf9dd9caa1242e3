/*
 * Drives the game's Facebook login, race bar, score posts and leaderboard through Play, which runs
 * commands such as load, click, wait and tap, then checks printed lines, saved values and the
 * markers under blueLine. FacebookGraph holds the Facebook side's players, scores and failure
 * switches; they are set in a callback passed to Play or between runs to steer login, picture
 * downloads and score posts. Markers and Marker turn the bar into strings, so one comparison pins
 * each marker's place, texts and picture.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class FacebookTests
{
	/// <summary>
	/// Enumerating a Transform yields its children, so this gives blueLine's markers in child
	/// order.
	/// </summary>
	static Transform[] Markers(Play p) => p.Get<Transform>("blueLine").Cast<Transform>().ToArray();

	/// <summary>
	/// Anchored x with up to two decimals in invariant culture, then the texts of the second and
	/// third children and the first child's sprite name; a marker without a sprite ends in a space,
	/// as in "38.99 2 7 ".
	/// </summary>
	static string Marker(Transform m) =>
		((RectTransform)m).anchoredPosition.x.ToString("0.##", System.Globalization.CultureInfo.InvariantCulture) + " " + m.GetChild(1).GetComponent<Text>().text + " " + m.GetChild(2).GetComponent<Text>().text + " " + m.GetChild(0).GetComponent<Image>().sprite?.name;

	[Fact]
	public void LoginInALevelDrawsTheRaceBarAndSyncsUnlockedLevels()
	{
		using Play p = new Play();
		p.Run("load 1", "click fbButton", "wait 0.6");
		string[] lines = p.Lines();
		Assert.Contains("[facebook] login asks public_profile,user_friends,user_games_activity", lines);
		Assert.Contains("[facebook] login asks publish_actions", lines);
		Assert.Equal(3, lines.Count(l => l.Contains("/picture?type=square&height=60&width=60")));
		Assert.Equal("3", p.Save("totalLevelsUnlocked"));
		Assert.False(p.Get<Button>("fbButton").gameObject.activeSelf);
		// Markers come in rising x; only the first carries blueBorder, and its picture is that of
		// player id 1001.
		Assert.Equal(new[] { "16.71 3 3 blueBorder", "38.99 2 7 ", "66.84 1 12 " }, Markers(p).Select(Marker).ToArray());
		Assert.Equal("picture of 1001", Markers(p)[0].GetComponent<Image>().sprite.name);
		p.Run("wait 4", "click cancelLifeButton", "wait 1.5");
		Assert.True(p.Get<Transform>("raceBarPanel").gameObject.activeInHierarchy);
		p.Run("click inviteButton");
		Assert.Contains("[facebook] app request \"Invite Friends\": Hey! Downlad this super cool game. Lets Play!", p.Lines());
	}

	[Fact]
	public void AWinBeyondTheScorePostsItAndRedrawsTheBar()
	{
		using Play p = new Play();
		p.Run("load 5", "click fbButton", "wait 2.4", "tap", "wait 3");
		// Winning level 5 posts 6, FacebookGraph's first player now holds it, and the blueBorder
		// marker moves to 33.42.
		Assert.Contains("[facebook] POST me/scores score=6", p.Out);
		Assert.Equal(6, FacebookGraph.Players[0].Score);
		Assert.Equal("33.42 3 6 blueBorder", Marker(Markers(p).Single(m => m.GetChild(0).GetComponent<Image>().sprite?.name == "blueBorder")));
		p.Run("load 3", "wait 2.5", "tap", "wait 3");
		// The level 3 win stays under the posted 6, so the single POST line is the earlier one.
		Assert.Single(p.Lines(), l => l.Contains("POST"));
		// A new id for the third player makes the next redraw fetch a picture not seen before,
		// which must not throw.
		FacebookGraph.Players[2].Id = "1004";
		p.Run("load 6", "wait 2.5", "tap", "wait 3");
		Assert.Contains("[facebook] POST me/scores score=7", p.Out);
		Assert.DoesNotContain("[exception]", p.Out);
		Assert.Contains(Markers(p), m => m.GetComponent<Image>().sprite.name == "picture of 1004");
	}

	[Fact]
	public void APlayerWithoutAScoreRacesTheFriendsAndPostsTheFirstWin()
	{
		using Play p = new Play(() => FacebookGraph.Players[0].Score = null);
		p.Run("load 1", "click fbButton", "wait 0.6");
		// With no own score, pictures are requested for two players only.
		Assert.Equal(2, p.Out.Split('\n').Count(l => l.Contains("/picture?")));
		p.Run("load 1", "wait 2.5", "tap", "wait 3");
		Assert.DoesNotContain("[exception]", p.Out);
		Assert.Contains("[facebook] POST me/scores score=2", p.Out);
		Assert.Equal("11.14 3 2 blueBorder", Marker(Markers(p).Single(m => m.GetChild(0).GetComponent<Image>().sprite?.name == "blueBorder")));
	}

	[Fact]
	public void SettingsLogsInAndOutAndTheNextStartLogsInAgain()
	{
		using Play p = new Play();
		p.Run("load 101", "click facebookButton");
		Assert.Equal("1", p.Save("fbStatus"));
		Assert.Contains("sprite=loggedIn", p.Show("facebookButton"));
		// Restart keeps the save folder; with fbStatus saved as 1, FB is logged in again on the
		// new start.
		p.Restart();
		Assert.True(FB.IsLoggedIn);
		p.Run("load 101", "click facebookButton");
		Assert.Equal("0", p.Save("fbStatus"));
		Assert.Contains("sprite=loggedOut", p.Show("facebookButton"));
		Assert.False(FB.IsLoggedIn);
	}

	[Fact]
	public void ACancelledLoginOrAFailedPictureShowsItsDialog()
	{
		using Play p = new Play(() => FacebookGraph.CancelLogin = true);
		p.Run("load 1", "click fbButton", "load 101", "click facebookButton");
		Assert.Equal(2, p.Lines().Count(l => l == "[dialog] Facebook Login Failed : User cancelled operation"));
		FacebookGraph.CancelLogin = false;
		FacebookGraph.FailPictures = true;
		p.Run("click facebookButton");
		Assert.Contains(p.Lines(), l => l.StartsWith("[dialog] User Image Download Process Interrupted : "));
		Assert.Empty(GameObject.FindGameObjectWithTag("singletonObj").GetComponent<downloadImages>().userImages);
	}

	[Fact]
	public void ScoresOfZeroCountAsOneAndAHigherSaveRaisesTheOwnScore()
	{
		using Play p = new Play(("totalLevelsUnlocked", "10"));
		// A score of 0 is read as 1, and the saved 10 levels lift the own score to 10, giving 12,
		// 10, 1 from highest down.
		FacebookGraph.Players[2].Score = 0;
		p.Run("load 101", "click facebookButton");
		downloadImages data = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<downloadImages>();
		Assert.Equal(new[] { 12, 10, 1 }, data.score.ToArray());
		Assert.Equal("10", p.Save("totalLevelsUnlocked"));
	}

	[Fact]
	public void TheLeaderboardExplainsLogsInOrDrawsAtOnce()
	{
		using Play failed = new Play(() => FacebookGraph.InitFails = true);
		Assert.Contains("[dialog] Facebook SDK could not be initialized", failed.Out);
		failed.Run("load 102", "click fbButton");
		Assert.Contains("[dialog] Facebook was not initialized successfully", failed.Out);
		failed.Dispose();

		using Play p = new Play();
		p.Run("load 102", "wait 0.1");
		// Before login the leaderboard is empty; the login click draws its three markers at once,
		// fully opaque, and a reload draws the same ones.
		Assert.Empty(Markers(p));
		p.Run("click fbButton");
		Assert.Equal(3, Markers(p).Length);
		Assert.Equal(1f, p.Get<Image>("blueLine").color.a);
		p.Run("load 102", "wait 0.1");
		Assert.Equal(new[] { "16.71 3 3 blueBorder", "38.99 2 7 ", "66.84 1 12 " }, Markers(p).Select(Marker).ToArray());
	}
}
