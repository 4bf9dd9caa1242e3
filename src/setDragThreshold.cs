using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class setDragThreshold : MonoBehaviour {
	private void Start(){
		// Scene 103 keeps the default drag threshold; every other scene needs a 30 pixel drag
		// before a touch counts as a drag.
		if (SceneManager.GetActiveScene ().buildIndex != 103) {
			GameObject.Find("EventSystem").GetComponent<EventSystem> ().pixelDragThreshold = 30;
		}
	}
}
