/*
 * Reads common output settings from an XML element, with fixed fallbacks for packet count, packet
 * size, retention time and buffer removal; subclasses keep Node and read their own extra
 * attributes from it.
 */
using System.Xml;

namespace allaToConfiguration
{
    public class OutputConfiguration
    {
        public bool AlwaysRemoveFromBufferEnabled { get; set; }
        public string Class { get; private set; }
        public bool Enabled { get; private set; }
        public int MaxPacketCount { get; private set; }
        public int MaxPacketSize { get; private set; }
        public string Name { get; set; }
        public XmlNode Node { get; private set; }
        public int RetentionTime { get; private set; }
        public string IdentityXpath { get; private set; }

        public OutputConfiguration(System.Xml.XmlNode node)
        {
            Node = node;
            // With a null node nothing is read, so every property keeps its type default (false,
            // null or 0), not the fallbacks set below.
            if (node != null)
            {
                // The cast throws InvalidCastException if the node is not an element, e.g. a text
                // node.
                System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)node;
                // Required: an absent enabled attribute gives an empty string, which bool.Parse
                // rejects with FormatException.
                Enabled = bool.Parse(xmlElement.GetAttribute("enabled"));
                Class = xmlElement.GetAttribute("class");
                Name = xmlElement.GetAttribute("name");
                IdentityXpath = xmlElement.GetAttribute("identityXPath");
                MaxPacketCount = 1;
                // Each fallback is set first and replaced only when TryParse succeeds, so absent
                // or unparsable values keep it; e.g. outputPacketCount="x" leaves 1.
                int packetCount;
                if (int.TryParse(xmlElement.GetAttribute("outputPacketCount"), out packetCount))
                {
                    MaxPacketCount = packetCount;
                }
                RetentionTime = 604800;
                int retentionTime;
                if (int.TryParse(xmlElement.GetAttribute("retentionTime"), out retentionTime))
                {
                    RetentionTime = retentionTime;
                }
                MaxPacketSize = 50000;
                int packetSize;
                if (int.TryParse(xmlElement.GetAttribute("outputPacketSize"), out packetSize))
                {
                    MaxPacketSize = packetSize;
                }
                AlwaysRemoveFromBufferEnabled = false;
                bool alwaysRemove;
                if (bool.TryParse(xmlElement.GetAttribute("alwaysRemoveFromBufferEnabled"), out alwaysRemove))
                {
                    AlwaysRemoveFromBufferEnabled = alwaysRemove;
                }
            }
        }
    }
}
