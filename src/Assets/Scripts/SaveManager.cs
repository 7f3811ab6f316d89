using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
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
            return (T)new BinaryFormatter { Binder = new SavedTypesBinder(typeof(T)) }.Deserialize(file);
        }
    }

    // Binds the saved class and the types of its fields only, so a save file makes no other object
    private class SavedTypesBinder : SerializationBinder
    {
        private readonly Type savedType;

        public SavedTypesBinder(Type savedType)
        {
            this.savedType = savedType;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !Holds(savedType, type))
            {
                throw new SerializationException(typeName + " is not a part of " + savedType.Name);
            }
            return type;
        }

        private static bool Holds(Type saved, Type type)
        {
            return saved == type || saved.GetFields(BindingFlags.Public | BindingFlags.Instance).Any(f => Holds(f.FieldType, type))
                || saved.GetGenericArguments().Any(a => Holds(a, type));
        }
    }

    private static string PathOf(string name)
    {
        return Path.Combine(Application.persistentDataPath, name);
    }
}
