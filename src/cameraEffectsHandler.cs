/*
 * Scrolls a texture across two full-screen quads at the camera's far clip plane to make a drifting
 * background. Start applies the saved theme, builds both quads and starts an Invoke loop that
 * keeps picking new drift directions. setDirection turns a random one of eight compass directions
 * into a UV offset scaled by speed, and Update adds those offsets to each quad's UVs every frame.
 * Once the shared gameOver component reports the end, speed drops and both planes get new, slower
 * directions.
 */
using UnityEngine;

public class cameraEffectsHandler : MonoBehaviour {
	public Material materialObject, platMat;
	public Texture2D[] cieTextures;
	public Color[] colorCollection;
	public Texture2D[] platTex; 
	private MeshFilter[] meshFilterObject;
	private gameOver gO; 
	private Vector2 offsetTop, offsetBottom, newOffset;
	private float speed;
	private uint currNum, newNum;
	private bool gameOverProcessed, meshCreated;
	private Mesh newMesh;
	private Vector2[] meshUVs;
	private handleXML hXML;
	
	private void Start () {
		hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
		
		// The index each branch picks is used for both colorCollection and platTex, so the two
		// arrays must line up entry for entry.
		if(hXML.fetchData("totalThemesUnlocked").Equals("0")){
			Camera.main.backgroundColor = colorCollection[0];
			platMat.mainTexture = platTex[0];
		}else if(hXML.fetchData("setRandomTheme").Equals("true")){
			// A null separator array makes Split break on whitespace. An entry that fails to parse
			// leaves convertToInt at 0, which selects theme 0.
			string[] abc = hXML.fetchData("themesUnlocked").Split(default(string[]) ,System.StringSplitOptions.RemoveEmptyEntries);
			currNum = (uint)Random.Range(0,abc.Length);
			int convertToInt = 0;
			int.TryParse(abc[currNum],out convertToInt);
			Camera.main.backgroundColor = colorCollection[convertToInt];
			platMat.mainTexture = platTex[convertToInt];
		}else{
			uint.TryParse(hXML.fetchData("selectedThemeIndex"),out currNum);
			Camera.main.backgroundColor = colorCollection[currNum];
			platMat.mainTexture = platTex[currNum];
		}
		
		meshFilterObject = new MeshFilter[2];

		currNum = (uint)Random.Range(0, cieTextures.Length);
		materialObject.mainTexture = cieTextures[currNum];
		speed = 0.0009f;
		offsetTop = offsetBottom = newOffset = new Vector2(0,0);
		// 8 lies outside the 0 to 7 range that setDirection draws, so the first draw can never
		// count as a repeat.
		currNum = newNum = 8;
		
		meshUVs = new Vector2[4];
		gO = GameObject.FindGameObjectWithTag("GameController").GetComponent<gameOver>();	
		// Starts the loop: offsetTop is set now, offsetBottom 0.1 s later, then a new pair follows
		// every 4.1 s. offsetBottom is still zero in the loop below, so plane 1 starts unshifted
		// while plane 0 starts shifted by (0.7, 0.3).
		setTopDirection();
		
		for(int i=0 ; i<meshFilterObject.Length ; i++){
			meshFilterObject[i] = GameObject.Find("planeObject" + (i+1)).GetComponent<MeshFilter>();
			// Passing i as the distance puts plane 0 on the far clip plane and plane 1 one unit
			// nearer.
			meshFilterObject[i].mesh = generateMesh(i);
			meshFilterObject[i].transform.rotation = Quaternion.LookRotation(Vector3.forward, Vector3.up);
			newMesh = meshFilterObject[i].mesh;
			meshUVs = newMesh.uv;
			for(int j = 0 ; j < meshUVs.Length ; j++){
				meshUVs[j] += (i == 0 ? new Vector2(0.7f,0.3f) : offsetBottom);
			}
			newMesh.uv = meshUVs;
			
		}
		meshCreated = true;
	}
	
	private void Update(){
		if(meshCreated){
			// This runs once per game over. New directions are drawn at once, so the slower speed
			// applies without waiting for the Invoke loop.
			if(gO.gameIsOver && !gameOverProcessed){
				gameOverProcessed = true;
				speed = 0.0002f;

				offsetTop = setDirection();
				offsetBottom = setDirection();
			}
			
			for(int i=0 ; i<meshFilterObject.Length ; i++){
				newMesh = meshFilterObject[i].mesh;
				meshUVs = newMesh.uv;
				for(int j = 0 ; j < meshUVs.Length ; j++){
					// The shift is applied per frame and is not scaled by time. At 60 fps, a speed
					// of 0.0009 moves the texture about 0.054 UV units a second.
					meshUVs[j] += (i == 0 ? offsetTop : offsetBottom);
				}
				newMesh.uv = meshUVs;
			}
		}
	}
	
	private Mesh generateMesh(float meshDistanceToDeduct){
		newMesh = new Mesh();
		newMesh.name = "generatedMesh" + meshDistanceToDeduct;
		Vector3[] vertices = new Vector3[4];
		for(int i = 0 ; i < vertices.Length ; i++){
			vertices[i] = new Vector3();
		}

		// Each corner is a screen corner shifted 15 px right and 5 px up. Triangles (0,1,2) and
		// (1,0,3) split the quad along the corner 0 to corner 1 diagonal, and each UV matches its
		// corner.
		vertices[0] = Camera.main.ScreenToWorldPoint(new Vector3(15, 5, Camera.main.farClipPlane - meshDistanceToDeduct));
		vertices[1] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width + 15, Screen.height + 5, Camera.main.farClipPlane - meshDistanceToDeduct));
		vertices[2] = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width + 15, 5, Camera.main.farClipPlane - meshDistanceToDeduct));
		vertices[3] = Camera.main.ScreenToWorldPoint(new Vector3(15, Screen.height + 5, Camera.main.farClipPlane - meshDistanceToDeduct));
		
		int[] triangles = new int[6];
		triangles[0] = 0;
		triangles[1] = 1;
		triangles[2] = 2;
		
		triangles[3] = 1;
		triangles[4] = 0;
		triangles[5] = 3;
		
		Vector2[] uv = new Vector2[4];
		uv[0] = new Vector2(0,0);
		uv[1] = new Vector2(1,1);
		uv[2] = new Vector2(1,0);
		uv[3] = new Vector2(0,1);
		
		newMesh.vertices = vertices;
		newMesh.triangles = triangles;
		newMesh.uv = uv;
		
		return newMesh;
	}
	
	private void setTopDirection(){
		offsetTop = setDirection();
		// Invoke finds the method by its name string, so renaming either method silently stops the
		// loop.
		Invoke("setBottomDirection", 0.1f);
	}
	
	private void setBottomDirection(){
		offsetBottom = setDirection();
		Invoke("setTopDirection", 4);
	}
	
	private Vector2 setDirection(){
		newNum = (uint)Random.Range(0, 8);
		
		// Example: if the draw repeats the last direction 7, it becomes 8 and wraps to 0, so
		// consecutive directions always differ.
		if(newNum == currNum){
			newNum++;
			if(newNum > 7){
				newNum = 0;
			}
		}
		
		currNum = newNum;
		
		// Offsets step 45 degrees counterclockwise from (0, -speed). speed is read at this moment,
		// so offsets already handed out keep their old size.
		switch(newNum){
		case 0:
			newOffset.x = 0;
			newOffset.y = -speed;
			break;
		case 1:
			newOffset.x = speed;
			newOffset.y = -speed;
			break;
		case 2:
			newOffset.x = speed;
			newOffset.y = 0;
			break;
		case 3:
			newOffset.x = newOffset.y = speed;
			break;
		case 4:
			newOffset.x = 0;
			newOffset.y = speed;
			break;
		case 5:
			newOffset.x = -speed;
			newOffset.y = speed;
			break;
		case 6:
			newOffset.x = -speed;
			newOffset.y = 0;
			break;
		case 7:
			newOffset.x = newOffset.y = -speed;
			break;
		}
		
		return newOffset;
	}
}
