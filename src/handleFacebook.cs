/*
 * Shows a strip of Facebook friends' scores once the user is logged in. Start picks one of three
 * paths. If the user is already logged in, it draws from data the downloadImages singleton holds.
 * If the SDK is ready but the user is logged out, the button logs in and then fetches the app's
 * scores. If the SDK is not ready, the button only shows an error. After a successful score
 * request it polls checkData until dI holds as many user ids as the response had entries. Then
 * insImages places one prefab per user along blueLine.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

public class handleFacebook : MonoBehaviour {

	public Button fbButton;
	public Image blueLine;
	public Sprite blueBorderImage;
	public GameObject prefabObject;

	private downloadImages dI;
	private Color setAlpha;
	private GameObject currentImageObject;
	private RectTransform blueLineObject, currentImageObjectRect;
	private int userCount;

	void Start () {
		
		dI = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<downloadImages>();
		blueLineObject = new RectTransform();
		currentImageObjectRect = new RectTransform();
		// White with alpha 0 hides blueLine until insImages sets alpha to 1 after drawing at least
		// one user.
		setAlpha = new Color(1,1,1,0);

		if (FB.IsInitialized)
		{
			if (FB.IsLoggedIn)
			{
				// blueLineObject must be found before insImages runs, because every instantiated
				// prefab is parented to it.
				blueLineObject = GameObject.Find("blueLine").GetComponent<RectTransform>();
				blueLine.color = setAlpha;
				insImages(dI.selfId);
			}
		
			else
			{
				blueLine.color = setAlpha;
				fbButton.onClick.RemoveAllListeners();
				// Login state is checked again at click time, so a click after a successful login
				// goes straight to the score fetch.
				fbButton.onClick.AddListener(() =>
					{
						if (!FB.IsLoggedIn)
						{
							var perms = new List<string>(){"public_profile","user_friends","user_games_activity"};
							FB.LogInWithReadPermissions(perms, fbLoginCallback);
						}
						else
						{
							// Disabling the button blocks a second request while one is pending;
							// it is re-enabled only when the fetch fails.
							fbButton.interactable = false;
							FB.API(FacebookSettings.AppId+"/scores",HttpMethod.GET,checkDataCallback);
						}
					});
			}
		}
		else
		{
			blueLine.color = setAlpha;
			fbButton.onClick.RemoveAllListeners();
			fbButton.onClick.AddListener(()=>
				{
					showDialog("Facebook was not initialized successfully");
				});
		}
	}

	/// <summary>
	/// Error is checked before cancellation. On success this runs the same score fetch as an
	/// already logged-in click.
	/// </summary>
	private void fbLoginCallback(ILoginResult res)
	{
		if (res.Error != null)
		{
			showDialog("Facebook Login Failed");
		}
		else if (res.Cancelled)
		{
			showDialog("Facebook Login Failed : User cancelled operation");
		}
		else
		{
			fbButton.interactable = false;
			FB.API(FacebookSettings.AppId+"/scores",HttpMethod.GET,checkDataCallback);
		}
	}

	/// <summary>
	/// Only the number of entries in the response is used here. Ids, scores and images are read
	/// from dI after dI.getScores() is started.
	/// </summary>
	private void checkDataCallback(IGraphResult res)
	{
		string rawData = res.RawResult;
		if (string.IsNullOrEmpty(res.Error))
		{
			blueLineObject = GameObject.Find("blueLine").GetComponent<RectTransform>();
			dI.getScores();
			var dict = Json.Deserialize(rawData) as Dictionary<string,object>;
			// The response is expected to be a JSON object with a "data" array; its length becomes
			// the count checkData waits for.
			List<object> users = dict["data"] as List<object>;
			userCount = users.Count;
			checkData();
		}
		else
		{
			showDialog("Could not fetch ranking data");
			fbButton.interactable = true;
		}
	}

	/// <summary>
	/// Reschedules itself every 0.5 s by method name. For example, with 5 entries in the response
	/// and 3 ids in dI, it keeps waiting until dI reaches 5.
	/// </summary>
	void checkData()
	{
		if (dI.userId.Count == userCount)
		{
			insImages(dI.selfId);
		}
		else
		{
			Invoke("checkData", 0.5f);
		}
	}

	/// <summary>
	/// With no ids nothing changes, and the login button stays visible.
	/// </summary>
	void insImages(string selfId)
	{

		if (dI.userId.Count != 0)
		{
			fbButton.gameObject.SetActive(false);
			setAlpha.a = 1;
			blueLine.color = setAlpha;
			// Iterating from the last index means index 0 is added last. As the final sibling it
			// renders on top of the others.
			for (int i = dI.userId.Count-1; i>=0; i--)
			{
				currentImageObject = Instantiate(prefabObject, new Vector3(0,0,0), Quaternion.identity) as GameObject;
				currentImageObjectRect = currentImageObject.GetComponent<RectTransform>();
				currentImageObjectRect.SetParent(blueLineObject, false);

				// Sprites are assigned only when images and ids match one to one. Otherwise each
				// prefab keeps its default sprite.
				if (dI.userImages.Count == dI.userId.Count)
				{
					currentImageObjectRect.GetComponent<Image>().sprite = Sprite.Create(dI.userImages[i], new Rect(0, 0, 60, 60), new Vector2(0.5f, 0.5f));
				}

				// The player's own entry gets the highlighted border on the prefab's first child.
				if (dI.userId[i] == dI.selfId)
				{
					currentImageObjectRect.GetChild(0).gameObject.GetComponent<Image>().sprite = blueBorderImage;
				}

				// Maps a score of 0–100 onto 0–557 units along the line; for example, score 40
				// gives x = 222.8.
				float val = (((float)dI.score[i]/(float)100)*(float)557);

				currentImageObjectRect.anchoredPosition = new Vector2(val, 0);

				iterateTextObjects(currentImageObjectRect, i);
			}
		}
	}

	/// <summary>
	/// Walks every descendant depth first, because the text objects may be nested. Rank is index+1,
	/// so index 0 shows "1".
	/// </summary>
	private void iterateTextObjects(RectTransform sourceRect, int index)
	{

		foreach(RectTransform r in sourceRect)
		{

			iterateTextObjects(r, index);

			if (r.gameObject.name.Equals("rankText"))
			{
				Text t = r.gameObject.GetComponent<Text>();
				t.text = (index+1).ToString();
			}

			if (r.gameObject.name.Equals("levelText"))
			{
				Text t = r.gameObject.GetComponent<Text>();
				t.text = dI.score[index].ToString();
			}
		}
	}


	/// <summary>
	/// Builds a non-cancelable Android AlertDialog on the Java UI thread through JNI. The Ok
	/// listener does nothing itself; the button's default behaviour closes the dialog.
	/// </summary>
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
		public PositiveButtonListener(handleFacebook hF) : base("android.content.DialogInterface$OnClickListener") {}

		public void onClick(AndroidJavaObject obj, int value)
		{
			
		}
	}
}
