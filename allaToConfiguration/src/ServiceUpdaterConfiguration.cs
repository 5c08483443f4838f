/*
 * Reads an updater element: each applications/application child becomes an Application in document
 * order, and the required enabled attribute is parsed last.
 */
using System.Xml;

namespace allaToConfiguration
{
    public class ServiceUpdaterConfiguration
    {
        public Application[] Applications { get; set; }
        public bool Enabled { get; set; }

        public ServiceUpdaterConfiguration(XmlNode node)
        {
            XmlNodeList applicationNodes = node.SelectNodes("applications/application");
            // With no matching children, Applications stays null rather than an empty array.
            if (applicationNodes != null && applicationNodes.Count > 0)
            {
                Applications = new Application[applicationNodes.Count];
                for (int i = 0; i < applicationNodes.Count; i++)
                {
                    Applications[i] = new Application(applicationNodes[i]);
                }
            }
            Enabled = bool.Parse(node.Attributes["enabled"].Value);
        }
    }
}
