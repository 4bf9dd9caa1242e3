/*
 * Pages a horizontal level panel in 450-unit steps, driven by swipes or arrow buttons. Start
 * builds one snap target per 450 units of content width and opens on the page holding the saved
 * last level. Pointer events should call beginDragging, dragging and endDragging in that order:
 * the content moves freely, then the next page is chosen. Update eases the content to that page
 * while disableInput blocks input, and refreshes the arrows when the index changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class buttonScroll : MonoBehaviour {
	public RectTransform canvasRect;
	public Image leftButtonImage;
	public Image rightButtonImage;
	RectTransform contentRect;
	Vector2 newPos;
	Vector2 beginPos;
	Vector2[] vectorClamps;
	Vector2[] desiredPos;
	bool dragged;
	bool enableDragging;
	bool doneWithVisibility;
	int index;
	int panelIndex;
	int buttonCount;
	Color setAlpha;
	disableInput dI;

	void Start(){
		contentRect = GameObject.Find("contentPanel").GetComponent<RectTransform>();
		newPos = beginPos = new Vector2(0,0);
		setAlpha = new Color(1f, 1f, 1f, 0f);
		vectorClamps = new Vector2[]{ Vector2.zero,Vector2.zero };
		
		// A content width of 1350 gives three targets, at 0, -450 and -900.
		desiredPos = new Vector2[(int)(contentRect.sizeDelta.x / 450f)];
		for(int i = 0;i < desiredPos.Length;i++){
			desiredPos[i].x = (450 * i) * -1;
		}
		int.TryParse(GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>().fetchData("lastLevel"),out index);
		panelIndex = 0;
		buttonCount = 9;
		// Nine levels fit on each page. Last level 10 goes to page 1, while 9 stays on page 0
		// because the test is strict. A missing or unparsable value parses as 0.
		while(index > buttonCount){
			panelIndex++;
			buttonCount += 9;
		}
		contentRect.anchoredPosition = desiredPos[panelIndex];
		// From here on, index counts pages rather than levels.
		index = panelIndex;

		enableDragging = true;
		dI = GameObject.FindGameObjectWithTag("GameController").GetComponent<disableInput>();
	}

	public void beginDragging(){
		if(enableDragging){
			beginPos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
			vectorClamps[0] = beginPos;
		}
	}

	public void endDragging(){
		if(enableDragging){
			// The release point is stored first, so the swipe test measures this press against
			// this release.
			vectorClamps[1] = beginPos;
			// 0.05 is a viewport fraction. A release to the right of the press goes back one page,
			// clamped at 0; a release to the left goes forward, clamped at the last page. A
			// shorter move still sets dragged, so the content snaps back to the current page.
			if(Vector2.Distance(vectorClamps[0],vectorClamps[1]) >= 0.05f){
				if(vectorClamps[1].x > vectorClamps[0].x){
					index = index - 1 > 0 ? index - 1 : 0;
				}
				else{
					index = desiredPos.Length > index + 1 ? index + 1 : index;
				}
				doneWithVisibility = false;
				dragged = true;
			}
			else{
				dragged = true;
			}
		}
	}

	public void dragging(){
		if(enableDragging){
			Vector2 pos = Camera.main.ScreenToViewportPoint(Input.mousePosition);
			// The viewport delta times the canvas width gives canvas units. The clamp keeps the
			// content between 0 and -(width - 450).
			newPos.x = (pos - beginPos).x * canvasRect.sizeDelta.x;
			Vector2 temp = new Vector2(0,0);
			temp.x = Mathf.Clamp(contentRect.anchoredPosition.x + newPos.x,(contentRect.sizeDelta.x - 450f) * -1f,0);
			contentRect.anchoredPosition = temp;
			// Because beginPos advances on every call, each delta is incremental, and endDragging
			// reads beginPos as the release point.
			beginPos = pos;
		}
	}

	public void buttonSlide(int dir){
		if(enableDragging){
			if(dir >= 1){
				index = desiredPos.Length > index + 1 ? index + 1 : index;
			}
			else{
				index = index - 1 > 0 ? index - 1 : 0;
			}
			dragged = true;
			doneWithVisibility = false;
		}
	}

	void Update(){
		if(dragged){
			dI.inputDisabled = true;
			enableDragging = false;
			// Each frame covers 10*deltaTime of the remaining gap. The content snaps exactly once
			// the squared distance drops to 0.5 or less.
			contentRect.anchoredPosition = Vector2.Lerp(contentRect.anchoredPosition,desiredPos[index],10 * Time.deltaTime);
			
			if((contentRect.anchoredPosition - desiredPos[index]).sqrMagnitude <= 0.5f){
				contentRect.anchoredPosition = desiredPos[index];
				dragged = false;
				enableDragging = true;
				dI.inputDisabled = false;
			}
		}
		if(!doneWithVisibility){
			doneWithVisibility = true;	
			// At the first or last page, the matching arrow becomes transparent and
			// non-interactable.
			if(index == 0){
				GameObject.Find("leftButton").GetComponent<Button>().interactable = false;
				setAlpha.a = 0f;
				leftButtonImage.color = setAlpha;
			}
			else{
				GameObject.Find("leftButton").GetComponent<Button>().interactable = true;
				setAlpha.a = 1f;
				leftButtonImage.color = setAlpha;
			}
			
			if(index == (desiredPos.Length - 1)){
				GameObject.Find("rightButton").GetComponent<Button>().interactable = false;
				setAlpha.a = 0f;
				rightButtonImage.color = setAlpha;
			}
			else{
				GameObject.Find("rightButton").GetComponent<Button>().interactable = true;
				setAlpha.a = 1f;
				rightButtonImage.color = setAlpha;
			}
		}
	}
}
