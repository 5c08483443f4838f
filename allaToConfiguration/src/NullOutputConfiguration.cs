/*
 * Output settings subtype that adds two values, each read from an attribute of the underlying
 * element every time it is accessed.
 */
using System.Xml;

namespace allaToConfiguration
{
    public class NullOutputConfiguration : OutputConfiguration
    {
        private readonly XmlElement _xmlNode;
        public NullOutputConfiguration(XmlNode node) : base(node)
        {
            _xmlNode = Node as XmlElement;
        }
        public int SendDuration
        {
            get
            {
                // GetAttribute returns an empty string for an absent attribute, and TryParse then
                // leaves value at 0; unparsable text also gives 0.
                int value;
                int.TryParse(_xmlNode.GetAttribute("\x00ca\x00c2\x00de\x00de\x00c2\x00cc\x00c6\x00cc\x00cd"), out value);
                return value;
            }
        }
        public bool SimulateUnsuccessfullSend
        {
            get
            {
                // Absent or unparsable text gives false.
                bool value;
                bool.TryParse(_xmlNode.GetAttribute("\x00ca\x00cd\x00cf\x00de\x00cb\x00d6\x00dd\x00cb\x00cd\x00c6\x00cb\x00d8\x00dc\x00c8\x00d9\x00ce\x00d6\x00d9\x00c8\x00d9"), out value);
                return value;
            }
        }
    }
}
