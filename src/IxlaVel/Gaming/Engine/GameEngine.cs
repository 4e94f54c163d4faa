/*
 * Turns objects into XML text and back, and reads and writes the player's data files as plain text
 * in the folder given by IO.File.DataPath. Every file path is that folder plus a name plus an
 * extension, which is .gpdi unless another is passed. The save and load methods report a missing
 * or kept file by returning false rather than throwing. ReGenHashTableData turns nested sign-in
 * data into dictionaries of its own.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

namespace IxlaVel.Gaming.Engine
{
    public enum SerializationType
    {
        XML
    }

    /// <summary>
    /// The engine's data services: XML serialization, the player data files in the data folder,
    /// the network check and the current UI layer.
    /// </summary>
    public static class GameEngine
    {
        public const string DefaultExtension = ".gpdi";
        public static string CurrentLayer = string.Empty;

        public static string Serialize(Type type, object data, SerializationType serialization)
        {
            using (StringWriter writer = new StringWriter())
            {
                new XmlSerializer(type).Serialize(writer, data);
                return writer.ToString();
            }
        }

        /// <summary>
        /// The caller casts the result to the type. XmlSerializer throws InvalidOperationException
        /// when the text is not valid XML for that type.
        /// </summary>
        public static object Deserialize(Type type, string data, SerializationType serialization)
        {
            using (StringReader reader = new StringReader(data))
            {
                return new XmlSerializer(type).Deserialize(reader);
            }
        }

        /// <summary>
        /// Passes replace as true, so an existing file of that name is overwritten.
        /// </summary>
        public static bool SavePlayerData(string name, string data)
        {
            return SavePlayerData(name, data, DefaultExtension, true);
        }

        /// <summary>
        /// Writes the data folder's file name + extension; an existing file is kept unless replace.
        /// </summary>
        public static bool SavePlayerData(string name, string data, string extension, bool replace)
        {
            // DataPath already ends in a separator, so plain concatenation works. For example, the
            // name "GarviZoDetail" gives the path <data folder>/GarviZoDetail.gpdi.
            string path = IO.File.DataPath() + name + extension;
            // When replace is false and the file exists, the method returns false and writes
            // nothing.
            if (!replace && System.IO.File.Exists(path))
            {
                return false;
            }
            // This creates the folder on the first save into a fresh data path. It does nothing
            // when the folder already exists.
            Directory.CreateDirectory(IO.File.DataPath());
            System.IO.File.WriteAllText(path, data);
            return true;
        }

        public static bool LoadPlayerData(string name, ref string data)
        {
            return LoadPlayerData(name, DefaultExtension, ref data);
        }

        public static bool LoadPlayerData(string name, string extension, ref string data)
        {
            string path = IO.File.DataPath() + name + extension;
            // A missing file returns false and leaves data as the caller set it, so the caller's
            // default value stays.
            if (!System.IO.File.Exists(path))
            {
                return false;
            }
            data = System.IO.File.ReadAllText(path);
            return true;
        }

        public static bool IsInternetConnection()
        {
            // Only the device's reachability state is read. No server is contacted.
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        /// <summary>
        /// Copies a sign-in result into target, nested dictionaries as dictionaries of their own.
        /// </summary>
        public static void ReGenHashTableData(Dictionary<string, object> source, ref Dictionary<string, object> target)
        {
            // Keys already in target are overwritten, and target's other keys stay. Nested
            // dictionaries are copied into new ones, so changing them in target leaves source
            // untouched. Any other value, a list included, is the same object in both.
            foreach (KeyValuePair<string, object> item in source)
            {
                Dictionary<string, object> nested = item.Value as Dictionary<string, object>;
                if (nested != null)
                {
                    Dictionary<string, object> copy = new Dictionary<string, object>();
                    ReGenHashTableData(nested, ref copy);
                    target[item.Key] = copy;
                }
                else
                {
                    target[item.Key] = item.Value;
                }
            }
        }
    }
}
