using System.Xml;

namespace allaToConfiguration
{
    public class Application
    {
        public XmlNode Node { get; private set; }

        public Application(XmlNode node)
        {
            Node = node;
        }
    }
}
