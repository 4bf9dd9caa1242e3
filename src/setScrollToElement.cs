/*
 * Scrolls the theme list so the saved theme is visible. A random theme or index 0–1 goes to the
 * top (1), 2–4 to 0.623, 5–7 to 0.247, and anything else to the bottom (0).
 */
using UnityEngine;
using UnityEngine.UI;

public class setScrollToElement : MonoBehaviour {

	public Scrollbar scrollBar;

	private handleXML hXML;

	// Use this for initialization
	void Start () {
		hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
		string selectedIndex = hXML.fetchData("setRandomTheme");
		// The saved index is consulted only when setRandomTheme is stored exactly as "false".
		if (selectedIndex.Equals("false"))
		{
			selectedIndex = hXML.fetchData("selectedThemeIndex");
			if (selectedIndex.Equals("0") || selectedIndex.Equals("1"))
			{
				scrollBar.value = 1;
			}
			else if (selectedIndex.Equals("2") || selectedIndex.Equals("3") || selectedIndex.Equals("4"))
			{
				scrollBar.value = 0.623f;
			}
			else if (selectedIndex.Equals("5") || selectedIndex.Equals("6") || selectedIndex.Equals("7"))
			{
				scrollBar.value = 0.247f;
			}
			else
			{
				scrollBar.value = 0;
			}
		}
		else
		{
			scrollBar.value = 1;
		}
	}
}
