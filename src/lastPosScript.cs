/*
 * Places a marker at the saved position for the current level and keeps it turned away from the
 * camera. Start reads entry buildIndex-1 of the saved lastPos list. If that entry starts with
 * exactly "0.0,0.0", the panel and image are made transparent; otherwise the object moves to the
 * stored x and z and keeps its own y.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class lastPosScript : MonoBehaviour {
	private bool doneWithCollider;
	private Image frameRenderer;
	private Image imageRenderer;
	private int sceneIndex;
	private string[] allPos, posXZ;
	private handleXML hXML;
	private Color setAplha;
	private Vector3 selfPos;
	
	private void Start () {
		hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
		frameRenderer = GameObject.Find("bgPanel").GetComponent<Image>();
		imageRenderer = GameObject.Find("lastPosImage").GetComponent<Image>();
		sceneIndex = SceneManager.GetActiveScene().buildIndex;
		allPos = hXML.fetchData("lastPos").Split(default(string[]) ,System.StringSplitOptions.RemoveEmptyEntries);
		posXZ = allPos[sceneIndex-1].Split(',');
		setAplha = new Color();
		setAplha = Color.white;
		setAplha.a = 0;
		selfPos = new Vector3(transform.position.x,transform.position.y,transform.position.z);
		
		if(posXZ[0].Equals("0.0") && posXZ[1].Equals("0.0")){
			imageRenderer.color = frameRenderer.color = setAplha;
		}else{
			// Invariant culture makes "." the decimal separator on any device locale. For example,
			// "3.5,2.0,100,100" moves the object to x 3.5, z 2.0.
			float.TryParse(posXZ[0],System.Globalization.NumberStyles.Float,System.Globalization.CultureInfo.InvariantCulture,out selfPos.x);
			float.TryParse(posXZ[1],System.Globalization.NumberStyles.Float,System.Globalization.CultureInfo.InvariantCulture,out selfPos.z);
			transform.position = selfPos;
		}
	}
	
	private void Update () {
		// Negating camera minus object gives object minus camera, so the forward axis points along
		// the line from the camera through the marker.
		transform.rotation = Quaternion.LookRotation((Camera.main.transform.position - transform.position) *- 1f, Vector3.up); 
	}
}
