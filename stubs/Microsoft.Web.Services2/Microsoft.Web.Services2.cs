// Stand-in for WSE 2.0 (Microsoft.Web.Services2), which no registry serves: only the two types
// that the parts use. The client protocol is the plain SOAP client of System.Web.Services.
using System.Web.Services.Protocols;
using System.Xml;

namespace Microsoft.Web.Services2
{
    /// <summary>Base of the generated WSE proxies: a plain SOAP HTTP client.</summary>
    public class WebServicesClientProtocol : SoapHttpClientProtocol
    {
    }

    /// <summary>A SOAP message held as an XML document.</summary>
    public class SoapEnvelope : XmlDocument
    {
    }
}
