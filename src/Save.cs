using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Zalmera
{
    /// <summary>
    /// A save slot: one dictionary per value type, read and written through Utils.Set / Utils.Get*
    /// and stored as Utils.Serialize XML.
    /// </summary>
    [DataContract]
    public class Save
    {
        [DataMember] public Dictionary<string, string> stringDictionary;
        [DataMember] public Dictionary<string, int> intDictionary;
        [DataMember] public Dictionary<string, float> floatDictionary;
        [DataMember] public Dictionary<string, bool> boolDictionary;

        public Save()
        {
            CreateDictionaries();
        }

        /// <summary>
        /// DataContractSerializer skips the constructor, so the dictionaries are made here too;
        /// a member missing from the XML then stays empty instead of null.
        /// </summary>
        [OnDeserializing]
        void OnDeserializing(StreamingContext context)
        {
            CreateDictionaries();
        }

        void CreateDictionaries()
        {
            stringDictionary = new Dictionary<string, string>();
            intDictionary = new Dictionary<string, int>();
            floatDictionary = new Dictionary<string, float>();
            boolDictionary = new Dictionary<string, bool>();
        }
    }
}
