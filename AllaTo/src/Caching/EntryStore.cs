/*
 * Keeps one CacheEntry per string key and persists the entries as XML. Update and UpdateWithDate
 * create an entry for a new key and report the whole value as the part to send. For a known key
 * they let the entry report only the changed part, and always swap its Value for loggerValue,
 * handing back the old one. RemoveEntry also deletes the file named by the entry's Value. The save
 * and load pairs write and read one child element per entry with key, length, and either hash or a
 * date text in a fixed culture; loaded entries have an empty Value.
 */
using System;
using System.IO;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;
using CacheModel;

namespace Caching
{
    internal class EntryStore
    {
        private Dictionary<string, CacheEntry> entries = null;
        /// <summary>
        /// Constructor for class
        /// </summary>
        public EntryStore()
        {
            // Keys are compared with current-culture rules, not ordinal, so strings the culture
            // treats as equal share one entry.
            this.entries = new Dictionary<string,CacheEntry>(StringComparer.CurrentCulture);
        }

        #region Public methods
        /// <summary>
        /// Null or empty key returns false with both out values null. The existing entry is
        /// refreshed with isChangeHash true, so the next call compares against newValue.
        /// </summary>
        public bool Update(string key, string newValue, out string sendValue, string loggerValue, out string oldLoggerKey)
        {
            oldLoggerKey = null;
            sendValue = null;
            if (string.IsNullOrEmpty(key))
            {
                return false; 
            }
            else
            {
                if (this.entries.ContainsKey(key))
                {
                    bool result = this.entries[key].TryMatchPrefix(newValue, true, out sendValue);
                    // Runs whether or not anything changed, so loggerValue always becomes the
                    // entry's Value.
                    oldLoggerKey = this.entries[key].ReplaceValue(loggerValue);
                    return result;
                }
                else
                {
                    // New key: the whole newValue is to be sent and oldLoggerKey stays null.
                    this.entries.Add(key, new CacheEntry(newValue, loggerValue));
                    sendValue = newValue;
                    return true;
                }
            }
        }
        public bool UpdateWithDate(string key, string newValue, DateTime dateTime, out string sendValue, string loggerValue, out string oldLoggerKey)
        {
            oldLoggerKey = null;
            sendValue = null;
            if (string.IsNullOrEmpty(key))
            {
                return false; 
            }
            else
            {
                if (this.entries.ContainsKey(key))
                {
                    // Length-only comparison, see CacheEntry.TryMatchPrefixWithDate.
                    bool result =  this.entries[key].TryMatchPrefixWithDate(newValue, dateTime, true, out sendValue);
                    oldLoggerKey = this.entries[key].ReplaceValue(loggerValue);
                    return result;
                }
                else
                {
                    this.entries.Add(key, new CacheEntry(newValue, loggerValue, dateTime));
                    sendValue = newValue;
                    return true;
                }
            }
        }
        /// <summary>
        /// Returns false for an empty key or a key that is not present; otherwise true once the key
        /// is removed.
        /// </summary>
        public bool RemoveEntry(string key)
        {
            if (string.IsNullOrEmpty(key))
            {
                return false; 
            }
            else
            {
                if (this.entries.ContainsKey(key))
                {
                    string loggerFileName = this.entries[key].Value;
                    if (File.Exists(loggerFileName))
                    {
                        // Any failure to delete is swallowed, so the entry is still removed from
                        // the dictionary.
                        try
                        {
                            File.Delete(loggerFileName);

                        }
                        catch { }
                    }
                }
                return this.entries.Remove(key);
            }
        }
        /// <summary>
        /// Appends children without clearing mainNode, so saving twice into the same node
        /// duplicates entries. mainNode must sit inside a document, because an XmlDocument's own
        /// OwnerDocument is null.
        /// </summary>
        public void SaveEntries(XmlNode mainNode)
        {
            XmlDocument doc = mainNode.OwnerDocument;
            XmlElement element;
            foreach (KeyValuePair<string, CacheEntry> kvp in this.entries)
            {
                element = doc.CreateElement(StringDecoder.be.AGGHQf1BeVLlveNRH6G("RgBpAGwAZQBQAGEAdAB0AGUAcgBuAA=="));
                element.SetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bgBhAG0AZQA="), kvp.Key);
                // Value is not written, so entries reloaded later have an empty Value.
                element.SetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bABlAG4AZwB0AGgA"), kvp.Value.Length.ToString());
                element.SetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("YwBvAGQAZQA="), kvp.Value.Hash.ToString());
                mainNode.AppendChild(element);
            }
        }
        public void SaveEntriesWithDate(XmlNode mainNode, DateTime value)
        {
            XmlDocument doc = mainNode.OwnerDocument;
            XmlElement element;
            // A fixed culture is used so LoadEntriesWithDate can parse the text with the same
            // culture, whatever the machine's settings.
            CultureInfo culture = CultureInfo.CreateSpecificCulture(StringDecoder.be.AGGHQf1BeVLlveNRH6G("ZQBuAC0AVQBTAA=="));
            foreach (KeyValuePair<string, CacheEntry> kvp in this.entries)
            {
                element = doc.CreateElement(StringDecoder.be.AGGHQf1BeVLlveNRH6G("RgBpAGwAZQBQAGEAdAB0AGUAcgBuAA=="));
                element.SetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bgBhAG0AZQA="), kvp.Key);
                element.SetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bABlAG4AZwB0AGgA"), kvp.Value.Length.ToString());
                element.SetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bABhAHMAdABNAG8AZABpAGYAaQBlAGQATwBuAA=="), kvp.Value.Date.ToString(culture));
                mainNode.AppendChild(element);
            }
        }
        /// <summary>
        /// Elements whose length or hash fail int.TryParse are skipped. A key already in the store,
        /// or repeated later in the XML, keeps its first entry.
        /// </summary>
        public void LoadEntries(XmlNode mainNode)
        {
            string key;
            string sizeValue;
            string hashValue;
            int size, hash;
            XmlElement element;
            XmlNodeList elements = mainNode.SelectNodes(StringDecoder.be.AGGHQf1BeVLlveNRH6G("LgAvAEYAaQBsAGUAUABhAHQAdABlAHIAbgA="));
            for (int i = 0; i < elements.Count; i++)
            {
                element = elements[i] as XmlElement;
                if (element != null)
                {
                    key = element.GetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bgBhAG0AZQA="));
                    sizeValue = element.GetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bABlAG4AZwB0AGgA"));
                    hashValue = element.GetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("YwBvAGQAZQA="));
                    if (int.TryParse(sizeValue, out size) && int.TryParse(hashValue, out hash))
                    {
                        CacheEntry buffItem = new CacheEntry(size, hash);
                        if (this.entries.ContainsKey(key) == false)
                        {
                            this.entries.Add(key, buffItem);
                        }
                    }
                }
            }
        }
        public void LoadEntriesWithDate(XmlNode mainNode, bool traversFileSystem)
        {
            string key;
            string sizeValue;
            string dateValue;
            int size;
            DateTime dateTime;
            XmlElement element;
            XmlNodeList elements = mainNode.SelectNodes(StringDecoder.be.AGGHQf1BeVLlveNRH6G("LgAvAEYAaQBsAGUAUABhAHQAdABlAHIAbgA="));
            CultureInfo culture = CultureInfo.CreateSpecificCulture(StringDecoder.be.AGGHQf1BeVLlveNRH6G("ZQBuAC0AVQBTAA=="));
            // Computed once, so every element without a date gets the same load time and still
            // loads.
            string now = DateTime.Now.ToString(culture);
            for (int i = 0; i < elements.Count; i++)
            {
                element = elements[i] as XmlElement;
                if (element != null)
                {
                    key = element.GetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bgBhAG0AZQA="));
                    sizeValue = element.GetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bABlAG4AZwB0AGgA"));
                    dateValue = element.GetAttribute(StringDecoder.be.AGGHQf1BeVLlveNRH6G("bABhAHMAdABNAG8AZABpAGYAaQBlAGQATwBuAA=="));
                    // A missing or empty date attribute falls back to the current time rather than
                    // dropping the element.
                    if (string.IsNullOrEmpty(dateValue)) 
                    { 
                        dateValue = now; 
                    }
                    if (int.TryParse(sizeValue, out size) && DateTime.TryParse(dateValue, culture, DateTimeStyles.None, out dateTime))
                    {
                        CacheEntry buffItem = new CacheEntry(size, dateTime);
                        if (this.entries.ContainsKey(key) == false)
                        {
                            this.entries.Add(key, buffItem);
                        }
                    }
                }
            }
        }
        #endregion
    }
}
