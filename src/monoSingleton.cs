/*
 * Gives each MonoBehaviour type T one cached instance. Instance first searches the scene, and if
 * none exists it builds a persistent GameObject carrying T. destroySelf removes that component and
 * clears the cache, so the next access searches again.
 */
using UnityEngine;

public class monoSingleton<T> : MonoBehaviour where T : MonoBehaviour {

	private static T s_instance;
	public static T Instance
	{
		get
		{
			if(s_instance == null)
			{
				s_instance = (T)FindObjectOfType(typeof(T));
				if(FindObjectsOfType(typeof(T)).Length > 1)
				{
					Debug.LogError("Another instance of Flurry found");
					return s_instance;
				}
				if(s_instance == null)
				{
					GameObject gameObject = new GameObject();
					gameObject.name = "singleTon_" + typeof(T);
					s_instance = gameObject.AddComponent<T>();
					DontDestroyOnLoad(s_instance.gameObject);
				}
			}

			return s_instance;
		}
	}

	public void destroySelf()
	{
		if(s_instance)
		{
			Destroy(s_instance);
		}
		s_instance = null;
	}

}
