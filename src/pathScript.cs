/*
 * Moves a player body forward along a path at a fixed speed, and turns or jumps it when the player
 * taps or presses Space, as the waypoint beneath allows. Update casts a ray down to find the
 * waypoint underfoot, sets the pending direction and respawn data, and ends the game when nothing
 * is hit outside a jump. Input only raises a flag, which FixedUpdate consumes to rotate or launch
 * the body before reapplying forward velocity. Movement stays off until enableGame runs after a
 * delay.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

public class pathScript : MonoBehaviour
{
	// MARK: - control variables

	public waypointScript.directions lookDirections;
	public waypointScript.directions pD;
	/// <summary>
	/// Units per second along transform.forward; Start replaces it by scene build index, e.g. index
	/// 25 gives 5.25, while indices 10 or lower keep 5.
	/// </summary>
	public float speed = 5f;
	public float timeInLevel = 0;

	/// <summary>
	/// Turns or jumps still allowed: input is ignored at zero, Start sets 1, each newly entered
	/// waypoint sets 2, and every executed turn or jump subtracts one.
	/// </summary>
	[HideInInspector]
	public uint turnCount;

	// MARK: - global variables
	Rigidbody rgbd;
	Vector3 playerVelocity;
	string currentWPName;
	bool turn;
	bool touchUp;
	bool doneWithVelocity;
	bool doneWithLastPos;
	gameOver gO;
	skipScene sS;
	setPlayerInitPos sPIP;
	bool gameEnabled;
	bool jumping;
	bool rayHitChanged;
	RaycastHit hit;
	Transform camPivotTransform;

	void Start () {
		rgbd = GetComponent<Rigidbody> ();
		turnCount = 1;
		playerVelocity = new Vector3 ();
		gO = GameObject.FindGameObjectWithTag ("GameController").GetComponent<gameOver> ();
		sS = GameObject.FindGameObjectWithTag ("GameController").GetComponent<skipScene> ();
		camPivotTransform = GameObject.Find ("camPivot_PFB").GetComponent<Transform> ();

		// speed
		if (SceneManager.GetActiveScene().buildIndex > 10 && 
			SceneManager.GetActiveScene().buildIndex <= 20)
			speed = 4.875f;
		if (SceneManager.GetActiveScene().buildIndex > 20 && 
			SceneManager.GetActiveScene().buildIndex <= 30)
			speed = 5.25f;
		if (SceneManager.GetActiveScene().buildIndex > 30 && 
			SceneManager.GetActiveScene().buildIndex <= 50)
			speed = 5.625f;
		if (SceneManager.GetActiveScene().buildIndex > 50)
			speed = 6f;
		
		// default values
		sPIP = GameObject.FindGameObjectWithTag ("singletonObj").GetComponent<setPlayerInitPos> ();
		// A custom position places the player at the saved spot after a countdown; otherwise play
		// starts from wp1's direction after half a second.
		if (sPIP.isCustomPos) {
			StartCoroutine (executeCountown ());
		} else {
			sPIP.rotationY = 0.0f;
			lookDirections = GameObject.Find ("wp1").GetComponent<waypointScript> ().currentDirection;
			Invoke ("enableGame", 0.5f);
		}
	}

	IEnumerator executeCountown() {
		yield return new WaitForFixedUpdate ();
		transform.position = sPIP.playerPosition;
		transform.Rotate (0, sPIP.rotationY, 0);
		camPivotTransform.position = transform.position;
		gO.enableCountDown ();
		// The 3.2 second delay keeps movement off while the countdown runs.
		Invoke ("enableGame", 3.2f);
	}

	void Update () {
		// control direction
		if (Physics.Raycast (transform.position, Vector3.down, out hit, 0.5f)) {
			if (hit.collider.gameObject.CompareTag ("wayPoint")) {
				// Tracking the collider name makes the waypoint logic below run once on entry, not
				// on every frame spent standing on it.
				if (currentWPName != hit.collider.name) {
					currentWPName = hit.collider.name;
					rayHitChanged = true;
				}

				if (rayHitChanged) {
					rayHitChanged = false;

					// assign current waypoint script to a local variable
					waypointScript cWP = hit.collider.gameObject.GetComponent<waypointScript> ();
					cWP.gotPlayer = true;

					if (!sPIP.isCustomPos) {
						// assign predefined waypoint and current way point for changing direction
						pD = cWP.predefinedDirection;
						// An initial waypoint falls back to its predefined direction.
						lookDirections = cWP.currentDirection != waypointScript.directions.initialWaypoint
							? hit.collider.GetComponent<waypointScript> ().currentDirection : pD;
						turnCount = 2;

						if (cWP.currentDirection != waypointScript.directions.Jump) {
							// enable revive now
							gO.reviveable = true;

							sPIP.playerPosition.x = hit.collider.gameObject.transform.position.x;
							sPIP.playerPosition.z = hit.collider.gameObject.transform.position.z;
							switch (cWP.currentDirection) {
							case waypointScript.directions.Left:
								// Stores the yaw after the turn for respawn, e.g. yaw 0 turning
								// left gives -90, which wraps to 270.
								sPIP.rotationY = transform.rotation.eulerAngles.y - 90f < 0f ? 270f : transform.rotation.eulerAngles.y - 90f;
								break;
							case waypointScript.directions.Right:
								sPIP.rotationY = transform.rotation.eulerAngles.y + 90f > 360f ? 90f : transform.rotation.eulerAngles.y + 90f;
								break;
							}
						}
					}
					// if we set custom Pos, we need to reset it after first turn/jump
					if (sPIP.isCustomPos) {
						sPIP.isCustomPos = false;
						lookDirections = cWP.predefinedDirection;
						turnCount = 1;
					}
				}
			}
		} else if (!jumping) {
			// save the last position only while gems are left to collect
			if (gO.gemsLeftForCurrentLevel != 0) {
				// Invariant culture keeps the decimal separator a dot in the "x,z" string.
				gO.posToWrite = camPivotTransform.position.x.ToString (System.Globalization.CultureInfo.InvariantCulture) + "," + camPivotTransform.position.z.ToString (System.Globalization.CultureInfo.InvariantCulture);

				if (gO.writePlayerPos && !doneWithLastPos) {
					doneWithLastPos = true;
					// A null separator splits on whitespace; the timing for build index N sits at
					// position N-1.
					string[] allSceneTimings = GameObject.FindGameObjectWithTag ("GameController").GetComponent<handleXML> ().fetchData ("levelTiming").Split ((string[])null, System.StringSplitOptions.RemoveEmptyEntries);
					float currentLevelTiming;
					float.TryParse (allSceneTimings [SceneManager.GetActiveScene ().buildIndex - 1], out currentLevelTiming);
					// A time is written only when it exceeds the stored timing; otherwise position
					// writing is turned off.
					if (currentLevelTiming < timeInLevel) {
						gO.timeToWrite = timeInLevel.ToString ();
					} else {
						gO.writePlayerPos = false;
					}
				}
			} else {
				gO.writePlayerPos = false;
			}

			// Reached whenever the ray finds no ground within 0.5 units outside a jump, ending the
			// game as lost.
			gO.isGameWon = false;
			gO.gameOverFunc ();
			sS.setButton (true);
		}


		// Input and the timer run only between enableGame and game over; adding 100 per second
		// makes timeInLevel count hundredths of a second.
		if (!gO.gameIsOver && gameEnabled) {
			// mobile touch or space key
			if (turnCount > 0 && !turn) {
				if (Application.isMobilePlatform) {
					if (Input.touchCount > 0) {
						Touch touch = Input.touches [0];
						if (touch.phase == TouchPhase.Began) {
							turn = true;
						}
					}
				} else {
					if (Input.GetKeyDown (KeyCode.Space))
						turn = true;
				}
			}

			// increment timer
			timeInLevel += Time.deltaTime * 100f;
		}
	}

	void FixedUpdate() {
		// Landing: pins the height at 0.77, turns gravity off and clears vertical velocity so the
		// run continues flat.
		if (transform.position.y <= 0.77f && jumping && !gO.gameIsOver) {
			jumping = false;
			rgbd.useGravity = false;
			Vector3 tP = new Vector3 ();
			tP = transform.position;
			tP.y = 0.77f;
			transform.position = tP;
			Vector3 velocity = rgbd.velocity;
			velocity.y = 0f;
			rgbd.velocity = velocity;
		}

		if (turn) {
			turn = false;
			switch (lookDirections) {
			case waypointScript.directions.Left:
				transform.Rotate (Vector3.up * -90f);
				turnCount--;
				break;
			case waypointScript.directions.Right:
				transform.Rotate (Vector3.up * 90f);
				turnCount--;
				break;
			case waypointScript.directions.Jump:
				jumping = true;
				rgbd.useGravity = true;
				rgbd.velocity = Vector3.zero;
				rgbd.AddForce (Vector3.up * 3f, ForceMode.Impulse);
				// hitBack pulls the body down early, e.g. at speed 5 after 0.08 s with impulse 1,
				// at 6 after 0.05 s with impulse 1.5.
				float invokeTime = speed <= 5f ? 0.08f : 0.05f;
				Invoke ("hitBack", invokeTime);
				turnCount--;
				break;
			}
			// After any action the direction reverts to the waypoint's predefined one, so a second
			// input there uses pD.
			lookDirections = pD;
		}
		if (gameEnabled) {
			if (!gO.gameIsOver) {
				// Velocity is overwritten every physics step; the vertical part is kept only while
				// jumping.
				playerVelocity = transform.forward * speed;
				if (jumping) {
					playerVelocity.y = rgbd.velocity.y;
				}
				rgbd.velocity = playerVelocity;
			} else if (!doneWithVelocity) {
				// A loss drops the body under gravity and freezes it after 5 s; a win scales
				// velocity by 0.93 each step, e.g. 6 becomes 5.58.
				if (!gO.isGameWon) {
					rgbd.useGravity = true;
					rgbd.velocity = new Vector3 (0f, 0f, 0f);
					rgbd.AddForce (Vector3.down * 1f, ForceMode.Impulse);
					doneWithVelocity = true;
					Invoke ("pausePlayer", 5f);
				} else {
					if (IsInvoking ("hitBack")) {
						CancelInvoke ("hitBack");
					}
					rgbd.velocity *= 0.93f;
				}
			}
		}
	}

	void hitBack() {
		float dropBack = speed <= 5f ? 1f : 1.5f;
		rgbd.AddForce (Vector3.down * dropBack, ForceMode.Impulse);
	}

	void enableGame() {
		gameEnabled = true;
		Invoke ("enableWritingLastPosData", 0.5f);
		// The position at start of play becomes the default respawn point.
		sPIP.playerPosition = transform.position;
	}

	void pausePlayer() {
		rgbd.velocity = Vector3.zero;
		rgbd.useGravity = false;
		// Kinematic mode stops physics from moving the body further.
		rgbd.isKinematic = true;
	}

	void enableWritingLastPosData() {
		gO.writePlayerPos = true;
	}
}
