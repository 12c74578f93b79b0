using UnityEngine;

/// <summary>
/// The promotion for the companion emote app, shown when the master descriptor enables it for the
/// platform the app runs on. A tap opens its store page.
/// </summary>
public class EmoteAppControlScript : MonoBehaviour
{
    public GameObject promo;

    private EmoteAppInfo info;

    public void LoadData(EmoteAppInfo info)
    {
        this.info = info;
        bool show = Application.platform == RuntimePlatform.IPhonePlayer ? info.showIos : info.showAndroid;
        promo.SetActive(show);
    }

    public void openStore()
    {
        Application.OpenURL("https://play.google.com/store/apps/details?id=" + info.androidPackage);
    }
}
