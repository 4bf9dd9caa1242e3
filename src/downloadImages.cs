using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Builds a Facebook scores leaderboard in parallel lists. Entry i in userId, userName, userImages
/// and score all describe the same player.
/// </summary>
public class downloadImages : MonoBehaviour {
	[HideInInspector]
	public List<Texture2D> userImages;
	[HideInInspector]
	public List<int> score;
	[HideInInspector]
	public List<string> userId;
	[HideInInspector]
	public List<string> userName;
	[HideInInspector]
	public string selfId;
	[HideInInspector]
	public bool updatedData;

	private int indexCount;
	private handleXML hXML;

	void Start() {
		userImages = new List<Texture2D> ();
		score = new List<int> ();
		userId = new List<string> ();
		userName = new List<string> ();

		hXML = GameObject.FindGameObjectWithTag ("GameController").GetComponent<handleXML> ();
	}

	public void rearrangeData(){
		updatedData = false;
		//<--------get current data----->
		FB.API (FacebookSettings.AppId + "/scores", HttpMethod.GET, sortLists);
	}

	/// <summary>
	/// Clears the lists before filling them again, so entries are not doubled.
	/// </summary>
	public void getScores(){
		if (score.Count > 0) {
			clearLists ();

			score.Clear ();

			indexCount = 0;
		}

		FB.API ("me?fields=id", HttpMethod.GET, fetchSelfId);
	}

	private void fetchSelfId(IGraphResult res){
		if (string.IsNullOrEmpty (res.Error) && !res.Cancelled) {
			var dict = Facebook.MiniJSON.Json.Deserialize (res.RawResult) as Dictionary<string, object>;

			selfId = dict ["id"] as string;

			FB.API (FacebookSettings.AppId + "/scores", HttpMethod.GET, setScores);
		} else {
			showDialog ("Failed to fetch game data from Facebook");
		}
	}
	/// <summary>
	/// Reorders the stored lists into the order of a new scores response. If the response has more
	/// players than are stored, a player who is not stored, or the pictures are not all stored,
	/// everything is fetched again instead.
	/// </summary>
	private void sortLists(IGraphResult res){
		if (string.IsNullOrEmpty (res.Error) && !res.Cancelled) {

			var dict = Facebook.MiniJSON.Json.Deserialize (res.RawResult) as Dictionary<string, object>;

			var v = dict ["data"] as List<object>;

			if (v.Count > userId.Count || userImages.Count != userId.Count || v.Exists (obj => !userId.Contains (((obj as Dictionary<string, object>) ["user"] as Dictionary<string, object>) ["id"].ToString ()))) {
				//<----- call facebook api and save again ------>
				getScores();
			} else {
				score.Clear ();

				Dictionary<string, object> u = new Dictionary<string, object> ();

				//<----safety buffers---->
				List<Texture2D> t = new List<Texture2D>();
				List<string> uiBuffer = new List<string>();
				List<string> unBuffer = new List<string>();
				//<----------------->

				foreach (Dictionary<string, object> obj in v) {
					foreach (KeyValuePair<string, object> item in obj) {
						//<--for storing user data --->
						if (item.Key.Equals ("user")) {
							u = item.Value as Dictionary<string, object>;

							int userIndex = 0;

							// Every player here is in the stored list, as checked above.
							userIndex = userId.IndexOf (u ["id"].ToString ());

							//do all operations only at the end of match
							t.Add(userImages [userIndex]);
							uiBuffer.Add(userId [userIndex]);
							unBuffer.Add (userName [userIndex]);

							//<----------------->

						//<-----for storing score data -------->
						} else {
							// A score of 0 is stored as 1. The same rule is used in setScores.
							if (!item.Value.ToString ().Equals ("0")) {
								score.Add (int.Parse (item.Value.ToString ()));
							} else {
								score.Add (int.Parse ("1"));
							}
						}
					}
				}//<-----end of loop ---->
				clearLists();

				userId.AddRange (uiBuffer);
				userImages.AddRange (t);
				userName.AddRange (unBuffer);

				// Set for other scripts to poll; rearrangeData clears it.
				updatedData = true;
			}
		} else {
			showDialog ("Re-Sorting of data Failed");
			updatedData = true;
		}
	}
	private void clearLists(){
		userImages.Clear ();
		userId.Clear ();
		userName.Clear ();
	}
	private void setScores(IGraphResult res){
		// This checks for a null Error, while the other callbacks also treat an empty one as
		// success.
		if (res.Error == null && !res.Cancelled) {
			var dict = Facebook.MiniJSON.Json.Deserialize (res.RawResult) as Dictionary<string, object>;

			var v = dict ["data"] as List<object>;

			Dictionary<string, object> u = new Dictionary<string, object> ();

			foreach (Dictionary<string, object> obj in v) {
				foreach (KeyValuePair<string, object> item in obj) {
					//<--for storing user data --->
					if (item.Key.Equals ("user")) {
						u = item.Value as Dictionary<string, object>;
						//<--load only id and name---->
						foreach (KeyValuePair<string, object> itemU in u) {
							switch (itemU.Key) {
							case "name":
								userName.Add (itemU.Value.ToString ());
								break;

							case "id":
								userId.Add (itemU.Value.ToString ());
								break;
							}
						}

					//<-----for storing score data -------->
					} else {
						if (!item.Value.ToString ().Equals ("0")) {
							score.Add (int.Parse (item.Value.ToString ()));
						} else {
							score.Add (int.Parse ("1"));
						}
					}
				}
			}//<-----end of loop ---->

			int lastLevel = 0;

			// The larger of the saved unlocked level and the Facebook score wins, and it is
			// written into whichever side is lower.
			int.TryParse (hXML.fetchData ("totalLevelsUnlocked"), out lastLevel);

			// A player who has never posted a score is not in the list, and has no score to compare.
			if (userId.Contains (selfId) && lastLevel < score [userId.IndexOf (selfId)]) {
				hXML.writeData ("totalLevelsUnlocked", score [userId.IndexOf (selfId)].ToString ());
			}

			//to remove displocation issues for equal score case
			if (userId.Contains (selfId) && lastLevel > score [userId.IndexOf (selfId)]) {
				score [userId.IndexOf (selfId)] = lastLevel;
			}

			getImages ();
		} else {
			showDialog ("Failed to fetch game data from Facebook");
		}
	}

	/// <summary>
	/// Downloads one 60x60 picture at a time; each success asks for the next, so the pictures
	/// arrive in userId order. The last one flags the data as updated.
	/// </summary>
	private void getImages(){
		if (indexCount != userId.Count) {
			string s = userId [indexCount];
			indexCount++;

			FB.API (s + "/picture?type=square&height=60&width=60", HttpMethod.GET, setImages);
		} else {
			updatedData = true;
		}
	}
	private void setImages(IGraphResult res){
		if (string.IsNullOrEmpty (res.Error) && !res.Cancelled) {
			userImages.Add (res.Texture);

			getImages ();
		}
		// If any picture fails, all pictures fetched so far are dropped, which keeps userImages
		// from falling out of line with userId.
		if (!string.IsNullOrEmpty (res.Error)) {
			if (userImages.Count > 0) {
				userImages.Clear ();
			}

			showDialog ("User Image Download Process Interrupted : " + res.Error);
		}
	}
	/// <summary>
	/// Shows a native Android alert on the UI thread; this goes through Android Java calls and so
	/// needs the Android player.
	/// </summary>
	private void showDialog(string msg){
		AndroidJavaClass myJavaClass = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
		AndroidJavaObject objCurActivity = myJavaClass.GetStatic<AndroidJavaObject> ("currentActivity");
		objCurActivity.Call ("runOnUiThread", new AndroidJavaRunnable (
			() => {
				AndroidJavaObject context = new AndroidJavaObject ("android/app/AlertDialog$Builder", objCurActivity);

				context.Call<AndroidJavaObject> ("setMessage", msg);
				context.Call<AndroidJavaObject> ("setCancelable", false);
				context.Call<AndroidJavaObject> ("setPositiveButton", "Ok", new PositiveButtonListener (this));

				AndroidJavaObject obj = context.Call<AndroidJavaObject> ("create");

				obj.Call ("show");
			}
		));
	}
	/// <summary>
	/// Listener for the Ok button; it does nothing beyond closing the dialog.
	/// </summary>
	private class PositiveButtonListener : AndroidJavaProxy {
		public PositiveButtonListener(downloadImages dI) : base("android.content.DialogInterface$OnClickListener"){}

		public void onClick(AndroidJavaObject obj, int value){}

	}
}
