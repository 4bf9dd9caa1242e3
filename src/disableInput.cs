/*
 * Holds one flag on the GameController object; loadScene sets it so later presses skip another
 * scene load.
 */
using UnityEngine;

public class disableInput : MonoBehaviour {
	public bool inputDisabled;
}
