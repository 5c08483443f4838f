using System;
using System.Data;
using EZWebserviceWrapper;

namespace Examples
{
    /// <summary>
    /// EZWebserviceWrapper: runs one command with two parameters on the SQL web service at the
    /// .asmx address given (the stand-in of stubs/EZWebService) through WebServiceCommand, then a
    /// second command as the alert sender sends it; the service's journal shows both.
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

            var alert = new WebServiceCommand(url, "EXEC LogAlert", 30, 15);
            alert.InitializeWSDataSet();
            alert.Parameters.Add(new WSDBParameter("@LogMessage", "Hello from the alert sender", SqlDbType.VarChar, ParameterDirection.Input, 8000));
            alert.Execute();
            Console.WriteLine("Alert sent to " + url);
        }
    }
}
