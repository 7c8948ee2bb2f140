using System;

using Autofac;
using Common.Logging;

using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.ViewModel;

namespace Brilavel.EsuControl.Example
{
    /// <summary>
    /// The application with the platform services that the core leaves to the platform.
    /// </summary>
    public class ExampleApplication : ApplicationBase
    {
        private readonly IAppPreferences _preferences;
        private readonly IPopupService _popupService;

        public ExampleApplication(IAppPreferences preferences, IPopupService popupService)
        {
            if (preferences == null)
            {
                throw new ArgumentNullException("preferences");
            }
            if (popupService == null)
            {
                throw new ArgumentNullException("popupService");
            }

            _preferences = preferences;
            _popupService = popupService;
        }

        protected override void RegisterServices(ContainerBuilder builder)
        {
            // Called first because in Autofac the last registration for a service becomes its
            // default, so the registrations below win over any the base makes for the same
            // service.
            base.RegisterServices(builder);

            builder.RegisterInstance(_preferences).As<IAppPreferences>();
            builder.RegisterInstance(_popupService).As<IPopupService>();
            builder.RegisterType<AssemblyVersionProvider>().As<IVersionProvider>().SingleInstance();
            builder.RegisterType<ConsoleWifiManager>().As<IWifiManager>().SingleInstance();
            builder.RegisterType<SerialPortUartMonitor>().As<IUartMonitor>().SingleInstance();
            builder.RegisterType<ConsolePdfViewer>().As<IPdfViewer>().SingleInstance();
            // Replaces the silent adapter that the base registers.
            builder.RegisterType<ConsoleLoggerFactoryAdapter>().As<ILoggerFactoryAdapter>().SingleInstance();
        }
    }
}
