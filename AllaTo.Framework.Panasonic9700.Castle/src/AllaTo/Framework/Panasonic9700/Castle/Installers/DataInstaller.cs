/*
 * Registers the configuration instance as the framework configuration and chooses which output
 * command the container creates. The choice depends on whether the output connection string
 * contains a fixed marker text, which is stored as a Base64 literal.
 */
using static NativeGuard.ModuleGuard;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using AllaTo.Framework.Panasonic9700.Data;

namespace AllaTo.Framework.Panasonic9700.Castle.Installers
{
    public class DataInstaller : IWindsorInstaller
    {
        private readonly Panasonic9700FrameworkConfiguration _configuration;

        public DataInstaller(Panasonic9700FrameworkConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>
        /// True when the output connection string contains the decoded marker; a null connection
        /// string throws NullReferenceException here.
        /// </summary>
        protected bool _UsingWebservice
        {
            get {
                return _configuration.OutputConnectionString.Contains(DecodeBase64Unicode("LgBhAHMAbQB4AA=="));
            }
        }

        /// <summary>
        /// Registers the configuration and the output command: through the web service when the
        /// output connection string is its address, otherwise on the output database.
        /// </summary>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // Registered as an instance, so every resolve returns this same configuration object,
            // while each output command below is created anew.
            container.Register(Component.For<IFrameworkConfiguration>().Instance(_configuration));
            if (_UsingWebservice)
                container.Register(Component.For<IOutputCommand>().ImplementedBy<WebServiceOutputCommand>().LifeStyle.Transient);
            else
                container.Register(Component.For<IOutputCommand>().ImplementedBy<SqlOutputCommand>().LifeStyle.Transient);
        }
    }
}
