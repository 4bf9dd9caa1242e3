/*
 * Checks the level-select and theme screens through Play: which level buttons are open, badged or
 * locked, which page the list opens on, how arrows and swipes move it a page at a time, and how
 * themes are chosen, bought with gems and used in levels. Show returns a text summary of a named
 * object, searched here for fragments such as its sprite, alpha, interactable state or active
 * state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelSelectTests
{
	[Fact]
	public void UnlockedLevelsOpenWithTheirBadgesAndAPressLoadsTheLevel()
	{
		using Play p = new Play(("totalLevelsUnlocked", "12"), ("badgeOwnerLevels", "null level3 level11"));
		p.Run("load 102", "wait 0.1");
		// With 12 unlocked, level 12 is the last open button and level 13 the first locked one;
		// levels 3 and 11 take the badge sprite from the seeded list.
		Assert.Contains("sprite=unlocked alpha=1 interactable=true", p.Show("level12"));
		Assert.Contains("sprite=badge", p.Show("level3"));
		Assert.Contains("sprite=badge", p.Show("level11"));
		Assert.Contains("sprite=locked alpha=1 interactable=false", p.Show("level13"));
		p.Lines();
		// Clicking locked level 13 prints nothing, so the first two new lines come from level 2:
		// the banner is hidden, then its scene loads.
		p.Run("click level13", "click level2", "wait 0.1");
		Assert.Equal(new[] { "[ad] banner hidden", "[scene] 2 level2" }, p.Lines().Take(2).ToArray());
		Assert.Equal("2", p.Save("lastLevel"));
	}

	[Fact]
	public void TheListOpensOnThePageOfTheLastLevel()
	{
		// The three cases agree with 450-wide pages of nine levels: (9-1)/9 = 0 gives 0, (10-1)/9
		// = 1 gives -450 and (100-1)/9 = 11 gives -4950.
		foreach ((string last, float x) in new[] { ("9", 0f), ("10", -450f), ("100", -4950f) })
		{
			using Play p = new Play(("lastLevel", last));
			p.Run("load 102", "wait 0.1");
			Assert.Equal(x, ((RectTransform)p.Get<Transform>("contentPanel")).anchoredPosition.x);
		}
	}

	[Fact]
	public void ArrowsMoveAPageWithInputLockedAndHideAtTheEnds()
	{
		using Play p = new Play(("lastLevel", "100"));
		p.Run("load 102", "wait 0.1");
		Assert.Contains("alpha=0 interactable=false", p.Show("rightButton"));
		Assert.Contains("alpha=1 interactable=true", p.Show("leftButton"));
		// A page move disables input while it slides and enables it again within a second, landing
		// one page back at -4500 and showing the right arrow.
		p.Run("click leftButton");
		Assert.True(p.Get<disableInput>("GameController").inputDisabled);
		p.Run("wait 1");
		Assert.False(p.Get<disableInput>("GameController").inputDisabled);
		Assert.Equal(-4500f, ((RectTransform)p.Get<Transform>("contentPanel")).anchoredPosition.x);
		Assert.Contains("alpha=1 interactable=true", p.Show("rightButton"));
		// A leftward drag of 500 pixels moves the list one page forward, back to -4950.
		p.Run("drag contentPanel 600 600 100 600", "wait 1");
		Assert.Equal(-4950f, ((RectTransform)p.Get<Transform>("contentPanel")).anchoredPosition.x);
	}

	[Fact]
	public void EachSwipeIsMeasuredFromItsOwnPressToItsOwnRelease()
	{
		using Play p = new Play();
		p.Run("load 102", "wait 0.1");
		buttonScroll scroll = p.Get<buttonScroll>("GameController");
		RectTransform content = (RectTransform)p.Get<Transform>("contentPanel");
		// Sets the mouse position and calls the three drag handlers directly, so the test controls
		// each press and release, then waits a second for the slide.
		void Swipe(float from, float to)
		{
			Input.mousePosition = new Vector3(from, 600);
			scroll.beginDragging();
			Input.mousePosition = new Vector3(to, 600);
			scroll.dragging();
			scroll.endDragging();
			p.Run("wait 1");
		}
		Swipe(400, 100);
		Assert.Equal(-450f, content.anchoredPosition.x);
		// Starting at 110, not at the previous release of 100, makes this swipe's own press the
		// reference; the zero-length swipe after it must leave the page where it is.
		Swipe(110, 400);
		Assert.Equal(0f, content.anchoredPosition.x);
		Swipe(600, 600);
		Assert.Equal(0f, content.anchoredPosition.x);
	}
}

public class ThemeTests
{
	/// <summary>
	/// Seeds 250 gems, themes 0 and 3 unlocked and theme 3 selected; each test gets its own start
	/// from it.
	/// </summary>
	static Play Themes() => new Play(("gems", "250"), ("themesUnlocked", "0 3"), ("totalThemesUnlocked", "1"), ("selectedThemeIndex", "3"));

	[Fact]
	public void TheScreenShowsGemsUnlockedThemesAndTheSelection()
	{
		using Play p = Themes();
		p.Run("load 103", "wait 0.1");
		Assert.Equal("250", p.Get<Text>("totalGemsText").text);
		Assert.Equal(0f, p.Get<Image>("theme3Lock").color.a);
		Assert.Equal(1f, p.Get<Image>("theme2Lock").color.a);
		Assert.Contains("sprite=selected", p.Show("theme3Status"));
		Assert.Contains("sprite=unselected", p.Show("defaultThemeStatus"));
		Assert.Contains("sprite=locked", p.Show("theme2Status"));
		Assert.Equal(0.623f, p.Get<Scrollbar>("themeScrollbar").value);
	}

	[Fact]
	public void SelectingDefaultAnUnlockedThemeOrRandomSavesIt()
	{
		using Play p = Themes();
		// Each choice saves its index and moves the selected sprite; random saves setRandomTheme
		// true and unselects theme 3, and default sets it back to false.
		p.Run("load 103", "click defaultTheme");
		Assert.Equal("0", p.Save("selectedThemeIndex"));
		Assert.Contains("sprite=selected", p.Show("defaultThemeStatus"));
		Assert.Contains("sprite=unselected", p.Show("theme3Status"));
		p.Run("click theme3");
		Assert.Equal("3", p.Save("selectedThemeIndex"));
		Assert.Contains("sprite=selected", p.Show("theme3Status"));
		p.Run("click randomizeTheme");
		Assert.Equal("true", p.Save("setRandomTheme"));
		Assert.Contains("sprite=selected", p.Show("randomizeThemeStatus"));
		Assert.Contains("sprite=unselected", p.Show("theme3Status"));
		p.Run("click defaultTheme");
		Assert.Equal("false", p.Save("setRandomTheme"));
		p.Run("click backButton", "wait 0.1");
		Assert.Contains("[scene] 102 levelSelectScene", p.Out);
	}

	[Fact]
	public void ALockedThemeCosts199GemsOrOpensTheStore()
	{
		using Play p = Themes();
		p.Run("load 103", "click theme5");
		Assert.Contains("active=true", p.Show("unlockWindow"));
		p.Run("click okButton");
		// Buying theme 5 appends it to the unlocked list, counts it, selects it and takes 199
		// gems: 250 - 199 = 51, both saved and shown.
		Assert.Equal("0 3 5", p.Save("themesUnlocked"));
		Assert.Equal("2", p.Save("totalThemesUnlocked"));
		Assert.Equal("5", p.Save("selectedThemeIndex"));
		Assert.Equal("51", p.Save("gems"));
		Assert.Equal("51", p.Get<Text>("totalGemsText").text);
		Assert.Contains("[flurry] event ThemeUnlocked recorded", p.Out);
		Assert.Contains("active=false", p.Show("unlockWindow"));
		// With 51 gems left, locked theme 6 opens the store window instead of the unlock window.
		p.Run("click theme6");
		Assert.Contains("active=false", p.Show("unlockWindow"));
		Assert.Contains("active=true", p.Show("storeWindow"));
	}

	[Fact]
	public void LevelsUseTheChosenThemesColourAndPlatform()
	{
		using Play p = Themes();
		p.Run("load 1", "wait 0.1");
		Assert.Equal(0.3f, Camera.main.backgroundColor.r, 3);
		Assert.Equal("platform3", p.Get<cameraEffectsHandler>("GameController").platMat.mainTexture.name);
		// With random themes on, each of six loads must use the platform of an unlocked theme, 0
		// or 3.
		p.Write("setRandomTheme", "true");
		for (int i = 0; i < 6; i++)
		{
			p.Run("load 1", "wait 0.1");
			Assert.Contains(p.Get<cameraEffectsHandler>("GameController").platMat.mainTexture.name, new[] { "platform0", "platform3" });
		}
	}
}
