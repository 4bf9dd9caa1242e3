/*
 * Shows a clickable, pulsing icon that cycles through the icons of other apps and opens a store
 * page for the one on screen. Start places the icon with setPos. When the handleXML value for
 * disableads is "0" and the shared singleton has a game ID, Start either copies the entries the
 * singleton already holds or downloads a text list with fetchGBIconData. Update then walks that
 * list one index at a time while the fetchGBIcon flag is set, loading each icon from a cached file
 * or starting fetchGBImage to download and save it. The fade methods keep calling each other until
 * enableFading is cleared.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.IO;

public class gbIconClass : MonoBehaviour, IPointerClickHandler {
	/// <summary>
	/// Offset from the chosen screen edge; setPos negates it for right and top edges, so margin 20
	/// at TopRight gives anchoredPosition (-20, -20).
	/// </summary>
	public float margin = 0.0f;
	public enum screenPos{
		TopLeft,
		TopCenter,
		TopRight,
		MiddleLeft,
		MiddleRight,
		BottomRight,
		BottomCenter,
		BottomLeft
	}
	public screenPos gbIconPosition = screenPos.TopRight;

	public RectTransform canvasRect;
	removedMoreGames_Singleton rMGS;
	Image selfImage;

	[HideInInspector]
	public bool enableFading;
	Color setAlpha;
	string websiteDomain;
	string directoryForImages;
	string gameID;
	List <Texture2D> gbIcons;
	/// <summary>
	/// One entry per list line, split on commas: field 0 is compared with gameID, field 1 without
	/// quotes is the package name, and field 3 forms part of the image file name.
	/// </summary>
	List <string[]> gbIconData;
	/// <summary>
	/// Lets Update handle the entry at gbIndex. Each step clears it and sets it again only when the
	/// next entry may be handled, so a pending download pauses the walk until fetchGBImage or
	/// suspendGBImageDownload sets it.
	/// </summary>
	bool fetchGBIcon;
	bool canClick = false;

	int gbIndex;
	handleXML hXML;
	
	void Start(){
		hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
		// The returnPath result of this Java class is the base directory for cached icon files.
		AndroidJavaClass fetchPathClass = new AndroidJavaClass("com.newb.fetchpathlib.FetchPath");
		String dataPath = fetchPathClass.CallStatic <String> ("returnPath");
		directoryForImages = dataPath +  "/sybetia";

		rMGS = GameObject.FindGameObjectWithTag ("singletonObj").GetComponent<removedMoreGames_Singleton> ();

		selfImage = this.gameObject.GetComponent<Image> ();
		setAlpha = selfImage.color;
		websiteDomain = "http://www.moregames.example/";
		gbIcons = new List<Texture2D> ();
		gbIconData = new List<string[]> ();

		setPos ();
		enableFading = true;

		if(hXML.fetchData("disableads").Equals("0")){
			if (!string.IsNullOrEmpty (rMGS.gameID)) {
				gameID = rMGS.gameID;
				// Reusing the entries the singleton already holds avoids downloading the list
				// again.
				if(rMGS.gbIconData != null && rMGS.gbIconData.Count > 0){
					gbIconData.Clear ();
					gbIconData.AddRange (rMGS.gbIconData);
					gbIndex = 0;
					fetchGBIcon = true;
				}else{
					StartCoroutine (fetchGBIconData ());
				}
			}
		}
	}

	void Update(){
		if (fetchGBIcon) {
			fetchGBIcon = false;
			if (gbIndex < gbIconData.Count) {
				if (!string.Equals (gbIconData [gbIndex] [0], gameID, System.StringComparison.OrdinalIgnoreCase)) {
					string imagePath = gbImagePath (gbIndex);
					// A null path means the file name would hold invalid characters, so the entry
					// is skipped and never loaded.
					if (imagePath == null) {
						gbIndex++;
						fetchGBIcon = true;
					} else if (!File.Exists (imagePath)) {
						// Started by name so that StopCoroutine("fetchGBImage") in
						// suspendGBImageDownload can stop it. fetchGBIcon stays false until the
						// download ends or the 3-second timer fires.
						StartCoroutine ("fetchGBImage", gbIndex);
						if (!IsInvoking ("suspendGBImageDownload")) {
							Invoke ("suspendGBImageDownload", 3.0f);
						}
						gbIndex++;
					}else {
						byte[] imageData = File.ReadAllBytes (imagePath);
						Texture2D imageTexture = new Texture2D (128, 128, TextureFormat.RGBA32, false);
						imageTexture.LoadImage (imageData);
						gbIcons.Add (imageTexture);
						// Only the entry at the singleton's gameIconIndex is shown, at full alpha,
						// and it starts the fade cycle.
						if (gbIndex == rMGS.gameIconIndex) {
							setAlpha.a = 1.0f;
							selfImage.color = setAlpha;
							selfImage.sprite = Sprite.Create (imageTexture, new Rect (0.0f, 0.0f, 127, 127), new Vector2 (0.5f, 0.5f));
							fadeOut ();
						}
						gbIndex++;
						fetchGBIcon = true;
					}
				} else {
					gbIndex++;
					fetchGBIcon = true;
				}
			}
		}
	}

	/// <summary>
	/// Clicks count only while the fade cycle has set canClick. The index advances and wraps to 0
	/// when it reaches the number of loaded icons, so with 3 icons index 2 goes to 0, and that icon
	/// is shown next.
	/// </summary>
	public void OnPointerClick (PointerEventData e){
		if (canClick) {
			int gbIconIndex = rMGS.gameIconIndex;
			Application.OpenURL ("http://play.google.com/store/apps/details?id=" + gbIconData [gbIconIndex] [1].Trim ('"'));
			gbIconIndex++;
			if (gbIconIndex == gbIcons.Count) {
				gbIconIndex = 0;
			}
			rMGS.gameIconIndex = gbIconIndex;
			selfImage.sprite = Sprite.Create(gbIcons[gbIconIndex], new Rect (0.0f,0.0f,127, 127), new Vector2(0.5f,0.5f));
		}
	}

	/// <summary>
	/// Keeps each list line that is neither this game nor a package that packageFound reports as
	/// installed, using the activity's package manager. On a download error nothing changes, and
	/// the walk in Update is not started from here.
	/// </summary>
	IEnumerator fetchGBIconData(){
		WWW textFileLink = new WWW (websiteDomain + "linksGBIcon.txt");
		yield return textFileLink;
		if (string.IsNullOrEmpty (textFileLink.error) && textFileLink.isDone) {
			string[] splitLine = textFileLink.text.Split (new string[]{ "\n" }, System.StringSplitOptions.RemoveEmptyEntries);
			gbIconData.Clear ();
			
			using (AndroidJavaClass up = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using (AndroidJavaObject ca = up.GetStatic<AndroidJavaObject>("currentActivity")) {
					using (AndroidJavaObject pm = ca.Call<AndroidJavaObject> ("getPackageManager")) {
						foreach (string iterateEleme in splitLine) {
							string[] splitElem = new string[4];
							splitElem = iterateEleme.Split (new string[]{ "," }, System.StringSplitOptions.RemoveEmptyEntries);
							if (!string.Equals (splitElem [0], gameID, System.StringComparison.OrdinalIgnoreCase)) {
								if (!packageFound (splitElem [1].Trim ('"'), pm)) {
									gbIconData.Add (splitElem);
								}
							}
						}
					}
				}
			}

			// Appended to the singleton so that later instances can reuse the entries in Start.
			rMGS.gbIconData.AddRange (gbIconData);
			gbIndex = 0;
			fetchGBIcon = true;
		}
	}

	/// <summary>
	/// On success it cancels the pending timeout, saves the icon as a PNG when no file exists at
	/// gbImagePath, adds it to gbIcons and resumes the walk. On an error it calls
	/// suspendGBImageDownload directly, which also resumes the walk, so that icon is skipped.
	/// </summary>
	IEnumerator fetchGBImage(int GBIindex){
		Texture2D downloadedImage = new Texture2D (128, 128, TextureFormat.RGBA32, false);
		WWW imageLink = new WWW (websiteDomain + "css/images/more/i_" + gbIconData [GBIindex] [0] + "_" + gbIconData [GBIindex][3].Trim('"') + ".png");
		yield return imageLink;
		if (!string.IsNullOrEmpty (imageLink.error)) {
			if (IsInvoking ("suspendGBImageDownload")) {
				CancelInvoke ("suspendGBImageDownload");
			}
			suspendGBImageDownload ();
		} else {
			if (imageLink.isDone) {
				if (IsInvoking ("suspendGBImageDownload")) {
					CancelInvoke ("suspendGBImageDownload");
				}
				imageLink.LoadImageIntoTexture (downloadedImage);
				string imagePath = gbImagePath (GBIindex);
				if (imagePath != null && !File.Exists (imagePath)) {
					byte[] data = downloadedImage.EncodeToPNG ();
					File.WriteAllBytes (imagePath, data);
				}
                if (GBIindex == rMGS.gameIconIndex) {
					setAlpha.a = 1.0f;
					selfImage.color = setAlpha;
					selfImage.sprite = Sprite.Create (downloadedImage, new Rect (0.0f, 0.0f, 127, 127), new Vector2 (0.5f, 0.5f));
					fadeOut ();
				}
				gbIcons.Add (downloadedImage);
				fetchGBIcon = true;
			} else {
				if (IsInvoking ("suspendGBImageDownload")) {
					CancelInvoke ("suspendGBImageDownload");
				}
				suspendGBImageDownload ();
			}
		}
	}

	/// <summary>
	/// Builds directoryForImages/i_&lt;field 0&gt;_&lt;field 3 without quotes&gt;.png. It returns
	/// null when the name holds an invalid file-name character or a path separator.
	/// </summary>
	string gbImagePath(int index){
		string fileName = "i_" + gbIconData [index] [0] + "_" + gbIconData [index] [3].Trim ('"') + ".png";
		if (fileName.IndexOfAny (Path.GetInvalidFileNameChars ()) >= 0 || fileName.IndexOfAny (new char[]{ '/', '\\' }) >= 0) {
			return null;
		}
		return directoryForImages + "/" + fileName;
	}

	/// <summary>
	/// Used on timeout and on error: it stops fetchGBImage coroutines started by name and lets
	/// Update go on, because gbIndex was already advanced when the download began.
	/// </summary>
	void suspendGBImageDownload(){
		StopCoroutine ("fetchGBImage");
		fetchGBIcon = true;
	}

	/// <summary>
	/// Dims to half alpha over 0.5 seconds, then calls fadeIn 0.6 seconds later, so the icon pulses
	/// between 0.5 and 1.0 alpha while enableFading stays true.
	/// </summary>
	void fadeOut(){
        selfImage.CrossFadeAlpha(0.5f, 0.5f, true);
		if (enableFading) {
			canClick = true;
			Invoke ("fadeIn", 0.6f);
		} else {
			CompleteFade ();
		}
	}
	public void fadeIn(){

        selfImage.CrossFadeAlpha(1.0f, 0.5f, true);
        if (enableFading) {
			canClick = true;
			Invoke ("fadeOut", 0.6f);
		} else {
			CompleteFade ();
		}
	}

	/// <summary>
	/// Fades fully out and blocks clicks, then re-arms enableFading so that a later fadeIn or
	/// fadeOut call pulses again.
	/// </summary>
	void CompleteFade(){
		selfImage.CrossFadeAlpha (0.0f, 0.5f, true);
		canClick = false;
		enableFading = true;
	}
	/// <summary>
	/// Any exception from getApplicationInfo, such as the one for a package that isn't installed,
	/// counts as not found.
	/// </summary>
	bool packageFound(string packageName,AndroidJavaObject javaObject) {
		try {
			AndroidJavaObject appInfo = javaObject.Call<AndroidJavaObject> ("getApplicationInfo", packageName, 0);
			appInfo.Dispose ();
		}catch(Exception){
			return false;
		}
		return true;
	}
	/// <summary>
	/// Sets anchorMin, anchorMax and pivot to the same corner or edge midpoint, so anchoredPosition
	/// is measured from that point. The margin is applied inward on each axis that lies on an edge,
	/// and centered axes keep offset 0.
	/// </summary>
	void setPos(){
		RectTransform gbIconTransform = this.gameObject.GetComponent <RectTransform> ();
		Vector2[] setAnchors = new Vector2[3];
		Vector2 anchorValue = new Vector2();

		switch (gbIconPosition) {
		case screenPos.TopLeft:
			setAnchors [0].x = 0f;
			setAnchors [0].y = 1f;
			setAnchors [1].x = 0f;
			setAnchors [1].y = 1f;
			setAnchors [2].x = 0f;
			setAnchors [2].y = 1f;
			anchorValue.x = margin;
			anchorValue.y = margin * -1.0f;
			break;
		case screenPos.TopCenter:
			setAnchors [0].x = 0.5f;
			setAnchors [0].y = 1f;
			setAnchors [1].x = 0.5f;
			setAnchors [1].y = 1f;
			setAnchors [2].x = 0.5f;
			setAnchors [2].y = 1f;
			anchorValue.y = margin * -1.0f;
			break;
		case screenPos.TopRight:
			setAnchors [0].x = 1f;
			setAnchors [0].y = 1f;
			setAnchors [1].x = 1f;
			setAnchors [1].y = 1f;
			setAnchors [2].x = 1f;
			setAnchors [2].y = 1f;
			anchorValue.x = margin * -1.0f;
			anchorValue.y = margin * -1.0f;
			break;
		case screenPos.MiddleRight:
			setAnchors [0].x = 1f;
			setAnchors [0].y = 0.5f;
			setAnchors [1].x = 1f;
			setAnchors [1].y = 0.5f;
			setAnchors [2].x = 1f;
			setAnchors [2].y = 0.5f;
			anchorValue.x = margin * -1.0f;
			break;
		case screenPos.BottomRight:
			setAnchors [0].x = 1f;
			setAnchors [0].y = 0f;
			setAnchors [1].x = 1f;
			setAnchors [1].y = 0f;
			setAnchors [2].x = 1f;
			setAnchors [2].y = 0f;
			anchorValue.x = margin * -1.0f;
			anchorValue.y = margin;
			break;
		case screenPos.BottomCenter:
			setAnchors [0].x = 0.5f;
			setAnchors [0].y = 0f;
			setAnchors [1].x = 0.5f;
			setAnchors [1].y = 0f;
			setAnchors [2].x = 0.5f;
			setAnchors [2].y = 0f;
			anchorValue.y = margin;
			break;
		case screenPos.BottomLeft:
			setAnchors [0].x = 0f;
			setAnchors [0].y = 0f;
			setAnchors [1].x = 0f;
			setAnchors [1].y = 0f;
			setAnchors [2].x = 0f;
			setAnchors [2].y = 0f;
			anchorValue.x = margin;
			anchorValue.y = margin;
			break;
		case screenPos.MiddleLeft:
			setAnchors [0].x = 0f;
			setAnchors [0].y = 0.5f;
			setAnchors [1].x = 0f;
			setAnchors [1].y = 0.5f;
			setAnchors [2].x = 0f;
			setAnchors [2].y = 0.5f;
			anchorValue.x = margin;
			break;
		}
		gbIconTransform.anchorMin = setAnchors [0];
		gbIconTransform.anchorMax = setAnchors [1];
		gbIconTransform.pivot = setAnchors [2];
		gbIconTransform.anchoredPosition = anchorValue;
		// The Image must be a raycast target to receive OnPointerClick.
		selfImage.raycastTarget = true;
	}
}
