using UnityEngine;

public class setPlayerInitPos : MonoBehaviour {
	
	[HideInInspector]
	public bool isCustomPos;
	[HideInInspector]
	public Vector3 playerPosition;
	[HideInInspector]
	public float rotationY;

	private void Start(){
		// Start overwrites any playerPosition set before it runs.
		playerPosition = new Vector3 (0.0f,0.77f,-5.86f);
	}

}
