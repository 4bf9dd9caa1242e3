using UnityEngine;
using UnityEngine.SceneManagement;

public class singletonClass : MonoBehaviour {

    [HideInInspector]public static singletonClass instance;
    [HideInInspector] public uint camRotationEnumIndex;

    void Awake () {
        // First instance survives scene loads; any later duplicate destroys its own object.
        if (instance == null) {
            //set this
            DontDestroyOnLoad (gameObject);
            instance = this;
        } else if (instance != this) {
            Destroy (gameObject);
        }
    }
    //this function'll run on ontouch from music syncer,
    //in future revisions, I'll add more useful things though.
    public void setIndex(int index)
    {
        // Negative indexes wrap to large values in the cast.
        camRotationEnumIndex = (uint)index;
        // Loads build index 1 right after storing the index.
        SceneManager.LoadScene(1);
    }
}
