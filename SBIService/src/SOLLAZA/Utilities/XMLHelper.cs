using System.IO;
using System.Xml.Serialization;

namespace SOLLAZA.Utilities
{
  /// <summary>XML text to and from objects, through XmlSerializer.</summary>
  public static class XMLHelper
  {
    public static string SerializeObject<T>(T value)
    {
      using (var writer = new StringWriter())
      {
        new XmlSerializer(typeof(T)).Serialize(writer, value);
        return writer.ToString();
      }
    }

    public static T DeserializeObject<T>(string xml)
    {
      using (var reader = new StringReader(xml))
      {
        return (T)new XmlSerializer(typeof(T)).Deserialize(reader);
      }
    }
  }
}
