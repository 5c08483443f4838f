using Castle.Windsor;
using AllaTo.Framework.Panasonic9700.Castle.Installers;
using AllaTo.Framework.Panasonic9700.Data;

namespace AllaTo.Framework.Panasonic9700.Castle
{
    /// <summary>
    /// Partial view of the container setup; the factory calls its static BootstrapContainer with
    /// the loaded configuration.
    /// </summary>
    public class Bootstrapper
    {
        /// <summary>
        /// A container with the framework, the Panasonic 9700 workers and fetchers, and the data
        /// registrations for the given configuration.
        /// </summary>
        public static IWindsorContainer BootstrapContainer(Panasonic9700FrameworkConfiguration configuration)
        {
            return new WindsorContainer().Install(new FrameworkInstaller(), new Panasonic9700Installer(), new DataInstaller(configuration));
        }
    }
}
