/*
 * Registers the Panasonic 9700 parts with Windsor: Panasonic9700LocalBufferDatabase as the
 * ILocalBufferDatabase service, and the classes based on IWorkable or IDataFetcher found in
 * TransactionSender's assembly, each exposed under that interface.
 */
using Castle.Core;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using AllaTo.Framework.Util;
using AllaTo.Framework.Panasonic9700.Data;

namespace AllaTo.Framework.Panasonic9700.Castle.Installers
{
    /// <summary>
    /// The bootstrapper installs this after FrameworkInstaller and before DataInstaller.
    /// </summary>
    public class Panasonic9700Installer : IWindsorInstaller
    {
        /// <summary>
        /// Both scans find classes through TransactionSender's assembly, so a worker or fetcher
        /// placed in another assembly is not registered here.
        /// </summary>
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // The buffer database and this assembly's workers and data fetchers are transient, so
            // every resolved pipeline gets its own instances.
            container.Register(Component.For<ILocalBufferDatabase>().ImplementedBy<Panasonic9700LocalBufferDatabase>().LifeStyle.Transient, Classes.FromAssemblyContaining(typeof(TransactionSender)).BasedOn(typeof(IWorkable)).WithService.FromInterface(typeof(IWorkable)).Configure(delegate(ComponentRegistration r) { r.LifeStyle.Is(LifestyleType.Transient); }), Classes.FromAssemblyContaining(typeof(TransactionSender)).BasedOn(typeof(IDataFetcher)).WithService.FromInterface(typeof(IDataFetcher)).Configure(delegate(ComponentRegistration r) { r.LifeStyle.Is(LifestyleType.Transient); }));
        }
    }
}
