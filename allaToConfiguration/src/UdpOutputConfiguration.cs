/*
 * UDP output settings: a port read from an attribute of the element on each access, with the
 * attribute name decoded from Base64 at every read.
 */
using System.Xml;

namespace allaToConfiguration
{
    public class UdpOutputConfiguration : OutputConfiguration
    {
        private readonly XmlElement _xmlNode;
        public UdpOutputConfiguration(XmlNode node) : base(node)
        {
            _xmlNode = Node as XmlElement;
        }

        public int Port
        {
            get
            {
                
                // The port is 0 when the attribute is absent or unparsable.
                int value;
                int.TryParse(_xmlNode.GetAttribute(StringDecoder.DecodeBase64Unicode("cABvAHIAdAA=")), out value);
                return value;

            }
        }
    }
}
