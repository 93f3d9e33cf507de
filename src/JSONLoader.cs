/*
 * Reads a text asset through Unity Resources, removing ".json" from the path because
 * Resources.Load takes paths without an extension.
 */
using System;
using UnityEngine;

public static class JSONLoader
{
    public static string LoadResourceTextfile(string path)
    {

        string filePath = path.Replace(".json", string.Empty);

        TextAsset targetFile = Resources.Load<TextAsset>(filePath);

        return targetFile.text;
    }
}
