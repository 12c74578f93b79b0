/*
 * Small helpers: a one-way boolean setter and the screen diagonal measured in inches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace MaterialUI
{
    public static class Utils
    {
        /// <summary>
        /// Only ever sets the flag to true and never clears it, so repeated calls combine several
        /// results like a logical OR.
        /// </summary>
        public static void SetBoolValueIfTrue(ref bool boolean, bool otherBool)
        {
            if (otherBool)
            {
                boolean = true;
            }
        }

        public static float GetScreenDiagonal()
        {
            return GetScreenDiagonal(new Vector2(Screen.width, Screen.height), Screen.dpi);
        }

        public static float GetScreenDiagonal(Vector2 screenResolution, float screenDpi)
        {
            // Pixel diagonal divided by dots per inch: 1920×1080 at 441 dpi gives about 2203 / 441
            // ≈ 5.0 inches. A dpi of 0 gives infinity under float division.
            return Mathf.Sqrt(screenResolution.x * screenResolution.x + screenResolution.y * screenResolution.y) / screenDpi;
        }
    }
}
