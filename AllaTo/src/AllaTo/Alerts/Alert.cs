using System.Xml.Linq;

namespace AllaTo.Alerts
{
    /// <summary>
    /// An alert that the alert sender reports. ToString gives it as XML: a root element with one
    /// "alert" child naming the alert's class.
    /// </summary>
    public abstract class Alert
    {
        public override string ToString()
        {
            return new XElement("alerts", new XElement("alert", new XAttribute("name", GetType().Name))).ToString();
        }
    }

    /// <summary>The alert sent when no alert class is named.</summary>
    public class AlertUnknown : Alert
    {
    }
}
