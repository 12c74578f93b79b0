/*
 * Shows a screenshot for a map marker in a dialog, in two chained downloads: loadChest builds a
 * lookup URL from the marker's coordinates and starts downloadDTO, which parses a JSON array and
 * starts downloadImg for the picture itself. The expectedUrl field guards both steps. Each
 * coroutine compares its own path with it after the download returns and drops the result if
 * loadChest or hide has changed it since. downloadImg turns the bytes into a sprite and passes it
 * to assignSprite, which frees the previous sprite and texture and sizes the image and frame.
 * Enabling the attached Tweener animates showing and hiding.
 */
using IngameDebugConsole;
using MaterialUI;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System;

public class ImageDialogScript : MonoBehaviour
{

    public TextMeshProUGUI title;
    public Image image;
    public RectTransform baseRect;

    private bool showing = false;
    // The download this dialog still wants; an answer for another marker, or after hide, is dropped.
    private string expectedUrl;

    private string BASE_URL = "http://www.chestscreens.example";
    /// <summary>
    /// Images wider than this are scaled down in assignSprite, keeping their aspect ratio.
    /// </summary>
    private double maxWidth = 990;


    public void loadChest(MapCoord coord)
    {
        title.SetText("Loading Screenshot...");
        ((RectTransform)image.transform).sizeDelta = new Vector2(1f, 1f);

        // Setting this before the coroutine starts makes any download for an earlier marker stale,
        // because its path no longer matches when it returns.
        expectedUrl = BASE_URL + "/api/screenshots/marker/" + coord.lng + "/" + coord.lat;
        StartCoroutine(downloadDTO(expectedUrl));
        // The show tween is enabled only when the dialog is hidden, so picking another marker
        // while it is open just reloads the content.
        if (!showing)
        {
            GetComponent<WhiteCat.Tween.Tweener>().enabled = true;
        }
        showing = true;
    }

    public void hide()
    {
        GetComponent<WhiteCat.Tween.Tweener>().enabled = true;
        baseRect.sizeDelta = new Vector2(1080, 320);
        ((RectTransform)image.transform).sizeDelta = new Vector2(1, 1);
        releaseSprite();
        image.sprite = null;
        // Clearing the expected URL makes any download still in flight discard its result, so
        // nothing fills the dialog after it is hidden.
        expectedUrl = null;
        showing = false;
    }

    /// <summary>
    /// Destroys the shown screenshot's sprite and texture, which downloadImg made.
    /// </summary>
    private void releaseSprite()
    {
        if (image.sprite != null)
        {
            Destroy(image.sprite.texture);
            Destroy(image.sprite);
        }
    }

    internal void assignSprite(Sprite spriteToUse, int width, int height)
    {
        // The old sprite is destroyed before it is replaced because each sprite owns a texture
        // created in downloadImg.
        releaseSprite();
        image.sprite = spriteToUse;
        if(width > maxWidth)
        {
            // Example: width 1980 and height 1080 give factor 0.5, so 990 by 540; the int casts
            // drop any fraction.
            double factor = maxWidth / width;
            Debug.Log("Resize Factor: " + factor);
            width = (int)(width * factor);
            height = (int)(height * factor);
            Debug.Log("Resized Width: " + width + " - Height: " + height);
        }


        ((RectTransform)image.transform).sizeDelta = new Vector2(width, height);
        // The frame is 120 units taller than the image, so a height of 540 gives 660.
        baseRect.sizeDelta = new Vector2(1080, height + 120);
        title.SetText("Screenshot Loaded");
    }

    IEnumerator downloadDTO(string path)
    {
        WWW www = new WWW(path);
        yield return www;
        // A stale answer is disposed and ignored without changing the title.
        if (path != expectedUrl) { www.Dispose(); yield break; }
        try
        {
            if (www.error == null || www.error.Length == 0)
            {
                Debug.Log(www.text);
                // Only the first array element is used. An empty array or malformed JSON throws,
                // and the catch below sets the failure title.
                ChestApiResponse response = getJsonArray<ChestApiResponse>(www.text)[0];
                Debug.Log("Response URL: " + response.url);
                // The response URL is relative and is appended to the base. Storing it in
                // expectedUrl lets downloadImg pass its own staleness check.
                expectedUrl = BASE_URL + response.url;
                StartCoroutine(downloadImg(expectedUrl));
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
        if (path != expectedUrl) { www.Dispose(); yield break; }

        if (www.error == null || www.error.Length == 0)
        {
            // Each read of www.texture makes a new texture, so it is read once and destroyed once
            // its size is known.
            Texture2D downloaded = www.texture;
            Debug.Log("Width: " + downloaded.width + " - Height: " + downloaded.height);
            // A fresh RGB24 texture without mipmaps is created at the decoded size, and
            // LoadImageIntoTexture fills it; this is the texture the sprite owns.
            Texture2D textureToUse = new Texture2D(downloaded.width, downloaded.height, TextureFormat.RGB24, false);
            Destroy(downloaded);
            www.LoadImageIntoTexture(textureToUse);
            Rect rect = new Rect(0, 0, textureToUse.width, textureToUse.height);
            // The pivot is the centre, at 100 pixels per unit.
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

    public static T[] getJsonArray<T>(string json)
    {
        // JsonUtility cannot parse a top-level JSON array, so the text is wrapped as the array
        // field of Wrapper. For example, [{"url":"/a.png"}] becomes { "array":
        // [{"url":"/a.png"}]}.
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
