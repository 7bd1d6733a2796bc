/*
 * Lets JsonUtility read and write top-level arrays by wrapping them in an object with a single
 * Items field. FromJson accepts either a bare array, which it wraps first, or text that is already
 * wrapped.
 */
using UnityEngine;

public static class JsonHelper
{
    public static T[] FromJson<T>(string json)
    {
        // ToJson's output is already wrapped; a bare array is wrapped first.
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(json.TrimStart().StartsWith("[") ? WrapJson(json) : json);
        return wrapper.Items;
    }

    public static string ToJson<T>(T[] array)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;

        return JsonUtility.ToJson(wrapper);
    }

    public static string ToJson<T>(T[] array, bool prettyPrint)
    {
        Wrapper<T> wrapper = new Wrapper<T>();
        wrapper.Items = array;

        return JsonUtility.ToJson(wrapper, prettyPrint);
    }

    static string WrapJson(string json)
    {
        // For example, "[1,2]" becomes {"Items":[1,2]}.
        return "{\"Items\":" + json + "}";
    }
    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] Items;
    }
}
