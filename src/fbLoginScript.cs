/*
 * Forwards a login request to the fbClass found on the scoreBoard-tagged object.
 */
using UnityEngine;

public class fbLoginScript : MonoBehaviour {

	fbClass fbC;

	void Start(){
		fbC = GameObject.FindGameObjectWithTag("scoreBoard").GetComponent<fbClass>();
	}

	public void doLogin(){
		fbC.loginToFacebook();
	}
}
