// Stand-in for the SQL web service (an .asmx service that runs SQL commands on a database server),
// which can't be had here. It listens on 127.0.0.1 on the port given, takes the SOAP calls of the
// WebSqlCommandWse proxy, appends each call as one line to the journal file given, and answers as
// the contract says. It runs no SQL: a Fill answers with an empty data set.
//
//   mono EZWebService.exe PORT JOURNAL
//
// Journal line: operation, command text, each parameter as name=value, the connection timeout,
// separated by tabs; line breaks inside a value are written as \n.
using System;
using System.Data;
using System.IO;
using System.Net;
using System.Text;
using System.Xml;

namespace EZWebService
{
    internal static class Program
    {
        private const string SoapNs = "http://schemas.xmlsoap.org/soap/envelope/";
        private const string ServiceNs = "http://tempuri.org/";

        private static int Main(string[] args)
        {
            if (args.Length < 2)
            {
                Console.Error.WriteLine("Usage: EZWebService.exe PORT JOURNAL");
                return 1;
            }

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("EZWebService stand-in on http://127.0.0.1:{0}/EZWebService.asmx, journal {1}", args[0], Path.GetFullPath(args[1]));
            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context, args[1]);
                }
                catch (Exception e)
                {
                    Console.Error.WriteLine(e.Message);
                    context.Response.Abort();
                }
            }
        }

        private static void Answer(HttpListenerContext context, string journal)
        {
            var request = new XmlDocument();
            request.Load(context.Request.InputStream);
            var call = (XmlElement)request.SelectSingleNode("/*[local-name()='Envelope']/*[local-name()='Body']/*");

            var output = new StringWriter();
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { OmitXmlDeclaration = true }))
            {
                writer.WriteStartElement("soap", "Envelope", SoapNs);
                writer.WriteStartElement("Body", SoapNs);
                if (call != null && call.LocalName == "Fill")
                {
                    var line = new StringBuilder(call.LocalName);
                    line.Append('\t').Append(Child(call, "commandText"));
                    foreach (XmlElement parameter in call.SelectNodes("*[local-name()='parameters']/*"))
                    {
                        line.Append('\t').Append(Child(parameter, "Name")).Append('=').Append(Child(parameter, "Value"));
                    }
                    line.Append("\ttimeout=").Append(Child(call, "connectionTimeout"));
                    File.AppendAllText(journal, line.Replace("\r", "").Replace("\n", "\\n").AppendLine().ToString());

                    writer.WriteStartElement("FillResponse", ServiceNs);
                    writer.WriteStartElement("FillResult", ServiceNs);
                    var result = new DataSet();
                    result.WriteXmlSchema(writer);
                    result.WriteXml(writer, XmlWriteMode.DiffGram);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                else
                {
                    context.Response.StatusCode = 500;
                    writer.WriteStartElement("soap", "Fault", SoapNs);
                    writer.WriteElementString("faultcode", "soap:Client");
                    writer.WriteElementString("faultstring", "Unknown operation: " + (call == null ? "none" : call.LocalName));
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                writer.WriteEndElement();
            }

            var body = Encoding.UTF8.GetBytes(output.ToString());
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private static string Child(XmlElement element, string name)
        {
            var child = element.SelectSingleNode("*[local-name()='" + name + "']");
            return child == null ? "" : child.InnerText;
        }
    }
}
