using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class SaveManager
{
    public static void Save<T>(T data, string name)
    {
        using (FileStream file = File.Create(PathOf(name)))
        {
            new BinaryFormatter().Serialize(file, data);
        }
    }

    public static bool FileExist(string name)
    {
        return File.Exists(PathOf(name));
    }

    public static T Load<T>(string name)
    {
        using (FileStream file = File.OpenRead(PathOf(name)))
        {
            return (T)new BinaryFormatter().Deserialize(file);
        }
    }

    private static string PathOf(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }
}
