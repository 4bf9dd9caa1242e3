/*
 * A trigger volume that ends the game when the Player-tagged object enters it.
 */
using UnityEngine;

public class detectPlayerFall : MonoBehaviour {

	void OnTriggerEnter(Collider coll)
	{
		if(coll.gameObject.tag == "Player")
		{
			GameObject.FindGameObjectWithTag("GameController").GetComponent<gameOver>().gameOverFunc();
		}
	}

}
