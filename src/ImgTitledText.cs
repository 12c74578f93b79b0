/// <summary>
/// Serializable set of three strings: a title, body text and an image name.
/// </summary>
[System.Serializable]
public class ImgTitledText
{
    public string title;
    public string text;
    public string img;
}
