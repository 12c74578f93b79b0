/*
 * Delivers sprites to ImageCacheRequester callbacks from a URL, either through a disk cache under
 * persistentDataPath/images, straight from the network, or from the cache alone. Separately, it
 * downloads icons into an icons folder in the background, so that a later call can read them.
 * Cache file names come from the URL's last path segment. After 50 URL requests, counted over both
 * network methods, it forces a garbage collection. The cache size label is recomputed on start and
 * after each purchase of the cache.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Networking;

public class ImageCache : MonoBehaviour {
    private static ImageCache singleton = null;
    public TextMeshProUGUI cacheSize;

    private int invokes = 0;

    // Use this for initialization
    void Start() {
        // The size refresh runs first because it creates the images folder, which lets the
        // first-launch Directory.Delete find a folder to remove.
        RefreshCacheSize();

        if (PlayerPrefs.GetInt("FIRST_IMG_PURGE", 1) == 1) { //delete cache on first launch
            deleteFiles();
            PlayerPrefs.SetInt("FIRST_IMG_PURGE", 0);
        }
    }

    /// <summary>
    /// The folder is created before it is measured, so a missing folder reads as 0 KB instead of
    /// throwing. Sizes over 1024 KB switch to MB: 1,572,864 bytes becomes 1536 KB and is shown as
    /// 1.5 MB, while 2048 bytes is shown as 2 KB.
    /// </summary>
    public void RefreshCacheSize() {
        string path = Path.Combine(Application.persistentDataPath, "images/");
        Debug.Log("Cache Path: " + path);
        var d = new DirectoryInfo(path);
        d.Create();
        long bytes = DirSize(d);
        double kb = Math.Round((double)bytes / 1024, 1);
        if (kb > 1024) {
            double mb = Math.Round(kb / 1024, 1);
            Debug.Log("Cache Size: " + mb + " MB");
            cacheSize.SetText(mb + " MB");
        } else {
            Debug.Log("Cache Size: " + kb + " KB");
            cacheSize.SetText(kb + " KB");
        }
    }

    /// <summary>
    /// Recursively sums the byte lengths of every file in the folder and all nested folders.
    /// </summary>
    public static long DirSize(DirectoryInfo d) {
        long size = 0;
        // Add file sizes.
        FileInfo[] fis = d.GetFiles();
        foreach (FileInfo fi in fis) {
            size += fi.Length;
        }
        // Add subdirectory sizes.
        DirectoryInfo[] dis = d.GetDirectories();
        foreach (DirectoryInfo di in dis) {
            size += DirSize(di);
        }
        return size;
    }

    /// <summary>
    /// Finds the scene instance on first use and caches it; it stays null if none exists when first
    /// asked.
    /// </summary>
    public static ImageCache GetInstance() {
        if (singleton == null) {
            singleton = FindObjectOfType<ImageCache>();
        }
        return singleton;
    }

    public void deleteFiles() {
        string path = Path.Combine(Application.persistentDataPath, "images/");
        // Deletes the folder and everything in it; the refresh that follows creates it again
        // empty, so later cached downloads still have a place to write.
        Directory.Delete(path, true);
        RefreshCacheSize();
    }

    public void GetSpriteFromCache(string url, ImageCacheRequester requester) {
        StartCoroutine(getSpriteFromFileCacheOnly(url, requester));
    }

    public void GetSpriteFromURLUncached(string url, ImageCacheRequester requester) {
        StartCoroutine(getSpriteFromURLUncached(url, requester));

        invokes++;
        // Shared with GetSpriteFromURL, so every fiftieth network request from either method
        // resets the counter and forces a collection.
        if (invokes >= 50) {
            Debug.Log("Forcing GC");
            invokes = 0;
            GC.Collect();
        }
    }

    public void GetSpriteFromURL(string url, ImageCacheRequester requester) {
        StartCoroutine(getSpriteFromURLCached(url, requester));


        invokes++;
        if (invokes >= 50) {
            Debug.Log("Forcing GC");
            invokes = 0;
            GC.Collect();
        }
    }

    /// <summary>
    /// Works synchronously: it returns the sprite only if the icon file already exists, and
    /// otherwise starts a download and returns null, so the icon shows up on a later call. A read
    /// failure returns null without downloading again.
    /// </summary>
    public Sprite GetIconBackgroundDownload(string iconName) {
        Debug.Log("Looking for Icon: " + iconName);
        string filePath = Path.Combine(Application.persistentDataPath, "icons/" + iconName + ".png");
        FileInfo fi = new FileInfo(filePath);
        if (fi.Exists) {
            try {
                byte[] bytes = File.ReadAllBytes(filePath);
                Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                ImageConversion.LoadImage(tex, bytes);
                Rect sprite_rect = new Rect(0.0f, 0.0f, tex.width, tex.height);
                Sprite result = Sprite.Create(tex, sprite_rect, new Vector2(0.5f, 0.5f), 100.0f);
                Debug.Log("Loaded from file: " + iconName);
                return result;
            } catch (Exception e) {
                Debug.Log("Error Load File: " + e.Message);
                return null;
            }
        }
        StartCoroutine(DownloadIconBackground(iconName));
        return null;
    }

    /// <summary>
    /// Only writes the file and reports nothing to a caller; a failed download or write is just
    /// logged.
    /// </summary>
    private IEnumerator DownloadIconBackground(string iconName) {
        Debug.Log("Starting Background Download for Icon: " + iconName);
        string filePath = Path.Combine(Application.persistentDataPath, "icons/" + iconName + ".png");
        FileInfo fi = new FileInfo(filePath);
        WWW www = new WWW("http://www.app-assets.example/app-data/icons/" + iconName + ".png");
        yield return www;

        if (string.IsNullOrEmpty(www.error)) {
            try {
                byte[] outputBytes = www.bytes;
                fi.Directory.Create();
                File.WriteAllBytes(fi.FullName, outputBytes);
                Debug.Log("Icon Downloaded: " + iconName);
            } catch (Exception e) {
                Debug.Log(e);
            }
        } else {
            Debug.Log("Error Download Icon: " + www.error);
        }

        www.Dispose();
        www = null;
    }

    //downloads without caching
    private IEnumerator getSpriteFromURLUncached(string url, ImageCacheRequester requester) {
        WWW www = new WWW(url);
        yield return www;

        if (string.IsNullOrEmpty(www.error)) {
            //its important to create and Instantiate a new texture here
            // Each read of www.texture makes a new texture, so it is read once and destroyed once
            // its size is known.
            Texture2D downloaded = www.texture;
            Texture2D tex = new Texture2D(downloaded.width, downloaded.height, TextureFormat.ARGB32, false);
            Destroy(downloaded);
            www.LoadImageIntoTexture(tex);
            Rect sprite_rect = new Rect(0.0f, 0.0f, tex.width, tex.height);
            Sprite result = Sprite.Create(tex, sprite_rect, new Vector2(0.5f, 0.5f), 100.0f);            
            requester.SpriteLoaded(result, tex.width, tex.height, url);
        } else {
            Debug.Log("Error Download File: " + www.error);
            requester.onError("Failed to download file.");
        }

        www.Dispose();
        www = null;
    }

    //saves using cache
    private IEnumerator getSpriteFromURLCached(string url, ImageCacheRequester requester) {
        // Files from URLs matching the host check get the previous segment as a prefix, so
        // ".../a/b/icon.png" is stored as "b_icon.png", which keeps apart URLs that end in the
        // same file name.
        string[] splits = url.Split('/');
        string fileName = splits[splits.Length - 1];
        if (url.Contains("fnbr.co")) {
            fileName = splits[splits.Length - 2] + "_" + fileName;
            Debug.Log("FNBR Altered Name: " + fileName);
        }

        string filePath = Path.Combine(Application.persistentDataPath, "images/" + fileName);
        FileInfo fi = new FileInfo(filePath);
        // A download happens only on a cache miss; after a successful write, control falls through
        // to the same file read used for a cache hit.
        if (!fi.Exists) {
            WWW www = new WWW(url);
            yield return www;

            if (string.IsNullOrEmpty(www.error)) {
                try {
                    byte[] outputBytes = www.bytes;
                    fi.Directory.Create();
                    File.WriteAllBytes(fi.FullName, outputBytes);
                    Debug.Log("File Downloaded: " + fileName);
                } catch (Exception e) {
                    Debug.Log(e);
                }
            } else {
                Debug.Log("Error Download File: " + www.error);
                requester.onError("Failed to download file.");
                // Nothing was saved, so there is no file to read and no second try.
                www.Dispose();
                yield break;
            }

            www.Dispose();
            www = null;
        }

        try {
            byte[] bytes = File.ReadAllBytes(filePath);
            Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            ImageConversion.LoadImage(tex, bytes);

            Rect sprite_rect = new Rect(0.0f, 0.0f, tex.width, tex.height);
            Sprite result = Sprite.Create(tex, sprite_rect, new Vector2(0.5f, 0.5f), 100.0f);
            requester.SpriteLoaded(result, tex.width, tex.height, url);
            Debug.Log("Loaded from file: " + fileName);

        } catch (Exception e) {
            // A missing or unreadable file, for example after a failed write, falls back to a
            // direct download, so the requester still gets a sprite or an error.
            Debug.Log("Error Load File: " + e.Message);
            StartCoroutine(getSpriteFromURLUncached(url, requester));
        }
    }

    //only loads
    private IEnumerator getSpriteFromFileCacheOnly(string url, ImageCacheRequester requester) {
        // Uses the same file naming as the cached path, so it finds what that path saved.
        string[] splits = url.Split('/');
        string fileName = splits[splits.Length - 1];
        if (url.Contains("fnbr.co")) {
            fileName = splits[splits.Length - 2] + "_" + fileName;
            Debug.Log("FNBR Altered Name: " + fileName);
        }

        string filePath = Path.Combine(Application.persistentDataPath, "images/" + fileName);
        FileInfo fi = new FileInfo(filePath);

        // On a missing file or a read failure, the requester is sent neither SpriteLoaded nor
        // onError; the work finishes in the first coroutine step.
        try {
            if (fi.Exists) {
                byte[] bytes = File.ReadAllBytes(filePath);
                Texture2D tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                ImageConversion.LoadImage(tex, bytes);

                Rect sprite_rect = new Rect(0.0f, 0.0f, tex.width, tex.height);
                Sprite result = Sprite.Create(tex, sprite_rect, new Vector2(0.5f, 0.5f), 100.0f);
                requester.SpriteLoaded(result, tex.width, tex.height, url);
                Debug.Log("Loaded from file: " + fileName);

            }
        } catch (Exception e) {
            Debug.Log("Error Load File: " + e.Message);
        }
        yield break;
    }
}
