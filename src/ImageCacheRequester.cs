using UnityEngine;

/// <summary>
/// Receives the result of an ImageCache request; loadedUrl is the URL that was asked for, so a
/// requester can drop answers for an image it no longer wants.
/// </summary>
public interface ImageCacheRequester
{
    void SpriteLoaded(Sprite sprite, float width, float height, string loadedUrl);

    void onError(string message);
}
