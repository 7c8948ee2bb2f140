using System;
using Brilavel.EsuControl.Core.Communication.Protocol;
using Brilavel.EsuControl.Core.Communication.Transmitter;


namespace Brilavel.EsuControl.Core.Communication.Client
{
	/// <summary>
	/// Client for ESU50/SWP50 protocol.
	/// </summary>
	public class Swp50Client: IOutletClient, IProgrammerClient, IDisposable
	{
		/// <summary>
		/// The transmitter.
		/// </summary>
		private ITransmitter _transmitter;

		/// <summary>
		/// The scrambling key.
		/// </summary>
		private byte _scramblingKey;

		/// <summary>
		/// The scrambling key is valid.
		/// </summary>
		private bool _scramblingKeyValid;


		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="transmitter">
		/// A <see cref="ITransmitter"/> used for communication.
		/// </param>
		public Swp50Client(ITransmitter transmitter)
		{
			// The null check lets a null _transmitter mean disposed and nothing else.
			if (transmitter == null)
				throw new ArgumentNullException("transmitter");

			_transmitter = transmitter;
		}


		/// <summary>
		/// Dispose client.
		/// </summary>
		public void Dispose()
		{
			// Dispose can be called more than once. Once _transmitter is null, every later call
			// fails in CheckDisposed.
			if (_transmitter != null)
			{
				_transmitter.Dispose();
				_transmitter = null;
			}
		}


		/// <summary>
		/// Suspend operations.
		/// </summary>
		public void Suspend()
		{
			CheckDisposed();

			_transmitter.Suspend();
		}

		#region Programmer Functions

		/// <summary>
		/// Get protocol type (static information).
		/// </summary>
		/// <returns>
		/// One of the ProgrammerType.* constants.
		/// </returns>
		public ProgrammerType ReadProgrammerType()
		{
			byte protocolType = PerformRequest(new Request(RequestClassId.System, (int)RequestParameterSystemId.Type, false, 0)).GetPayloadAsByte();

			return ConvertToProgrammerType(protocolType);
		}


		/// <summary>
		/// Get serial number (static information).
		/// </summary>
		/// <returns>
		/// 8 digit serial number. First three digits represent manufacturer.
		/// </returns>
		public string ReadProgrammerSerialNumber()
		{
			return PerformRequest(new Request(RequestClassId.System, (int)RequestParameterSystemId.SerialNumber, false, 0)).GetPayloadAsString();
		}


		/// <summary>
		/// Get software version (static information).
		/// </summary>
		/// <returns>
		/// Software version in format V0.00.00. Second digit (=minor release number) must be incremented with any new software build.
		/// </returns>
		public string ReadProgrammerSoftwareVersion()
		{
			return PerformRequest(new Request(RequestClassId.System, (int)RequestParameterSystemId.SoftwareVersion, false, 0)).GetPayloadAsString();
		}


		/// <summary>
		/// Get hardware version (static information).
		/// </summary>
		/// <returns>
		/// Hardware version in format V0.0. First digit (=major release number) must be incremented with any change affecting the software.
		/// </returns>
		public string ReadProgrammerHardwareVersion()
		{
			return PerformRequest(new Request(RequestClassId.System, (int)RequestParameterSystemId.HardwareVersion, false, 0)).GetPayloadAsString();
		}


		/// <summary>
		/// Get battery charge level (dynamic information).
		/// </summary>
		/// <returns>
		/// Battery charge ratio as percentages from 0..100%.
		/// </returns>
		public int ReadProgrammerChargeOfBattery()
		{
			Response response = PerformRequest(new Request(RequestClassId.System, (int)RequestParameterSystemId.BatteryCharge, false, 0));

			// The first byte of this payload is read and dropped; the charge level is the second
			// byte. ReadProgrammerIsBatteryCharging sends the same request but tests bit 7 of the
			// first byte.
			response.GetPayloadAsByte();

			return response.GetPayloadAsByte();
		}


		/// <summary>
		/// Check if the battery is being charged currently (dynamic information).
		/// </summary>
		/// <returns>
		/// Charge state, true if currently charging, false otherwise.
		/// </returns>
		public bool ReadProgrammerIsBatteryCharging()
		{
			byte bits = PerformRequest(new Request(RequestClassId.System, (int)RequestParameterSystemId.BatteryCharge, false, 0)).GetPayloadAsByte();

			// Bit 7 of the first payload byte is the charging flag; the other bits are not used
			// here.
			return (bits & 0x80) != 0;
		}


		/// <summary>
		/// Check if the power saving functionality is enabled by default.
		/// </summary>
		/// <returns>
		/// True if enabled, false otherwise.
		/// </returns>
		public bool ReadProgrammerIntelligentPowerSavingEnabled()
		{
			return PerformRequest(new Request(RequestClassId.System, (int)RequestParameterSystemId.IntelligentPowerSaving, false, 0)).GetPayloadAsBool();
		}


		/// <summary>
		/// Enables or disables the power saving mode completely.
		/// </summary>
		/// <param name="enabled">
		/// True if enabled, false otherwise.
		/// </param>
		public void WriteProgrammerIntelligentPowerSavingEnabled(bool enabled)
		{
			Request request = new Request(RequestClassId.System, (int)RequestParameterSystemId.IntelligentPowerSaving, true, 0);

			request.AddPayload(enabled);

			PerformRequest(request);
		}

		#endregion

		#region Programmer network config

		/// <summary>
		/// Get all relevant network related configuration parameters.
		/// </summary>
		/// <returns>
		/// Network config, never 'null'.
		/// </returns>
		public ProgrammerNetworkConfig ReadProgrammerNetworkConfig()
		{
			// The fields must be read in this exact order because each GetPayloadAs call reads on
			// from where the previous one stopped.
			Response response = PerformRequest(new Request(RequestClassId.Ip, (int)RequestParameterIpId.IpWifiConfig, false, 0));

			// WiFi
			bool wiFiClientModeEnabled = response.GetPayloadAsBool();
			string wiFiClientModeSsid = response.GetPayloadAsString();
			WifiSecurity wifiClientModeSecurity = ConvertToWifiSecurity(response.GetPayloadAsByte());
			string wifiClientModePassword = response.GetPayloadAsLengthPrefixedString();
			byte wifiClientModeChannel = response.GetPayloadAsByte();

			// IP
			bool ipDhcpEnabled = response.GetPayloadAsBool();
			IpV4Address ipAddress = new IpV4Address(response.GetPayloadAsByteArray(4));
			IpV4Address ipSubnetMask = new IpV4Address(response.GetPayloadAsByteArray(4));
			IpV4Address ipGateway = new IpV4Address(response.GetPayloadAsByteArray(4));

			ProgrammerIpConfig ipConfig = new ProgrammerIpConfig(ipDhcpEnabled, ipAddress, ipSubnetMask, ipGateway);
			ProgrammerWifiConfig wifiConfig = new ProgrammerWifiConfig(wiFiClientModeEnabled, wiFiClientModeSsid, wifiClientModeSecurity, wifiClientModePassword, wifiClientModeChannel);


			return new ProgrammerNetworkConfig(ipConfig, wifiConfig);
		}


		/// <summary>
		/// Write all relevant network related configuration parameters.
		/// </summary>
		/// <param name="networkConfig">
		/// Network config, should never be 'null'.
		/// </param>
		public void WriteProgrammerNetworkConfig(ProgrammerNetworkConfig networkConfig)
		{
			if (networkConfig == null)
				throw new ArgumentNullException("networkConfig");


			ProgrammerWifiConfig wifiConfig = networkConfig.Wifi;
			ProgrammerIpConfig ipConfig = networkConfig.Ip;
			// The firmware limits are 32 characters for the SSID and 64 for the key. Wifi, Ip,
			// Ssid and Password are dereferenced without null checks.
			if (wifiConfig.Ssid.Length > 32)
				throw new ArgumentOutOfRangeException("networkConfig", "SSID may not exceed 32 characters.");
			if (wifiConfig.Password.Length > 64)
				throw new ArgumentOutOfRangeException("networkConfig", "Wifi key may not exceed 64 characters.");


			Request request = new Request(RequestClassId.Ip, (int)RequestParameterIpId.IpWifiConfig, true, 0);

			request.AddPayload(wifiConfig.ClientMode);
			// The SSID goes out without a length prefix and the password with one, matching the
			// read order in ReadProgrammerNetworkConfig. Field order must match that layout
			// exactly.
			request.AddPayload(wifiConfig.Ssid, false);
			request.AddPayload(ConvertFromWifiSecurity(wifiConfig.Security));
			request.AddPayload(wifiConfig.Password, true);
			request.AddPayload((byte)wifiConfig.Channel);

			request.AddPayload(ipConfig.DhcpEnabled);
			// Each address is sent as its raw bytes; the read side expects exactly 4 bytes per
			// address, in the order address, mask, gateway.
			request.AddPayload(ipConfig.Address.GetBytes(), 0, -1);
			request.AddPayload(ipConfig.SubnetMask.GetBytes(), 0, -1);
			request.AddPayload(ipConfig.Gateway.GetBytes(), 0, -1);

			PerformRequest(request);
		}
		
		/// <summary>
		/// Convert module level value to 'ProgrammerType' value.
		/// </summary>
		/// <param name="type">
		/// Module level value.
		/// </param>
		/// <returns>
		/// One of the ProgrammerType.* constants.
		/// </returns>
		private ProgrammerType ConvertToProgrammerType(byte type)
		{
			switch (type)
			{
				// Only these two type bytes are recognised; every other byte maps to Unknown.
				case 0x01:
					return ProgrammerType.Swp50;

				case 0x81:
					return ProgrammerType.Rvp700;

				default:
					return ProgrammerType.Unknown;
			}
		}

		#endregion

		#region Outlet Functions

		/// <summary>
		/// Get type of module (static information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// One of the ModuleType.* constants.
		/// </returns>
		public OutletType ReadOutletType(int address = 0)
		{
			short moduleType = PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.Type, false, address)).GetPayloadAsShort();

			return ConvertToOutletType(moduleType);
		}


		/// <summary>
		/// Get serial number (static information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// 10 digit serial number formatted as 8 digit SCM part and two digit VAR part.
		/// </returns>
		public int ReadOutletSerialNumber(int address = 0)
		{
			int serialNumber = PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.SerialNumber, false, address)).GetPayloadAsInt();

			// Calculate scrambling key (sum of all bytes of the serial number)
			_scramblingKey = 0x00;
			// Key is the byte sum of the four serial bytes, wrapping mod 256, e.g. serial
			// 0x01020304 gives 0x01+0x02+0x03+0x04 = 0x0A. The key is kept per client, not per
			// address, so reading another outlet's serial replaces it for all later scrambled
			// calls.
			_scramblingKey += (byte)((serialNumber >> 24) & 0xFF);
			_scramblingKey += (byte)((serialNumber >> 16) & 0xFF);
			_scramblingKey += (byte)((serialNumber >> 8) & 0xFF);
			_scramblingKey += (byte)((serialNumber >> 0) & 0xFF);
			// Every scrambled read or write checks this flag, so ReadOutletSerialNumber must run
			// before them on this client. A failed serial read throws before this point and leaves
			// any earlier key in place.
			_scramblingKeyValid = true;


			return serialNumber;
		}


		/// <summary>
		/// Get product number (static information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// 7 digit serial number.
		/// </returns>
		public int ReadOutletProductNumber(int address = 0)
		{
			return PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.ProductNumber, false, address)).GetPayloadAsInt();
		}


		/// <summary>
		/// Get module's firmware version (static information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// Four char version string in format VX.Y.ZZ, double digits as needed.
		/// </returns>
		public string ReadOutletVersion(int address = 0)
		{
			short version = PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.Version, false, address)).GetPayloadAsShort();

			// Each nibble of the 16-bit word becomes one decimal field, e.g. 0x1203 gives
			// "V1.2.03". A nibble above 9 prints as two digits, e.g. 0x120C gives "V1.2.012".
			return string.Format("V{0}.{1}.{2}{3}",
				(version >> 12) & 0x0F,
				(version >> 8) & 0x0F,
				(version >> 4) & 0x0F,
				(version >> 0) & 0x0F);
		}


		/// <summary>
		/// Get the time stamp when the module was last programmed completely (dynamic information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// Epoch time of module.
		/// </returns>
		public DateTime ReadOutletLastProgrammed(int address = 0)
		{
			// The payload is treated as unsigned seconds, so values with the top bit set map to
			// dates after 2038 and never to dates before 1970.
			UInt32 epochSeconds = (UInt32)(PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.LastProgrammed, false, address)).GetPayloadAsInt());

			DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			DateTime epochTimestamp = epochStart.AddSeconds(epochSeconds);

			return epochTimestamp;
		}


		/// <summary>
		/// Set the time stamp when the module was last programmed completely (dynamic information).
		/// </summary>
		/// <param name="lastProgrammed">
		/// Last programmed epoch time timestamp.
		/// </param>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		public void WriteOutletLastProgrammed(DateTime lastProgrammed, int address = 0)
		{
			DateTime epochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

			// The difference is taken without converting to UTC, so a Local or Unspecified
			// DateTime is used as if it were UTC. Values outside the int range overflow this cast.
			int epochSeconds = (int)(lastProgrammed - epochStart).TotalSeconds;


			Request request = new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.LastProgrammed, true, address);

			request.AddPayload(epochSeconds);

			PerformRequest(request);
		}


		/// <summary>
		/// Get module status (dynamic information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// Module status flags.
		/// </returns>
		public OutletStatusFlags ReadOutletStatus(int address = 0)
		{
			byte bits = PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.Status, false, address)).GetPayloadAsByte();

			return ConvertToOutletStatusFlags(bits);
		}


		/// <summary>
		/// Get user band settings (dynamic information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// User band settings in MHz.
		/// </returns>
		public int ReadOutletUserBandSettings(int address = 0)
		{
			CheckScramblingKey();

			// The payload is descrambled with the key from the last serial read before it is
			// decoded, so a key taken from another outlet gives wrong values.
			return PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.UserBandSettings, false, address)).Descramble(_scramblingKey).GetPayloadAsInt();
		}


		/// <summary>
		/// Set user band settings (dynamic information).
		/// </summary>
		/// <param name="ubs">
		/// User band settings in MHz.
		/// </param>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		public void WriteOutletUserBandSettings(int ubs, int address = 0)
		{
			CheckScramblingKey();


			Request request = new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.UserBandSettings, true, address);

			request.AddPayload(ubs);

			// Scrambling happens after the whole payload has been added; adding payload after this
			// call would leave it unscrambled.
			PerformRequest(request.Scramble(_scramblingKey));
		}


		/// <summary>
		/// Get module mode (dynamic information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// One of the ModuleMode.* values.
		/// </returns>
		public OutletMode ReadOutletMode(int address = 0)
		{
			CheckScramblingKey();

			byte mode = PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.Mode, false, address)).Descramble(_scramblingKey).GetPayloadAsByte();

			return ConvertToOutletMode(mode);
		}


		/// <summary>
		/// Set module mode (dynamic information).
		/// </summary>
		/// <param name="mode">
		/// One of the ModuleMode.* values.
		/// </param>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		public void WriteOutletMode(OutletMode mode, int address = 0)
		{
			CheckScramblingKey();


			Request request = new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.Mode, true, address);

			request.AddPayload(ConvertFromOutletMode(mode));

			PerformRequest(request.Scramble(_scramblingKey));
		}


		/// <summary>
		/// Check if module is PIN protected (dynamic information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// True if outlet is PIN protected, false otherwise.
		/// </returns>
		public bool ReadOutletPinProtected(int address = 0)
		{
			// Unlike the other protected values, this read uses no key and is not descrambled.
			short pin = PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.PinCode, false, address)).GetPayloadAsShort();

			// The top bit of the 16-bit PIN word marks protection, so a negative short means
			// protected. This read is not descrambled and needs no key.
			return (pin & 0x8000) != 0;
		}


		/// <summary>
		/// Set module's PIN code (dynamic information).
		/// </summary>
		/// <param name="pin">
		/// PIN code in decimal presentation.
		/// </param>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		public void WriteOutletPinCode(int pin, int address = 0)
		{
			CheckScramblingKey();
			CheckPinCodeRange(pin);


			Request request = new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.PinCode, true, address);

			// Bit 15 is set on top of the 14-bit PIN, e.g. PIN 1234 (0x04D2) is sent as 0x84D2
			// before scrambling. Casting to short makes the value negative, which is intended.
			request.AddPayload((short)(0x8000 | pin));			

			PerformRequest(request.Scramble(_scramblingKey));
		}


		/// <summary>
		/// Test PIN code.
		/// </summary>
		/// <param name="pin">
		/// PIN code in decimal presentation.
		/// </param>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// True if test successful, false if PIN wrong.
		/// </returns>
		public bool CheckPinCode(int pin, int address = 0)
		{
			CheckScramblingKey();
			CheckPinCodeRange(pin);


			Request request = new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.WriteEnable, true, address);

			request.AddPayload((short)pin);

			// A wrong PIN comes back as a ResponseException with ErrorPinCode and becomes false.
			// Any other failure state is thrown again, so false always means the PIN was wrong.
			bool result = false;
			try
			{
				PerformRequest(request.Scramble(_scramblingKey));

				result = true;
			}
			catch (ResponseException ex)
			{
				// Only the wrong-PIN state is absorbed here.
				if (ex.Response != ResponseState.ErrorPinCode)
					throw;
			}


			return result;
		}


		/// <summary>
		/// Write PIN code and enable PIN protection.
		/// </summary>
		/// <param name="pin">
		/// PIN code in decimal presentation.
		/// </param>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		public void WriteEnable(int pin, int address = 0)
		{
			CheckScramblingKey();
			CheckPinCodeRange(pin);


			Request request = new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.WriteEnable, true, address);

			// Bit 14 is set instead of bit 15 on the same request ID as CheckPinCode, e.g. PIN
			// 1234 goes out as 0x44D2. CheckPinCodeRange keeps the PIN below 0x4000, so it cannot
			// touch either flag bit.
			request.AddPayload((short)(0x4000 | pin));

			PerformRequest(request.Scramble(_scramblingKey));
		}


		/// <summary>
		/// Get service LED state (dynamic information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		/// <returns>
		/// Service LED state, true if on, false otherwise.
		/// </returns>
		public bool ReadOutletServiceLed(int address = 0)
		{
			CheckScramblingKey();

			byte mode = PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.ServiceLed, false, address)).Descramble(_scramblingKey).GetPayloadAsByte();

			// Any nonzero byte counts as on, not only 1.
			return (mode >= 1);
		}


		/// <summary>
		/// Set service LED state (dynamic information).
		/// </summary>
		/// <param name="on">
		/// Service LED state, true for on, false for off.
		/// </param>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		public void WriteOutletServiceLed(bool on, int address = 0)
		{
			CheckScramblingKey();


			Request request = new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.ServiceLed, true, address);

			request.AddPayload(on);

			PerformRequest(request.Scramble(_scramblingKey));
		}

		/// <summary>
		/// Reset module to factory defaults (dynamic information).
		/// </summary>
		/// <param name="address">
		/// Address of module inside satellite outlet chain. Counting starts at zero with the next module connected to the power injector.
		/// In case of a standalone module enter zero here.
		/// </param>
		public void ResetOutletToFactoryDefaults(int address = 0)
		{
			// Factory reset is sent unscrambled and needs no key.
			PerformRequest(new Request(RequestClassId.Outlet, (int)RequestParameterOutletId.ResetToDefaults, true, address));
		}


		/// <summary>
		/// Check scrambling key.
		/// </summary>
		private void CheckScramblingKey()
		{
			if (!_scramblingKeyValid)
				throw new InvalidOperationException("Use of scrambled request without key.");
		}


		/// <summary>
		/// Check validity of PIN code range.
		/// </summary>
		private void CheckPinCodeRange(int pin)
		{
			if (pin < 0)
				throw new ArgumentOutOfRangeException("pin", "PIN may not be negative.");

			// 0x3FFF = 16383 is the largest value that fits below the two flag bits used by the
			// PIN writes.
			if (pin > 0x3FFF)
				throw new ArgumentOutOfRangeException("pin", "PIN may not exceed 14 bits.");
		}


		/// <summary>
		/// Convert module level value to 'ModuleType' value.
		/// </summary>
		/// <param name="type">
		/// Module level value.
		/// </param>
		/// <returns>
		/// One of the ModuleType.* constants.
		/// </returns>
		private OutletType ConvertToOutletType(short type)
		{
			// Values 0x0001 to 0x0005 and 0x1001 to 0x1004 are recognised; anything else maps to
			// Unknown.
			switch (type)
			{				
				case 0x0001:
					return OutletType.BrilavelEsu53;

				case 0x0002:
					return OutletType.BrilavelEsu54;

				case 0x0003:
					return OutletType.BrilavelEsu56;

				case 0x0004:
					return OutletType.BrilavelEsu57;

				case 0x0005:
					return OutletType.BrilavelEsu51;

				case 0x1001:
					return OutletType.GalrerioRv700_10E;

				case 0x1002:
					return OutletType.GalrerioRv700_14E;

				case 0x1003:
					return OutletType.GalrerioRv700_17E;

				case 0x1004:
					return OutletType.GalrerioRv700_8E;

				default:
					return OutletType.Unknown;
			}
		}


		/// <summary>
		/// Convert module level value to 'ModuleStatusFlags' value.
		/// </summary>
		/// <param name="bits">
		/// Module level value.
		/// </param>
		/// <returns>
		/// ModuleStatusFlags.* constants.
		/// </returns>
		private OutletStatusFlags ConvertToOutletStatusFlags(byte bits)
		{
			OutletStatusFlags statusFlags = OutletStatusFlags.None;
			// Only the lowest three bits are mapped; the others are ignored.
			if ((bits & 0x01) != 0)
				statusFlags |= OutletStatusFlags.ProgrammedAtLeastOnce;

			if ((bits & 0x02) != 0)
				statusFlags |= OutletStatusFlags.ResettedAtLeastOnce;

			if ((bits & 0x04) != 0)
				statusFlags |= OutletStatusFlags.PinResettedAtLeastOnce;

			return statusFlags;
		}


		/// <summary>
		/// Convert module level value to 'ModuleMode' value.
		/// </summary>
		/// <param name="mode">
		/// Module level value.
		/// </param>
		/// <returns>
		/// One of the ModuleMode.* constants.
		/// </returns>
		private OutletMode ConvertToOutletMode(byte mode)
		{
			switch (mode)
			{
				case 0x00:
					return OutletMode.OneCable;

				case 0x01:
					return OutletMode.Legacy;

				case 0x02:
					return OutletMode.Disconnected;
			}


			// Any byte other than 0 to 2 maps to Unknown.
			return OutletMode.Unknown;
		}


		/// <summary>
		/// Convert from 'OutletMode' value to module level.
		/// </summary>
		/// <param name="mode">
		/// One of the ModuleMode.* constants.
		/// </param>
		/// <returns>
		/// Module level value.
		/// </returns>
		private byte ConvertFromOutletMode(OutletMode mode)
		{
			switch (mode)
			{
				case OutletMode.OneCable:
					return 0x00;

				case OutletMode.Legacy:
					return 0x01;

				case OutletMode.Disconnected:
					return 0x02;

				default:
					// Unknown and any other unmapped mode are written as OneCable.
					return 0x00;
			}
		}


		/// <summary>
		/// Convert module level value to 'WifiSecurity' value.
		/// </summary>
		private WifiSecurity ConvertToWifiSecurity(byte security)
		{
			// The device codes are not in order; for example WpaAesPsk is 0x07 and Wpa2AesPsk is
			// 0x04. ConvertFromWifiSecurity must use the same mapping.
			switch (security)
			{
				case 0x00:
					return WifiSecurity.Open;

				case 0x02:
					return WifiSecurity.WpaTkipPsk;

				case 0x07:
					return WifiSecurity.WpaAesPsk;

				case 0x04:
					return WifiSecurity.Wpa2AesPsk;

				case 0x06:
					return WifiSecurity.Wpa2MixedPsk;

				default:
					return WifiSecurity.Unknown;
			}
		}

		/// <summary>
		/// Convert from 'WifiSecurity' value to module level.
		/// </summary>
		private byte ConvertFromWifiSecurity(WifiSecurity security)
		{
			switch (security)
			{
				case WifiSecurity.Open:
					return 0x00;

				case WifiSecurity.WpaTkipPsk:
					return 0x02;

				case WifiSecurity.WpaAesPsk:
					return 0x07;

				case WifiSecurity.Wpa2AesPsk:
					return 0x04;

				case WifiSecurity.Wpa2MixedPsk:
					return 0x06;

				default:
					// Unknown and any other unmapped security value are written as 0x06, the same
					// as Wpa2MixedPsk.
					return 0x06;
			}
		}

		#endregion

		/// <summary>
		/// Perform a request.
		/// </summary>
		/// <param name="request">
		/// The request to send.
		/// </param>
		/// <returns>
		/// The response from the server.
		/// </returns>
		private Response PerformRequest(Request request)
		{
			// Assert this is not disposed
			CheckDisposed();


			// Send command
			Response response = _transmitter.SendRequest(request);


			// Check response
			if (response.State != ResponseState.OK)
				throw new ResponseException("Response indicates error", response.State);


			return response;
		}


		/// <summary>
		/// Check if the client has been disposed.
		/// </summary>
		/// <exception>
		/// <cref>ObjectDisposedException</cref> if this client has been disposed.
		/// </exception>
		private void CheckDisposed()
		{
			// A null transmitter means this client was disposed; the constructor never allows
			// null.
			if (_transmitter == null)
				throw new ObjectDisposedException("Swp50Client");
		}
	}
}
