/*
 * Binds the settings page to three sources: the app preferences manager (battery warning,
 * connection type, UART), the UART monitor (the list of UARTs) and the current programmer from the
 * programmer provider (eco mode, IP and Wi-Fi config). Preference-backed properties read and write
 * straight through to the manager, and its change events are raised again under the same names.
 * Programmer values are copied into local fields by ApplyProgrammer and LoadNetworkConfig, and the
 * programmer's PropertyChanged keeps them current. Edits to network fields stay local until Apply
 * commits them after a confirmation popup. Eco mode differs: setting it commits to the programmer
 * at once, and a failed commit restores the programmer's value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using Brilavel.CrossMvvm.Core.Common;
using Brilavel.CrossMvvm.Core.ViewModel;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.Domain;

namespace Brilavel.EsuControl.Core.ViewModel
{
    /// <summary>
    /// The settings page: the programmer's battery and eco mode, the app's preferences, and the
    /// programmer's network settings.
    /// </summary>
    public class SettingsViewModel : ViewModelBase
    {
        /// <summary>
        /// Injected services, checked non-null in the constructor. The preferences manager and the
        /// UART monitor are read on every get, so their values are not cached here.
        /// </summary>
        private readonly IAppPreferencesManager _preferencesManager;
        private readonly IProgrammerProvider _programmerProvider;
        private readonly IUartMonitor _uartMonitor;
        private readonly IWifiManager _wifiManager;

        /// <summary>
        /// The programmer whose PropertyChanged this view model handles. It changes only through
        /// ApplyProgrammer, which moves the subscription along with it.
        /// </summary>
        private IProgrammer _programmer;
        /// <summary>
        /// Local copy shown to the view. While a commit is in flight it can differ from the
        /// programmer's IntelligentPowerSavingEnabled.
        /// </summary>
        private bool _ecoMode;
        /// <summary>
        /// Editable copies of the programmer's network config. They reach the programmer only
        /// through Apply, but an IpConfig or WifiConfig change reported by the programmer
        /// overwrites its group.
        /// </summary>
        private bool _clientMode;
        private string _ssid;
        private string _password;
        private bool _dhcpEnabled;
        private string _ipAddress;
        private string _subnetMask;
        private string _gateway;

        public SettingsViewModel(IAppPreferencesManager preferencesManager, IProgrammerProvider programmerProvider, IUartMonitor uartMonitor, IWifiManager wifiManager, IVersionProvider versionProvider)
        {
            if (preferencesManager == null)
            {
                throw new ArgumentNullException("preferencesManager");
            }
            if (programmerProvider == null)
            {
                throw new ArgumentNullException("programmerProvider");
            }
            if (uartMonitor == null)
            {
                throw new ArgumentNullException("uartMonitor");
            }
            if (wifiManager == null)
            {
                throw new ArgumentNullException("wifiManager");
            }
            if (versionProvider == null)
            {
                throw new ArgumentNullException("versionProvider");
            }

            _preferencesManager = preferencesManager;
            _programmerProvider = programmerProvider;
            _uartMonitor = uartMonitor;
            _wifiManager = wifiManager;

            Title = StringResources.AppNavigation_Settings;
            // Read once; AppVersion never changes afterwards.
            AppVersion = versionProvider.GetVersion();

            ConnectionType = new EnumBindingProxy<AppConnectionType>(value => value.ToLocalizedString());
            // The stored value is set before the handler is attached, so loading it does not write
            // it straight back to the preferences manager.
            ConnectionType.Value = _preferencesManager.ConnectionType;
            ConnectionType.PropertyChanged += OnConnectionTypeChanged;
            // Starts without a value from the programmer; LoadNetworkConfig fills it once a Wi-Fi
            // config is known.
            Security = new EnumBindingProxy<WifiSecurity>(value => value.ToLocalizedString());

            OpenWifiSettingsButtonPressed = OnOpenWifiSettingsButtonPressed;
            ApplySettingsButtonPressed = OnApplySettingsButtonPressed;
            RestoreDefaultsButtonPressed = OnRestoreDefaultsButtonPressed;

            // Loads the programmer that is already current, or clears the programmer-backed state
            // when there is none.
            ApplyProgrammer(_programmerProvider.CurrentProgrammer);

            // Each handler is picked from the listener passed in as l rather than captured through
            // this.
            WeakEventHandling.Subscribe<SettingsViewModel>(_preferencesManager, this, l => l.OnPreferencesChanged);
            WeakEventHandling.Subscribe<SettingsViewModel>(_programmerProvider, this, l => l.OnProgrammerProviderChanged);
            WeakEventHandling.Subscribe<SettingsViewModel>(_uartMonitor, this, l => l.OnUartMonitorChanged);
        }

        /// <summary>
        /// The current programmer, for its battery charge and charging state; null while
        /// disconnected.
        /// </summary>
        public IProgrammer Programmer
        {
            get
            {
                return _programmer;
            }
            private set
            {
                // Compared by reference, so assigning the same programmer again raises nothing.
                if (_programmer != value)
                {
                    _programmer = value;
                    RaisePropertyChanged("Programmer");
                }
            }
        }

        /// <summary>
        /// The programmer's intelligent power saving; a change is committed to the programmer.
        /// </summary>
        public bool EcoMode
        {
            get
            {
                return _ecoMode;
            }
            set
            {
                if (_ecoMode != value)
                {
                    _ecoMode = value;
                    RaisePropertyChanged("EcoMode");

                    // A local copy, so the programmer that is checked is the same one that gets
                    // committed.
                    var programmer = _programmer;
                    // A commit is made only when the programmer disagrees with the new value.
                    // Values that come from the programmer itself (ApplyProgrammer,
                    // OnProgrammerPropertyChanged, the rollback in CommitEcoMode) therefore send
                    // nothing back. Example: the programmer reports true and the user unticks the
                    // box. _ecoMode becomes false, and true != false, so CommitEcoMode runs. When
                    // the programmer later reports false, the setter sees no change.
                    if (programmer != null && programmer.IntelligentPowerSavingEnabled != value)
                    {
                        CommitEcoMode(programmer, value);
                    }
                }
            }
        }

        /// <summary>
        /// No PropertyChanged is raised here. OnPreferencesChanged raises it when the manager
        /// reports BatteryWarning, and Uart works the same way.
        /// </summary>
        public bool BatteryWarning
        {
            get
            {
                return _preferencesManager.BatteryWarning;
            }
            set
            {
                _preferencesManager.BatteryWarning = value;
            }
        }

        public EnumBindingProxy<AppConnectionType> ConnectionType
        {
            get;
        }

        /// <summary>
        /// The list belongs to the monitor. OnUartMonitorChanged tells the view when to read it
        /// again.
        /// </summary>
        public IList<string> UartsAvailable
        {
            get
            {
                return _uartMonitor.UartsAvailable;
            }
        }

        public string Uart
        {
            get
            {
                return _preferencesManager.Uart;
            }
            set
            {
                _preferencesManager.Uart = value;
            }
        }

        public string AppVersion
        {
            get;
        }

        public bool ClientMode
        {
            get
            {
                return _clientMode;
            }
            set
            {
                if (_clientMode != value)
                {
                    _clientMode = value;
                    RaisePropertyChanged("ClientMode");
                }
            }
        }

        public string Ssid
        {
            get
            {
                return _ssid;
            }
            set
            {
                if (_ssid != value)
                {
                    _ssid = value;
                    RaisePropertyChanged("Ssid");
                }
            }
        }

        public string Password
        {
            get
            {
                return _password;
            }
            set
            {
                if (_password != value)
                {
                    _password = value;
                    RaisePropertyChanged("Password");
                }
            }
        }

        public EnumBindingProxy<WifiSecurity> Security
        {
            get;
        }

        public bool DhcpEnabled
        {
            get
            {
                return _dhcpEnabled;
            }
            set
            {
                if (_dhcpEnabled != value)
                {
                    _dhcpEnabled = value;
                    RaisePropertyChanged("DhcpEnabled");
                }
            }
        }

        public string IpAddress
        {
            get
            {
                return _ipAddress;
            }
            set
            {
                if (_ipAddress != value)
                {
                    _ipAddress = value;
                    RaisePropertyChanged("IpAddress");
                }
            }
        }

        public string SubnetMask
        {
            get
            {
                return _subnetMask;
            }
            set
            {
                if (_subnetMask != value)
                {
                    _subnetMask = value;
                    RaisePropertyChanged("SubnetMask");
                }
            }
        }

        public string Gateway
        {
            get
            {
                return _gateway;
            }
            set
            {
                if (_gateway != value)
                {
                    _gateway = value;
                    RaisePropertyChanged("Gateway");
                }
            }
        }

        public Action OpenWifiSettingsButtonPressed { get; }
        public Action ApplySettingsButtonPressed { get; }
        public Action RestoreDefaultsButtonPressed { get; }

        private void ApplyProgrammer(IProgrammer programmer)
        {
            // The old programmer is unsubscribed first, so a programmer that is no longer current
            // cannot update these fields.
            if (_programmer != null)
            {
                _programmer.PropertyChanged -= OnProgrammerPropertyChanged;
            }

            Programmer = programmer;

            // With no programmer, eco mode shows false and the setter commits nothing, because
            // _programmer is null. With a programmer, the new value equals its own, so nothing is
            // committed either.
            EcoMode = _programmer != null && _programmer.IntelligentPowerSavingEnabled;
            if (_programmer != null)
            {
                _programmer.PropertyChanged += OnProgrammerPropertyChanged;
                // When the programmer goes away (null), the network fields keep the last values
                // shown.
                LoadNetworkConfig(_programmer.IpConfig, _programmer.WifiConfig);
            }
        }

        /// <summary>
        /// A missing part (not read yet) leaves its fields as they are.
        /// </summary>
        private void LoadNetworkConfig(ProgrammerIpConfig ipConfig, ProgrammerWifiConfig wifiConfig)
        {
            // An IP config that is present overwrites all four IP fields, including any unsaved
            // edits.
            if (ipConfig != null)
            {
                DhcpEnabled = ipConfig.DhcpEnabled;
                IpAddress = ipConfig.Address.ToString();
                SubnetMask = ipConfig.SubnetMask.ToString();
                Gateway = ipConfig.Gateway.ToString();
            }
            if (wifiConfig != null)
            {
                ClientMode = wifiConfig.ClientMode;
                Ssid = wifiConfig.Ssid;
                Security.Value = wifiConfig.Security;
                Password = wifiConfig.Password;
            }
        }

        /// <summary>
        /// A refused commit shows the programmer's value again.
        /// </summary>
        private async void CommitEcoMode(IProgrammer programmer, bool enabled)
        {
            try
            {
                // A failure surfaces as an exception, so a method that returns void with async
                // would otherwise lose it.
                await programmer.CommitSystemConfig(new ProgrammerSystemConfig(enabled));
            }
            catch (Exception)
            {
                // The value is rolled back only if this programmer is still current. Otherwise
                // ApplyProgrammer has already loaded the new programmer's value. The EcoMode
                // setter then commits nothing, because the value equals the programmer's.
                if (programmer == _programmer)
                {
                    EcoMode = programmer.IntelligentPowerSavingEnabled;
                }
            }
        }

        private void OnOpenWifiSettingsButtonPressed()
        {
            // Opens the device's own Wi-Fi settings; no state on this page changes.
            _wifiManager.OpenSystemSettings();
        }

        private async void OnApplySettingsButtonPressed()
        {
            var programmer = _programmer;
            // Resolved once, so the confirmation and the error alert come from the same service.
            var popupService = PopupService;
            // Without a popup service there is no confirmation, and so nothing is applied.
            if (programmer == null || popupService == null)
            {
                return;
            }

            // The task answers whether the user accepted; declining leaves the programmer
            // untouched.
            bool accepted = await popupService.DisplayAlert(StringResources.NetworkSettingsView_ApplySettingsDialog_Title,
                StringResources.NetworkSettingsView_ApplySettingsDialog_Message,
                StringResources.NetworkSettingView_ApplySettingsDialog_Ok,
                StringResources.NetworkSettingView_ApplySettingsDialog_Cancel);
            if (!accepted)
            {
                return;
            }

            // The programmer captured before the dialog is committed, even if the current
            // programmer changes while the dialog is open.
            if (!await CommitNetworkConfig(programmer))
            {
                // A one-button alert, since cancel is null. It is the only sign of failure; the
                // fields keep the rejected values.
                await popupService.DisplayAlert(StringResources.NetworkSettingsView_ApplySettingsError_Title,
                    StringResources.NetworkSettingsView_ApplySettingsError_Message, StringResources.NetworkSettingsView_ApplySettingsError_AcceptButton, null);
            }
        }

        /// <summary>
        /// False when the fields make no valid config, the programmer's Wi-Fi channel is not known
        /// yet, or the programmer refuses the config.
        /// </summary>
        private async Task<bool> CommitNetworkConfig(IProgrammer programmer)
        {
            // The Wi-Fi channel cannot be edited on this page and is copied from the programmer's
            // current Wi-Fi config, so without that config no config can be built.
            var currentWifiConfig = programmer.WifiConfig;
            if (currentWifiConfig == null)
            {
                return false;
            }

            try
            {
                // All three addresses are parsed even when DhcpEnabled is true. Any exception from
                // parsing, from building either config or from the commit ends as false.
                var ipConfig = new ProgrammerIpConfig(DhcpEnabled, IpV4Address.Parse(IpAddress), IpV4Address.Parse(SubnetMask), IpV4Address.Parse(Gateway));
                var wifiConfig = new ProgrammerWifiConfig(ClientMode, Ssid, Security.Value, Password, currentWifiConfig.Channel);
                await programmer.CommitNetworkConfig(ipConfig, wifiConfig);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        private void OnRestoreDefaultsButtonPressed()
        {
            // Only the fields change; nothing reaches the programmer until Apply. If the defaults
            // lack their Ip or Wifi part, those fields keep their current values.
            var defaultConfig = _preferencesManager.DefaultNetworkConfig;
            LoadNetworkConfig(defaultConfig.Ip, defaultConfig.Wifi);
        }

        private void OnConnectionTypeChanged(object sender, PropertyChangedEventArgs e)
        {
            // "Value" is the proxy's own property; other changes of the proxy are ignored.
            if (e.PropertyName == "Value")
            {
                _preferencesManager.ConnectionType = ConnectionType.Value;
            }
        }

        private void OnPreferencesChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other property names are ignored.
            switch (e.PropertyName)
            {
                case "ConnectionType":
                    ConnectionType.Value = _preferencesManager.ConnectionType;
                    break;
                case "Uart":
                case "BatteryWarning":
                    // Raised again under the same name, because the view model's properties with
                    // these names read straight from the manager.
                    RaisePropertyChanged(e.PropertyName);
                    break;
            }
        }

        private void OnProgrammerProviderChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "CurrentProgrammer")
            {
                // ApplyProgrammer also handles a null programmer (disconnected).
                ApplyProgrammer(_programmerProvider.CurrentProgrammer);
            }
        }

        private void OnProgrammerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Uses the sender, which is the programmer that raised the event and the only one
            // subscribed.
            var programmer = (IProgrammer)sender;
            switch (e.PropertyName)
            {
                case "IntelligentPowerSavingEnabled":
                    EcoMode = programmer.IntelligentPowerSavingEnabled;
                    break;
                case "IpConfig":
                    // Only the group that changed is reloaded. Passing null for the other group
                    // keeps its fields, including unsaved edits there.
                    LoadNetworkConfig(programmer.IpConfig, null);
                    break;
                case "WifiConfig":
                    LoadNetworkConfig(null, programmer.WifiConfig);
                    break;
            }
        }

        private void OnUartMonitorChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "UartsAvailable")
            {
                // Raised again so bindings read the monitor's list anew.
                RaisePropertyChanged("UartsAvailable");
            }
        }
    }
}
