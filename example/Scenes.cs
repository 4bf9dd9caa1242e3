// The build's scenes, built in code when the engine stand-in loads them: only the objects that each
// scene's scripts look up (../shared/SCENES.md), with the fields the scene would set and the buttons
// wired to the public methods the scene would call.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Builds each scene's objects in code when the host loads a build index. Build sends 0 to the home
/// screen, 1 to 100 to the levels, 101 and 102 to settings and level select, and anything higher to
/// the theme screen. Small helpers create named, tagged objects, add and configure components, and
/// wire buttons through persistent listeners, so each scene method reads as a list of objects.
/// Script fields are filled in as the objects are made, windows that appear later start inactive,
/// and objects that scripts copy are turned into prefabs through Host.MakePrefab. Persistent makes
/// the tagged object with the ads, purchase and audio scripts, which the host program builds once
/// before scene 0.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// The order must match Build: homeScene is 0, level1 to level100 are 1 to 100, settingsScene
	/// is 101, levelSelectScene 102 and unlockTheme 103, 104 names in all.
	/// </summary>
	public static readonly string[] BuildOrder = new[] { "homeScene" }
		.Concat(Enumerable.Range(1, 100).Select(i => "level" + i))
		.Concat(new[] { "settingsScene", "levelSelectScene", "unlockTheme" }).ToArray();

	/// <summary>Forwards a drag on a UI object to methods wired in the scene.</summary>
	public class DragRelay : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		/// <summary>
		/// All three must be set before a drag arrives, because each handler calls its delegate
		/// without a null check.
		/// </summary>
		public UnityAction begin, drag, end;

		public void OnBeginDrag(PointerEventData e) => begin();
		public void OnDrag(PointerEventData e) => drag();
		public void OnEndDrag(PointerEventData e) => end();
	}

	// ---- building blocks ----

	static GameObject Obj(string name, string tag = "Untagged", GameObject parent = null, bool ui = false)
	{
		// UI objects are created with a RectTransform, which Canvas's cast and Show's anchored
		// position depend on; other objects keep a plain Transform.
		GameObject g = ui ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		g.tag = tag;
		if (parent != null)
		{
			// Passing false keeps the local position rather than the world one, so a new child
			// sits at its parent's origin.
			g.transform.SetParent(parent.transform, false);
		}
		return g;
	}

	static T Add<T>(GameObject g, Action<T> set = null) where T : Component
	{
		T c = g.AddComponent<T>();
		// The setter runs straight after AddComponent, so a component's fields are filled in
		// before the scene method goes on and before any frame runs.
		set?.Invoke(c);
		return c;
	}

	/// <summary>
	/// Each sprite is a whole 1×1 texture named after it, with its pivot at the corner; only the
	/// name tells one sprite from another.
	/// </summary>
	public static Sprite Spr(string name) => Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), Vector2.zero);

	static Image Img(string name, GameObject parent = null, Sprite sprite = null) => Add<Image>(Obj(name, parent: parent, ui: true), i => i.sprite = sprite);

	static Text Txt(string name, GameObject parent = null, string text = "") => Add<Text>(Obj(name, parent: parent, ui: true), t => t.text = text);

	/// <summary>
	/// A button is an Image object with a Button added to it; a null onClick leaves the button with
	/// no listener.
	/// </summary>
	static Button Btn(string name, UnityAction onClick = null, GameObject parent = null, Sprite sprite = null)
	{
		Image image = Img(name, parent, sprite);
		Button b = Add<Button>(image.gameObject);
		if (onClick != null)
		{
			b.onClick.AddPersistentListener(onClick);
		}
		return b;
	}

	static AudioSource Sound(string name) => Add<AudioSource>(Obj(name));

	static GameObject Inactive(GameObject g)
	{
		g.SetActive(false);
		return g;
	}

	/// <summary>
	/// The camera for the 2D menu scenes: orthographic, 10 units back on z and tagged MainCamera.
	/// </summary>
	static void Camera2D() => Add<Camera>(Obj("Main Camera", "MainCamera"), c => { c.orthographic = true; c.transform.position = new Vector3(0, 0, -10); });

	static void EventSystemObject() => Add<EventSystem>(Obj("EventSystem"));

	static GameObject Controller(int index)
	{
		GameObject gc = Obj("GameController", "GameController");
		Add<handleXML>(gc);
		Add<disableInput>(gc);
		Add<escapeBtnClass>(gc);
		// Every controller gets setDragThreshold except the theme screen's (103): home passes 0,
		// all levels pass 1, settings 101 and level select 102.
		if (index <= 102)
		{
			Add<setDragThreshold>(gc);
		}
		return gc;
	}

	/// <summary>
	/// Requires ui: true for the cast to succeed; the canvas is sized 450×800 before it is
	/// returned.
	/// </summary>
	static RectTransform Canvas() => (RectTransform)Obj("Canvas", ui: true).transform.Also(t => ((RectTransform)t).sizeDelta = new Vector2(450, 800));

	/// <summary>
	/// Runs the action on the value and returns the same value, so a setup step can sit inside an
	/// expression.
	/// </summary>
	static T Also<T>(this T value, Action<T> act)
	{
		act(value);
		return value;
	}

	/// <summary>
	/// Looked up by tag on every read, so it finds whatever object carries singletonObj at that
	/// moment, normally the one Persistent made.
	/// </summary>
	static GameObject Singleton => GameObject.FindGameObjectWithTag("singletonObj");

	/// <summary>The race marker prefab: a picture with its border and the rank and level texts.</summary>
	static GameObject RaceMarker()
	{
		Image marker = Img("raceMarker", sprite: Spr("defaultPicture"));
		Img("border", marker.gameObject);
		Txt("rankText", marker.gameObject);
		Txt("levelText", marker.gameObject);
		// The finished marker, with its border and both text children, is turned into a prefab,
		// and the prefab is what the caller receives.
		return Host.MakePrefab(marker.gameObject);
	}

	/// <summary>The store window of scenes 101 and 103.</summary>
	static void PurchaseObject()
	{
		GameObject window = Inactive(Obj("storeWindow", ui: true));
		// Five purchase buttons, each with a price text child; price3 starts as "Free" and the
		// others as "-".
		Button[] buttons = Enumerable.Range(0, 5).Select(i =>
		{
			Button b = Btn("purchaseButton" + i);
			Txt("price" + i, b.gameObject, i == 3 ? "Free" : "-");
			return b;
		}).ToArray();
		Add<purchsesScript>(Obj("purchaseObject", "purchaseObject"), p =>
		{
			p.windowObject = window;
			p.purchaseButtons = buttons;
			p.restorePurchasesButton = Btn("restorePurchasesButton");
			p.closeButton = Btn("storeCloseButton");
		});
	}

	// ---- the persistent object ----

	public static GameObject Persistent()
	{
		// The singletonObj tag is how Singleton finds this object from any scene.
		GameObject p = Obj("ambientAudio_PFB", "singletonObj");
		Add<AudioSource>(p);
		Add<singletonClass>(p);
		Add<handleAds>(p);
		Add<handlePurchases>(p);
		// gameID is the only field set on the persistent scripts here; the rest keep their
		// defaults.
		Add<removedMoreGames_Singleton>(p, r => r.gameID = "7");
		Add<downloadImages>(p);
		Add<setPlayerInitPos>(p);
		return p;
	}

	public static void Build(int index)
	{
		// Indices above 102 all build the theme screen, and negative ones fall into the level
		// branch.
		if (index == 0)
		{
			Home();
		}
		else if (index <= 100)
		{
			Level(index);
		}
		else if (index == 101)
		{
			Settings();
		}
		else if (index == 102)
		{
			LevelSelect();
		}
		else
		{
			Themes();
		}
	}

	// ---- 0 homeScene ----

	static void Home()
	{
		Camera2D();
		EventSystemObject();
		AudioSource click = Sound("button");
		GameObject gc = Controller(0);
		loadScene load = Add<loadScene>(gc, l => l.btnAudio = click);
		Add<selectLevel>(gc);
		// Controller already added escapeBtnClass, so the component is fetched here rather than
		// added a second time.
		escapeBtnClass escape = gc.GetComponent<escapeBtnClass>();
		GameObject rating = Inactive(Obj("ratingWindowPanel", ui: true));
		escape.ratingWindowPanel = rating;
		escape.laterButton = Btn("laterButton", parent: rating);
		escape.nowButton = Btn("nowButton", parent: rating);

		// The order is used below: home[5] is the share button handed to shareClass, and all six
		// become moreGamesClass.homeScreenButtons.
		Button[] home =
		{
			Btn("playButton", () => load.theScene("levelSelectScene")),
			Btn("settingsButton", () => load.theScene("settingsScene")),
			Btn("facebookPageButton", load.loadFB),
			Btn("rateButton", escape.showPopUp),
			Btn("musicSyncer", () => Singleton.GetComponent<singletonClass>().setIndex(1)),
			Btn("shareButton"),
		};
		Add<shareClass>(gc, s => s.shareButton = home[5]);
		Button moreGames = Btn("moreGamesButton").Also(b => b.interactable = false);
		Add<fbClass>(Obj("scoreBoard", "scoreBoard"));

		GameObject scripts = Obj("scriptsObject");
		moreGamesClass more = Add<moreGamesClass>(scripts);
		escape.mGC = more;
		GameObject bubble = Img("bubble").gameObject;
		Add<bubbleClick>(bubble);
		Img("icon", bubble);
		GameObject body = Obj("bubbleBody");
		Add<Rigidbody2D>(body);
		// A trigger circle of radius 0.5; the body is made into the world-position prefab only
		// after this and the other components are added.
		Add<CircleCollider2D>(body, c => { c.isTrigger = true; c.radius = 0.5f; });
		Add<moveWorldPosObject>(body);
		GameObject closePanel = Inactive(Obj("closeButtonPanel", ui: true));
		Btn("closeButton", more.closeMoreGames, closePanel);
		GameObject banner = Inactive(Img("bannerPanel").gameObject);
		bannerClick bannerScript = Add<bannerClick>(banner);
		// The banner image gets its own Button, whose click goes to bannerClick.onBannerClick.
		Add<Button>(banner).onClick.AddPersistentListener(bannerScript.onBannerClick);
		more.rootUI = (RectTransform)Inactive(Obj("moreGamesPanel", ui: true)).transform;
		// Both prefabs are made after bubble and body are fully built, with the icon child and the
		// physics components already added.
		more.uiToInstantiate = Host.MakePrefab(bubble);
		more.worldPosObject = Host.MakePrefab(body);
		more.closeButtonPanelObject = closePanel;
		more.moreGamesButton = moreGames;
		more.homeScreenButtons = home.Select(b => (RectTransform)b.transform).ToArray();
		more.setBannerOrientation = moreGamesClass.scrnOrnt.Portrait;
		more.canShowBanner = true;
		more.bannerPanel = banner;
		more.bannerImage = Img("bannerImage", banner);
		Img("gbIcon").gameObject.tag = "gbIcon";
	}

	// ---- 1..100 level1..level100 ----

	static readonly Color[] ThemeColours = Enumerable.Range(0, 10).Select(i => new Color(i / 10f, 0.5f, 1 - i / 10f)).ToArray();

	/// <summary>
	/// Every level gets the same short course of waypoints, paths, an end trigger and a fall
	/// volume; only level 10 changes its shape, and the index has no other effect here.
	/// </summary>
	static void Level(int index)
	{
		EventSystemObject();
		AudioSource click = Sound("button");
		Sound("collectable");
		Sound("purchaseAudio");
		RectTransform canvas = Canvas();

		GameObject instantLife = Obj("instantLifeWindow", ui: true);
		Btn("instantLifeButton", parent: instantLife);
		Btn("cancelLifeButton", parent: instantLife);
		Txt("countdownText", Obj("countdownPanel", ui: true));
		// The main panel starts as fully transparent white.
		Img("mainPanel").color = new Color(1, 1, 1, 0);
		Btn("themeAlertButton");
		Txt("themeAlertText", text: "New themes");
		Btn("skipButton", sprite: Spr("skip"));
		Img("bgPanel");
		Img("lastPosImage");
		Text score = Txt("scoreText", text: "0");
		Animator resultPanel = Add<Animator>(Obj("resultPanel", ui: true));
		GameObject rating = Inactive(Obj("ratingWindowPanel", ui: true));
		Button later = Btn("laterButton", parent: rating), now = Btn("nowButton", parent: rating);

		// Every level passes 1, so each one gets setDragThreshold whatever its index.
		GameObject gc = Controller(1);
		Add<gameOver>(gc, g =>
		{
			g.gameResultDisplay = Img("resultImage");
			g.gameResultDisplaySprite = new[] { Spr("won"), Spr("lost") };
			g.levelText = Txt("levelNumberText");
			g.currentScoreText = Txt("currentScoreText");
			g.bigButtonSprite = new[] { Spr("retry"), Spr("next") };
			// gameoverUIEvents is looked up when the button is clicked, because that component is
			// added further down.
			g.bigButtonRenderer = Btn("bigButton", () => gc.GetComponent<gameoverUIEvents>().retryGame());
		});
		Add<controlAnim>(gc, c => c.uiAnimators = new[] { resultPanel });
		Add<skipScene>(gc, s => s.retrySprite = Spr("retry"));
		Add<decideCamRotation>(gc, d => d.camRotation = decideCamRotation.decision.applyRotation);
		// Level 10 jumps at wp3 over a gap in the path and ends at wp4; the others end at wp3.
		bool jump = index == 10;
		// endX places wp4, path3 and the end trigger: path3 is centred at endX + 1.75, which gives
		// x 7.75 (spanning 6.5 to 9) normally and x 11.75 (spanning 10.5 to 13) on level 10.
		float endX = jump ? 10 : 6;
		GameObject[] wayPoints =
		{
			WayPoint("wp1", new Vector3(0, 0.25f, -5.86f), waypointScript.directions.initialWaypoint),
			WayPoint("wp2", new Vector3(0, 0.25f, 4.14f), waypointScript.directions.Right),
			WayPoint("wp3", new Vector3(6, 0.25f, 4.14f), jump ? waypointScript.directions.Jump : waypointScript.directions.Right),
		};
		if (jump)
		{
			// On level 10 wp4 sits at x 10, and path4, centred at 8.5 with width 2, spans x 7.5 to
			// 9.5.
			wayPoints = wayPoints.Append(WayPoint("wp4", new Vector3(endX, 0.25f, 4.14f), waypointScript.directions.Right)).ToArray();
			Path("path4", new Vector3(8.5f, 0.25f, 4.14f), new Vector3(2, 0.5f, 1));
		}
		GameObject gem = Obj("gem");
		Add<SphereCollider>(gem, c => { c.isTrigger = true; c.radius = 0.25f; });
		Add<pickCollectable>(gem, p => { p.pickScore = score; p.pEmitter = Add<ParticleSystem>(Obj("gemParticles")); });
		// The gem is made into a prefab only after its collider and pickCollectable are set, and
		// the collectables get the same waypoint array as the course, including wp4 on level 10.
		Add<instantiateCollectables>(gc, i => { i.collectablePrefab = Host.MakePrefab(gem); i.wayPoints = wayPoints; });
		Add<gameoverUIEvents>(gc, g => { g.ratingWindowPanel = rating; g.laterButton = later; g.nowButton = now; });
		Add<setAudio>(gc);
		Add<cameraEffectsHandler>(gc, c =>
		{
			c.materialObject = new Material { name = "background" };
			c.platMat = new Material { name = "platform" };
			c.cieTextures = new[] { new Texture2D(1, 1) { name = "sky" } };
			c.colorCollection = ThemeColours;
			// Ten platform textures, one for each of the ten theme colours.
			c.platTex = Enumerable.Range(0, 10).Select(i => new Texture2D(1, 1) { name = "platform" + i }).ToArray();
		});
		Add<showFPS>(gc, s => s.fpsText = Txt("fpsText"));
		Add<setUIElemPos>(gc, s => s.canvasRect = canvas);

		GameObject player = Obj("Player", "Player");
		// The player starts over wp1 (same x and z) at height 0.77, the same height as the end
		// trigger.
		player.transform.position = new Vector3(0, 0.77f, -5.86f);
		Add<Rigidbody>(player, r => r.useGravity = false);
		Add<SphereCollider>(player, c => c.radius = 0.27f);
		Add<pathScript>(player);
		GameObject pivot = Obj("camPivot_PFB");
		// The pivot starts on the player, and the camera, its child, sits 4 up and 4 back, pitched
		// down 40 degrees.
		pivot.transform.position = player.transform.position;
		Add<rotateCam>(pivot);
		GameObject cam = Obj("Main Camera", "MainCamera", pivot);
		cam.transform.localPosition = new Vector3(0, 4, -4);
		cam.transform.localRotation = Quaternion.Euler(40, 0, 0);
		Add<Camera>(cam);

		Path("path1", new Vector3(0, 0.25f, -0.86f), new Vector3(1, 0.5f, 9));
		Path("path2", new Vector3(3, 0.25f, 4.14f), new Vector3(5, 0.5f, 1));
		Path("path3", new Vector3(endX + 1.75f, 0.25f, 4.14f), new Vector3(2.5f, 0.5f, 1));
		GameObject end = Obj("end");
		end.transform.position = new Vector3(endX, 0.77f, 4.14f);
		Add<BoxCollider>(end, b => b.isTrigger = true);
		Add<gameWon>(end);
		GameObject fall = Obj("fallVolume");
		fall.transform.position = new Vector3(0, -4, 0);
		// A 200×2×200 trigger centred at y -4, so it spans y -5 to -3 below the whole course.
		Add<BoxCollider>(fall, b => { b.isTrigger = true; b.size = new Vector3(200, 2, 200); });
		Add<detectPlayerFall>(fall);
		Add<movePathBorders>(Obj("pathBorders").Also(p => Add<Rigidbody>(p, r => r.isKinematic = true)));
		Add<lastPosScript>(Obj("lastPosMarker").Also(m => m.transform.position = new Vector3(0, 1.2f, -5.86f)));
		Add<MeshFilter>(Obj("planeObject1"));
		Add<MeshFilter>(Obj("planeObject2"));

		// Both handlers look up gameoverUIEvents when clicked rather than capturing it.
		Btn("homeButton", () => gc.GetComponent<gameoverUIEvents>().loadHome());
		Btn("rateButton", () => gc.GetComponent<gameoverUIEvents>().showPopUp());
		GameObject scripts = Obj("scriptsObject");
		setMapCam map = Add<setMapCam>(scripts);
		Btn("mapButton", map.showMap);

		GameObject scoreBoard = Obj("scoreBoard", "scoreBoard");
		Button fbButton = Btn("fbButton");
		fbClass fb = Add<fbClass>(scoreBoard, f => { f.prefabObject = RaceMarker(); f.blueBorderImage = Spr("blueBorder"); f.fbButton = fbButton; });
		fbLoginScript login = Add<fbLoginScript>(fbButton.gameObject);
		// The login button's click goes to fbLoginScript.doLogin on the same object.
		fbButton.onClick.AddPersistentListener(login.doLogin);
		Btn("inviteButton", fb.sendRequest);
		// blueLine is a UI child of raceBarPanel.
		Obj("blueLine", parent: Obj("raceBarPanel", ui: true), ui: true);

		GameObject iconHolder = Obj("inGameIconHolder", ui: true);
		Image icon = Img("inGameGBIcon", iconHolder);
		Add<inGameGBIconClick>(icon.gameObject);
		Add<inGameGBIcon>(iconHolder, i => i.moreGameObject = icon.gameObject);
	}

	/// <summary>
	/// Each waypoint is tagged wayPoint with a solid 1×0.5×1 box and a graphic child;
	/// predefinedDirection is always Right, whatever the current direction.
	/// </summary>
	static GameObject WayPoint(string name, Vector3 position, waypointScript.directions direction)
	{
		GameObject wp = Obj(name, "wayPoint");
		wp.transform.position = position;
		Add<BoxCollider>(wp, b => b.size = new Vector3(1, 0.5f, 1));
		Add<waypointScript>(wp, w => { w.currentDirection = direction; w.predefinedDirection = waypointScript.directions.Right; });
		Add<SpriteRenderer>(Obj(name + "Graphic", parent: wp));
		return wp;
	}

	/// <summary>
	/// A path is a pathObj-tagged box of the given size at the given centre; path1, centred at z
	/// -0.86 with depth 9, spans z -5.36 to 3.64, which is path2's near edge.
	/// </summary>
	static void Path(string name, Vector3 centre, Vector3 size)
	{
		GameObject path = Obj(name, "pathObj");
		path.transform.position = centre;
		Add<BoxCollider>(path, b => b.size = size);
	}

	// ---- 101 settingsScene ----

	static void Settings()
	{
		Camera2D();
		EventSystemObject();
		Sound("button");
		PurchaseObject();
		GameObject gc = Controller(101);
		// on and soundOn, and off and soundOff, are distinct sprites that share a name, so Show
		// prints the same name for either one.
		Sprite on = Spr("on"), off = Spr("off"), soundOn = Spr("on"), soundOff = Spr("off"), loggedOut = Spr("loggedOut");
		settingsInput settings = Add<settingsInput>(gc, s =>
		{
			s.blockerObject = Inactive(Img("creditsBlocker").gameObject);
			s.okButton = Btn("okButton").Also(b => Inactive(b.gameObject));
			s.notifications = new[] { on, off };
			s.audioVolume = new[] { soundOn, soundOff };
			s.fbStatus = new[] { loggedOut, Spr("loggedIn") };
		});
		// Each button starts with the sprite at index 0 of its array: on, soundOn and loggedOut.
		settings.notifictionsImage = Btn("notificationsButton", settings.handleNotifications, sprite: on).image;
		settings.avImage = Btn("soundButton", settings.handleAudio, sprite: soundOn).image;
		settings.fbImage = Btn("facebookButton", settings.handleFacebook, sprite: loggedOut).image;
		Btn("backButton", settings.goBack);
		Btn("storeButton", settings.showPurchasesWindow);
		Btn("twitterButton", settings.launchTwitter);
		Btn("creditsButton", settings.showCredit);
		Btn("privacyButton", settings.handlePrivacyPolicy);
		Button removeAds = Btn("removeAdsButton");
		Add<blockAdCall>(removeAds.gameObject, b => b.adBtn = removeAds);
		Add<fbClass>(Obj("scoreBoard", "scoreBoard"));
	}

	// ---- 102 levelSelectScene ----

	static void LevelSelect()
	{
		Camera2D();
		EventSystemObject();
		AudioSource click = Sound("button");
		RectTransform canvas = Canvas();
		GameObject content = Obj("contentPanel", ui: true);
		((RectTransform)content.transform).sizeDelta = new Vector2(5400, 600);
		Sprite locked = Spr("locked");
		for (int i = 1; i <= 100; i++)
		{
			// All 100 level buttons start with the locked sprite and not interactable.
			Btn("level" + i, parent: content, sprite: locked).interactable = false;
		}
		Image left = Btn("leftButton").image, right = Btn("rightButton").image;
		Image blueLine = Img("blueLine");
		Button fbButton = Btn("fbButton");

		GameObject gc = Controller(102);
		Add<setSceneName>(gc, s => { s.buttonSprites = new[] { Spr("badge"), Spr("unlocked") }; s.btnAudio = click; });
		buttonScroll scroll = Add<buttonScroll>(gc, b => { b.canvasRect = canvas; b.leftButtonImage = left; b.rightButtonImage = right; });
		Add<handleFacebook>(gc, h => { h.fbButton = fbButton; h.blueLine = blueLine; h.blueBorderImage = Spr("blueBorder"); h.prefabObject = RaceMarker(); });
		selectLevel select = Add<selectLevel>(gc);
		// Drags on the content panel reach buttonScroll through DragRelay's three delegates.
		Add<DragRelay>(content, d => { d.begin = scroll.beginDragging; d.drag = scroll.dragging; d.end = scroll.endDragging; });
		// The left button slides by -1 and the right button by +1.
		left.GetComponent<Button>().onClick.AddPersistentListener(() => scroll.buttonSlide(-1));
		right.GetComponent<Button>().onClick.AddPersistentListener(() => scroll.buttonSlide(1));
		// Build index 103 is the theme screen.
		Btn("themesButton", () => select.loadScene(103));
		// The icon starts fully transparent.
		GameObject icon = Img("gbIcon").Also(i => i.color = new Color(1, 1, 1, 0)).gameObject;
		icon.tag = "gbIcon";
		Add<gbIconClass>(icon, g => g.canvasRect = canvas);
	}

	// ---- 103 unlockTheme ----

	static void Themes()
	{
		Camera2D();
		EventSystemObject();
		AudioSource click = Sound("button");
		AudioSource purchase = Sound("purchaseAudio");
		PurchaseObject();
		GameObject gc = Controller(103);
		Sprite lockedSprite = Spr("locked"), unselected = Spr("unselected");
		GameObject window = Inactive(Obj("unlockWindow", ui: true));
		themeSceneScript themes = Add<themeSceneScript>(gc, t =>
		{
			t.totalGemsTextObject = Txt("totalGemsText");
			t.clickAudio = click;
			t.purchaseAudio = purchase;
			t.windowObject = window;
			t.closeButton = Btn("closeButton", parent: window);
			t.okButton = Btn("okButton", parent: window);
			t.statusSprites = new[] { lockedSprite, unselected, Spr("selected") };
		});
		// Both default tiles use pointer index 0 and start unselected.
		themes.defaultRenderers = new[] { Tile("randomizeTheme", 0, unselected), Tile("defaultTheme", 0, unselected) };
		// Themes 1 to 9 use pointer indices 1 to 9 and start locked; each has a Lock image added
		// to its tile, which is the status image's parent.
		themes.themesCollection = Enumerable.Range(1, 9).Select(i =>
		{
			Image status = Tile("theme" + i, i, lockedSprite);
			return new themeSceneScript.themeArray { themeStatusRenderers = new[] { Img("theme" + i + "Lock", status.transform.parent.gameObject), status } };
		}).ToArray();
		Add<pointerScript>(Obj("totalGemsTextPanel", ui: true));
		Btn("backButton", themes.goBack);
		Scrollbar bar = Add<Scrollbar>(Obj("themeScrollbar", ui: true));
		Add<setScrollToElement>(bar.gameObject, s => s.scrollBar = bar);
	}

	/// <summary>A theme tile that the pointer selects; returns its status image.</summary>
	static Image Tile(string name, int index, Sprite status)
	{
		// The tile image carries pointerScript with its index, and the returned status image is
		// the tile's child.
		GameObject tile = Img(name).gameObject;
		Add<pointerScript>(tile, p => p.index = index);
		return Img(name + "Status", tile, status);
	}
}
