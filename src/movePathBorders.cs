/*
 * Each physics step, moves this rigidbody to the Player's x and z while keeping its own height.
 */
using UnityEngine;

public class movePathBorders : MonoBehaviour {

    private Rigidbody rgbd;
    private Transform sphereRgbd;

    // Use this for initialization
    void Start () {
        sphereRgbd = GameObject.FindGameObjectWithTag ("Player").GetComponent <Transform> ();
        rgbd = gameObject.GetComponent <Rigidbody> ();
    }

    // Update is called once per frame
    void FixedUpdate () {
        // Height comes from this object, so only the horizontal position follows the player.
        Vector3 setPos = new Vector3 (0, transform.position.y, 0);
        setPos.x = sphereRgbd.position.x;
        setPos.z = sphereRgbd.position.z;
        rgbd.MovePosition (setPos);
    }
}
