using System;
using System.ComponentModel;
using System.Threading.Tasks;
using Brilavel.EsuControl.Core.Communication.Communicator;
using System.Runtime.CompilerServices;

namespace Brilavel.EsuControl.Core.Domain
{
	/// <summary>
	/// Programmer model whose info, system config and network config come from an
	/// IProgrammerCommunicator.
	/// </summary>
	public class Swp50 : IProgrammer, INotifyPropertyChanged
	{
		private readonly IProgrammerCommunicator _communicator;

		private ProgrammerType _programmerType;

		/// <summary>
		/// Starts empty rather than null, so the string properties are never null before the first
		/// info is applied.
		/// </summary>
		private string _serialNumber = string.Empty;

		private string _swVersion = string.Empty;

		private string _hwVersion = string.Empty;

		private int _chargeOfBattery;

		private bool _isBatteryCharging;

		private bool _intelligentPowerSaving;

		private ProgrammerIpConfig _ipConfig;

		private ProgrammerWifiConfig _wifiConfig;

		public Swp50 (IProgrammerCommunicator communicator, ProgrammerInformation info)
		{
			if (communicator == null) {
				throw new ArgumentNullException ("communicator");
			}
			if (info == null) {
				throw new ArgumentNullException ("info");
			}

			_communicator = communicator;
			// Subscribe before applying the initial info so that later pushes keep the properties
			// current. The communicator's event holds a reference to this instance.
			_communicator.InfoAvailable += ApplyInfo;
			ApplyInfo (info);
			// Fire-and-forget: the constructor returns before the reads finish.
			// IntelligentPowerSavingEnabled stays false, and IpConfig and WifiConfig stay null
			// until they succeed.
			GetInitialConfig ();
		}

		#region INotifyPropertyChanged

		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// CallerMemberName fills in the name of the calling property.
		/// </summary>
		private void RaisePropertyChanged ([CallerMemberName] String propertyName = "")
		{
			var handler = PropertyChanged;
			if (handler != null) {
				handler (this, new PropertyChangedEventArgs (propertyName));
			}
		}

		#endregion

		/// <summary>
		/// Gets the type of the programmer.
		/// </summary>
		/// <value>The type of the programmer.</value>
		public ProgrammerType ProgrammerType {
			get { return _programmerType; }

			private set {
				if (_programmerType != value) {
					_programmerType = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the serial number of the programmer.
		/// </summary>
		/// <value>The serial number.</value>
		public string SerialNumber {
			get { return _serialNumber; }

			private set {
				if (_serialNumber != value) {
					_serialNumber = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the software version of the programmer.
		/// </summary>
		/// <value>The software version.</value>
		public string SoftwareVersion {
			get { return _swVersion; }

			private set {
				if (_swVersion != value) {
					_swVersion = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the hardware version of the programmer.
		/// </summary>
		/// <value>The hardware version.</value>
		public string HardwareVersion {
			get { return _hwVersion; }

			private set {
				if (_hwVersion != value) {
					_hwVersion = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the remaining charge of the battery in percent.
		/// </summary>
		/// <value>The charge of the battery.</value>
		public int ChargeOfBattery {
			// Holds the percentage as reported in the info. No range check is applied here.
			get { return _chargeOfBattery; }
			private set {
				if (_chargeOfBattery != value) {
					_chargeOfBattery = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the battery of the programmer is charging.
		/// </summary>
		/// <value><c>true</c> if battery charging; otherwise, <c>false</c>.</value>
		public bool IsBatteryCharging {
			get { return _isBatteryCharging; }
			private set {
				if (_isBatteryCharging != value) {
					_isBatteryCharging = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether intelligent power saving is enabled on the programmer.
		/// <para>If intelligent power saving is enabled the programmer will automaticaly be switched off after a configurable time-out, if no action takes place.</para>
		/// </summary>
		/// <value><c>true</c> if intelligent power saving is enabled; otherwise, <c>false</c>.</value>
		public bool IntelligentPowerSavingEnabled {
			get { return _intelligentPowerSaving; }
			private set {
				if (_intelligentPowerSaving != value) {
					_intelligentPowerSaving = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the IP config of the programmer.
		/// </summary>
		/// <value>The IP config.</value>
		public ProgrammerIpConfig IpConfig {
			get { return _ipConfig; }
			private set {
				if (_ipConfig != value) {
					_ipConfig = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the WIFI config of the programmer.
		/// </summary>
		/// <value>The wifi config.</value>
		public ProgrammerWifiConfig WifiConfig {
			get { return _wifiConfig; }
			private set {
				if (_wifiConfig != value) {
					_wifiConfig = value;
					RaisePropertyChanged ();
				}
			}
		}		

		#region Methods
				
		/// <summary>
		/// Sets a new system config on the programmer.
		/// </summary>
		/// <param name="systemConfig">The new system config which will be used.</param>
		public Task CommitSystemConfig (ProgrammerSystemConfig systemConfig)
		{
			if (systemConfig == null) {
				throw new ArgumentNullException ("systemConfig");
			}

			// Only IntelligentPowerSavingEnabled is taken from the submitted config. It changes
			// only after the write succeeds.
			var task = _communicator.SetSystemConfig (systemConfig);
			task.ContinueWith (t => {
				ApplySystemConfig (systemConfig);
			}, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously);

			return task;
		}

		/// <summary>
		/// Sets a new network configuration for IP and WIFI on the programmer.
		/// </summary>
		/// <param name="ipConfig">The new IP configuration.</param>
		/// <param name="wifiConfig">The new WIFI configuration.</param>
		public Task CommitNetworkConfig (ProgrammerIpConfig ipConfig, ProgrammerWifiConfig wifiConfig)
		{
			if (ipConfig == null) {
				throw new ArgumentNullException ("ipConfig");
			}
			if (wifiConfig == null) {
				throw new ArgumentNullException ("wifiConfig");
			}

			// IP and WIFI settings are sent together as one request, so neither can be committed
			// alone.
			var networkConfig = new ProgrammerNetworkConfig (ipConfig, wifiConfig);
			var task = _communicator.SetNetworkConfig (networkConfig);
			// Runs only on success. Both IpConfig and WifiConfig are then replaced from the same
			// bundle. On fault or cancellation, both keep their old values.
			task.ContinueWith (t => {
				ApplyNetworkConfig (networkConfig);
			}, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously);

			return task;
		}

		#endregion

		/// <summary>
		/// The reads run one after the other. If the system config read fails or is cancelled, the
		/// network read is skipped.
		/// </summary>
		private async void GetInitialConfig ()
		{
			try {
				// Cancellation and CoreException, including TransmitterException, are swallowed
				// below and leave the affected properties unchanged.
				var systemConfig = await _communicator.GetSystemConfig ();
				ApplySystemConfig (systemConfig);

				var networkConfig = await _communicator.GetNetworkConfig ();
				ApplyNetworkConfig (networkConfig);
			} catch (OperationCanceledException) {

			} catch (CoreException) {

			}
		}

		/// <summary>
		/// Covers only identity, version and battery fields. Power saving and network settings
		/// change only through config reads and commits.
		/// </summary>
		private void ApplyInfo (ProgrammerInformation info)
		{
			ProgrammerType = info.ProgrammerType;
			SerialNumber = info.SerialNumber;
			SoftwareVersion = info.SoftwareVersion;
			HardwareVersion = info.HardwareVersion;
			ChargeOfBattery = info.ChargeOfBattery;
			IsBatteryCharging = info.IsBatteryCharging;
		}

		private void ApplySystemConfig (ProgrammerSystemConfig systemConfig)
		{
			IntelligentPowerSavingEnabled = systemConfig.IntelligentPowerSavingEnabled;
		}

		private void ApplyNetworkConfig (ProgrammerNetworkConfig networkConfig)
		{
			IpConfig = networkConfig.Ip;
			WifiConfig = networkConfig.Wifi;
		}
	}
}
