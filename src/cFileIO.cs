/*
 * Saves, loads and deletes one binary-serialized object of type T in a file inside Unity's
 * persistent data folder, named at construction. Each method rebuilds the path from that folder
 * and the stored name.
 */
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public class cFileIO<T>
{
    private string _filename;

    public cFileIO(string filename)
    {
        _filename = filename;
    }

	public void SaveFile(T data)
    {
        BinaryFormatter bf = new BinaryFormatter();
        using FileStream file = File.Create(string.Format("{0}/{1}", Application.persistentDataPath, _filename));

        bf.Serialize(file, data);
    }

    /// <summary>
    /// Returns default(T), which is null for reference types, both when the file is missing and
    /// when it fails to deserialize; the failure is only logged, so callers cannot tell the two
    /// cases apart.
    /// </summary>
    public T LoadFile()
    {
        if(File.Exists(string.Format("{0}/{1}", Application.persistentDataPath, _filename)))
        {
            BinaryFormatter bf = new BinaryFormatter();
            FileStream file = File.Open(string.Format("{0}/{1}", Application.persistentDataPath, _filename), FileMode.Open);

            try
            {
                T data = (T)bf.Deserialize(file);
                file.Close();
                return data;
            }
            catch
            {
                Debug.Log("File " + _filename + " cannot be deserialized.");
                file.Close();
                return default(T);
            }
        }
        else
            return default(T);
    }

    public bool FileExists()
    {
        return File.Exists(string.Format("{0}/{1}", Application.persistentDataPath, _filename));
    }

    public void DeleteFile()
    {
        if(File.Exists(string.Format("{0}/{1}", Application.persistentDataPath, _filename)))
            File.Delete(string.Format("{0}/{1}", Application.persistentDataPath, _filename));
    }

    /// <summary>
    /// Replaces the file with the raw bytes of a text asset; those bytes must already be in
    /// BinaryFormatter's format for a later LoadFile to read them.
    /// </summary>
    public void OverwriteWith(TextAsset text)
    {
        FileStream file = File.Create (string.Format ("{0}/{1}", Application.persistentDataPath, _filename));
        file.Write(text.bytes, 0, text.bytes.Length);
        file.Close ();
    }
}
