using UnityEngine;

/// <summary>
/// Follows the player in x and z and turns with it depending on decideCamRotation.
/// </summary>
public class rotateCam : MonoBehaviour {

    //cam must rotate relative to sphere, therefore:
    private GameObject sphereObject;
    private GameObject endObject;
    private gameOver gO;
    Vector3 refVel = new Vector3 (0, 0, 0);
    //to determine camera rotation
    private decideCamRotation dCR;
    //to smoothly change camera rotation
    private float smoothFactor;

    // Use this for initialization
    void Start () {
        sphereObject = GameObject.FindGameObjectWithTag ("Player");
        endObject = GameObject.Find ("end");
        gO = GameObject.FindGameObjectWithTag ("GameController").GetComponent <gameOver> ();
        dCR = GameObject.FindGameObjectWithTag ("GameController").GetComponent <decideCamRotation> ();
        smoothFactor = 10f;
    }
    //I want to track the sphere object
    void LateUpdate () {
        //only rotate when game is not over to save CPU and GPU usage
        //and if we are not exactly at the end
        if (!gO.gameIsOver) {
            trackXZ ();
        } else if (gO.isGameWon) {
            trackXZ ();
        }

        if (!gO.gameIsOver) {
            switch (dCR.camRotation) {
            case decideCamRotation.decision.applyRotation:
                rotateSelf ();
                break;
            case decideCamRotation.decision.randomRotation:
                rotateSelfInverse ();
                break;
            }
        }
    }
    //classes to track the x and z axis of our sphere object

    //track only x and z of our sphereObject
    void trackXZ () {
        Vector3 sObj;
        sObj = new Vector3 ();
        sObj = transform.position;
        sObj.x = sphereObject.transform.position.x;
        sObj.z = sphereObject.transform.position.z;
        // SmoothDamp keeps state in refVel, which must persist between frames.
        transform.position = Vector3.SmoothDamp (transform.position, sObj, ref refVel, 0.09f);
    }

    void trackEnd () {
        Vector3 sObj;
        sObj = new Vector3 ();
        sObj = transform.position;
        sObj.x = endObject.transform.position.x;
        sObj.z = endObject.transform.position.z;
        transform.position = Vector3.SmoothDamp (transform.position, sObj, ref refVel, 0.5f);
    }

    //randomly rotate the camera at some angle
    private void rotateSelfInverse () {
        // Turns toward the inverse of the ball's rotation, so the view spins the opposite way.
        transform.rotation = Quaternion.Lerp (transform.rotation, Quaternion.Inverse (sphereObject.transform.rotation),
            smoothFactor * Time.deltaTime);
    }
    //rotate the camera depending on the object's own rotation.
    private void rotateSelf () {
        // Lerp by smoothFactor times deltaTime approaches the target faster at low frame rates and
        // overshoots if that product exceeds 1.
        transform.rotation = Quaternion.Lerp (transform.rotation, sphereObject.transform.rotation,
            smoothFactor * Time.deltaTime);
    }
}
