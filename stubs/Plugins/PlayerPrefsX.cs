// Stands in for the PlayerPrefsX plug-in (bools, arrays and vectors in PlayerPrefs), written from the game's calls.
// Bools are stored as ints 1/0, arrays and vectors as JSON text; a missing array reads as an empty one.
using Newtonsoft.Json;
using UnityEngine;

public static class PlayerPrefsX
{
    public static bool SetBool(string name, bool value)
    {
        PlayerPrefs.SetInt(name, value ? 1 : 0);
        return true;
    }

    public static bool GetBool(string name, bool defaultValue = false)
    {
        return PlayerPrefs.HasKey(name) ? PlayerPrefs.GetInt(name) == 1 : defaultValue;
    }

    public static bool SetIntArray(string key, int[] intArray)
    {
        return SetArray(key, intArray);
    }

    public static int[] GetIntArray(string key)
    {
        return GetArray<int>(key);
    }

    public static bool SetStringArray(string key, string[] stringArray)
    {
        return SetArray(key, stringArray);
    }

    public static string[] GetStringArray(string key)
    {
        return GetArray<string>(key);
    }

    public static bool SetBoolArray(string key, bool[] boolArray)
    {
        return SetArray(key, boolArray);
    }

    public static bool[] GetBoolArray(string key)
    {
        return GetArray<bool>(key);
    }

    public static void SetVector3(string key, Vector3 vector)
    {
        SetArray(key, new float[] { vector.x, vector.y, vector.z });
    }

    public static Vector3 GetVector3(string key)
    {
        float[] v = GetArray<float>(key);
        return v.Length == 3 ? new Vector3(v[0], v[1], v[2]) : Vector3.zero;
    }

    static bool SetArray<T>(string key, T[] values)
    {
        PlayerPrefs.SetString(key, JsonConvert.SerializeObject(values));
        return true;
    }

    static T[] GetArray<T>(string key)
    {
        string text = PlayerPrefs.GetString(key);
        return string.IsNullOrEmpty(text) ? new T[0] : JsonConvert.DeserializeObject<T[]>(text);
    }
}
