/*
 * Serializes an object graph to a file with BinaryFormatter and reads it back through a binder
 * that admits only GameProgressData, GameSettingsData and List<string>. Loading returns null
 * instead of throwing when the file is missing, unreadable or holds another type.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

//Writes and reads the game's data files (progress, settings) as binary.
public static class FileSavingManager
{
    public static void SaveBinaryToFile(object data, string folder, string file)
    {
        Directory.CreateDirectory(folder);
        string path = Path.Combine(folder, file);
        // FileMode.Create replaces an existing file, so each save overwrites the previous one
        // whole.
        using (FileStream stream = new FileStream(path, FileMode.Create))
        {
            new BinaryFormatter().Serialize(stream, data);
        }
        CustomDebug.Log("Saved " + path, DebugType.GameSaving);
    }

    public static T LoadBinaryFromFile<T>(string folder, string file) where T : class
    {
        string path = Path.Combine(folder, file);
        if (!File.Exists(path))
        {
            return null;
        }
        try
        {
            using (FileStream stream = new FileStream(path, FileMode.Open))
            {
                // The as T cast yields null when the stored object is another of the allowed
                // types.
                return new BinaryFormatter { Binder = new DataFileBinder() }.Deserialize(stream) as T;
            }
        }
        catch (Exception e)
        {
            // Every exception, including a type the binder rejects, is logged here and ends as
            // null.
            CustomDebug.LogError("Could not read " + path + ": " + e.Message, DebugType.GameSaving, null);
            return null;
        }
    }

    //Lets the formatter make only the types that the game's data files hold
    private sealed class DataFileBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            Type type = Type.GetType(typeName + ", " + assemblyName);
            if (type == typeof(GameProgressData) || type == typeof(GameSettingsData) || type == typeof(List<string>))
            {
                return type;
            }
            throw new SerializationException("Unexpected type " + typeName);
        }
    }
}
