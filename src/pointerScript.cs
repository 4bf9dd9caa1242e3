/*
 * Routes clicks in the theme scene by the pressed object's name: randomize, open the gem shop
 * window, or apply this element's theme index through themeSceneScript.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class pointerScript : MonoBehaviour, IPointerClickHandler {

	public int index;
	private themeSceneScript tSS;
	
	void Start()
	{
		tSS = GameObject.FindGameObjectWithTag("GameController").GetComponent<themeSceneScript>();
	}

	public void OnPointerClick(PointerEventData upEvent)
	{
		// Releases that end a drag are ignored, so scrolling the list selects nothing.
		if (!upEvent.dragging)
		{
			if (upEvent.pointerPress.name.Equals("randomizeTheme"))
			{
				tSS.setRandomTheme();
				if (tSS.clickAudio.isPlaying)
				{
					tSS.clickAudio.Stop();
				}
				tSS.clickAudio.Play();
			}
			else if (upEvent.pointerPress.name.Equals("totalGemsTextPanel"))
			{
				tSS.pS.ShowWindow = true;
			}
			else
			{
				tSS.setThemeWithIndex(index);
			}
		}
	}
}
