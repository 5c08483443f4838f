/*
 * Runs a service client from the command line: it logs the arguments with secret values masked,
 * then parses and checks the required options. It turns the controller and register ids into GUIDs
 * and starts a SubscriberManager with them. The manager's log messages are forwarded to the
 * logger, and the process stays alive until a key is pressed. When parsing fails, each empty
 * string option is reported on the console and in the log.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Common.Logging;
using AllaTo.SBIServiceClient;
using NDesk.Options;
using NDesk.Options.Extensions;

namespace AllaTo.SBIServiceClientRunner
{
    class Program
    {
        static void Main(string[] args)
        {
            // Logs the argument list, joined with ';', before parsing; the values of the licence key
            // and the connection string are masked, whether given after the option or inside it.
            Logger.Info(m => m("Arguments: {0}", String.Join(";", args.Select((arg, i) =>
                i > 0 && SecretOption.IsMatch(args[i - 1]) ? "***" : SecretOption.IsMatch(arg) ? arg : SecretValue.Replace(arg, "$1***")))));
            // Any exception in setup, parsing or start-up is only logged here, so Main then ends
            // normally.
            try
            {
                var options = new RequiredValuesOptionSet();
                var addressVariable = options.AddRequiredVariable<string>("a|address", "SBI service address");
                var licenseKeyVariable = options.AddRequiredVariable<string>("k|key", "License key");
                var licenseStatusConnectionStringVariable = options.AddRequiredVariable<string>("lscs",
                    "License status connection string");
                var licenseStatusProcedureNameVariable = options.AddRequiredVariable<string>("lspname", "License status procedure name");
                var pdfOutDirVariable = options.AddRequiredVariable<string>("o|pdfoutdir", "Pdf report output directory");
                var controllerIdVariable = options.AddRequiredVariable<string>("cid", "Controller id");
                var registerIdVariable = options.AddRequiredVariable<string>("rid", "Register id");
                var pdfReportsEnableVariable = options.AddRequiredVariable<bool>("e|pdfreportnabled", "Enable pdf reports generation");


                // "?" is registered as the option that shows the help text.
                var consoleMgr = new ConsoleManager("SBIServiceClientRunner", options, "?", "Show the help");

                // A true result leads to the GUID checks and the start; false leads to the
                // per-option reports below.
                if (consoleMgr.TryParseOrShowHelp(Console.Out, args))
                {
                    Guid controllerId;
                    // Parsing succeeds only for GUID text, so "abc" fails here. Main then returns
                    // before any subscriber is created.
                    if (!Guid.TryParse(controllerIdVariable, out controllerId))
                    {
                        Console.WriteLine("Missing or invalid required option -cid");
                        Logger.Error("Missing or invalid required option -cid");
                        return;
                    }

                    Guid registerId;
                    if (!Guid.TryParse(registerIdVariable, out registerId))
                    {
                        Console.WriteLine("Missing or invalid required option -rid");
                        Logger.Error("Missing or invalid required option -rid");
                        return;
                    }

                    // The parsed GUIDs are passed, not the raw option strings.
                    var subsManager = new SubscriberManager(addressVariable, licenseKeyVariable,
                                                            licenseStatusConnectionStringVariable,
                                                            licenseStatusProcedureNameVariable,
                                                            pdfOutDirVariable, controllerId, registerId, false,
                                                            pdfReportsEnableVariable);

                    // The isError flag decides the log level of each forwarded message: false goes
                    // to Info and true goes to Error.
                    subsManager.OnLogMessage +=
                        (sender, message, isError) =>
                            {
                                if (!isError)
                                    Logger.Info(message);
                                else
                                    Logger.Error(message);
                            };
                    subsManager.Start();

                    // This blocks the main thread until a key is pressed, which keeps the process
                    // running after Start.
                    Console.ReadKey();
                }
                else
                {
                    // These checks run one after another without returning, so one run can report
                    // several missing options.
                    if (String.IsNullOrEmpty(addressVariable.Value))
                    {
                        Console.WriteLine("Missing or invalid required option -a|address");
                        Logger.Error("Missing or invalid required option -a|address");
                    }
                    if (String.IsNullOrEmpty(licenseKeyVariable.Value))
                    {
                        Console.WriteLine("Missing or invalid required option -k|key");
                        Logger.Error("Missing or invalid required option -k|key");
                    }
                    if (String.IsNullOrEmpty(licenseStatusConnectionStringVariable.Value))
                    {
                        Console.WriteLine("Missing or invalid required option -lscs");
                        Logger.Error("Missing or invalid required option -lscs");
                    }
                    if (String.IsNullOrEmpty(licenseStatusProcedureNameVariable.Value))
                    {
                        Console.WriteLine("Missing or invalid required option -lspname");
                        Logger.Error("Missing or invalid required option -lspname");
                    }
                    if (String.IsNullOrEmpty(pdfOutDirVariable.Value))
                    {
                        Console.WriteLine("Missing or invalid required option -o|pdfoutdir");
                        Logger.Error("Missing or invalid required option -o|pdfoutdir");
                    }
                    // Here the id options are only checked for empty text; their GUID format is
                    // checked on the success path only.
                    if (String.IsNullOrEmpty(controllerIdVariable))
                    {
                        Console.WriteLine("Missing or invalid required option -cid");
                        Logger.Error("Missing or invalid required option -cid");
                    }
                    if (String.IsNullOrEmpty(registerIdVariable))
                    {
                        Console.WriteLine("Missing or invalid required option -rid");
                        Logger.Error("Missing or invalid required option -rid"); 
                    }
                }
            }
            catch (Exception e)
            {
                Logger.Error(e);
            }
        }

        private static readonly ILog Logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// This matches an argument that is only an option name, such as "-k", "--key" or "/lscs".
        /// The argument after it is then masked.
        /// </summary>
        private static readonly Regex SecretOption = new Regex(@"^(?:--?|/)(?:k|key|lscs)$");
        /// <summary>
        /// Group 1 keeps the option prefix and group 2 is the value that gets replaced. For
        /// example, "--key=ABC" becomes "--key=***" and "/lscs:Server=x" becomes "/lscs:***". The
        /// bare "-k" alternative also covers a value joined to it, so "-kABC" becomes "-k***".
        /// </summary>
        private static readonly Regex SecretValue = new Regex(@"^((?:--?|/)(?:key|lscs|k)[=:]|-k)(.+)$");
    }
}
