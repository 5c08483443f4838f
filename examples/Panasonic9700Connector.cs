using System;
using System.Threading;
using System.Xml;
using AllaTo.Framework;
using AllaTo.Framework.Panasonic9700.Castle;

namespace Examples
{
    /// <summary>Panasonic 9700 connector: the host's part, from a configuration file to Stop.</summary>
    public static class Connector
    {
        public static void Run(string[] args)
        {
            var configuration = new XmlDocument();
            configuration.Load(args.Length > 0 ? args[0] : "AllaTo.Framework.Panasonic9700.Castle/Panasonic9700Configuration.xml");
            int seconds = args.Length > 1 ? int.Parse(args[1]) : 10;
            var factory = new Panasonic9700FrameworkFactory(configuration.DocumentElement)
            {
                StoreId = "1", PosId = "1", TerminalType = "POS", ServiceVersion = "1.0", ConfigurationVersion = "1.0"
            };
            IFramework framework = factory.Create();
            framework.Init();
            framework.Start();
            Console.WriteLine("started; sending the buffered rows for {0} s", seconds);
            Thread.Sleep(seconds * 1000);
            framework.Stop();
            Console.WriteLine("stopped");
        }
    }
}
