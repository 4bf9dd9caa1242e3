using UnityEngine;

//To be attached to each waypont prefab
public class waypointScript : MonoBehaviour {

    //a cool bit will help us determine the next waypoint direction
    public directions currentDirection;
    //setting this value in the editor will help in positioning the next waypoint
    public directions predefinedDirection = directions.Right;
    //This will help us know if the player has collided with the specific waypoint
    //that's because:we can switch the player 'next' waypoint ptr to this object
    public bool gotPlayer;
    //to change the graphic colour
    private SpriteRenderer waypointGraphic;
    //helps in script efficiency
    private bool colorChanged;

    /// <summary>
    /// Directions.
    /// </summary>
    public enum directions {
        /// <summary>
        /// Jump segments are skipped when placing collectables.
        /// </summary>
        Left, Right, Jump, initialWaypoint
    }

    // Use this for initialization
    void Start () {
        waypointGraphic = gameObject.GetComponentInChildren <SpriteRenderer> ();
    }

    void Update () {
        //a special effect for fun, only hits the object when gotplayer is true
        //it does this by just changing to alpha to zero, dying :)
        if (gotPlayer) {
            if (waypointGraphic != null) {
                Color final = waypointGraphic.color;
                final.a = 0f;
                waypointGraphic.color = Color.Lerp (waypointGraphic.color, final, 5f * Time.deltaTime);
                // Lerp only approaches zero, so a small cut-off is needed to end the fade and
                // disable this script.
                if (waypointGraphic.color.a <= 0.0034f) {
                    //to TOTALLY remove it
                    enabled = false;
                }
            }
        }
    }


    //It sustained in order to avoid destroying the waypoint
    //people ccan just jump on it and the object will vanish forever, thank god I did this Easter egg :)
}
