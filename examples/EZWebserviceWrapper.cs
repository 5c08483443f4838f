using System;
using System.Data;
using EZWebserviceWrapper;

namespace Examples
{
    /// <summary>
    /// EZWebserviceWrapper: runs one command with two parameters on the SQL web service at the
    /// .asmx address given (the stand-in of stubs/EZWebService), once through WebServiceCommand
    /// and once through WSDB2; the service's journal shows both.
    /// </summary>
    public static class WebserviceWrapper
    {
        public static void Run(string[] args)
        {
            string url = args.Length > 0 ? args[0] : "http://127.0.0.1:18100/EZWebService.asmx";
            var command = new WebServiceCommand(url, "EXEC LogMessage", 30, 15);
            command.InitializeWSDataSet();
            command.Parameters.Add(new WSDBParameter("@LogMessage", "Hello from WebServiceCommand", SqlDbType.VarChar, ParameterDirection.Input, 8000));
            command.Parameters.Add(new WSDBParameter("@Level", 2, SqlDbType.Int, ParameterDirection.Input, 4));
            command.Execute();
            Console.WriteLine("WebServiceCommand sent; tables returned: " + command.WSDataSet.Tables.Count);

            var wsdb = new WSDB2(url, "EXEC LogAlert", 30, 15);
            wsdb.InitializeWSDataSet();
            wsdb.Parameters.Add(new WSDBParameter("@LogMessage", "Hello from WSDB2", SqlDbType.VarChar, ParameterDirection.Input, 8000));
            wsdb.Execute();
            Console.WriteLine("WSDB2 sent to " + url);
        }
    }
}
