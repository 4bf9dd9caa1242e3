/*
 * Drives a draggable UI bubble that follows a world-space object on screen and fades in one
 * physics step after it starts. Dragging passes the pointer's world position to the
 * moveWorldPosObject it shares with that object. A release without a drag records the bubble's
 * index as removed in both moreGamesClass and the singleton, destroys the bubble and its world
 * object, and opens urlToLaunch. Update tears both objects down once moreGamesClass reports
 * closing.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;

public class bubbleClick : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler{
	/// <summary>
	/// The spawning code must assign these hidden fields before the first Update, because Update
	/// reads mGC on every frame.
	/// </summary>
	[HideInInspector]
	public Transform worldPosTransform;
	[HideInInspector]
	public string urlToLaunch;
	[HideInInspector]
	public moveWorldPosObject mWPO;
	[HideInInspector]
	public moreGamesClass mGC;
	[HideInInspector]
	public int instantiatedOnIndex;
	RectTransform uiElemRect;
	bool isDragging;
	bool canMove;
	removedMoreGames_Singleton rGMS;
	
	void Start(){
		uiElemRect = GetComponent<RectTransform>();
		Image bbl = uiElemRect.gameObject.GetComponent<Image>();
		Image icn = uiElemRect.gameObject.
			transform.GetChild(0).gameObject.GetComponent<Image>();
		bbl.canvasRenderer.SetAlpha(0);
		icn.canvasRenderer.SetAlpha(0);
		StartCoroutine(showBubble(bbl,icn));
		rGMS = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<removedMoreGames_Singleton>();
		Vector3 dummyVector = new Vector3(1,1,1);
		Vector2 vMinMax = new Vector2();
		// The world point (-1,-1,-1) is projected to screen space, and its y is stretched by 1.35.
		// It is then used as equal insets, positive at the minimum corner and negated at the
		// maximum.
		vMinMax = RectTransformUtility.WorldToScreenPoint(Camera.main, -dummyVector);
		vMinMax.y *= 1.35f;
		uiElemRect.offsetMin = vMinMax;
		uiElemRect.offsetMax = -vMinMax;
		canMove = true;
	}

	IEnumerator showBubble(Image bbl, Image icn){
		yield return new WaitForFixedUpdate();
		bbl.canvasRenderer.SetAlpha(1);
		icn.canvasRenderer.SetAlpha(1);
	}

	void Update(){
		if(worldPosTransform != null && canMove){
			Vector2 screenPoint = Camera.main.WorldToScreenPoint(worldPosTransform.position);
			
			// Converts the screen position into an offset from the screen centre. On a 1080x1920
			// screen, a point at (540,960) becomes (0,0).
			screenPoint.x = screenPoint.x - (Screen.width / 2f);
			screenPoint.y = screenPoint.y - (Screen.height / 2f);
			
			uiElemRect.anchoredPosition = screenPoint;
		}
		
		if(mGC.closingMoreGames){
			canMove = false;
			mWPO.canMove = false;
			Destroy(worldPosTransform.gameObject);
			Destroy(this.gameObject);
		}
	}

	public void OnPointerDown(PointerEventData e){

	}

	public void OnDrag(PointerEventData e){
		// Only the first drag event sets the flags. isDragging is what lets OnPointerUp tell a
		// drag from a tap.
		if(!isDragging){
			isDragging = mWPO.userDragging = true;
		}

		// Uses the world object's own z so the converted point stays at its depth.
		mWPO.userDragPos = Camera.main.ScreenToWorldPoint(new Vector3(e.position.x,e.position.y,worldPosTransform.position.z));
	}

	public void OnPointerUp(PointerEventData e){
		if(!isDragging){
			mGC.gamesRemoved.Add(instantiatedOnIndex);
			rGMS.gameRemoved.Add(instantiatedOnIndex);
			canMove = false;
			mWPO.canMove = false;
			Destroy(worldPosTransform.gameObject);
			Destroy(this.gameObject);
			// The removal is recorded and both objects are destroyed before the link opens.
			Application.OpenURL(urlToLaunch);
		}
		else{
			isDragging = false;
			// Resets the direction to (0.5,0.5) and lets the world object move again after the
			// drag.
			mWPO.dir = new Vector2(0.5f,0.5f);
			mWPO.userDragging = false;
			mWPO.canMove = true;
			mWPO.triggerStayTimeUp();
		}
	}

    


}
