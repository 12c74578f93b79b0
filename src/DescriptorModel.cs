/*
 * Serializable shapes for a master descriptor JSON: app versions, ad times, companion app
 * switches, a map link, a message, a file list and properties. Also defines the generic DataHolder
 * envelope that loadData parses each data file into.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
[Serializable]
public class AppVersions
{
    public string ios;
    public string android;
}

[Serializable]
public class AdTime
{
    public int regular;
    public int rewarded;
}
[Serializable]
public class EmoteAppInfo
{
    public bool showAndroid;
    public bool showIos;
    public string androidPackage;
}

[Serializable]
public class MapInfo
{
    public int version;
    public string url;
}

[Serializable]
public class MasterDescriptor {
    public AppVersions appVersions;
    public AdTime adTime;
    public EmoteAppInfo emotesApp;
    public MapInfo pvpMap;
    public ImportantMessage importantMessage;
    public List<FileDescriptor> files;
    public DescProperties properties;
}
/// <summary>
/// version is compared against the persisted copy's. A list file fills data, while a single-object
/// file fills singleData.
/// </summary>
[Serializable]
public class DataHolder<T> {
    public int version;
    public List<T> data;
    public T singleData;
    public bool isList()
    {
        // Reports a list file when data is non-null.
        return data != null;
    }
}

[Serializable]
public class DescProperties
{
    public string currentEvent = "Road Trip";
    public int hideIcons = 1;
    public int hideIcons2 = 1;
    public int iconsLaunches = -1;
}
