/*
 * Stores settings and progress as child elements of one root in an XML file under
 * persistentDataPath; Awake writes it with default values when it is absent. fetchData and
 * writeData load the whole file on every call and work on the first element with the given name.
 * Caught XML and IO errors open a native Android alert whose only button sets returnToCaller, and
 * the next Update then quits. Awake also keeps the screen from sleeping, and totalLevels sets the
 * length of the per-level lists.
 */
using UnityEngine;
using System.IO;
using System.Xml;

public class handleXML : MonoBehaviour {
	private string xmlLoc;
	private bool returnToCaller;
	[HideInInspector]
	public int totalLevels = 100;
	
	private class PositiveButtonListener: AndroidJavaProxy{
		private handleXML hXML;
		public PositiveButtonListener(handleXML hXml) : base("android.content.DialogInterface$OnClickListener") {
			hXML = hXml;
		}
		/// <summary>
		/// The proxy dispatches calls by name, so onClick must keep the Java interface's method
		/// name and parameters to receive the click.
		/// </summary>
		public void onClick(AndroidJavaObject obj, int value){
			// Only a flag is set here; Update does the quitting on the next frame.
			hXML.returnToCaller = true;
		}
	}
	
	private void Awake(){
		xmlLoc = Application.persistentDataPath + "/cgProjectData.xml"; 
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		if(!File.Exists(xmlLoc)){
			createXML();
		}
	} 
	
	private void Update(){
		if(returnToCaller){
			Application.Quit();
		}
	}
	
	private void createXML(){
		try{
			// Creating and disposing the file releases its handle before the StreamWriter opens
			// the same path.
			File.Create(xmlLoc).Dispose();
			try{
				using(StreamWriter sw = new StreamWriter(xmlLoc)){
					sw.WriteLine("<?xml version=\"1.0\" encoding=\"UTF-8\"?>");
					sw.WriteLine("<dataRoot>");
					sw.WriteLine("</dataRoot>");
				}
				
				try{
					XmlDocument curDoc = new XmlDocument();
					// A null resolver stops the document from fetching external resources such as
					// DTDs while it loads.
					curDoc.XmlResolver = null;
					curDoc.Load(xmlLoc);
					XmlElement rootElement = curDoc.DocumentElement;
					
					XmlElement el1 = curDoc.CreateElement("music");
					el1.InnerText = "1";
					XmlElement el2 = curDoc.CreateElement("notification");
					el2.InnerText = "1";
					XmlElement el3 = curDoc.CreateElement("fbStatus");
					el3.InnerText = "0";
					XmlElement el4 = curDoc.CreateElement("gems");
					el4.InnerText = "0";
					XmlElement el5 = curDoc.CreateElement("disableads");
					el5.InnerText = "0";
					XmlElement el6 = curDoc.CreateElement("isRated");
					el6.InnerText = "no";
					XmlElement el7 = curDoc.CreateElement("lastLevel");
					el7.InnerText = "1";
					XmlElement el8 = curDoc.CreateElement("totalLevelsUnlocked");
					el8.InnerText = "1";
					XmlElement el9 = curDoc.CreateElement("badgeOwnerLevels");
					el9.InnerText = "null";
					XmlElement el10 = curDoc.CreateElement("totalThemesUnlocked");
					el10.InnerText = "0";
					XmlElement el11 = curDoc.CreateElement("themesUnlocked");
					el11.InnerText = "0";
					XmlElement el12 = curDoc.CreateElement("selectedThemeIndex");
					el12.InnerText = "0";
					XmlElement el13 = curDoc.CreateElement("setRandomTheme");
					el13.InnerText = "false";
					
					XmlElement el14 = curDoc.CreateElement("levelTiming");
					System.Text.StringBuilder timingStr = new System.Text.StringBuilder();
					timingStr.Append("0.0");
					// Example: with totalLevels at 100, this gives 100 space-separated "0.0"
					// values, one per level.
					for(int i = 0; i < totalLevels-1 ; i++){
						timingStr.Append(" 0.0");
					}
					el14.InnerText = timingStr.ToString();
					
					XmlElement el16 = curDoc.CreateElement("lastPos");
					System.Text.StringBuilder lastPosStr = new System.Text.StringBuilder();
					lastPosStr.Append("0.0,0.0,100,100");
					// Each level gets one comma-separated entry, 100 by default. lastPosScript
					// picks entry buildIndex-1 and reads its first two fields as x and z, where
					// "0.0,0.0" means no saved position.
					for(int i = 0; i < totalLevels-1 ; i++){
						lastPosStr.Append(" 0.0,0.0,100,100");
					}
					el16.InnerText = lastPosStr.ToString();
					
					
					rootElement.AppendChild(el1);
					rootElement.AppendChild(el2);
					rootElement.AppendChild(el3);
					rootElement.AppendChild(el4);
					rootElement.AppendChild(el5);
					rootElement.AppendChild(el6);
					rootElement.AppendChild(el7);
					rootElement.AppendChild(el8);
					rootElement.AppendChild(el9);
					rootElement.AppendChild(el10);
					rootElement.AppendChild(el11);
					rootElement.AppendChild(el12);
					rootElement.AppendChild(el13);
					rootElement.AppendChild(el14);
					rootElement.AppendChild(el16);
					
					curDoc.Save(xmlLoc);
				}catch(XmlException exp){
					showDialog("Setting up XML : FAILED\n" + exp.TargetSite);
				}
			}catch(IOException exp){showDialog("Setting up root : FAILED\n" + exp.TargetSite);}
		}catch(IOException exp){showDialog("Creating file : FAILED\n" + exp.TargetSite);}
	}
	
	public string fetchData(string nodeName){
		// This key is answered from the field, never from the file.
		if(nodeName == "totalLevels"){
			return totalLevels.ToString();
		}
		
		XmlDocument curDoc = new XmlDocument();
		curDoc.XmlResolver = null;
		try{
			curDoc.Load(xmlLoc);
			try{
				XmlNodeList elemList = curDoc.GetElementsByTagName(nodeName);	
				// Only the first element with this name is read. An XmlException during loading or
				// reading returns the literal string "null".
				return elemList[0].InnerText;
			}catch(XmlException exp){
				showDialog("fetchData Reading XML : FAILED\n" + exp.TargetSite);
				return "null";
			}
		}catch(XmlException exp){
			showDialog("fetchData Loading XML : FAILED\n" + exp.TargetSite);
			return "null";
		}
	}
	
	public void writeData(string nodeName, string data){
		XmlDocument curDoc = new XmlDocument();
		curDoc.XmlResolver = null;
		try{
			curDoc.Load(xmlLoc);
			try{
				XmlNodeList elemList = curDoc.GetElementsByTagName(nodeName);	
				// Replaces the first matching element's text and saves the whole document back.
				elemList[0].InnerText = data;			
				curDoc.Save(xmlLoc);
			}catch(XmlException exp){
				showDialog("Writing XML : FAILED\n" + exp.TargetSite);
			}
		}catch(XmlException exp){
			showDialog("Loading XML : FAILED\n" + exp.TargetSite);
		}
	}
	
	private void showDialog(string msg){
		AndroidJavaClass uPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject activity = uPlayer.GetStatic<AndroidJavaObject>("currentActivity");
		// The alert is built inside runOnUiThread because Android dialogs must be created on the
		// UI thread. It cannot be cancelled, so Ok, which quits, is the only way out.
		activity.Call("runOnUiThread", new AndroidJavaRunnable(() => {
			AndroidJavaObject builder = new AndroidJavaObject("android/app/AlertDialog$Builder", activity);
			builder.Call<AndroidJavaObject>("setMessage", msg); 
			builder.Call<AndroidJavaObject>("setCancelable", false);
			builder.Call<AndroidJavaObject>("setPositiveButton", "Ok", new handleXML.PositiveButtonListener(this));
			
			AndroidJavaObject dialog = builder.Call<AndroidJavaObject>("create");
			dialog.Call ("show");
		}));
	}
}
