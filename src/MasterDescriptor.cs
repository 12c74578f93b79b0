/*
 * Serializable records for a per-file type and version entry, and for an identified message.
 */
using System;
using UnityEngine;

[Serializable]
public class FileDescriptor
{
    public string type;
    public string minVersion;
    public int version;
}
[Serializable]
public class ImportantMessage
{
    public int id;
    public string message;
    public string url;
    public string mode;
    public string excludeVersion;
}
