using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Text;

//This will instantiate collectable items at randomly designated points which
//have been stored in waypoints.cs
public class instantiateCollectables : MonoBehaviour {

    //the collectable that we're going to instantiate
    public GameObject collectablePrefab;
    //the array which holds the waypoints.
    public GameObject[] wayPoints;

    //script containing the waypoints classs
    private waypointScript wPS;
    //the local vector to instantiate the collectables at
    private Vector3 insPos;
    //	//This script contains classes for otherthings as well as gameover or success
    private gameOver gO;
    //	//handle the reading and writing of xml files
    private handleXML hXML;

    //	//the 2 strings below hold the respective levels and the info about 
    //	//the last say level info. from which we can sample gems left and 
    //	//gems collected. we'll split the allLevels string by spaces and 
    //	//perLevel info with commas to store data. i.e healthLeft,randomNumber,TotalgemsLeftForLevel,totalGems
    private string[] allLevels;
    /// <summary>
    /// Each entry splits by commas into four fields; the code reads index 2 as gems left and index
    /// 3 as the level's gem total, with "100" in index 3 meaning the total must be recomputed.
    /// </summary>
    private string[] perLevelData;
    //
    //	//this holds all my collectable positons provided my waypoints
    private List<Vector3> posCollection;

    //ok, usiing the waypoint array and the respective direction, we need to
    //'calculate' how many diamonds can be spawned along the design of waypoints.

    //i'll write a function to do this which'll run through each waypoint and 
    //store with an exception for jump for now

    //This function call will just get a collection of all points possible. 
    //so that, in the future, to determine how many we need to spawn depending on level
    //just splice the already computed array from 1 -more points(dep. on level) and spawn em
    void Start () {
        gO = GetComponent <gameOver> ();
        hXML = GetComponent <handleXML> ();
        //make new refs to the read xml variables
        allLevels = hXML.fetchData ("lastPos").Split ((string[])null, System.StringSplitOptions.RemoveEmptyEntries);
        // Build index 1 maps to entry 0, so scene 0 is assumed to hold no level entry.
        perLevelData = allLevels [SceneManager.GetActiveScene ().buildIndex - 1].Split (',');
        //instantiate this new list
        posCollection = new List <Vector3> ();
        // Counts every spawn point generated, which becomes the level's gem total when the stored
        // total is reset.
        uint totalNumberAddedToCollection = 0;
        //for simplicity, I'll check all the movable waypoints, call 'em movable because (jump is not)
        //for now, we'll just start from 1 to length - 1
        for (int i = 1; i < wayPoints.Length; i++) {
            //also add a function to insert at intervals if the distance is g/ed than a min, practically
            //add spririttes along the path.
            //however before that, we need to access the direction.
            if (wayPoints [i - 1].GetComponent <waypointScript> ().currentDirection != waypointScript.directions.Jump) {

                //get the distance to decide how many to be added
                Vector3 dir = wayPoints [i].transform.position - wayPoints [i - 1].transform.position;
                // Squared length, so the loop threshold below is compared against squared
                // distances too.
                float totalDist = dir.sqrMagnitude;
                //normalise to be consistent
                dir = dir.normalized;//while distance is greater than 0.5f
                //start from the first point
                insPos = wayPoints [i - 1].transform.position;
                //declare temp float and vector
                float tempF = totalDist;
                Vector3 tempVecPos = insPos;
                // The threshold is on squared distance, so points stop once the step is within
                // about 1.3 units of the next waypoint; for a 5-unit segment this gives about 4
                // points, one unit apart.
                while (tempF >= 1.7f) {//will be about 3 points min.
                    //adjust position i.e move tempVecPos forward by 1 step
                    tempVecPos += 1.0f * dir;
                    // Height is forced to a fixed value so gems sit above the floor regardless of
                    // waypoint height.
                    tempVecPos.y = 0.7f;
                    //add to list manually
                    posCollection.Add (tempVecPos);
                    totalNumberAddedToCollection++;
                    //to calc next difference, measured at the gems' height
                    tempF = (tempVecPos - new Vector3 (wayPoints [i].transform.position.x, 0.7f, wayPoints [i].transform.position.z)).sqrMagnitude;
                }
            }
        }
        //if last time all gems were collected, this'll be reset by decideLevel.cs
        //I'll intialize these values depending on the level info too.
        if (perLevelData [3].Equals ("100")) {
            // A reset level gets both total and remaining set to the freshly computed count, so
            // all gems spawn again.
            perLevelData [3] = totalNumberAddedToCollection.ToString ();
            perLevelData [2] = totalNumberAddedToCollection.ToString ();
            // Rebuilt in the same four-field order that is parsed above.
            allLevels [SceneManager.GetActiveScene ().buildIndex - 1] = perLevelData [0] + "," + perLevelData [1] + "," + perLevelData [2] + "," + perLevelData [3];
            //write again back into xml
            StringBuilder str = new StringBuilder ();
            str.Append (allLevels [0]);
            // Writes only hXML.totalLevels entries, so allLevels must have at least that many.
            for (int i = 1; i < hXML.totalLevels; i++) {
                str.Append (" " + allLevels [i]);
            }
            hXML.writeData ("lastPos", str.ToString ());
            int.TryParse (perLevelData [3], out gO.gemsLeftForCurrentLevel);//all in this case
        } else {
            int.TryParse (perLevelData [2], out gO.gemsLeftForCurrentLevel);
        }
        //as the gemsLeftForCurrentLevel is being held in gameOver script
        if (!perLevelData [2].Equals ("0")) {
            insCollectable ();
        }
    }

    //instantiate at these points.
    //in future revisions, maybe we can make a condition to get highest multiple of perlevelData[2]
    //to slice the array and insert (also test if memory complexity can be avoided by slicing here)
    private void insCollectable () {
        //check how many have already been collected
        //and spawn the remaining and set given value as parent
        int a, b;
        int.TryParse (perLevelData [3], out a);
        int.TryParse (perLevelData [2], out b);

        // Gems already collected; the first count positions in posCollection are skipped, so
        // pickups are assumed to follow path order.
        int count = a - b;
        //foreach vector in postCollection
        int j = 0;
        // Relies on posCollection being rebuilt in the same order every run so the skipped prefix
        // matches earlier progress.
        foreach (Vector3 pos in posCollection) {
            if (j >= count) {
                //actually instantiate
                GameObject tempGO = (GameObject)Instantiate (collectablePrefab, pos, Quaternion.identity);
                //combine the objects, this helps with speed, but will probably waste unity's coll precision, need research
                StaticBatchingUtility.Combine (new GameObject[1] {
                    tempGO
                }, collectablePrefab);
            }
            j++;
        }
    }
}
