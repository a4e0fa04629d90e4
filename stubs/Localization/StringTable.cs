// Stand-in for Unity Localization's StringTable (UnityEngine.Localization.Tables): one locale's keyed texts,
// serialized as a list of key/text pairs.
using System;
using System.Collections.Generic;

namespace UnityEngine.Localization.Tables
{
    [Serializable]
    public class StringTableEntryData
    {
        public string m_Key;
        public string m_Localized;
    }

    public class StringTableEntry
    {
        public string Key { get; }
        public string Value { get; }

        public StringTableEntry(string key, string value) { Key = key; Value = value; }

        public string GetLocalizedString() => Value;
    }

    public class StringTable : ScriptableObject
    {
        [SerializeField] string m_LocaleCode;
        [SerializeField] List<StringTableEntryData> m_TableData = new List<StringTableEntryData>();

        /// <summary>The entry with this key, or null when the table has none (as Unity returns).</summary>
        public StringTableEntry GetEntry(string key)
        {
            var data = m_TableData.Find(e => e.m_Key == key);
            return data == null ? null : new StringTableEntry(data.m_Key, data.m_Localized);
        }
    }
}
