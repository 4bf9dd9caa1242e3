/*
 * Places UI elements over world-space transforms each frame, pairing worldPosTransform[i] with
 * uiElemRect[i]; uiElemRect needs at least as many entries.
 */
using UnityEngine;
using System.Collections.Generic;

public class setUIElemPos : MonoBehaviour {


    public RectTransform canvasRect;

    [HideInInspector]
    public List<Transform> worldPosTransform;
    [HideInInspector]
    public List<RectTransform> uiElemRect;

    // Use this for initialization
    void Start () {
        // Start replaces both lists with empty ones, so the loop below has nothing to place;
        // entries are only positioned if they are added after Start, by Update.
        worldPosTransform = new List<Transform>();
        uiElemRect = new List<RectTransform>();

        for (int i = 0; i < worldPosTransform.Count; i++) {

            // World Position to ScreenPosition
            Vector2 tempPos = Camera.main.WorldToScreenPoint(worldPosTransform[i].position);
            Vector2 viewPortToRelativeCanvasPos = new Vector2(tempPos.x - canvasRect.localScale.x - (canvasRect.localScale.x * 0.5f),
                                                              tempPos.y - canvasRect.localScale.y - (canvasRect.localScale.y * 0.5f));

            // Set to postion of UI element
            uiElemRect[i].anchoredPosition = viewPortToRelativeCanvasPos;
                                        
        }
	}
	
	// Update is called once per frame
	void Update () {

        for (int i = 0; i < worldPosTransform.Count; i++) {

            // World Position to ViewportPosition
            Vector2 tempPos = Camera.main.WorldToViewportPoint(worldPosTransform[i].position);
            // Viewport 0..1 maps to anchored units centred on the canvas: viewport (0.75, 0.5) on
            // an 800x600 canvas gives (200, 0).
            Vector2 viewPortToRelativeCanvasPos = new Vector2(tempPos.x * canvasRect.sizeDelta.x - (canvasRect.sizeDelta.x * 0.5f),
                                                              tempPos.y * canvasRect.sizeDelta.y - (canvasRect.sizeDelta.y * 0.5f));

            // Set to postion of UI element
            uiElemRect[i].anchoredPosition = viewPortToRelativeCanvasPos;

        }
	}
}
