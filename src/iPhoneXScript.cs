using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Fits the panel's anchors to Screen.safeArea so content stays clear of notches and rounded
/// corners.
/// </summary>
public class iPhoneXScript : MonoBehaviour {

    private bool isIPhoneX = false;

    private Rect lastSafeArea = new Rect(0, 0, 0, 0);
    public RectTransform panel; // Reference to the RectTranform font the top UI element

    // Only an iPhone whose safe area is smaller than the screen (a notch) needs the fit.
    private void Start() {
        isIPhoneX = Application.platform == RuntimePlatform.IPhonePlayer && Screen.safeArea != new Rect(0, 0, Screen.width, Screen.height);
    }

    // Update is called once per frame
    private void Update()
    {
        if (isIPhoneX)
        {
            Rect safeArea = Screen.safeArea;

            // Re-anchor only when the safe area changes, such as after a rotation, not every
            // frame.
            if (safeArea != lastSafeArea)
            {
                ApplySafeArea(safeArea);
            }
        }
    }

    /// <summary>
    /// Updates the anchor for the panel.
    /// </summary>
    private void ApplySafeArea(Rect area)
    {
        // Anchors are 0..1 fractions of the screen; a safe area of x=0, width 1125 on a 1125-wide
        // screen gives anchor x 0 to 1.
        var anchorMin = area.position;
        var anchorMax = area.position + area.size;
        anchorMin.x /= Screen.width;
        anchorMin.y /= Screen.height;
        anchorMax.x /= Screen.width;
        anchorMax.y /= Screen.height;

        panel.anchorMin = anchorMin;
        panel.anchorMax = anchorMax;

        // Remembered so Update skips unchanged frames.
        lastSafeArea = area;
    }

}
