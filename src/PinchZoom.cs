using UnityEngine;

/// <summary>
/// A two-finger pinch changes the canvas scaleFactor, clamped to MIN_ZOOM..MAX_ZOOM.
/// </summary>
public class PinchZoom : MonoBehaviour
{
    private const float MIN_ZOOM = 1f;
    private const float MAX_ZOOM = 3f;

    public Canvas canvas; // We need this to fix the Canvas scaling during zoom.
    public float zoomSpeed = 0.5f; // The rate of change of the canvas scale factor


    void Update()
    {
        // Any other touch count does nothing, including a third finger added mid-pinch.
        if (Input.touchCount == 2)
        {
            // Store both touches.
            Touch touchZero = Input.GetTouch(0);
            Touch touchOne = Input.GetTouch(1);

            // Find the position in the previous frame of each touch.
            Vector2 touchZeroPrevPos = touchZero.position - touchZero.deltaPosition;
            Vector2 touchOnePrevPos = touchOne.position - touchOne.deltaPosition;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float prevTouchDeltaMag = (touchZeroPrevPos - touchOnePrevPos).magnitude;
            float touchDeltaMag = (touchZero.position - touchOne.position).magnitude;

            // Find the difference in the distances between each frame.
            float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;

            // If the canvas is set to scale, scale based on the difference between the touches.
            // The new scale factor will be decreased by the difference * the desired zoom speed.
            canvas.scaleFactor -= deltaMagnitudeDiff * zoomSpeed;

            // Make sure the new scale factor is never smaller than 1;
            canvas.scaleFactor = Mathf.Max(canvas.scaleFactor, MIN_ZOOM);
            canvas.scaleFactor = Mathf.Min(canvas.scaleFactor, MAX_ZOOM);
        }

    }
}
