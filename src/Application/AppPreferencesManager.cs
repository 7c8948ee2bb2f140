/*
 * Keeps the app's and the programmer's connection settings in fields, backed by an IAppPreferences
 * key-value store. The constructor reads every stored value once and uses the defaults below where
 * a key is not stored. Each property setter that receives a different value rewrites the whole set
 * of keys and then raises PropertyChanged with the property's name. GenerateProgrammerUriList
 * turns the current connection type into candidate connection URIs, pairing the user's setting
 * with the default one.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace Brilavel.EsuControl.Core.Application
{
    public class AppPreferencesManager : IAppPreferencesManager, INotifyPropertyChanged
    {
        // Default values
        private static readonly IpV4Address _defaultIpAddress = new IpV4Address(172, 31, 0, 1);
        private static readonly IpV4Address _defaultIpSubnetMask = new IpV4Address(255, 255, 0, 0);
        private static readonly IpV4Address _defaultIpGateway = new IpV4Address(172, 31, 0, 1);

        /// <summary>
        /// Static fields initialize in the order they are written, so this must stay below the
        /// three addresses it uses.
        /// </summary>
        private static readonly ProgrammerNetworkConfig _defaultNetworkConfig = new ProgrammerNetworkConfig(
            new ProgrammerIpConfig(
                _defaultIpDhcp,
                _defaultIpAddress,
                _defaultIpSubnetMask,
                _defaultIpGateway),
            new ProgrammerWifiConfig(
                _defaultWifiClientMode,
                _defaultWifiSsid,
                _defaultWifiSecurity,
                _defaultWifiPassword,
                _defaultWifiChannel));

        // Keys for the preferences
        private const string _termsOfUseVersionAcceptedKey = "app.termsOfUseVersionAccepted";
        /// <summary>
        /// Each value is stored under its own key; if a key string changes, a value stored under
        /// the old key is no longer read and the default applies instead.
        /// </summary>
        private const string _connectionTypeKey = "app.connectionType";
        private const string _uartKey = "app.uart";
        private const string _batteryWarningKey = "app.batteryWarning";
        private const string _ipDhcpKey = "programmer.ip.dhcp";
        private const string _ipAddressKey = "programmer.ip.address";
        private const string _ipSubnetMaskKey = "programmer.ip.subnetMask";
        private const string _ipGatewayKey = "programmer.ip.gateway";
        private const string _wifiClientModeKey = "programmer.wifi.clientMode";
        private const string _wifiSsidKey = "programmer.wifi.ssid";
        private const string _wifiSecurityKey = "programmer.wifi.security";
        private const string _wifiPasswordKey = "programmer.wifi.password";
        private const string _wifiChannelKey = "programmer.wifi.channel";

        // Default values for the preferences
        private const int _defaultTermsOfUseVersionAccepted = 0;
        private const AppConnectionType _defaultConnectionType = AppConnectionType.Tcp;
        private const string _defaultUart = "COM1";
        private const bool _defaultBatteryWarning = true;
        /// <summary>
        /// These are const, so _defaultNetworkConfig above can use them even though they are
        /// written below it.
        /// </summary>
        private const bool _defaultIpDhcp = true;
        private const bool _defaultWifiClientMode = false;
        private const string _defaultWifiSsid = "RVP 700";
        private const WifiSecurity _defaultWifiSecurity = WifiSecurity.Open;
        private const string _defaultWifiPassword = "";
        private const int _defaultWifiChannel = 1;

        /// <summary>
        /// The port is not a stored preference, so every TCP URI uses this same port.
        /// </summary>
        private const int _defaultTcpPort = 1234;

        // Backing store
        private readonly IAppPreferences _appPreferences;
        /// <summary>
        /// Cached copies of the stored values; getters return these without reading the store
        /// again.
        /// </summary>
        private int _termsOfUseVersionAccepted;
        private AppConnectionType _connectionType;
        private string _uart;
        private bool _batteryWarning;
        private ProgrammerNetworkConfig _networkConfig;

        /// <summary>
        /// Creates a new <see cref="AppPreferencesManager"/> instance.
        /// </summary>
        public AppPreferencesManager(IAppPreferences appPreferences)
        {
            if (appPreferences == null)
            {
                throw new ArgumentNullException("appPreferences");
            }

            _appPreferences = appPreferences;
            // Loading here fills every field, including _networkConfig, before any getter or
            // SavePreferences can use it; SavePreferences reads _networkConfig.Ip and
            // _networkConfig.Wifi directly.
            LoadPreferences();
        }

        /// <inheritdoc />
        public event PropertyChangedEventHandler PropertyChanged;

        /// <inheritdoc />
        public int TermsOfUseVersionAccepted
        {
            get
            {
                return _termsOfUseVersionAccepted;
            }
            set
            {
                // Setters follow one pattern: do nothing if the value is equal, otherwise store,
                // save every key, then notify. Because the save comes first, handlers run after
                // the store already holds the new value.
                if (_termsOfUseVersionAccepted != value)
                {
                    _termsOfUseVersionAccepted = value;
                    SavePreferences();
                    RaisePropertyChanged();
                }
            }
        }

        /// <inheritdoc />
        public AppConnectionType ConnectionType
        {
            get
            {
                return _connectionType;
            }
            set
            {
                if (_connectionType != value)
                {
                    _connectionType = value;
                    SavePreferences();
                    RaisePropertyChanged();
                }
            }
        }

        /// <inheritdoc />
        public string Uart
        {
            get
            {
                return _uart;
            }
            set
            {
                // String != compares by content, so assigning an equal string causes no save and
                // no event.
                if (_uart != value)
                {
                    _uart = value;
                    SavePreferences();
                    RaisePropertyChanged();
                }
            }
        }

        /// <inheritdoc />
        public bool BatteryWarning
        {
            get
            {
                return _batteryWarning;
            }
            set
            {
                if (_batteryWarning != value)
                {
                    _batteryWarning = value;
                    SavePreferences();
                    RaisePropertyChanged();
                }
            }
        }

        /// <inheritdoc />
        public ProgrammerNetworkConfig NetworkConfig
        {
            get
            {
                return _networkConfig;
            }
            set
            {
                // Network settings are written only through this setter, which replaces the whole
                // config object and then rewrites all IP and Wi-Fi keys.
                if (_networkConfig != value)
                {
                    _networkConfig = value;
                    SavePreferences();
                    RaisePropertyChanged();
                }
            }
        }

        /// <inheritdoc />
        public ProgrammerNetworkConfig DefaultNetworkConfig
        {
            get
            {
                // Returns the one static instance shared by every manager, not a fresh copy.
                return _defaultNetworkConfig;
            }
        }

        /// <inheritdoc />
        public IList<string> GenerateProgrammerUriList()
        {
            // Build list of changed and default addresses
            string[] uriStrings = new string[0];
            switch (_connectionType)
            {
                case AppConnectionType.Tcp:
                    uriStrings = new[] 
                    {
                        string.Format("tcp://{0}:{1}/", _networkConfig.Ip.Address, _defaultTcpPort),
                        string.Format("tcp://{0}:{1}/", _defaultIpAddress, _defaultTcpPort),
                    };
                    break;
                case AppConnectionType.Uart:
                    uriStrings = new[] 
                    {
                        string.Format("serial://{0}/", _uart),
                        string.Format("serial://{0}/", _defaultUart),
                    };
                    break;
            }

            // Distinct collapses an identical stored and default URI into a single entry, and
            // ToList returns a new list on each call.
            return uriStrings.Distinct().ToList();
        }

        private void LoadPreferences()
        {
            // The second argument of each Read call is the fallback value, which comes from the
            // default constants.
            _termsOfUseVersionAccepted = _appPreferences.ReadInt(_termsOfUseVersionAcceptedKey, _defaultTermsOfUseVersionAccepted);
            _connectionType = _appPreferences.ReadEnum(_connectionTypeKey, _defaultConnectionType);
            _uart = _appPreferences.ReadString(_uartKey, _defaultUart);
            _batteryWarning = _appPreferences.ReadBoolean(_batteryWarningKey, _defaultBatteryWarning);
            // The network config is rebuilt from nine separate keys. The three addresses go
            // through LoadIpAddress because they are stored as strings.
            _networkConfig = new ProgrammerNetworkConfig(
                new ProgrammerIpConfig(
                    _appPreferences.ReadBoolean(_ipDhcpKey, _defaultIpDhcp),
                    LoadIpAddress(_ipAddressKey, _defaultIpAddress),
                    LoadIpAddress(_ipSubnetMaskKey, _defaultIpSubnetMask),
                    LoadIpAddress(_ipGatewayKey, _defaultIpGateway)),
                new ProgrammerWifiConfig(
                    _appPreferences.ReadBoolean(_wifiClientModeKey, _defaultWifiClientMode),
                    _appPreferences.ReadString(_wifiSsidKey, _defaultWifiSsid),
                    _appPreferences.ReadEnum(_wifiSecurityKey, _defaultWifiSecurity),
                    _appPreferences.ReadString(_wifiPasswordKey, _defaultWifiPassword),
                    _appPreferences.ReadInt(_wifiChannelKey, _defaultWifiChannel)));
        }

        private IpV4Address LoadIpAddress(string key, IpV4Address defaultValue)
        {
            IpV4Address result = defaultValue;
            // A missing key returns the default without parsing. A present key is parsed with no
            // fallback, so IpV4Address.Parse alone decides what happens with a stored string it
            // cannot read.
            if (_appPreferences.HasValue(key))
            {
                // null is passed as the fallback because HasValue has already confirmed that the
                // key exists.
                result = IpV4Address.Parse(_appPreferences.ReadString(key, null));
            }

            return result;
        }

        /// <summary>
        /// Every key is rewritten on any single change, so the store always holds a complete
        /// snapshot of the current fields.
        /// </summary>
        private void SavePreferences()
        {
            _appPreferences.WriteInt(_termsOfUseVersionAcceptedKey, _termsOfUseVersionAccepted);
            _appPreferences.WriteEnum(_connectionTypeKey, _connectionType);
            _appPreferences.WriteString(_uartKey, _uart);
            _appPreferences.WriteBoolean(_batteryWarningKey, _batteryWarning);
            _appPreferences.WriteBoolean(_ipDhcpKey, _networkConfig.Ip.DhcpEnabled);
            SaveIpAddress(_ipAddressKey, _networkConfig.Ip.Address);
            SaveIpAddress(_ipSubnetMaskKey, _networkConfig.Ip.SubnetMask);
            SaveIpAddress(_ipGatewayKey, _networkConfig.Ip.Gateway);
            _appPreferences.WriteBoolean(_wifiClientModeKey, _networkConfig.Wifi.ClientMode);
            _appPreferences.WriteString(_wifiSsidKey, _networkConfig.Wifi.Ssid);
            _appPreferences.WriteEnum(_wifiSecurityKey, _networkConfig.Wifi.Security);
            _appPreferences.WriteString(_wifiPasswordKey, _networkConfig.Wifi.Password);
            _appPreferences.WriteInt(_wifiChannelKey, _networkConfig.Wifi.Channel);
        }

        private void SaveIpAddress(string key, IpV4Address address)
        {
            // The string written here is read back through IpV4Address.Parse in LoadIpAddress.
            // ToString and Parse must stay compatible, or stored addresses will not load.
            _appPreferences.WriteString(key, address.ToString());
        }

        /// <summary>
        /// CallerMemberName fills in the calling setter's name, for example "BatteryWarning", so
        /// the setters pass no argument.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // The handler is copied to a local first, so a subscriber removed between the null
            // check and the call cannot cause a null invocation.
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
