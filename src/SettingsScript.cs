/*
 * Loads and applies app settings stored in PlayerPrefs as 1/0 flags: orientation lock, full
 * screen, and two auto-refresh switches. An unset key counts as enabled. At Start it caps the
 * frame rate, applies orientation and full screen, and syncs the toggles. Each toggle handler
 * saves the new value, and the orientation and full-screen handlers reapply it to the screen.
 */
using UnityEngine;
using UnityEngine.UI;

using WhiteCat.Tween;

public class SettingsScript : MonoBehaviour
{
    public Toggle orientToggle;
    public Toggle missionRefreshToggle;
    public Toggle newsRefreshToggle;
    public Toggle fsToggle;

    public Tweener tweener;

    /// <summary>
    /// Only the orientation and full-screen keys are applied here. The other two are only stored.
    /// </summary>
    private static string orientKey = "ORIENT_LOCKED";
    private static string missionRefreshKey = "SSO_AUTO";
    private static string fsKey = "FULL_SCREEN";
    private static string newsKey = "AUTO_NEWS";

    void Start()
    {
        // Unity ignores targetFrameRate while vSyncCount is above 0, so vsync is turned off first.
        QualitySettings.vSyncCount = 0;//VSync must be disabled
        Application.targetFrameRate = 30;//App is designed for 30 fps, no reason to draw anything faster

        updateOrientSettings();
        updateFSSettings();
        refreshUI();
    }

    /// <summary>
    /// Syncs the toggles with stored values before enabling the tweener.
    /// </summary>
    public void refreshAndShow()
    {
        refreshUI();
        tweener.enabled = true;
    }

    private void refreshUI()
    {
        // Setting isOn can invoke the toggles' change handlers, which write back the same stored
        // value.
        orientToggle.isOn = isSettingEnabled(orientKey);
        missionRefreshToggle.isOn = isSettingEnabled(missionRefreshKey);
        fsToggle.isOn = isSettingEnabled(fsKey);
        newsRefreshToggle.isOn = isSettingEnabled(newsKey);
    }

    private void updateFSSettings()
    {
        if(isSettingEnabled(fsKey))
        {
            Screen.fullScreen = true;
        }
        else
        {
            Screen.fullScreen = false;
        }
    }

    public void newsToggled(bool value)
    {
        setSettingsEnabled(newsKey, value);
    }

    public void fsToggled(bool value)
    {
        setSettingsEnabled(fsKey, value);
        updateFSSettings();
    }

    public void orientationToggled(bool value)
    {
        setSettingsEnabled(orientKey, value);
        updateOrientSettings();
    }

    public void missionRefershToggled(bool value)
    {
        setSettingsEnabled(missionRefreshKey, value);
    }

    /// <summary>
    /// With the lock on, only landscape autorotation is disabled. The screen is forced to portrait
    /// only if it is currently landscape.
    /// </summary>
    private void updateOrientSettings()
    {
        if (isSettingEnabled(orientKey))
        {
            Screen.autorotateToLandscapeLeft = false;
            Screen.autorotateToLandscapeRight = false;
            if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
            {
                //Fix issue where user would enable orient lock and stay in landscape without any prompt
                Screen.orientation = ScreenOrientation.Portrait;
            }
        }
        else
        {
            Screen.autorotateToLandscapeLeft = true;
            Screen.autorotateToLandscapeRight = true;
            // Undoes the fixed portrait that turning the lock on may have set.
            Screen.orientation = ScreenOrientation.AutoRotation;

        }
    }

    public void setSettingsEnabled(string key, bool value)
    {
        PlayerPrefs.SetInt(key, (value ? 1 : 0));
    }

    public bool isSettingEnabled(string key)
    {
        // A missing key reads 1, so every setting starts enabled on a fresh install.
        return (PlayerPrefs.GetInt(key, 1) == 1); //Default value is TRUE
    }
}
