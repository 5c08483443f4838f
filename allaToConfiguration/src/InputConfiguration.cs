/*
 * Builds an input entry from an XML element: it reads the required enabled and class attributes,
 * then wraps each direct child output element in an OutputConfiguration, in document order.
 */
using System.Collections.Generic;
using System.Xml;

namespace allaToConfiguration
{
    public class InputConfiguration
    {
        public string Class { get; private set; }
        public bool Enabled { get; private set; }
        public XmlNode Node { get; private set; }
        public List<OutputConfiguration> Outputs { get; private set; }

        public InputConfiguration(XmlNode node)
        {
            Outputs = new List<OutputConfiguration>();
            Node = node;
            Enabled = bool.Parse(node.Attributes["enabled"].Value);
            Class = node.Attributes["class"].Value;

            // Each child becomes a base OutputConfiguration here, whatever its class attribute
            // says.
            XmlNodeList outputNodes = Node.SelectNodes("output");

            if (outputNodes == null)
            {
                return;
            }

            foreach (XmlNode outputNode in outputNodes)
            {
                Outputs.Add(new OutputConfiguration(outputNode));
            }
        }
    }

}
