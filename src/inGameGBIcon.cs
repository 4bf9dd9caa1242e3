/*
 * Shows a pulsing icon for another game, but only when the saved disableads value is "0" and the
 * singleton holds icon data. The image is read from a PNG in a directory returned by an Android
 * plugin, and its file name is built from fields 0 and 3 of the current entry. The icon then fades
 * between half and full opacity.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.IO;

public class inGameGBIcon : MonoBehaviour{

	public GameObject moreGameObject;
	removedMoreGames_Singleton rMGS;
	int iconIndex;
	string imageDirectory;
	Image selfImage;

	void Start(){
		
		AndroidJavaClass obj = new AndroidJavaClass("com.newb.fetchpathlib.FetchPath");
		string str = obj.CallStatic<string>("returnPath");
		imageDirectory = str + "/sybetia";
		
		selfImage = moreGameObject.GetComponent<Image>();
		rMGS = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<removedMoreGames_Singleton>();
		moreGameObject.SetActive(false);
		iconIndex = rMGS.gameIconIndex;
		if(GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>().fetchData("disableads").Equals("0")){
			
			if(rMGS.gbIconData != null){
				if(rMGS.gbIconData.Count > 0){
					byte[] bytes;
					bytes = File.ReadAllBytes(imageDirectory + "/i_" + rMGS.gbIconData[iconIndex][0] + "_" + rMGS.gbIconData[iconIndex][3].Trim(new char[]{'"'}) + ".png");
					Texture2D tex = new Texture2D(128,128,TextureFormat.RGBA32,false);
					tex.LoadImage(bytes);
					selfImage.sprite = Sprite.Create(tex, new Rect(0, 0, 127, 127), new Vector2(0.5f, 0.5f));
					moreGameObject.SetActive(true);
					
					fadeOut();
				}	
			}
		}
	}


	/// <summary>
	/// fadeOut and fadeIn schedule each other through Invoke every 0.6 seconds, so the pulse never
	/// stops on its own.
	/// </summary>
	void fadeOut(){
		selfImage.CrossFadeAlpha(0.5f,0.5f,true);
		Invoke("fadeIn",0.6f);
	}

	void fadeIn(){
		selfImage.CrossFadeAlpha(1f,0.5f,true);
		Invoke("fadeOut",0.6f);
	}
}
