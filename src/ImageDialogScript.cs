using IngameDebugConsole;
using MaterialUI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

/// <summary>
/// Dialog that fetches a chest screenshot for a map marker in two steps: first a JSON record with
/// the image path, then the image itself.
/// </summary>
public class ImageDialogScript : MonoBehaviour
{

    public TextMeshProUGUI title;
    public Image image;
    public RectTransform baseRect;

    private bool showing = false;

    private string BASE_URL = "http://www.chestscreens.example";
    private double maxWidth = 990;


    /// <summary>
    /// The image is shrunk to 1x1 while loading so a stale screenshot never shows under the
    /// "Loading" title.
    /// </summary>
    public void loadChest(MapCoord coord)
    {
        title.SetText("Loading Screenshot...");
        ((RectTransform)image.transform).sizeDelta = new Vector2(1f, 1f);

        StartCoroutine(downloadDTO(BASE_URL + "/api/screenshots/marker/" +coord.lng + "/" + coord.lat));
        // The tweener only plays the open animation when the dialog is not already shown; a second
        // marker tap while open just reloads the content.
        if (!showing)
        {
            GetComponent<WhiteCat.Tween.Tweener>().enabled = true;
        }
        showing = true;
    }

    public void hide()
    {
        GetComponent<WhiteCat.Tween.Tweener>().enabled = true;
        // Restores the collapsed panel size of 1080x320 that assignSprite enlarges.
        baseRect.sizeDelta = new Vector2(1080, 320);
        ((RectTransform)image.transform).sizeDelta = new Vector2(1, 1);
        image.sprite = null;
        showing = false;
    }

    internal void assignSprite(Sprite spriteToUse, int width, int height)
    {
        image.sprite = spriteToUse;
        // Images wider than 990 are scaled down keeping aspect ratio, e.g. 1980x1080 becomes
        // factor 0.5, giving 990x540.
        if(width > maxWidth)
        {
            double factor = maxWidth / width;
            Debug.Log("Resize Factor: " + factor);
            width = (int)(width * factor);
            height = (int)(height * factor);
            Debug.Log("Resized Width: " + width + " - Height: " + height);
        }


        ((RectTransform)image.transform).sizeDelta = new Vector2(width, height);
        // The panel grows to the image height plus 120 to leave room for the title.
        baseRect.sizeDelta = new Vector2(1080, height + 120);
        title.SetText("Screenshot Loaded");
    }

    IEnumerator downloadDTO(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        try
        {
            if (www.error == null || www.error.Length == 0)
            {
                Debug.Log(www.text);
                // The service returns a bare JSON array, so it is wrapped before parsing; only the
                // first entry is used, and an empty array throws and lands in the catch below.
                ChestApiResponse response = getJsonArray<ChestApiResponse>(www.text)[0];
                Debug.Log("Response URL: " + response.url);
                // The returned url is a path relative to the same host.
                StartCoroutine(downloadImg(BASE_URL + response.url));
            }
            else
            {
                title.SetText("Failed to get Screenshot Data");
            }
        }
        catch (Exception e)
        {
            Debug.Log(e);
            title.SetText("Failed to get Screenshot Data");
        }
        www.Dispose();
        www = null;
    }

    IEnumerator downloadImg(string path)
    {
        Debug.Log("ImgURL: " + path);
        WWW www = new WWW(path);
        yield return www;

        if (www.error == null || www.error.Length == 0)
        {
            Debug.Log("Width: " + www.texture.width + " - Height: " + www.texture.height);
            // A fresh RGB24 texture without mipmaps receives the pixels, so the sprite drops any
            // alpha channel.
            Texture2D textureToUse = new Texture2D(www.texture.width, www.texture.height, TextureFormat.RGB24, false);
            www.LoadImageIntoTexture(textureToUse);
            Rect rect = new Rect(0, 0, textureToUse.width, textureToUse.height);
            Sprite spriteToUse = Sprite.Create(textureToUse, rect, Vector2.one * 0.5f, 100.0f);
            assignSprite(spriteToUse, textureToUse.width, textureToUse.height);
        }
        else
        {
            title.SetText("Failed to Load Image");
        }

        www.Dispose();
        www = null;
    }

    /// <summary>
    /// JsonUtility cannot parse a top-level array, so the text is wrapped as {"array": ...} and
    /// read through Wrapper.
    /// </summary>
    public static T[] getJsonArray<T>(string json)
    {
        string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }

    [Serializable]
    private class Wrapper<T>
    {
        public T[] array;
    }

    [Serializable]
    public class ChestApiResponse
    {
        public string url;
    }
}
