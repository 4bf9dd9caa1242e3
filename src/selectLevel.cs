/*
 * Loads a scene asynchronously by build index; the constructor does nothing.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class selectLevel : MonoBehaviour {

	public selectLevel()
	{
		
	}

	public void loadScene(int sceneIndex)
	{
		SceneManager.LoadSceneAsync(sceneIndex);
	}
}
