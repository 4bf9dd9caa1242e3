/*
 * Connects the game to Facebook: it initializes the SDK, logs in with read and then publish
 * permissions, posts a won level as the player's score, and draws a race bar of ranked friend
 * pictures. Scores, user ids and pictures come from the downloadImages component on the singleton
 * object. This class copies them into fbScore and fbImage, polling with Invoke until that data is
 * ready. The bar waits on gameOver: Update notices the game has ended, and the panel appears only
 * after gameOver has slid its UI in. Errors and cancellations are reported through a native
 * Android alert dialog.
 */
using System;
using System.Linq;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class fbClass : MonoBehaviour
{
	/// <summary>
	/// Prefab instantiated once per ranked user under the blue line. Its first child carries the
	/// border image, and its descendants include rankText and levelText.
	/// </summary>
	public GameObject prefabObject;
	/// <summary>
	/// Border sprite swapped onto the entry whose user id matches the logged-in player.
	/// </summary>
	public Sprite blueBorderImage;
	public Button fbButton;

	private handleXML hXML;
	private gameOver gO;
	private downloadImages dI;
	private List<string> readPerms;
	private List<string> publishPerms;
	/// <summary>
	/// Index 0 is the Facebook button and index 1 the race bar panel. Both are filled in only in
	/// qualifying scenes.
	/// </summary>
	private GameObject[] uiObjects;
	/// <summary>
	/// Set when ranking data is ready. Update consumes it once, at game over.
	/// </summary>
	private bool showImages;
	private GameObject currentImageObject;
	private GameObject scrptObj;
	private RectTransform blueLineObject;
	private RectTransform currentImageObjectRect;
	/// <summary>
	/// Number of score entries the Graph API returned. checkData waits until downloadImages holds
	/// that many user ids.
	/// </summary>
	private int userCount;
	/// <summary>
	/// Local copies of the downloadImages scores and pictures, index-aligned with dI.userId.
	/// fbImage is filled only when its count matches the score count.
	/// </summary>
	private List<int> fbScore;
	private List<Texture2D> fbImage;
	/// <summary>
	/// Entries created by insImages, destroyed before each redraw.
	/// </summary>
	private List<GameObject> raceBarObjects;

	/// <summary>
	/// Initializes the SDK only if it is not yet initialized. initFB runs on completion, and
	/// gameHidden runs whenever the SDK hides or shows the game.
	/// </summary>
	private void Awake()
	{
		if(!FB.IsInitialized)
		{
			FB.Init(initFB,gameHidden);
		}
	}

	void Start()
	{
		hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
		gO = GameObject.FindGameObjectWithTag("GameController").GetComponent<gameOver>();
		dI = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<downloadImages>();
		uiObjects = new GameObject[2];
		scrptObj = GameObject.Find("scriptsObject");
		blueLineObject = new RectTransform();
		currentImageObjectRect = new RectTransform();
		fbScore = new List<int>();
		fbImage = new List<Texture2D>();
		raceBarObjects = new List<GameObject>();

		// Build index 0 and index totalLevels + 1 are excluded. With totalLevels 20, only indexes
		// 1 to 20 wire up the button and race bar.
		if(SceneManager.GetActiveScene().buildIndex != 0 && SceneManager.GetActiveScene().buildIndex != hXML.totalLevels + 1)
		{
			uiObjects[0] = fbButton.gameObject;
			uiObjects[1] = GameObject.Find("raceBarPanel");
			if(uiObjects[1] != null)
			{
				blueLineObject = GameObject.Find("blueLine").GetComponent<RectTransform>();
				// The race bar starts hidden; showRaceBar activates it after game over.
				uiObjects[1].SetActive(false);
			}
		}
		// Read permissions go through LogInWithReadPermissions, and publish_actions through a
		// separate LogInWithPublishPermissions call.
		readPerms = new List<string>
		{
			"public_profile",
			"user_friends",
			"user_games_activity"
		};

		publishPerms = new List<string>
		{
			"publish_actions"
		};

		// Logged in: preload data so the bar can show at game over. Not logged in: login is
		// requested only when the stored fbStatus is "1".
		if(FB.IsInitialized)
		{
			if(FB.IsLoggedIn)
			{
				if(SceneManager.GetActiveScene().buildIndex != 0)
				{
					if(SceneManager.GetActiveScene().buildIndex != hXML.totalLevels + 1)
					{
						// Images are only usable once every user's picture has arrived; the counts
						// match only then. A player who has never posted a score has no picture here.
						if(dI.userImages.Count == dI.userId.Count && dI.userId.Contains(dI.selfId))
						{
							int temp = dI.userId.IndexOf(dI.selfId);
							GameObject.Find("lastPosImage").GetComponent<Image>().sprite = Sprite.Create(dI.userImages[temp],new Rect(0.0f, 0.0f,60.0f,60.0f),new Vector2(0.5f,0.5f));
						}
						// Holding publish_actions disables the button, copies any scores already
						// downloaded and arms the game-over display.
						foreach(string perm in AccessToken.CurrentAccessToken.Permissions)
						{
							if(perm.Equals(publishPerms[0]))
							{
								fbButton.interactable = false;
								if(dI.score.Count > 0)
								{
									fbScore.AddRange(dI.score);
									if(dI.userImages.Count == fbScore.Count)
									{
										fbImage.AddRange(dI.userImages);
									}
								}
								showImages = true;
								break;
							}
						}
					}
				}

			}
			else
			{
				if(hXML.fetchData("fbStatus").Equals("1"))
				{
					FB.LogInWithReadPermissions(readPerms,loginCallback);
				}
			}
		}
	}

	void Update()
	{
		// The body runs once: showImages is cleared as soon as the game ends, and the race bar is
		// scheduled 0.9 s later.
		if(showImages)
		{
			if(gO.gameIsOver)
			{
				showImages = false;
				Invoke("showRaceBar",0.9f);
				if(gO.isGameWon)
				{
					// Posts when the player has no score yet or the posted value, buildIndex + 1,
					// is beyond the stored score, e.g. winning scene 5 posts 6 over a score of 5.
					if(!dI.userId.Contains(dI.selfId) || dI.score[dI.userId.IndexOf(dI.selfId)] <= SceneManager.GetActiveScene().buildIndex)
					{
						Dictionary<string,string> piad = new Dictionary<string, string>();
						piad.Add("score",(SceneManager.GetActiveScene().buildIndex + 1).ToString());
						// scorePostCallback refreshes the ranking once the post succeeds.
						FB.API("me/scores",HttpMethod.POST,scorePostCallback,piad);
					}
				}
			}
		}
	}

	/// <summary>
	/// After a successful post, asks downloadImages to rearrange its data and then polls until it
	/// reports the update.
	/// </summary>
	void scorePostCallback(IGraphResult res)
	{
		if(!string.IsNullOrEmpty(res.Error))
		{
			showDialog("Could not post score");
		}
		else if(res.Cancelled)
		{
			showDialog("Could not post score : User cancelled operation");
		}
		else
		{
			dI.rearrangeData();
			checkForUpdatedData();
		}
	}

	/// <summary>
	/// Polls every 0.2 s until dI.updatedData is set. It then clears the flag, recopies scores and
	/// pictures, and redraws the bar 0.9 s later. With no scores it stops without rescheduling.
	/// </summary>
	void checkForUpdatedData()
	{
		if(dI.updatedData)
		{
			dI.updatedData = false;
			if(dI.score.Count > 0)
			{
				fbScore.Clear();
				fbScore.AddRange(dI.score);
				if(dI.userImages.Count == fbScore.Count)
				{
					fbImage.Clear();
					fbImage.AddRange(dI.userImages);
				}
				Invoke("showRaceBar",0.9f);
			}
		}
		else
		{
			Invoke("checkForUpdatedData",0.2f);
		}
	}

	/// <summary>
	/// Retries every 0.3 s until scores exist. If the gameOver UI is already in, the panel shows at
	/// once; otherwise a coroutine waits for it. When scriptsObject has a setMapCam, that component
	/// is handed the panel and told it was active.
	/// </summary>
	void showRaceBar()
	{
		if(dI.score.Count > 0)
		{
			if(gO.uiCalled)
			{
				uiObjects[1].SetActive(true);
			}
			else
			{
				StartCoroutine(enableRaceBar());
			}
			if(scrptObj != null)
			{
				if(hasComponent.HasComponent<setMapCam>(scrptObj))
				{
					scrptObj.GetComponent<setMapCam>().raceBarObject = uiObjects[1];
					scrptObj.GetComponent<setMapCam>().raceBarWasActive = true;
				}
			}
			insImages(dI.selfId);
		}
		else
		{
			Invoke("showRaceBar",0.3f);
		}
	}

	/// <summary>
	/// Waits frame by frame for uiCalled, then 0.2 s more before showing the panel.
	/// </summary>
	IEnumerator enableRaceBar()
	{
		while(!gO.uiCalled)
		{
			yield return null;
		}
		yield return new WaitForSeconds(0.2f);
		uiObjects[1].SetActive(true);
	}

	/// <summary>
	/// Completion callback of FB.Init. It activates the app and, when a session already exists,
	/// starts a score download.
	/// </summary>
	void initFB()
	{
		if(FB.IsInitialized)
		{
			FB.ActivateApp();
			if(FB.IsLoggedIn)
			{
				dI.getScores();
			}
		}
		else
		{
			showDialog("Facebook SDK could not be initialized");
		}
	}

	/// <summary>
	/// Pauses game time while the SDK hides the game, and restores scale 1 when the game is shown
	/// again.
	/// </summary>
	void gameHidden(bool gameShown)
	{
		if(!gameShown)
		{
			Time.timeScale = 0;
		}
		else
		{
			Time.timeScale = 1;
		}
	}

	/// <summary>
	/// Button handler with three paths. With publish permission it fetches the app's scores
	/// directly. When logged in without it, it requests publish permission. When not logged in, it
	/// requests read permissions and chains to publish through loginCallbackDoubleCheck.
	/// </summary>
	public void loginToFacebook()
	{
		if(FB.IsInitialized)
		{
			if(FB.IsLoggedIn)
			{
				bool hasPublishPerm = false;
				foreach(string perm in AccessToken.CurrentAccessToken.Permissions)
				{
					if(perm.Equals(publishPerms[0]))
					{
						hasPublishPerm = true;
						break;
					}
				}
				if(hasPublishPerm)
				{
					fbButton.interactable = false;
					FB.API(FacebookSettings.AppId + "/scores",HttpMethod.GET,checkDataCallback);
				}
				else
				{
					FB.LogInWithPublishPermissions(publishPerms,loginCallback);
				}
			}
			else
			{
				FB.LogInWithReadPermissions(readPerms,loginCallbackDoubleCheck);
			}
		}
		else
		{
			showDialog("Facebook SDK is not initialized");
		}
	}

	/// <summary>
	/// Moves from a successful read login on to the publish login. An error is checked before
	/// cancellation.
	/// </summary>
	void loginCallbackDoubleCheck(ILoginResult res)
	{
		if(res.Error != null)
		{
			showDialog("Facebook Login Failed");
		}
		else if(!res.Cancelled)
		{
			FB.LogInWithPublishPermissions(publishPerms,loginCallback);
		}
		else
		{
			showDialog("Facebook Login Failed : User cancelled operation");
		}
	}

	/// <summary>
	/// Only when the granted permissions include publish_actions does it disable the button and
	/// fetch the app's scores; otherwise nothing follows.
	/// </summary>
	void loginCallback(ILoginResult res)
	{
		if(res.Error != null)
		{
			showDialog("Facebook Login Failed");
		}
		else if(res.Cancelled)
		{
			showDialog("Facebook Login Failed : User cancelled operation");
		}
		else
		{
			foreach(string perm in AccessToken.CurrentAccessToken.Permissions)
			{
				if(perm.Equals(publishPerms[0]))
				{
					fbButton.interactable = false;
					FB.API(FacebookSettings.AppId + "/scores",HttpMethod.GET,checkDataCallback);
					break;
				}
			}
		}
	}

	/// <summary>
	/// Starts a fresh score download and records the size of the response's data array, then waits
	/// in checkData for downloadImages to catch up. On error the button is re-enabled so the player
	/// can retry.
	/// </summary>
	void checkDataCallback(IGraphResult res)
	{
		if(string.IsNullOrEmpty(res.Error))
		{
			dI.getScores();
			var json = Json.Deserialize ( res.RawResult ) as Dictionary<string,object>;
			List<object> data = json["data"] as List<object>;
			userCount = data.Count;
			checkData();
		}
		else
		{
			showDialog("Could not fetch ranking data");
			fbButton.interactable = true;
		}
	}

	/// <summary>
	/// Polls every 0.5 s until dI.userId holds userCount entries; for example, 4 entries in the
	/// response wait for 4 ids. It then appends the scores and pictures and draws the bar.
	/// </summary>
	void checkData()
	{
		if(dI.userId.Count == userCount)
		{
			showImages = true;
			if(dI.score.Count > 0)
			{
				fbScore.AddRange(dI.score);
				if(dI.userImages.Count == fbScore.Count)
				{
					fbImage.AddRange(dI.userImages);
				}
			}
			insImages(dI.selfId);
		}
		else
		{
			Invoke("checkData",0.5f);
		}
	}

	/// <summary>
	/// Does nothing when no scores are held. Otherwise it hides the button, destroys the previous
	/// entries, and creates one entry per score, from the last index down to the first.
	/// </summary>
	void insImages(string selfId)
	{
		if(fbScore.Count != 0)
		{
			uiObjects[0].SetActive(false);
			if(raceBarObjects.Count > 0)
			{
				foreach(GameObject obj in raceBarObjects)
				{
					Destroy(obj);
				}
				raceBarObjects.Clear();
			}
			for(int i = fbScore.Count - 1;i >= 0;i--)
			{
				currentImageObject = Instantiate (prefabObject,new Vector3(0,0,0),Quaternion.identity) as GameObject;
				currentImageObjectRect = currentImageObject.GetComponent<RectTransform>();
				currentImageObjectRect.SetParent(blueLineObject,false);
				// Pictures are applied only when every score has one, so the indexes line up.
				if(fbImage.Count == fbScore.Count)
				{
					currentImageObjectRect.GetComponent<Image>().sprite = Sprite.Create(fbImage[i],new Rect(0.0f, 0.0f,60.0f,60.0f),new Vector2(0.5f,0.5f));
				}
				if(dI.userId[i] == dI.selfId)
				{
					currentImageObjectRect.GetChild(0).gameObject.GetComponent<Image>().sprite = blueBorderImage;
				}
				// Score maps linearly to x as score/100 of 557 units; a score of 12 sits at 66.84.
				float temp = ((float)fbScore[i] / 100) * 557.0f;
				currentImageObjectRect.anchoredPosition = new Vector2(temp,0);
				iterateTextObjects(currentImageObjectRect,i);
				raceBarObjects.Add(currentImageObject);
			}
		}
	}

	/// <summary>
	/// Walks all descendants depth-first. It writes index + 1 into any rankText and the score at
	/// that index into any levelText, so list position 0 shows rank 1.
	/// </summary>
	void iterateTextObjects(RectTransform sourceRect,int index)
	{
		foreach (RectTransform child in sourceRect) 
		{
			iterateTextObjects(child,index);
			if(child.gameObject.name.Equals("rankText"))
			{
				Text rankText = child.gameObject.GetComponent<Text>();
				rankText.text = (index + 1).ToString();
			}
			if(child.gameObject.name.Equals("levelText"))
			{
				Text levelText = child.gameObject.GetComponent<Text>();
				levelText.text = fbScore[index].ToString();
			}
		}
	}

	/// <summary>
	/// Opens the SDK's app invite dialog. Error and cancellation are checked independently, so both
	/// dialogs can appear for one result.
	/// </summary>
	public void sendRequest()
	{
		FB.AppRequest("Hey! Downlad this super cool game. Lets Play!",title: "Invite Friends",callback : 
			result =>
			{
				if(!string.IsNullOrEmpty(result.Error))
				{
					showDialog("Invite Failed");
				}
				if(result.Cancelled)
				{
					showDialog("Invite Failed : User Cancelled Operation");
				}
				return;
			});

	}

	/// <summary>
	/// Builds a non-cancelable Android AlertDialog through JNI, on the activity's UI thread as
	/// Android views require. The Ok listener does nothing, so pressing it only dismisses the
	/// dialog.
	/// </summary>
	void showDialog(string msg)
	{
		AndroidJavaClass java = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = java.GetStatic<AndroidJavaObject>("currentActivity");
		activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
			{
				AndroidJavaObject context = new AndroidJavaObject("android/app/AlertDialog$Builder",activity);
				context.Call<AndroidJavaObject>("setMessage",msg);
				context.Call<AndroidJavaObject>("setCancelable", false);
				context.Call<AndroidJavaObject>("setPositiveButton", "Ok", new PositiveButtonListener(this));
				AndroidJavaObject dialog = context.Call<AndroidJavaObject>("create");
				dialog.Call("show");
			}));
	}

	/// <summary>
	/// Java proxy implementing DialogInterface.OnClickListener; the fbClass argument is not stored.
	/// </summary>
	class PositiveButtonListener : AndroidJavaProxy
	{
		public PositiveButtonListener(fbClass fbC):base("android.content.DialogInterface$OnClickListener"){}

		public void onClick(AndroidJavaObject obj,int value)
		{}
	}

}
