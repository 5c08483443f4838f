using System;
using System.IO;
using AllaTo.SBIServiceClient;

namespace Examples
{
    /// <summary>
    /// AllaTo.SBIServiceClient: hands a SubscriberManager the data XML given (or a small sample) as
    /// the service would, and prints what it logs: each table's translated rows and the PDF written
    /// for each report, under the folder given (a temporary one by default).
    /// </summary>
    public static class SBIServiceClient
    {
        public static void Run(string[] args)
        {
            string data = args.Length > 0 ? args[0] :
                "<data storeNumber=\"12\" terminalId=\"3\"><updateHost><insert table=\"dalesjrd\" pluno=\"100\" seqno=\"1\" />" +
                "<insert table=\"REPORT\" reportname=\"Daily\" reporttext=\"Daily total&#10;Sales 12.50\" /></updateHost></data>";
            string pdfOutDir = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "sbi-reports");
            var manager = new SubscriberManager("net.tcp://127.0.0.1:18400/SBIServiceSubscriber", "licence key",
                "http://127.0.0.1:18100/EZWebService.asmx", "SetLicenseStatus", pdfOutDir, Guid.NewGuid(), Guid.NewGuid(), false, true);
            manager.OnLogMessage += (sender, message, isError) => Console.WriteLine((isError ? "error: " : "") + message);
            manager.DataUpdate(data);
        }
    }
}
