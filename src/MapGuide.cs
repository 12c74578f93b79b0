/// <summary>
/// Serializable map guide made of a name and URL, followed by MapCoord, which holds a latitude and
/// longitude pair.
/// </summary>
[System.Serializable]
public class MapGuide
{
    public string name;
    public string url;
}

[System.Serializable]
public class MapCoord
{
    public double lat;
    public double lng;
}
