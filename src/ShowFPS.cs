/*
 * Shows a smoothed frames-per-second value, rounded up, in a UI text each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFPS : MonoBehaviour
{
    public Text fpsText;

    private float deltaTime = 0.0f;

    // Update is called once per frame
    void Update()
    {
        // Exponential moving average that moves 10% toward the latest frame time. At a steady 1/30
        // s it settles near 30 fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
        float fps = 1.0f / deltaTime;
        fpsText.text = Mathf.Ceil(fps).ToString();
    }
}
