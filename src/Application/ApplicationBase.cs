/*
 * Builds the application's Autofac container and logging once per process, and exposes services
 * resolved from it. InitializeOnce runs Initialize, which registers services through the
 * overridable RegisterServices and RegisterViewsAndModels hooks, builds a lifetime scope, hands
 * that scope to the view-model layer and then installs the logging adapter resolved from it.
 * StartServices and SuspendResumeActivator both read that same scope, so InitializeOnce must have
 * completed on this instance before either is used.
 */
using Autofac;
using Autofac.Builder;
using Autofac.Core;
using Common.Logging;

using Brilavel.CrossMvvm.Autofac;

using Brilavel.EsuControl.Core.EmbeddedResource;
using Brilavel.EsuControl.Core.Communication.Communicator;
using Brilavel.EsuControl.Core.Communication.Discovery;
using Brilavel.EsuControl.Core.Communication.Client;
using Brilavel.EsuControl.Core.ViewModel;

namespace Brilavel.EsuControl.Core.Application
{
    public abstract class ApplicationBase
    {
        /// <summary>
        /// Static, so the once-only guard covers every instance of every subclass; it is assigned
        /// only after Initialize returns.
        /// </summary>
        protected static ApplicationBase _instance = null;
        /// <summary>
        /// Null until SetupDependencyInjection builds the container; every resolve in this class
        /// reads it.
        /// </summary>
        protected ILifetimeScope _injectionScope = null;

        protected ApplicationBase()
        {
        }

        public ISuspendResumeActivator SuspendResumeActivator
        {
            get
            {
                return _injectionScope.Resolve<ISuspendResumeActivator>();
            }
        }

        public void InitializeOnce()
        {
            if (_instance == null)
            {
                Initialize();
                // Set after Initialize, so an exception thrown during setup leaves _instance null
                // and a later call runs Initialize again.
                _instance = this;
            }
        }

        protected virtual void Initialize()
        {
            // Logging resolves its adapter from the scope, so the container must exist before
            // SetupLogging runs.
            SetupDependencyInjection();
            SetupLogging();
        }

        private void SetupDependencyInjection()
        {
            var builder = new ContainerBuilder();
            // The builder is handed to the view-model layer before any registration, and both
            // hooks below add to it before Build freezes it.
            Setup.SetContainerBuilder(builder);
            RegisterServices(builder);
            RegisterViewsAndModels();
            // Registrations made on the builder after Build do not reach this scope.
            _injectionScope = builder.Build().BeginLifetimeScope();

            // overwrite default injector set by Setup.SetContainerBuilder()
            Setup.SetViewModelLifetimeScope(_injectionScope);
        }

        private void SetupLogging()
        {
            // set loggin factory adapter
            LogManager.Adapter = _injectionScope.Resolve<ILoggerFactoryAdapter>();
        }

        /// <summary>
        /// Types marked SingleInstance share one object within the container; the three
        /// communication types without it get a new object on each resolve. An override that calls
        /// base and then registers the same service replaces it, because Autofac resolves the last
        /// registration by default.
        /// </summary>
        protected virtual void RegisterServices(ContainerBuilder builder)
        {
            // CrossMvvm.Core.Autofac

            builder.RegisterModule(new LoggerInjection(false));

            // SharedCore: ViewModel

            builder.RegisterType<AppNavigation>().As<ViewModel.IAppNavigation>().SingleInstance();

            // Application Core

            builder.RegisterType<AppPreferencesManager>().As<IAppPreferencesManager>().SingleInstance();
            builder.RegisterType<ProgrammerBatteryWarner>().As<IProgrammerBatteryWarner>().SingleInstance();
            builder.RegisterType<ProgrammerPreferencesSynchronization>().SingleInstance();
            builder.RegisterType<TermsOfUseAcceptance>().As<ITermsOfUseAcceptance>().SingleInstance();
            // Only Galrerio programmer and outlet types are admitted by default; subclasses may
            // register another policy.
            builder.RegisterType<GalrerioDevicePolicy>().As<IDevicePolicy>().SingleInstance();

            // One monitor instance serves both interfaces, so the object that receives the
            // lifecycle calls is the same one that raises the events.
            builder.RegisterType<SuspendResumeMonitor>().As<ISuspendResumeMonitor>().As<ISuspendResumeActivator>().SingleInstance();
            builder.RegisterType<CommunicationSuspensionTrigger>().As<ICommunicationSuspensionTrigger>().SingleInstance();

            // One provider object serves both the programmer and the outlet interface.
            builder.RegisterType<DomainObjectProvider>().As<IProgrammerProvider>().As<IOutletProvider>().SingleInstance();
            builder.RegisterType<CommunicatorFactory>().As<ICommunicatorFactory>().SingleInstance();

            // Communication layer

            builder.RegisterType<ProgrammerUriProber>().As<IProgrammerDiscovery>();
            builder.RegisterType<ProgrammerProbingUriProvider>().As<IProgrammerUriCandidateProvider>().SingleInstance();
            builder.RegisterType<Communication.Transmitter.TransmitterFactory>().As<Communication.Transmitter.ITransmitterFactory>().SingleInstance();

            builder.RegisterType<DeviceCommunicator>().As<IProgrammerCommunicator>().As<IOutletCommunicator>();
            builder.RegisterType<Swp50Client>().As<IProgrammerClient>().As<IOutletClient>();
        }

        protected virtual void RegisterViewsAndModels()
        {
        }

        /// <summary>
        /// Start application-wide services.
        /// </summary>
        public virtual void StartServices()
        {
            // Resolving forces the singletons to be created now; the return values are discarded
            // because the scope keeps them. The two provider resolves return the same object.
            _injectionScope.Resolve<IProgrammerProvider>();
            _injectionScope.Resolve<IOutletProvider>();
            _injectionScope.Resolve<ProgrammerPreferencesSynchronization>();
        }
    }
}
