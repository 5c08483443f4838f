/*
 * Builds a framework from an XML configuration element and identity values set through properties.
 * Create copies those properties into a new configuration and lets LoadFromXml fill it from the
 * element. It then bootstraps a Windsor container with that configuration and resolves IFramework
 * from it. The properties are read only when Create runs, so they must be set before calling it.
 */
using System.Xml;
using Castle.Windsor;
using AllaTo.Framework.Panasonic9700.Data;

namespace AllaTo.Framework.Panasonic9700.Castle
{
    public class Panasonic9700FrameworkFactory
    {
        private readonly XmlElement _configuration;
        private string _configurationVersion;
        private string _storeId;
        private string _posId;
        private string _terminalType;
        private string _serviceVersion;

        public Panasonic9700FrameworkFactory(XmlElement configuration)
        {
            _configuration = configuration;
        }

        public string ConfigurationVersion
        {
            get { return _configurationVersion; }
            set { _configurationVersion = value; }
        }

        public string StoreId
        {
            get { return _storeId; }
            set { _storeId = value; }
        }

        public string PosId
        {
            get { return _posId; }
            set { _posId = value; }
        }

        public string TerminalType
        {
            get { return _terminalType; }
            set { _terminalType = value; }
        }

        public string ServiceVersion
        {
            get { return _serviceVersion; }
            set { _serviceVersion = value; }
        }

        /// <summary>
        /// Each call makes its own configuration and container, so frameworks from separate calls
        /// never share that configuration instance.
        /// </summary>
        public IFramework Create()
        {
            Panasonic9700FrameworkConfiguration frameworkconfiguration = new Panasonic9700FrameworkConfiguration()
            {
                StoreId = StoreId,
                PosId = PosId,
                TerminalType = TerminalType,
                ServiceVersion = ServiceVersion,
                ConfigurationVersion = ConfigurationVersion
            };
            frameworkconfiguration.LoadFromXml(_configuration);
            // DataInstaller registers this configuration and uses its output connection string to
            // pick the output command.
            IWindsorContainer container = Bootstrapper.BootstrapContainer(frameworkconfiguration);
            return container.Resolve<IFramework>();
        }
    }
}
