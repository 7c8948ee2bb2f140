using System;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.ComponentModel;
using Brilavel.EsuControl.Core.Communication.Communicator;

namespace Brilavel.EsuControl.Core.Domain
{
	/// <summary>
	/// Default implandtation of <see cref="IOutlet"/>
	/// </summary>
	public class Outlet : IOutlet, INotifyPropertyChanged
	{
		private readonly IOutletCommunicator _communicator;

		private OutletType _type;

		private int _serialNumber;

		private int _productNumber;

		private string _version;

		private DateTime _lastProgrammed;

		private OutletStatusFlags _status;

		private bool _pinCodeProtected;

		private OutletConfig _config;

		/// <summary>
		/// Both arguments are required. The initial info is applied at once, and the config is read
		/// in the background.
		/// </summary>
		public Outlet (IOutletCommunicator communicator, OutletInformation info)
		{
			if (communicator == null) {
				throw new ArgumentNullException ("communicator");
			}
			if (info == null) {
				throw new ArgumentNullException ("info");
			}

			_communicator = communicator;
			// Subscribe before applying the initial info so that later pushes from the
			// communicator keep the properties current. The communicator's event holds a reference
			// to this instance.
			_communicator.InfoAvailable += ApplyInfo;
			ApplyInfo (info);			
			// Fire-and-forget: the constructor returns before the read finishes. Config stays null
			// until it succeeds, and stays null if the read fails.
			GetInitialConfig ();
		}

		#region INotifyPropertyChanged
				
		public event PropertyChangedEventHandler PropertyChanged;
		/// <summary>
		/// CallerMemberName fills in the name of the calling property, so setters pass no argument.
		/// </summary>
		private void RaisePropertyChanged ([CallerMemberName] string propertyName = "")
		{
			var handler = PropertyChanged;
			if (handler != null) {
				handler (this, new PropertyChangedEventArgs (propertyName));
			}
		}

		#endregion

		/// <summary>
		/// Gets the type of the outlet.
		/// </summary>
		/// <value>The type.</value>
		public OutletType Type {
			get { return _type; }
			private set {
				if (_type != value) {
					_type = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the serial number of the outlet.
		/// </summary>
		/// <value>The serial number.</value>
		public int SerialNumber {
			get { return _serialNumber; }
			private set {
				if (_serialNumber != value) {
					_serialNumber = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the product number of the outlet.
		/// </summary>
		/// <value>The product number.</value>
		public int ProductNumber {
			get { return _productNumber; }
			private set {
				if (_productNumber != value) {
					_productNumber = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the version of the outlet.
		/// </summary>
		/// <value>The version.</value>
		public string Version {
			get { return _version; }
			private set {
				if (_version != value) {
					_version = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the last programmed.
		/// </summary>
		/// <value>The last programmed.</value>
		public DateTime LastProgrammed {
			get { return _lastProgrammed; }
			private set {
				if (_lastProgrammed != value) {
					_lastProgrammed = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the status.
		/// </summary>
		/// <value>The status.</value>
		public OutletStatusFlags Status {
			get { return _status; }
			private set {
				if (_status != value) {
					_status = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets a value indicating whether the outlet is pin code protected.
		/// </summary>
		/// <value><c>true</c> if pin code protected; otherwise, <c>false</c>.</value>
		public bool PinCodeProtected {
			get { return _pinCodeProtected; }
			private set {
				if (_pinCodeProtected != value) {
					_pinCodeProtected = value;
					RaisePropertyChanged ();
				}
			}
		}

		/// <summary>
		/// Gets the config.
		/// </summary>
		/// <value>The config.</value>
		public OutletConfig Config {
			get { return _config; }
			private set {
				if (_config != value) {
					_config = value;
					RaisePropertyChanged ();
				}
			}
		}

		#region Methods

		/// <summary>
		/// Sets a new configuration on the programmer.
		/// A pin code is needed to change the configuration, if the programmer is pin code protected.
		/// </summary>
		/// <returns>The task.</returns>
		/// <param name="config">The new configuration which should be set.</param>
		/// <param name="pin">The pin code needed to change the configuration. If the outlet is not pin code protected, pass -1.</param>
		public Task CommitConfig (OutletConfig config, int pin = -1)
		{
			if (config == null) {
				throw new ArgumentNullException ("config");
			}

			// The same rounded timestamp is sent to the outlet and stored locally, so
			// LastProgrammed matches the value the device was given.
			var now = RoundToSeconds (DateTime.UtcNow);
			var task = _communicator.SetConfig (config, now, pin);
			// Runs only when the write succeeds. On fault or cancellation, Config and
			// LastProgrammed keep their old values. The caller gets the communicator's task, not
			// this continuation.
			task.ContinueWith (t => {
				LastProgrammed = now;
				ApplyConfig (config);
			}, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously);

			return task;
		}

		/// <summary>
		/// Changes the pin code of the outlet.
		/// </summary>
		/// <returns>The awaiter.</returns>
		/// <param name="newPin">The new pin. A pin is a number between 0000 and 9999.</param>
		/// <param name="oldPin">The current pin. A pin is a number between 0000 and 9999. If the outlet is not pin code protected pass -1</param>
		public Task SetPinCode (int newPin, int oldPin = -1)
		{
			// The pin values, including -1 for an unprotected outlet, go through unchanged.
			return _communicator.SetPinCode (newPin, oldPin);
		}

		/// <summary>
		/// Check if given pin code matches with pin code on outlet
		/// </summary>
		/// <returns>The pin code.</returns>
		/// <param name="pin">Pin.</param>
		public Task<bool> CheckPinCode(int pin)
		{
			return _communicator.CheckPinCode(pin);
		}

		/// <summary>
		/// Resets this instance to factory defaults.
		/// If the outlet is pin code protected the pin will also reset to 0000.
		/// </summary>
		public Task ResetToFactoryDefaults ()
		{
			var rounded = RoundToSeconds (DateTime.UtcNow);
			var task = _communicator.ResetToFactoryDefaults (rounded);
			// After a successful reset the config is read again, because the defaults are not
			// known locally.
			task.ContinueWith (t => {
				LastProgrammed = rounded;
				GetInitialConfig ();
			}, TaskContinuationOptions.OnlyOnRanToCompletion | TaskContinuationOptions.ExecuteSynchronously);

			return task;
		}

		#endregion

		/// <summary>
		/// Cancellation and CoreException, including TransmitterException, are swallowed and leave
		/// Config unchanged.
		/// </summary>
		private async void GetInitialConfig ()
		{
			try {			
				var config = await _communicator.GetConfig ();
				ApplyConfig (config);
			} catch (OperationCanceledException) {

			} catch (CoreException) {

			}
		}

		/// <summary>
		/// Runs once from the constructor and again on every InfoAvailable. Each setter raises
		/// PropertyChanged only when its value actually differs.
		/// </summary>
		private void ApplyInfo (OutletInformation info)
		{
			Type = info.Type;
			SerialNumber = info.SerialNumber;
			ProductNumber = info.ProductNumber;
			Version = info.Version;
			LastProgrammed = info.LastProgrammed;
			Status = info.Status;
			PinCodeProtected = info.PinCodeProtected;
		}

		private void ApplyConfig (OutletConfig config)
		{
			Config = config;
		}

		/// <summary>
		/// Drops the sub-second ticks and keeps Kind. For example, 12:00:05.750 becomes
		/// 12:00:05.000, because ticks % 10,000,000 is removed.
		/// </summary>
		private DateTime RoundToSeconds (DateTime time)
		{
			return time.AddTicks (-(time.Ticks % TimeSpan.TicksPerSecond));
		}
	}
}
