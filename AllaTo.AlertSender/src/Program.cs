using System;
using System.Configuration;
using System.Data;
using System.Data.SqlTypes;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml.Linq;
using System.Xml.XPath;

using AllaTo;
using AllaTo.Alerts;
using EZWebserviceWrapper;

using PrisaZa.Log4NetExtenstions;


namespace AllaTo.AlertSender
{
    /// <summary>
    /// Any failure in loading settings, creating the alert or sending it ends in one warning dialog
    /// and no retry.
    /// </summary>
    public class Program
    {
        // Hide Windows console of the application (otherwise popup could pop up on a server)
        // http://stackoverflow.com/questions/2533272/programmatically-hide-console-window-in-c-sharp-net-2-0
        [System.Runtime.InteropServices.DllImport("kernel32.dll")]
        static extern IntPtr GetConsoleWindow();

        [System.Runtime.InteropServices.DllImport("user32.dll")]
        static extern bool ShowWindow(IntPtr hWnd, int nCmdShow);

        /// <summary>
        /// Send alert
        /// </summary>
        /// <param name="args"></param>
        public static void Main(string[] args)
        {
            // Hides the Window popup
            var handle = GetConsoleWindow();
            // Zero is the hide command; run before anything else so no console window shows even
            // when an error dialog follows.
            ShowWindow(handle, 0);

            try
            {
                // Use the log4net config
                var serviceConfigPath = ConfigurationManager.AppSettings["serviceConfigPath"];
                // Redirects the configuration file for the rest of this run, so later
                // configuration lookups read the service config instead of the executable's own.
                AppDomain.CurrentDomain.SetData("APP_CONFIG_FILE", serviceConfigPath);

                // First argument: alert class, second optional argument: appender name
                var alertName = args.Length > 0 ? args[0] : "AlertUnknown";
                // With no arguments the alert class defaults to AlertUnknown and the appender to
                // Support.
                var appenderName = args.Length > 1 ? args[1] : "Support";

                // Create an instance of the right AllaTo alert class
                var alert = (Alert)Activator.CreateInstance("AllaTo", "AllaTo.Alerts." + alertName).Unwrap();
                
                // Send the alert
                Send(alert, serviceConfigPath, appenderName);
            }
            catch (Exception ex)
            {
                ShowException(ex);
            }
        }

        static void ShowException(Exception ex)
        {
            var errorMsg = new StringBuilder();
            errorMsg.Append(ex.Message);
            // Walks the whole inner-exception chain, one message per line under the outer message;
            // an exception without inner ones yields just its own message.
            for (var inner = ex; inner.InnerException != null; inner = inner.InnerException)
                errorMsg.Append('\n' + inner.InnerException.Message);

            MessageBox.Show(errorMsg.ToString(), "Support alert", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        static void Send(Alert alert, string configPath, string appenderName)
        {
            // Parse config xml
            var doc = XDocument.Load(configPath);
            
            // Extract connectionstring
            var el = doc.XPathSelectElement("//appender[@name='" + appenderName + "']/param[@name='ServiceConnectionString']");
            // XPathSelectElement returns null when the appender or param is absent, so a missing
            // setting surfaces as a NullReferenceException shown in the dialog rather than a named
            // error.
            var serviceConnectionString = el.Attribute("value").Value;

            // Extract commandText
            el = doc.XPathSelectElement("//appender[@name='" + appenderName + "']/param[@name='CommandText']");
            var commandText = el.Attribute("value").Value;

            // Extract WsTimeout
            el = doc.XPathSelectElement("//appender[@name='" + appenderName + "']/param[@name='WsTimeout']");
            // Convert.ToInt32 throws on non-numeric text, which also ends in the dialog.
            var wsTimeout = Convert.ToInt32(el.Attribute("value").Value);

            // Extract DbConnectionTimeout
            el = doc.XPathSelectElement("//appender[@name='" + appenderName + "']/param[@name='DbConnectionTimeout']");
            var dbConnectionTimeout = Convert.ToInt32(el.Attribute("value").Value);

            // Initialize log service client
            var dataService = new WebServiceCommand(serviceConnectionString, "EXEC " + commandText, wsTimeout, dbConnectionTimeout);
            // Initialized before parameters are added and before Execute.
            dataService.InitializeWSDataSet();

            // Add LogMessage parameter
            dataService.Parameters.Add(new WSDBParameter("@LogMessage", FormatAlert(alert), SqlDbType.VarChar, ParameterDirection.Input, 8000));
            
            dataService.Execute();
        }

        static string FormatAlert(Alert alert)
        {
            // Requires the alert's ToString to be well-formed XML with an "alert" child element,
            // otherwise Parse or the count attribute step throws.
            var alertElement = XElement.Parse(alert.ToString());
            
            // Set alert processing timestamp (db: ts_utc)
            alertElement.SetAttributeValue("ts_utc", (SqlDateTime)DateTime.UtcNow);
            
            // Set the local ip address of the computer that sent the alert
            alertElement.SetAttributeValue("ip_local", LocalIP4.Get());

            // Set the computer name
            alertElement.SetAttributeValue("computer_name", System.Environment.MachineName);

            // Add the count attribute
            var subElement = alertElement.Element("alert");
            // Each send reports a single occurrence.
            subElement.SetAttributeValue("count", 1);

            return alertElement.ToString();
        }

    }
}
