using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using EZWebserviceWrapper;
using SBIService;
using SOLLAZA.Utilities;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

namespace AllaTo.SBIServiceClient
{
    public delegate void LogMessageHandler(object sender, string message, bool isError);

    /// <summary>
    /// The client of SBIService. Start opens a duplex channel to the subscriber service at the
    /// address and registers with the licence key; the service then calls DataUpdate with the
    /// registration status, its heartbeats and the published data.
    /// </summary>
    [CallbackBehavior(UseSynchronizationContext = false)]
    public class SubscriberManager : IClientCallback
    {
        private const int WsTimeout = 60;
        private const int DbConnectionTimeout = 60;

        private readonly string address;
        private readonly string licenseKey;
        private readonly string licenseStatusConnectionString;
        private readonly string licenseStatusProcedureName;
        private readonly string pdfOutDir;
        private readonly Guid controllerId;
        private readonly Guid registerId;
        private readonly bool licenseStatusAsync;
        private readonly bool pdfReportsEnabled;
        private ISBIServiceSubscriber service;

        /// <summary>
        /// licenseStatusAsync: the licence status is recorded without waiting for the web service.
        /// </summary>
        public SubscriberManager(string address, string licenseKey, string licenseStatusConnectionString,
                                 string licenseStatusProcedureName, string pdfOutDir, Guid controllerId,
                                 Guid registerId, bool licenseStatusAsync, bool pdfReportsEnabled)
        {
            this.address = address;
            this.licenseKey = licenseKey;
            this.licenseStatusConnectionString = licenseStatusConnectionString;
            this.licenseStatusProcedureName = licenseStatusProcedureName;
            this.pdfOutDir = pdfOutDir;
            this.controllerId = controllerId;
            this.registerId = registerId;
            this.licenseStatusAsync = licenseStatusAsync;
            this.pdfReportsEnabled = pdfReportsEnabled;
        }

        public event LogMessageHandler OnLogMessage;

        public void Start()
        {
            var factory = new DuplexChannelFactory<ISBIServiceSubscriber>(new InstanceContext(this),
                new NetTcpBinding(SecurityMode.None), address);
            service = factory.CreateChannel();
            service.RegisterForUpdates(licenseKey);
            Log("Registering with " + address, false);
        }

        public void DataUpdate(string data)
        {
            try
            {
                var element = XElement.Parse(data);
                if (element.Name == "SBIRegistrationStatus")
                    RecordLicenseStatus(XMLHelper.DeserializeObject<SBIRegistrationStatus>(data));
                else if (element.Name == "sbiHeartbeat")
                    Log("Heartbeat at " + (string)element.Attribute("timeOfDay"), false);
                else
                    ProcessData(element);
            }
            catch (Exception ex)
            {
                Log("Error handling the data from the service: " + ex, true);
            }
        }

        private void RecordLicenseStatus(SBIRegistrationStatus status)
        {
            if (status.IsValid)
                Log(string.Format("Registration accepted as {0}; licence valid until {1:d}", status.Index, status.ExpirationDate), false);
            else
                Log("Registration refused: the licence key is not valid", true);

            var command = new WebServiceCommand(licenseStatusConnectionString, "EXEC " + licenseStatusProcedureName,
                                                WsTimeout, DbConnectionTimeout, licenseStatusAsync);
            command.InitializeWSDataSet();
            command.Parameters.Add(new WSDBParameter("@ControllerId", controllerId, SqlDbType.UniqueIdentifier, ParameterDirection.Input, 16));
            command.Parameters.Add(new WSDBParameter("@RegisterId", registerId, SqlDbType.UniqueIdentifier, ParameterDirection.Input, 16));
            command.Parameters.Add(new WSDBParameter("@IsValid", status.IsValid, SqlDbType.Bit, ParameterDirection.Input, 1));
            command.Parameters.Add(new WSDBParameter("@ExpirationDate", status.ExpirationDate, SqlDbType.DateTime, ParameterDirection.Input, 8));
            command.Parameters.Add(new WSDBParameter("@LicenseKey", status.LicenseKey, SqlDbType.VarChar, ParameterDirection.Input, 8000));
            command.Parameters.Add(new WSDBParameter("@Index", status.Index, SqlDbType.UniqueIdentifier, ParameterDirection.Input, 16));
            command.Parameters.Add(new WSDBParameter("@Comment", status.Comment, SqlDbType.VarChar, ParameterDirection.Input, 8000));
            command.Execute();
        }

        private void ProcessData(XElement data)
        {
            List<KeyValuePair<string, string>> reportData;
            Dictionary<string, XElement> tableData;
            SubscriberTranslator.ProcessData(data, out reportData, out tableData);

            foreach (var table in tableData)
                Log(string.Format("Table {0}, {1} rows:{2}{3}", table.Key, table.Value.Elements().Count(), Environment.NewLine, table.Value), false);

            foreach (var report in reportData)
            {
                if (pdfReportsEnabled)
                    Log("Report written to " + WritePdf(report.Key, report.Value), false);
                else
                    Log("Report " + report.Key + " received; pdf reports are disabled", false);
            }
        }

        /// <summary>Writes the report's text, line by line in Courier, to pdfOutDir/reportName.pdf.</summary>
        private string WritePdf(string reportName, string reportText)
        {
            const double fontSize = 9, lineHeight = 11, margin = 36;
            var builder = new PdfDocumentBuilder();
            var font = builder.AddStandard14Font(Standard14Font.Courier);
            PdfPageBuilder page = null;
            double y = 0;
            foreach (var line in reportText.Replace("\r\n", "\n").Split('\n'))
            {
                if (page == null || y < margin)
                {
                    page = builder.AddPage(PageSize.A4);
                    y = page.PageSize.Height - margin;
                }
                page.AddText(line, fontSize, new PdfPoint(margin, y), font);
                y -= lineHeight;
            }

            Directory.CreateDirectory(pdfOutDir);
            var path = Path.Combine(pdfOutDir, reportName + ".pdf");
            File.WriteAllBytes(path, builder.Build());
            return path;
        }

        private void Log(string message, bool isError)
        {
            var handler = OnLogMessage;
            if (handler != null) handler(this, message, isError);
        }
    }
}
