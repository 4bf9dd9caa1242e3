/*
 * Drives whole levels through Play, which sends text commands such as "load 1", "wait 2.5", "tap"
 * and "click name" to the game, then checks scene objects found by name and values read back from
 * the save file. Level 1 is the common fixture: a tap at 2.5 seconds turns the ball at its second
 * waypoint and it reaches the end, while with no tap the ball is off the path by 4 seconds. Save
 * seeds hold one space-separated entry per level, and the first entry is level 1's. Out keeps
 * everything printed since the last Lines or Restart.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using UnityEngine;
using Xunit;

public class PlayLevelTests
{
	/// <summary>Level 1 with the turn at wp2: the ball reaches the end.</summary>
	static Play Won(params (string, string)[] save)
	{
		Play p = new Play(save);
		p.Run("load 1", "wait 2.5", "tap", "wait 2.5");
		return p;
	}

	[Fact]
	public void ATapAtTheSecondWaypointTurnsTheBallToTheEndWithCameraAndBordersFollowing()
	{
		using Play p = new Play();
		p.Run("load 1", "wait 1");
		Transform player = p.Get<Transform>("Player");
		Assert.True(player.position.z > -5 && player.position.x == 0);
		Assert.True(p.Get<pathScript>("Player").timeInLevel > 0);
		// Clamping the camera-to-ball z gap to [-1, 1] leaves it unchanged only when the pivot is
		// within one unit of the ball: a gap of 0.4 passes, while 1.3 would clamp to 1 and fail.
		Assert.True(Mathf.Clamp(p.Get<Transform>("camPivot_PFB").position.z - player.position.z, -1, 1) == p.Get<Transform>("camPivot_PFB").position.z - player.position.z);
		Assert.True(System.Math.Abs(player.position.z - p.Get<Transform>("pathBorders").position.z) < 0.2f);
		// With no seeded save the default look is expected, so the exact green and the platform0
		// texture both belong to theme 0.
		Assert.Equal(0.5f, Camera.main.backgroundColor.g);
		Assert.Equal("platform0", p.Get<cameraEffectsHandler>("GameController").platMat.mainTexture.name);
		Assert.True(int.Parse(p.Get<UnityEngine.UI.Text>("fpsText").text) > 0);
		// The first UV is sampled before and after 1.5 seconds; a shift above 0.01 shows the
		// plane's texture coordinates change from frame to frame.
		Vector2 uv = p.Get<MeshFilter>("planeObject1").mesh.uv[0];
		p.Run("wait 1.5");
		Assert.True((p.Get<MeshFilter>("planeObject1").mesh.uv[0] - uv).magnitude > 0.01f);
		p.Run("tap", "wait 2.5");
		Assert.True(player.position.x > 5.5f);
		Assert.True(p.Get<gameOver>("GameController").isGameWon);
	}

	[Fact]
	public void ATapAtTheJumpWaypointClearsTheGapWhichHasNoGemsAndWithoutItTheBallFalls()
	{
		using Play p = new Play();
		p.Run("load 10", "wait 0.1");
		// Counted right after the load, so all 14 laid gems are present; each lies before x 6,
		// which keeps them off the gap the jump crosses.
		pickCollectable[] gems = UnityEngine.Object.FindObjectsOfType(typeof(pickCollectable)).Cast<pickCollectable>().ToArray();
		Assert.Equal(14, gems.Length);
		Assert.All(gems, g => Assert.True(g.transform.position.x < 6));
		// The tap at 2.4 seconds makes the turn and the one 1.15 seconds later is the jump; 0.3
		// seconds after it the ball is above 0.9, higher than its rolling height of 0.77.
		p.Run("wait 2.4", "tap", "wait 1.15", "tap", "wait 0.3");
		Transform player = p.Get<Transform>("Player");
		Assert.True(player.position.y > 0.9f);
		p.Run("wait 1");
		// Exactly 0.77 after landing, the same height the revive tests expect on the path.
		Assert.Equal(0.77f, player.position.y);
		Assert.True(p.Get<gameOver>("GameController").isGameWon);
		// The reload gives only the turning tap, so without the jump the ball drops below y 0 and
		// the level is lost.
		p.Run("load 10", "wait 2.5", "tap", "wait 2");
		Assert.False(p.Get<gameOver>("GameController").isGameWon);
		Assert.True(p.Get<Transform>("Player").position.y < 0);
	}

	[Fact]
	public void SpeedRisesWithTheLevel()
	{
		using Play p = new Play();
		// Level 11 is expected slower than level 10, so speed does not rise with every level; the
		// pairs 10/11 and 50/51 sit on either side of a change, and level 21 gives a value between
		// them.
		foreach ((int level, float speed) in new[] { (10, 5f), (11, 4.875f), (21, 5.25f), (50, 5.625f), (51, 6f) })
		{
			// A short wait lets the level's start code set the speed before it is read.
			p.Run("load " + level, "wait 0.1");
			Assert.Equal(speed, p.Get<pathScript>("Player").speed);
		}
	}

	[Fact]
	public void GemsLieAlongTheSegmentsAndArePickedUp()
	{
		using Play p = Won();
		// A won run takes all 14 gems of level 1, so score text, total and remaining count agree:
		// 14 shown, 14 total, 0 left.
		Assert.Equal("14", p.Get<UnityEngine.UI.Text>("scoreText").text);
		Assert.Equal(14, p.Get<gameOver>("GameController").totalGems);
		Assert.Equal(0, p.Get<gameOver>("GameController").gemsLeftForCurrentLevel);
		Assert.True(p.Get<AudioSource>("collectable").isPlaying);
		p.Run("wait 1");
		// The saved gem total is read only after one more second of frames.
		Assert.Equal("14", p.Save("gems"));
		// A long level of 100 gems, its later waypoints higher than the gems, counts its own gems from zero.
		p.Run("load 2");
		GameObject.Find("wp2").transform.position += new Vector3(0, 2, 86);
		GameObject.Find("wp3").transform.position += new Vector3(0, 2, 86);
		// Frames run on a background thread so Join can give up after ten seconds; if the second
		// of frames has not finished by then, the assertion fails instead of the test run
		// blocking.
		Thread frames = new Thread(() => p.Run("wait 1")) { IsBackground = true };
		frames.Start();
		Assert.True(frames.Join(10000));
		int left = p.Get<gameOver>("GameController").gemsLeftForCurrentLevel;
		// At least one gem must be taken, and the score counts only this level's gems: 37 left
		// must show "63".
		Assert.True(left < 100);
		Assert.Equal((100 - left).ToString(), p.Get<UnityEngine.UI.Text>("scoreText").text);
	}

	[Fact]
	public void GemsAlreadyCollectedAreNotLaidAgain()
	{
		using Play p = new Play(("lastPos", "0.0,0.0,5,14" + string.Concat(Enumerable.Repeat(" 0.0,0.0,100,100", 99))));
		p.Run("load 1", "wait 0.1");
		Assert.Equal(5, Object.FindObjectsOfType(typeof(pickCollectable)).Length);
		Assert.Equal("9", p.Get<UnityEngine.UI.Text>("scoreText").text);
		Assert.Equal(5, p.Get<gameOver>("GameController").gemsLeftForCurrentLevel);
	}
}

public class FallTests
{
	[Fact]
	public void LeavingThePathEndsTheGameOnceAndSavesWhereAndHowLong()
	{
		using Play p = new Play();
		// Without a tap the ball leaves level 1 within 4 seconds; Assert.Single on the banner line
		// checks the end-of-game steps ran once, not on each frame after the fall.
		p.Run("load 1", "wait 4");
		Assert.Single(p.Lines(), l => l == "[ad] banner shown");
		Assert.Equal("lost", p.Get<UnityEngine.UI.Image>("resultImage").sprite.name);
		Assert.True(p.Get<Transform>("instantLifeWindow").gameObject.activeSelf);
		// Declining the revive brings in the result panel; the theme alert stays off with 9 gems,
		// below the 199 that TheThemeAlertStaysFrom199Gems needs.
		p.Run("click cancelLifeButton", "wait 0.1");
		Assert.Equal("comeIn", p.Get<Animator>("resultPanel").lastTrigger);
		Assert.False(p.Get<UnityEngine.UI.Button>("themeAlertButton").interactable);
		// Level 1's entry is expected as 0, a z past 4.14 (where the revive tests place the ball),
		// 5 and 14, matching the 9 saved gems as 14 - 5; the level timing must pass 200.
		string[] entry = p.Save("lastPos").Split(' ')[0].Split(',');
		Assert.Equal(new[] { "0", "5", "14" }, new[] { entry[0], entry[2], entry[3] });
		Assert.True(float.Parse(entry[1]) > 4.14f);
		Assert.True(float.Parse(p.Save("levelTiming").Split(' ')[0]) > 200);
		Assert.Equal("9", p.Save("gems"));
		// On the next load the marker stands at the saved z to three decimals and its image is
		// shown at full alpha.
		p.Run("load 1", "wait 0.1");
		Assert.Equal(float.Parse(entry[1]), p.Get<Transform>("lastPosMarker").position.z, 3);
		Assert.Equal(1f, p.Get<UnityEngine.UI.Image>("lastPosImage").color.a);
	}

	[Fact]
	public void APositionSavedWhereCommasMarkDecimalsIsReadBack()
	{
		// The current culture is swapped for one with a comma decimal mark and a dot group mark,
		// and restored in finally so later tests do not run under it.
		CultureInfo culture = CultureInfo.CurrentCulture;
		CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
		comma.NumberFormat.NumberDecimalSeparator = ",";
		comma.NumberFormat.NumberGroupSeparator = ".";
		CultureInfo.CurrentCulture = comma;
		try
		{
			using Play p = new Play();
			p.Run("load 1", "wait 4", "click cancelLifeButton", "wait 0.1", "load 1", "wait 0.1");
			string[] entry = p.Save("lastPos").Split(' ')[0].Split(',');
			// Four fields means no number was written with a comma decimal, which would split into
			// extra fields; the z is then parsed with the invariant culture and compared with the
			// marker.
			Assert.Equal(4, entry.Length);
			Assert.Equal(float.Parse(entry[1], CultureInfo.InvariantCulture), p.Get<Transform>("lastPosMarker").position.z, 3);
		}
		finally
		{
			CultureInfo.CurrentCulture = culture;
		}
	}

	[Fact]
	public void AShorterRunThanTheStoredOneKeepsTheStoredPositionAndTime()
	{
		using Play p = new Play(("levelTiming", "99999" + string.Concat(Enumerable.Repeat(" 0.0", 99))));
		p.Run("load 1", "wait 4", "click cancelLifeButton", "wait 0.1");
		Assert.Equal("0.0,0.0,14,14", p.Save("lastPos").Split(' ')[0]);
		Assert.Equal("99999", p.Save("levelTiming").Split(' ')[0]);
		Assert.Equal(0f, p.Get<UnityEngine.UI.Image>("lastPosImage").color.a);
	}

	[Fact]
	public void TheThemeAlertStaysFrom199Gems()
	{
		using Play p = new Play(("gems", "199"));
		p.Run("load 1", "wait 4", "click cancelLifeButton");
		Assert.True(p.Get<UnityEngine.UI.Button>("themeAlertButton").interactable);
		p.Run("click themeAlertButton", "wait 0.1");
		Assert.Contains("[scene] 103 unlockTheme", p.Out);
	}
}

public class WinTests
{
	[Fact]
	public void ReachingTheEndWinsUnlocksTheNextLevelAndAwardsTheBadge()
	{
		using Play p = new Play();
		// A won level shows the won, next and retry sprites, unlocks level 2 and turns the badge
		// list into "null level1".
		p.Run("load 1", "wait 2.5", "tap", "wait 2.5");
		Assert.Equal("won", p.Get<UnityEngine.UI.Image>("resultImage").sprite.name);
		Assert.Equal("next", p.Get<UnityEngine.UI.Image>("bigButton").sprite.name);
		Assert.Equal("retry", p.Get<UnityEngine.UI.Image>("skipButton").sprite.name);
		Assert.Equal("2", p.Save("totalLevelsUnlocked"));
		Assert.Equal("null level1", p.Save("badgeOwnerLevels"));
	}

	[Fact]
	public void OnlyTheNewestLevelUnlocksAndOnlyEveryGemEarnsTheBadge()
	{
		using Play p = new Play(("totalLevelsUnlocked", "5"), ("badgeOwnerLevels", "null level3"));
		p.Run("load 1", "wait 0.1");
		// Disabling one gem before the ball reaches it leaves the level won but short of every
		// gem, so no badge is added.
		GameObject.Find("gem(Clone)").SetActive(false);
		p.Run("wait 2.4", "tap", "wait 2.5");
		Assert.True(p.Get<gameOver>("GameController").isGameWon);
		Assert.Equal("5", p.Save("totalLevelsUnlocked"));
		Assert.Equal("null level3", p.Save("badgeOwnerLevels"));
	}
}

public class AfterGameTests
{
	[Fact]
	public void RetryReloadsAfterALossAndMovesOnAfterAWin()
	{
		using Play p = new Play();
		p.Run("load 1", "wait 4", "click cancelLifeButton");
		// Lines clears the output, so the checks below see only lines printed after the button
		// press.
		p.Lines();
		// After a loss bigButton retries: the panel animates out and the level 1 scene line
		// appears within 0.3 seconds.
		p.Run("click bigButton");
		Assert.Equal("goOut", p.Get<Animator>("resultPanel").lastTrigger);
		p.Run("wait 0.3");
		Assert.Contains("[scene] 1 level1", p.Lines());
		// After winning the retried level the same button moves on to level 2 and records it as
		// lastLevel.
		p.Run("wait 2.5", "tap", "wait 2.5", "click bigButton", "wait 0.1");
		Assert.Contains("[scene] 2 level2", p.Lines());
		Assert.Equal("2", p.Save("lastLevel"));
	}

	[Fact]
	public void HomeGoesToLevelSelectThroughAnInterstitial()
	{
		using Play p = new Play();
		p.Run("load 1", "wait 4", "click cancelLifeButton");
		p.Lines();
		p.Run("click homeButton", "wait 0.1");
		string[] lines = p.Lines();
		Assert.Contains("[ad] chartboost interstitial shown at Home Screen", lines);
		// Home goes through the Chartboost interstitial at its Home Screen location, and level
		// select, scene 102, is the last scene loaded.
		Assert.Equal("[scene] 102 levelSelectScene", lines.Last(l => l.StartsWith("[scene]")));
	}

	[Fact]
	public void SkipMovesOnWhenAHigherLevelIsOpenElseAsksTheStore()
	{
		using Play p = new Play(("totalLevelsUnlocked", "3"));
		// With 3 levels unlocked, skip after losing level 1 just loads level 2.
		p.Run("load 1", "wait 4", "click cancelLifeButton", "click skipButton", "wait 0.1");
		Assert.Contains("[scene] 2 level2", p.Out);
		Assert.Equal("2", p.Save("lastLevel"));
		p.Write("lastLevel", "3");
		// At level 3, the highest of the 3 unlocked, skip starts the skip purchase instead; it is
		// declined and the count stays 3.
		p.Run("load 3", "wait 4", "click cancelLifeButton", "click skipButton", "wait 1");
		Assert.Contains("[store] purchase tapdash.skip $0.49: not paid", p.Out);
		Assert.Contains("[dialog] Purchase Failed : PaymentDeclined", p.Out);
		Assert.Equal("3", p.Save("totalLevelsUnlocked"));
	}

	[Fact]
	public void EveryEighthReloadTriesAnInterstitial()
	{
		using Play p = new Play();
		p.Run("load 1", "wait 0.1");
		gameOver over = p.Get<gameOver>("GameController");
		// Setting the counter to 6 puts the ad two calls away: the first call raises it to 7, the
		// second shows the interstitial and resets it to 0, so the ad comes on the eighth call.
		over.hAD.gameOverCounter = 6;
		over.checkForInterstitial(1);
		Assert.Equal(7, over.hAD.gameOverCounter);
		p.Run("wait 0.1");
		p.Lines();
		// The counter is later read through the first handle, so both calls must reach the same
		// hAD object.
		p.Get<gameOver>("GameController").checkForInterstitial(1);
		p.Run("wait 0.1");
		Assert.Contains("[ad] chartboost interstitial shown at Home Screen", p.Lines());
		Assert.Equal(0, over.hAD.gameOverCounter);
	}

	[Fact]
	public void RatingPopupNowSavesAndOpensTheStoreLaterCloses()
	{
		using Play p = new Play();
		// Now saves isRated as yes and opens the store page; the rating panel is closed
		// afterwards.
		p.Run("load 1", "wait 4", "click cancelLifeButton", "click rateButton", "click nowButton", "wait 0.3");
		Assert.Equal("yes", p.Save("isRated"));
		Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.example.game", p.Out);
		Assert.False(p.Get<Transform>("ratingWindowPanel").gameObject.activeSelf);
	}
}

public class MapTests
{
	[Fact]
	public void TheMapLiftsTheCameraOverThePathAndASecondPressBringsItBack()
	{
		using Play p = new Play();
		p.Run("load 1", "wait 0.2");
		Vector3 start = Camera.main.transform.position;
		p.Run("click mapButton");
		Assert.Equal("goOut", p.Get<Animator>("resultPanel").lastTrigger);
		// A path piece counts as seen when its viewport point is in front of the camera (z > 0)
		// and inside the unit square on x and y.
		bool InView(GameObject path)
		{
			Vector3 v = Camera.main.WorldToViewportPoint(path.transform.position);
			return v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
		}
		// Polls up to 20 steps of 0.05 seconds, one second in all, so the test waits only as long
		// as the lift takes.
		for (int i = 0; i < 20 && !GameObject.FindGameObjectsWithTag("pathObj").All(InView); i++)
		{
			p.Run("wait 0.05");
		}
		Assert.All(GameObject.FindGameObjectsWithTag("pathObj"), path => Assert.True(InView(path)));
		Assert.True(Camera.main.transform.position.y > start.y + 3);
		p.Run("wait 0.5");
		// The second press brings the panel back and, after 1.2 seconds, the camera to within 0.5
		// of its starting height.
		p.Run("click mapButton", "wait 1.2");
		Assert.Equal("comeIn", p.Get<Animator>("resultPanel").lastTrigger);
		Assert.True(System.Math.Abs(Camera.main.transform.position.y - start.y) < 0.5f);
	}
}
