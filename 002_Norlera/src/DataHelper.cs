using UnityEngine;
using System;
using System.IO;
using System.Xml;
using System.Xml.Serialization;

/// <summary>
/// Methods for loading and saving into disk and Playerprefs
/// </summary>
public class DataHelper
{
    /// <summary>
    /// Saves the data of type T, using binary serialization stored as a base64 string
    /// </summary>
    /// <returns><c>true</c>, if data was saved, <c>false</c> otherwise.</returns>
    /// <param name="ppId">Player preferences identifier</param>
    /// <param name="data">Data.</param>
    /// <typeparam name="T">Type of the data must be serializable</typeparam>
    public static bool SaveData<T>(T data, string ppId)
    {
        try
        {
            // Null data writes nothing to PlayerPrefs but still returns true.
            if (data != null)
            {
                string dataJson;
                var enchSerializer = new EnchSerializer();
                using (var memoryStream = new MemoryStream())
                {
                    enchSerializer.Serialize(memoryStream, data);
                    // PlayerPrefs only stores strings, so the serialized bytes are kept as base64
                    // text.
                    dataJson = Convert.ToBase64String(memoryStream.ToArray());
                }

                PlayerPrefs.SetString(ppId, dataJson);
            }
            return true;
        }
        catch (System.Reflection.TargetInvocationException)
        {
        }
        catch (System.Runtime.Serialization.SerializationException)
        {
        }
        catch (Exception)
        {
        }
        // Any exception ends up here and gives false; nothing is logged or rethrown.
        return false;
    }

    /// <summary>
    /// Loads the data of type T, using binary serialization stored as a base64 string
    /// </summary>
    /// <param name="ppId">Player Preferences Id</param>
    /// <typeparam name="T">Type of the data must be serializable</typeparam>
    public static T LoadData<T>(string ppId)
    {
        T data = default(T);
        try
        {
            var enchSerializer = new EnchSerializer();
            // Malformed base64 in the stored string throws FormatException, which is caught below.
            using (var memoryStream = new MemoryStream(Convert.FromBase64String(PlayerPrefs.GetString(ppId))))
            {
                memoryStream.Position = 0;
                data = (T)enchSerializer.Deserialize(memoryStream, null, typeof(T));
            }
        }
        catch (System.Reflection.TargetInvocationException)
        {
        }
        catch (System.Runtime.Serialization.SerializationException)
        {
        }
        catch (Exception)
        {
        }
        // On any failure this is default(T), null for reference types, so callers cannot tell a
        // failed load from a stored default.
        return data;
    }

    /// <summary>
    /// Loads the data of type T, using Xml as serialization method
    /// </summary>
    /// <param name="filename">Filename inside Resources folder</param>
    /// <typeparam name="T">Type of the data must be serializable</typeparam>
    public static T LoadFromXml<T>(string filename)
    {
        T data = default(T);
        try
        {
            // The path is relative to a Resources folder and given without extension. If no asset
            // is found the cast gives null, and reading text throws, so default(T) is returned.
            var subTextAsset = (TextAsset)Resources.Load(filename, typeof(TextAsset));
            using (StringReader reader = new StringReader(subTextAsset.text))
            {
                var settings = new XmlReaderSettings();
                // With no resolver, external entities and DTD references in the file are not
                // fetched.
                settings.XmlResolver = null;
                using (XmlReader xmlReader = XmlReader.Create(reader, settings))
                {
                    var xmlSerializer = new XmlSerializer(typeof(T));
                    data = (T)xmlSerializer.Deserialize(xmlReader);
                }
            }
        }
        catch (System.Reflection.TargetInvocationException)
        {
        }
        catch (System.Runtime.Serialization.SerializationException)
        {
        }
        catch (Exception)
        {
        }
        return data;
    }

    /// <summary>
    /// Saves the data of type T, using Xml as serialization method
    /// </summary>
    /// <returns><c>true</c>, if the data was saved, <c>false</c> otherwise.</returns>
    /// <param name="filePath">absolute Filename Path</param>
    /// <param name="data">Data to be serialized</param>
    /// <typeparam name="T">Type of the data must be serializable</typeparam>
    public static bool SaveXml<T>(T data, string filePath)
    {
        try
        {
            // Null data leaves the file untouched and still counts as success.
            if (data != null)
            {
                // An existing file is overwritten. A missing directory throws, which is caught and
                // returns false.
                using (StreamWriter writer = new StreamWriter(filePath))
                {
                    var xmlSerializer = new XmlSerializer(typeof(T));
                    xmlSerializer.Serialize(writer, data);
                }
            }
            return true;
        }
        catch (System.Reflection.TargetInvocationException)
        {
        }
        catch (System.Runtime.Serialization.SerializationException)
        {
        }
        catch (Exception)
        {
        }
        return false;
    }
}
