/*
 * Wires adBtn, when the scene starts, to ask the handlePurchases component on the singleton-tagged
 * object for purchase 3.
 */
using UnityEngine;
using UnityEngine.UI;

public class blockAdCall : MonoBehaviour{
	public Button adBtn;
	handlePurchases hP;

	void Start(){
		hP = GameObject.FindGameObjectWithTag("singletonObj").GetComponent<handlePurchases>();
		adBtn.onClick.RemoveAllListeners();
		adBtn.onClick.AddListener(() => {
			hP.doPurchase(3);
		});
	}
}
