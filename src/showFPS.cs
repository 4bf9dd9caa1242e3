/*
 * Shows a smoothed frames-per-second count in a UI text, rounded up.
 */
using UnityEngine;
using UnityEngine.UI;

public class showFPS : MonoBehaviour
{

    public Text fpsText;
    public float deltaTime;
    // Update is called once per frame
    void Update()
    {
        // Moves the average 10% toward each frame time, e.g. 0.02 and 0.03 give 0.021.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;
        fpsText.text = Mathf.Ceil(fps).ToString();
    }
}
