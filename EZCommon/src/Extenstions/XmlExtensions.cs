using System.Xml;
using System.Xml.Linq;

namespace EZCommon.Extenstions
{
    /// <summary>
    /// Helpers for reading configuration elements through LINQ to XML.
    /// </summary>
    public static class XmlExtensions
    {
        /// <summary>
        /// Gives the node as an XElement, a copy of its markup.
        /// </summary>
        public static XElement AsXElement(this XmlNode node)
        {
            return XElement.Parse(node.OuterXml);
        }

        /// <summary>
        /// The attribute's value, or defaultValue when the element has no such attribute.
        /// </summary>
        public static string TryGetAttributeValue(this XElement element, string name, string defaultValue)
        {
            XAttribute attribute = element.Attribute(name);
            return attribute == null ? defaultValue : attribute.Value;
        }

        /// <summary>
        /// The attribute's value, or null when the element has no such attribute.
        /// </summary>
        public static string GetAttributeValue(this XElement element, string name)
        {
            return element.TryGetAttributeValue(name, null);
        }
    }
}
