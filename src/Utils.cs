/*
 * Serialization and save-slot helpers. Serialize and Deserialize round-trip objects as
 * DataContract XML text, and the int-list helpers pack numbers into a pipe-terminated string. Set
 * and the Get methods store typed values in the four dictionaries of a Save slot, keyed by name.
 * Each Get returns the given default when the key is missing from its type's dictionary.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;

namespace Zalmera
{
    public class Utils
    { 
        public Utils(){}
        public static string Serialize(object obj) 
        {
            using (MemoryStream memoryStream = new MemoryStream())
            using (StreamReader reader = new StreamReader(memoryStream))
            {
                // The serializer uses the runtime type of obj, so Deserialize needs a matching T;
                // a null obj throws here.
                var serializer = new DataContractSerializer(obj.GetType());
                serializer.WriteObject(memoryStream, obj);
                // The reader starts from the stream's position, so it must be rewound before
                // ReadToEnd returns the written XML.
                memoryStream.Position = 0;
                return reader.ReadToEnd();
            }
        }
        
        public static T Deserialize<T>(string xmlString)
        { 
            // Blank or whitespace-only input returns default(T) without parsing; null input throws
            // at Trim.
            if (xmlString.Trim().Length == 0)
                return default(T);

            Stream xmlStream = new MemoryStream();
            try
            {
                // The XML text is encoded as UTF-8 bytes before the serializer reads it.
                byte[] array = Encoding.UTF8.GetBytes(xmlString);

                xmlStream.Write(array, 0, array.Length);
                xmlStream.Position = 0;
                var serializer = new DataContractSerializer(typeof(T));
                return (T)serializer.ReadObject(xmlStream);
            }
            finally
            {
                if (xmlStream != null)
                    xmlStream.Dispose();
            }
        }

        public static string ConvertIntListToString(List<int> list)
        {
            string str = string.Empty;
            for (int i = 0; i < list.Count; i++) {
                // Every value, the last included, is followed by "|": [3, 7] gives "3|7|", and an
                // empty list gives an empty string.
                str = str + list[i] + "|";
            }
            return str;
        }
        
        public static List<int> ConvertStringToIntList(string str)
        {
            List<int> list = new List<int>();
            string[] array = str.Split('|');
            // Stopping one short of Length skips the empty piece after the final "|". "3|7|"
            // splits into "3", "7", "" and gives [3, 7]. A string without the trailing separator
            // loses its last number, and a non-numeric piece makes int.Parse throw.
            for (int i = 0; i < array.Length - 1; i++) {
                list.Add(int.Parse(array[i]));
            }
            return list;
        }

        /// <summary>
        /// Values go to the dictionary that matches their runtime type and replace any existing
        /// entry. One key can live in several dictionaries at once, and values of any other type,
        /// such as double or long, are ignored.
        /// </summary>
        public static void Set(Save slot, string key, object val)
        {
            if (val is string)
            {
                if (!slot.stringDictionary.ContainsKey(key)){
                    slot.stringDictionary.Add(key, (string)val);
                }else{
                    slot.stringDictionary[key] = (string)val; 
                }

            }
            else if (val is int)
            {
                if (!slot.intDictionary.ContainsKey(key)){
                    slot.intDictionary.Add(key,(int)val);
                }else{
                    slot.intDictionary[key] = (int)val;
                }
                
            }
            else if (val is float)
            {
                if (!slot.floatDictionary.ContainsKey(key)){
                    slot.floatDictionary.Add(key,(float)val);
                }else{
                    slot.floatDictionary[key] = (float)val;
                }
                
            }
            else if (val is bool)
            {
                if (!slot.boolDictionary.ContainsKey(key)){
                    slot.boolDictionary.Add(key,(bool)val);
                }else{
                    slot.boolDictionary[key] = (bool)val;
                }
                
            }
        }

        public static bool GetBool(Save slot, string key, bool defaultVal)
        { 

            if (slot.boolDictionary.ContainsKey(key))
            {
                return slot.boolDictionary[key];
            }
            return defaultVal;
        }
        
        public static int GetInt(Save slot, string key, int defaultVal)
        {
            if (slot.intDictionary.ContainsKey(key))
            {
                return slot.intDictionary[key];
            }
            return defaultVal;
        }

        public static float GetFloat(Save slot, string key, float defaultVal)
        {
            if (slot.floatDictionary.ContainsKey(key))
            {
                return slot.floatDictionary[key];
            }
            return defaultVal;
        }

        public static string GetString(Save slot, string key, string defaultVal)
        {
            if (slot.stringDictionary.ContainsKey(key))
            {
                return slot.stringDictionary[key];
            }
            return defaultVal;
        }
    }
}
