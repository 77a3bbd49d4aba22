/*
 * Parses a top-level JSON array by wrapping it as the "array" field of an object, because
 * JsonUtility only reads objects.
 */
using UnityEngine;

public class GSFUJsonHelper
{
    [System.Serializable]
    private class Wrapper<T>
    {
        public T[] array = new T[0];
    }

    public static T[] JsonArray<T>(string json)
    {
        string newJson = "{ \"array\": " + json + "}";
        Wrapper<T> wrapper = JsonUtility.FromJson<Wrapper<T>>(newJson);
        return wrapper.array;
    }
}
