/*
 * Handles taps on the in-game icon. Each tap opens the store page for the current entry in the
 * singleton's icon list, then advances to the next entry whose PNG exists on disk, wrapping at the
 * end of the list. It swaps in the new sprite and texture and writes the index back to the
 * singleton, so other screens start from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;
using System.IO;

public class inGameGBIconClick : MonoBehaviour, IPointerClickHandler, IPointerDownHandler, IPointerUpHandler{
	removedMoreGames_Singleton rMGS;
	string imageDirectory;
	Image selfImage;
	int iconIndex;

	void Start(){
		
		AndroidJavaClass obj = new AndroidJavaClass("com.newb.fetchpathlib.FetchPath");
		string str = obj.CallStatic<string>("returnPath");
		imageDirectory = str + "/sybetia";
		rMGS = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<removedMoreGames_Singleton>();
		iconIndex = rMGS.gameIconIndex;
		selfImage = GetComponent<Image>();
	}

	public void OnPointerDown(PointerEventData e){

	}

	public void OnPointerUp(PointerEventData e){

	}
	
	public void OnPointerClick(PointerEventData e){
		Debug.Log("It Called");
		Application.OpenURL("http://play.google.com/store/apps/details?id=" + rMGS.gbIconData[iconIndex][1].Trim(new char[]{'"'}));
		// With four entries, index 3 moves to 4 and wraps to 0.
		iconIndex++;
		if(iconIndex == rMGS.gbIconData.Count){
			iconIndex = 0;
		}
		string iconPath = imageDirectory + "/i_" + rMGS.gbIconData[iconIndex][0] + "_" + rMGS.gbIconData[iconIndex][3].Trim(new char[]{'"'}) + ".png";

		while(!File.Exists(iconPath)){
			iconIndex++;
			if(iconIndex == rMGS.gbIconData.Count){
				iconIndex = 0;
			}
			iconPath = imageDirectory + "/i_" + rMGS.gbIconData[iconIndex][0] + "_" + rMGS.gbIconData[iconIndex][3].Trim(new char[]{'"'}) + ".png";
		}
		
		byte[] bytes;
		bytes = File.ReadAllBytes(imageDirectory + "/i_" + rMGS.gbIconData[iconIndex][0] + "_" + rMGS.gbIconData[iconIndex][3].Trim(new char[]{'"'}) + ".png");
		Texture2D tex = new Texture2D(128,128,TextureFormat.RGBA32,false);
		tex.LoadImage(bytes);
		// The old sprite and its texture are destroyed explicitly, because dropping the reference
		// does not release textures created at runtime.
		Destroy(selfImage.sprite.texture);
		Destroy(selfImage.sprite);
		selfImage.sprite = Sprite.Create(tex, new Rect(0, 0, 127, 127), new Vector2(0.5f, 0.5f));

		rMGS.gameIconIndex = iconIndex;
	}

}
