/*
 * Holds network discovery settings, either all defaults from the parameterless constructor or read
 * from optional XElement attributes, where a missing attribute falls back to a default. The two
 * constructors use different defaults for the receive timeout and search time: 10001/10000 in one
 * and 30001/30000 in the other.
 */
using System.Xml.Linq;

namespace allaToConfiguration
{

    public class NetworkDiscoveryConfiguration
    {
        public string ConnectionString { get; private set; }
        public string CommandText { get; private set; }
        public int ErrorConnectionLimit { get; private set; }
        public int CommunicationPort { get; private set; }
        public int ReceiveTimeout { get; private set; }
        public int SearchTime { get; private set; }

        public NetworkDiscoveryConfiguration()
        {
            ConnectionString = "";
            CommandText = "";
            ErrorConnectionLimit = 5;
            CommunicationPort = 80;
            ReceiveTimeout = 10001;
            SearchTime = 10000;
        }

        public NetworkDiscoveryConfiguration(XElement node)
        {
            // A missing string attribute becomes an empty string, never null.
            ConnectionString = node.Attribute("connectionString") != null ? node.Attribute("connectionString").Value : ""; 
            CommandText = node.Attribute("commandText") != null ? node.Attribute("commandText").Value : ""; 

            // int.TryParse writes 0 to its out variable on failure, so a present but unparsable
            // attribute yields 0 rather than the default; only an absent attribute keeps the
            // default, e.g. errorConnectionLimit="abc" gives 0.
            int errorConnectionLimit = 5;
            if (node.Attribute("errorConnectionLimit") != null)
            {
                int.TryParse(node.Attribute("errorConnectionLimit").Value, out errorConnectionLimit);
            }
            ErrorConnectionLimit = errorConnectionLimit;

            int communicationPort = 80;
            if (node.Attribute("communicationPort") != null)
            {
                int.TryParse(node.Attribute("communicationPort").Value, out communicationPort);
            }
            CommunicationPort = communicationPort;

            // Same pattern: an absent attribute keeps 30001, and unparsable text gives 0.
            int receiveTimeout = 30001;
            if (node.Attribute("receiveTimeout") != null)
            {
                int.TryParse(node.Attribute("receiveTimeout").Value, out receiveTimeout);
            }
            ReceiveTimeout = receiveTimeout;

            int searchTime = 30000;
            if (node.Attribute("searchTime") != null)
            {
                int.TryParse(node.Attribute("searchTime").Value, out searchTime);
            }
            SearchTime = searchTime;
        }
    }

}
