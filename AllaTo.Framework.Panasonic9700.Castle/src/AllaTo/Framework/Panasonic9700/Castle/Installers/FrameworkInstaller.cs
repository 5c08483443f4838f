/*
 * Registers the core services as transient: a typed pipeline factory, the scheduler, the framework
 * and every IWorkable class in the framework's assembly.
 */
using Castle.Core;
using Castle.Facilities.TypedFactory;
using Castle.MicroKernel;
using Castle.MicroKernel.Registration;
using Castle.MicroKernel.SubSystems.Configuration;
using Castle.Windsor;
using AllaTo.Framework.Scheduler;
using AllaTo.Framework.Panasonic9700.Data;

namespace AllaTo.Framework.Panasonic9700.Castle.Installers
{
    public class FrameworkInstaller : IWindsorInstaller
    {
        public void Install(IWindsorContainer container, IConfigurationStore store)
        {
            // The facility must be present before AsFactory, because it generates the proxy that
            // implements IPipelineFactory.
            container.AddFacility<TypedFactoryFacility>();
            container.Register(Component.For<IPipelineFactory>().AsFactory());
            // Scanned workables are registered under IWorkable, so several implementations share
            // that one service type.
            container.Register(Component.For<ITaskScheduler>().ImplementedBy<TaskScheduler>().LifeStyle.Transient, Component.For<IFramework>().ImplementedBy<AllaTo.Framework.Framework>().LifeStyle.Transient, Classes.FromAssemblyContaining(typeof(AllaTo.Framework.Framework)).BasedOn(typeof(IWorkable)).WithService.FromInterface(typeof(IWorkable)).Configure(delegate(ComponentRegistration r) { r.LifeStyle.Is(LifestyleType.Transient); }));
        }
    }
}
