using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

//script for collectable pickup
//attached to each collectable instance
public class pickCollectable : MonoBehaviour {

    //	//a 'public' variable of type text to display score on ui canvas
    public Text pickScore;
    //	//the particle system to show when collected
    public ParticleSystem pEmitter;
    //	//the script to get the jingle sound in the respective manner
    private gameOver gO;
    //	//to read the texts from xml
    private handleXML hXML;
    //
    //	//the 2 strings below hold the respective levels and the info about 
    //	//the last say level info. from which we can sample gems left and 
    //	//gems collected. i.e healthLeft,randomNumber,TotalgemsLeftForLevel
    private string[] allLevels;
    /// <summary>
    /// Parsed with the same four-field layout and scene-index mapping as instantiateCollectables.
    /// </summary>
    private string[] perLevelData;
    //
    //	//to determine if its far from jingle being played
    private static AudioSource collectableAudio;
    //
    //	//the total num collected ingame, will use this to display
    //	//ergo, will initialise from the xml level info at start
    //	//and just add when collected
    private static int collected;

    // Use this for initialization
    void Start() {
        // Static audio source is looked up once and shared by all collectables.
        if (collectableAudio == null) {
            collectableAudio = GameObject.Find("collectable").GetComponent<AudioSource>();
        }
        gO = GameObject.FindGameObjectWithTag("GameController").GetComponent<gameOver>();
        hXML = GameObject.FindGameObjectWithTag("GameController").GetComponent<handleXML>();
        //
        //		//make new refs to the read xml variables
        allLevels = hXML.fetchData("lastPos").Split((string[])null, System.StringSplitOptions.RemoveEmptyEntries);
        perLevelData = allLevels[SceneManager.GetActiveScene().buildIndex - 1].Split(',');
        //
        //		//if its not been reset from instantiatecollectables, set the remaining
        if (!perLevelData[3].Equals("100")) {
            int v1, v2;
            int.TryParse(perLevelData[3], out v1); int.TryParse(perLevelData[2], out v2);
            collected = v1 - v2; pickScore.text = collected.ToString();
        } else {
            collected = 0;
        }
    }

    //to pick up collectable
    void OnTriggerEnter(Collider coll) {
        if (coll.gameObject.tag == "Player") {
            //play the sound effect
            if (collectableAudio.isPlaying) {
                // Stopping first restarts the jingle on rapid pickups instead of leaving it
                // playing.
                collectableAudio.Stop();
            }
            //particle sounds as both coll and parti,emit at same place.
            //play the sounds at the same time!!!!
            collectableAudio.Play();
            collected++;
            pickScore.text = collected.ToString();
            //decrement this total and references
            if (gO.gemsLeftForCurrentLevel != 0) {
                gO.totalGems++;
                gO.gemsLeftForCurrentLevel--;
            }
            //deactivate thus becoming invisible and inaccessble
            gameObject.SetActive(false);
            //also emit particles if available
            if (pEmitter != null) {
                // Stop then Play restarts the effect for each pickup.
                pEmitter.Stop();
                pEmitter.Play();
            }
        }
    }
}
