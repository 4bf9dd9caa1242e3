/*
 * Holds a per-object choice of no, applied or random camera rotation.
 */
using UnityEngine;

public class decideCamRotation : MonoBehaviour {

	public decision camRotation;
	public enum decision{noRotation,applyRotation,randomRotation};

}
