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
            if (node != null)
            {
                System.Xml.XmlElement xmlElement = (System.Xml.XmlElement)node;
                Enabled = bool.Parse(xmlElement.GetAttribute("enabled"));
                Class = xmlElement.GetAttribute("class");
                Name = xmlElement.GetAttribute("name");
                IdentityXpath = xmlElement.GetAttribute("identityXPath");
                MaxPacketCount = 1;
                int result16;
                if (int.TryParse(xmlElement.GetAttribute("outputPacketCount"), out result16))
                {
                    MaxPacketCount = result16;
                }
                RetentionTime = 604800;
                int result17;
                if (int.TryParse(xmlElement.GetAttribute("retentionTime"), out result17))
                {
                    RetentionTime = result17;
                }
                MaxPacketSize = 50000;
                int result18;
                if (int.TryParse(xmlElement.GetAttribute("outputPacketSize"), out result18))
                {
                    MaxPacketSize = result18;
                }
                AlwaysRemoveFromBufferEnabled = false;
                bool result20;
                if (bool.TryParse(xmlElement.GetAttribute("alwaysRemoveFromBufferEnabled"), out result20))
                {
                    AlwaysRemoveFromBufferEnabled = result20;
                }
            }
        }
    }
}
