using UnityEngine;

/// <summary>
/// Moves the main camera to look straight down over the whole level, then eases it back to where it
/// started.
/// </summary>
public class setMapCam : MonoBehaviour {

	//<------------------------for race mode only ----------------------------->

	[HideInInspector]
	public GameObject raceBarObject;
	[HideInInspector]
	public bool raceBarWasActive;

	//<------------------------------------------>

	private Vector3[] checkPos;
	private Vector3[] deltaPos;
	private Vector3 finalPos;
	private Vector3 initPos;
	private Quaternion initRot;
	private bool showingMap;
	private bool bringBack;
	private bool resetRotation;
	private bool enableMapButton;
	private GameObject[] pathObjects;
	private controlAnim cA;

	private void Start(){
		pathObjects = GameObject.FindGameObjectsWithTag ("pathObj");
		cA = GameObject.FindGameObjectWithTag ("GameController").GetComponent<controlAnim> ();

		enableMapButton = true;
		resetRotation = true;
		showingMap = false;

		checkPos = new Vector3[4];
		deltaPos = new Vector3[4];

		int i = 0;

		// deltaPos holds the path objects with the smallest x, largest x, smallest z and largest
		// z. Each slot starts at the origin, so the origin always counts as part of the bounds.
		foreach (GameObject g in pathObjects) {
			i = 0;
			if (g.transform.position.x < deltaPos [i].x) {
				deltaPos [i] = g.transform.position;
			}
			i = 1;
			if (g.transform.position.x > deltaPos [i].x) {
				deltaPos [i] = g.transform.position;
			}
			i = 2;
			if (g.transform.position.z < deltaPos [i].z) {
				deltaPos [i] = g.transform.position;
			}
			i = 3;
			if (g.transform.position.z > deltaPos [i].z) {
				deltaPos [i] = g.transform.position;
			}
		}

		finalPos = new Vector3 ();

		// The map centre is the midpoint of those extremes; with x ranging from -4 to 10 it is 3.
		finalPos.x = (deltaPos [0].x + deltaPos [1].x) / 2.0f;
		finalPos.z = (deltaPos [2].z + deltaPos [3].z) / 2.0f;

		initPos = new Vector3 ();
		initPos = Camera.main.transform.position;

		initRot = new Quaternion ();
		initRot = Camera.main.transform.localRotation;
	}

	private void LateUpdate(){
		if (showingMap) {
			if (!bringBack) {
				if (resetRotation) {
					resetRotation = false;
					Camera.main.transform.parent.transform.rotation = Quaternion.identity;	
				}

				Camera.main.transform.localRotation = Quaternion.Lerp (Camera.main.transform.localRotation, Quaternion.LookRotation(Vector3.down *90.0f), 10.0f * Time.deltaTime);

				// Each extreme is tested in the viewport: in front of the camera (z above 0) and
				// with x and y inside 0 to 1.
				checkPos [0] = Camera.main.WorldToViewportPoint (deltaPos [3]);
				checkPos [1] = Camera.main.WorldToViewportPoint (deltaPos [2]);
				checkPos [2] = Camera.main.WorldToViewportPoint (deltaPos [0]);
				checkPos [3] = Camera.main.WorldToViewportPoint (deltaPos [1]);

				if (checkPos [0].z > 0.0f && checkPos [0].x >= 0.0f && checkPos [0].x <= 1.0f && checkPos [0].y >= 0.0f && checkPos [0].y <= 1.0f &&
				    checkPos [1].z > 0.0f && checkPos [1].x >= 0.0f && checkPos [1].x <= 1.0f && checkPos [1].y >= 0.0f && checkPos [1].y <= 1.0f &&
				    checkPos [2].z > 0.0f && checkPos [2].x >= 0.0f && checkPos [2].x <= 1.0f && checkPos [2].y >= 0.0f && checkPos [2].y <= 1.0f &&
				    checkPos [3].z > 0.0f && checkPos [3].x >= 0.0f && checkPos [3].x <= 1.0f && checkPos [3].y >= 0.0f && checkPos [3].y <= 1.0f
				    && !IsInvoking ("haultShowingMap")) {
					// Once all four extremes are visible the camera stops 0.1 s later; the
					// IsInvoking check keeps this to a single pending call.
					Invoke ("haultShowingMap", 0.1f);
				}

				//<------------(moved to final position)--->
				finalPos.y += 0.5f;
				Camera.main.transform.position = Vector3.Lerp (Camera.main.transform.position, finalPos, 10.0f * Time.deltaTime);
			} else {
				//------------(moved back to initial position)---->
				Camera.main.transform.position = Vector3.Lerp (Camera.main.transform.position, initPos, 10.0f * Time.deltaTime);

				Camera.main.transform.localRotation = Quaternion.Lerp (Camera.main.transform.rotation, initRot, 10.0f * Time.deltaTime);

				if (!IsInvoking ("haultShowingMap")) {
					// The return trip has no arrival test and simply stops after one second.
					Invoke ("haultShowingMap", 1);
				}
			}
		}
	}
	/// <summary>
	/// Ends a move and flips the direction, so the next showMap goes the other way. Height and
	/// rotation are reset ready for the next zoom out.
	/// </summary>
	private void haultShowingMap(){
		showingMap = false;
		enableMapButton = true;
		bringBack = !bringBack;
		finalPos.y = 0.0f;
		resetRotation = true;
	}
	public void showMap(){
		// Ignored while an instant life is being offered or while a move is still running.
		if (!cA.askingForInstantLife && enableMapButton) {
			enableMapButton = false;

			showingMap = true;
		
			if (bringBack) {
				//<-----Only for motorRace ----->		
				if (raceBarObject != null && raceBarWasActive) {
					// The race bar comes back after a short delay rather than at once.
					Invoke ("showRaceBar", 0.1f);
				}
				cA.comeIn ();
			} else {
				//<-----Only for motorRace ----->		
				if (raceBarObject != null && raceBarWasActive) {
					raceBarObject.SetActive (false);
				}
				cA.goOut ();
			}
		}
	}
	private void showRaceBar(){
		raceBarObject.SetActive (true);
	}
}
