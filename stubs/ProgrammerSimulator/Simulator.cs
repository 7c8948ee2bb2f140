// Stand-in for the programmer device (not a real device): the state of a programmer with one
// outlet and its answers to the protocol's request frames.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Communication.Protocol;

namespace Brilavel.EsuControl.ProgrammerSimulator
{
    /// <summary>
    /// A programmer with one outlet at address 0, answering request frames on 127.0.0.1.
    /// All connections share one state; answering a request, <see cref="Execute"/> and
    /// <see cref="Reset"/> hold a lock on it.
    /// </summary>
    public class Simulator : IDisposable
    {
        public const string ProgrammerSerialNumber = "10500042";
        public const string ProgrammerSoftwareVersion = "V1.02.00";
        public const string ProgrammerHardwareVersion = "V1.0";

        private static readonly DateTime EpochStart = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// The inverse of Swp50Client.ConvertToOutletType; any other type answers 0 (Unknown).
        /// </summary>
        private static readonly Dictionary<OutletType, short> OutletTypeCodes = new Dictionary<OutletType, short>
        {
            { OutletType.BrilavelEsu53, 0x0001 },
            { OutletType.BrilavelEsu54, 0x0002 },
            { OutletType.BrilavelEsu56, 0x0003 },
            { OutletType.BrilavelEsu57, 0x0004 },
            { OutletType.BrilavelEsu51, 0x0005 },
            { OutletType.GalrerioRv700_10E, 0x1001 },
            { OutletType.GalrerioRv700_14E, 0x1002 },
            { OutletType.GalrerioRv700_17E, 0x1003 },
            { OutletType.GalrerioRv700_8E, 0x1004 }
        };

        private readonly object _lock = new object();
        /// <summary>
        /// The connections on which a WriteEnable with the right PIN came.
        /// </summary>
        private readonly HashSet<object> _writeEnabledConnections = new HashSet<object>();
        private readonly int _port;
        private readonly ProgrammerType _startProgrammerType;
        private readonly int _startChargeOfBattery;
        private readonly bool _startBatteryCharging;
        private readonly OutletType _startOutletType;
        private Server _server;

        public Simulator(int port = 1234, ProgrammerType programmerType = ProgrammerType.Rvp700, int chargeOfBattery = 80,
            bool batteryCharging = false, OutletType outletType = OutletType.GalrerioRv700_14E)
        {
            _port = port;
            _startProgrammerType = programmerType;
            _startChargeOfBattery = chargeOfBattery;
            _startBatteryCharging = batteryCharging;
            _startOutletType = outletType;
            Port = port;
            Output = Console.Out;
            Reset();
        }

        #region State

        /// <summary>
        /// The port listened on (the bound one once started, also when 0 was asked for).
        /// </summary>
        public int Port { get; private set; }

        /// <summary>
        /// Gets one line per answered request and per command; null for none.
        /// </summary>
        public TextWriter Output { get; set; }

        public ProgrammerType ProgrammerType { get; set; }
        public int ChargeOfBattery { get; set; }
        public bool IsBatteryCharging { get; set; }
        public bool IntelligentPowerSaving { get; set; }

        public bool WifiClientMode { get; set; }
        public string WifiSsid { get; set; }
        /// <summary>
        /// The device code (0x00 open, 0x02 WPA TKIP, 0x07 WPA AES, 0x04 WPA2 AES, 0x06 WPA2 mixed).
        /// </summary>
        public byte WifiSecurityCode { get; set; }
        public string WifiPassword { get; set; }
        public byte WifiChannel { get; set; }
        public bool DhcpEnabled { get; set; }
        public IpV4Address IpAddress { get; set; }
        public IpV4Address SubnetMask { get; set; }
        public IpV4Address Gateway { get; set; }

        /// <summary>
        /// The plugged outlet; None when unplugged.
        /// </summary>
        public OutletType OutletType { get; set; }
        public int OutletSerialNumber { get; set; }
        public int OutletProductNumber { get; set; }
        /// <summary>
        /// One nibble per field, 0x1203 reads as V1.2.03.
        /// </summary>
        public short OutletVersion { get; set; }
        public OutletStatusFlags Status { get; set; }
        public DateTime LastProgrammed { get; set; }
        /// <summary>
        /// Bit n set = user band n+1 on.
        /// </summary>
        public int UserBandSettings { get; set; }
        public OutletMode Mode { get; set; }
        public bool ServiceLed { get; set; }
        public int Pin { get; set; }
        public bool PinProtected { get; set; }

        #endregion

        /// <summary>
        /// Listens on 127.0.0.1:<see cref="Port"/>; returns once listening.
        /// </summary>
        public void Start()
        {
            if (_server != null)
                throw new InvalidOperationException("Simulator already started.");

            Server server = new Server(this, _port);
            server.Start();
            _server = server;
            Port = server.Port;
        }

        /// <summary>
        /// Closes the listener and all connections.
        /// </summary>
        public void Stop()
        {
            if (_server != null)
            {
                _server.Dispose();
                _server = null;
            }
        }

        public void Dispose()
        {
            Stop();
        }

        /// <summary>
        /// Puts the device state back to the start values and forgets every WriteEnable.
        /// </summary>
        public void Reset()
        {
            lock (_lock)
            {
                ProgrammerType = _startProgrammerType;
                ChargeOfBattery = _startChargeOfBattery;
                IsBatteryCharging = _startBatteryCharging;
                IntelligentPowerSaving = false;

                WifiClientMode = false;
                WifiSsid = "RVP 700";
                WifiSecurityCode = 0x00;
                WifiPassword = "";
                WifiChannel = 1;
                DhcpEnabled = true;
                IpAddress = new IpV4Address(127, 0, 0, 1);
                SubnetMask = new IpV4Address(255, 0, 0, 0);
                Gateway = new IpV4Address(127, 0, 0, 1);

                OutletType = _startOutletType;
                OutletSerialNumber = 1234567801;
                OutletProductNumber = 5120014;
                OutletVersion = 0x1203;
                Status = OutletStatusFlags.None;
                LastProgrammed = EpochStart;
                UserBandSettings = -1;
                Mode = OutletMode.OneCable;
                ServiceLed = false;
                Pin = 0;
                PinProtected = false;
                _writeEnabledConnections.Clear();
            }
        }

        /// <summary>
        /// Runs a command: <c>outlet none|&lt;OutletType name&gt;</c> or <c>battery N</c>.
        /// </summary>
        /// <exception cref="ArgumentException">The command is unknown or its value invalid.</exception>
        public void Execute(string command)
        {
            if (command == null)
                throw new ArgumentNullException("command");

            string[] words = command.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return;

            lock (_lock)
            {
                if (words.Length == 2 && words[0] == "outlet")
                {
                    OutletType = ParseOutletType(words[1]);
                    _writeEnabledConnections.Clear();
                    WriteLine("outlet " + OutletType);
                }
                else if (words.Length == 2 && words[0] == "battery")
                {
                    ChargeOfBattery = ParseChargeOfBattery(words[1]);
                    WriteLine("battery " + ChargeOfBattery);
                }
                else
                {
                    throw new ArgumentException("Unknown command '" + command + "'; commands: outlet none|<OutletType name>, battery N");
                }
            }
        }

        internal static OutletType ParseOutletType(string name)
        {
            OutletType type;
            if (!Enum.TryParse(name, true, out type) || !Enum.IsDefined(typeof(OutletType), type) || char.IsDigit(name[0]))
                throw new ArgumentException("Unknown outlet type '" + name + "'; use none or one of: " + string.Join(", ", OutletTypeCodes.Keys));

            return type;
        }

        internal static int ParseChargeOfBattery(string text)
        {
            int charge;
            if (!int.TryParse(text, NumberStyles.None, CultureInfo.InvariantCulture, out charge) || charge > 100)
                throw new ArgumentException("The battery charge is a number from 0 to 100, not '" + text + "'.");

            return charge;
        }

        /// <summary>
        /// Answers one request frame (a single byte when its start code is wrong) received on a
        /// connection, and writes its line.
        /// </summary>
        internal byte[] Answer(byte[] frame, object connection)
        {
            MemoryStream payload = new MemoryStream();
            string request;
            ResponseState state;
            lock (_lock)
            {
                state = Answer(frame, connection, payload, out request);
                WriteLine(request + " -> " + state);
            }

            if (state != ResponseState.OK)
                payload.SetLength(0);

            byte[] response = new byte[2 + payload.Length];
            response[0] = (byte)(0x70 | (int)state);
            response[1] = (byte)payload.Length;
            payload.ToArray().CopyTo(response, 2);
            return response;
        }

        /// <summary>
        /// Forgets the connection's WriteEnable once it is closed.
        /// </summary>
        internal void Disconnected(object connection)
        {
            lock (_lock)
            {
                _writeEnabledConnections.Remove(connection);
            }
        }

        #region Requests

        private ResponseState Answer(byte[] frame, object connection, MemoryStream answer, out string request)
        {
            request = "frame " + BitConverter.ToString(frame);
            if (frame.Length == 0 || (frame[0] & 0xF0) != 0x70)
                return ResponseState.ErrorFrame;

            // 0x70|class, [4-byte address for OutletRemote], 0x80|param (write) or 0x40|param (read), length, payload
            RequestClassId classId = (RequestClassId)(frame[0] & 0x0F);
            int offset = classId == RequestClassId.OutletRemote ? 5 : 1;
            if (frame.Length < offset + 2 || frame.Length != offset + 2 + frame[offset + 1])
                return ResponseState.ErrorFrameLength;

            int address = classId == RequestClassId.OutletRemote ? ReadInt(frame, 1) : 0;
            int parameter = frame[offset] & 0x3F;
            bool write = (frame[offset] & 0x80) != 0;
            bool read = (frame[offset] & 0x40) != 0;
            byte[] payload = new byte[frame[offset + 1]];
            Array.Copy(frame, offset + 2, payload, 0, payload.Length);

            request = string.Format(CultureInfo.InvariantCulture, "{0}{1} {2} {3}", classId,
                classId == RequestClassId.OutletRemote ? "@" + address : "", ParameterName(classId, parameter), write ? "write" : "read");
            if (write == read)
                return ResponseState.ErrorInvalidRWCommand;
            if (read && payload.Length != 0)
                return ResponseState.ErrorLength;

            switch (classId)
            {
                case RequestClassId.System:
                    return write ? WriteSystem(parameter, payload) : ReadSystem(parameter, answer);

                case RequestClassId.Ip:
                    return write ? WriteIp(parameter, payload) : ReadIp(parameter, answer);

                case RequestClassId.Outlet:
                case RequestClassId.OutletRemote:
                    return AnswerOutlet(address, parameter, write, payload, connection, answer);

                default:
                    return ResponseState.ErrorUnknownClassId;
            }
        }

        private ResponseState ReadSystem(int parameter, MemoryStream answer)
        {
            switch (parameter)
            {
                case 0x00:
                    answer.WriteByte((byte)(ProgrammerType == ProgrammerType.Swp50 ? 0x01 : ProgrammerType == ProgrammerType.Rvp700 ? 0x81 : 0x00));
                    return ResponseState.OK;

                case 0x01:
                    WriteString(answer, ProgrammerSerialNumber);
                    return ResponseState.OK;

                case 0x03:
                    WriteString(answer, ProgrammerSoftwareVersion);
                    return ResponseState.OK;

                case 0x04:
                    WriteString(answer, ProgrammerHardwareVersion);
                    return ResponseState.OK;

                case 0x05:
                    // Flags (bit 7 = charging), then the charge.
                    answer.WriteByte((byte)(IsBatteryCharging ? 0x80 : 0x00));
                    answer.WriteByte((byte)ChargeOfBattery);
                    return ResponseState.OK;

                case 0x2D:
                    WriteBool(answer, IntelligentPowerSaving);
                    return ResponseState.OK;

                default:
                    return ResponseState.ErrorUnknownParameterId;
            }
        }

        private ResponseState WriteSystem(int parameter, byte[] payload)
        {
            switch (parameter)
            {
                case 0x2D:
                    if (payload.Length != 1)
                        return ResponseState.ErrorLength;
                    if (payload[0] > 1)
                        return ResponseState.ErrorParameter;

                    IntelligentPowerSaving = payload[0] == 1;
                    return ResponseState.OK;

                case 0x00:
                case 0x01:
                case 0x03:
                case 0x04:
                case 0x05:
                    return ResponseState.ErrorInvalidRWCommand;

                default:
                    return ResponseState.ErrorUnknownParameterId;
            }
        }

        private ResponseState ReadIp(int parameter, MemoryStream answer)
        {
            if (parameter != 0x01)
                return ResponseState.ErrorUnknownParameterId;

            // The layout of Swp50Client.ReadProgrammerNetworkConfig.
            WriteBool(answer, WifiClientMode);
            WriteString(answer, WifiSsid);
            answer.WriteByte(WifiSecurityCode);
            byte[] password = Encoding.UTF8.GetBytes(WifiPassword);
            answer.WriteByte((byte)password.Length);
            answer.Write(password, 0, password.Length);
            answer.WriteByte(WifiChannel);
            WriteBool(answer, DhcpEnabled);
            answer.Write(IpAddress.GetBytes(), 0, 4);
            answer.Write(SubnetMask.GetBytes(), 0, 4);
            answer.Write(Gateway.GetBytes(), 0, 4);
            return ResponseState.OK;
        }

        private ResponseState WriteIp(int parameter, byte[] payload)
        {
            if (parameter != 0x01)
                return ResponseState.ErrorUnknownParameterId;

            // client mode, SSID + 0, security, password length, password, channel, DHCP, address, mask, gateway
            int ssidEnd = payload.Length > 1 ? Array.IndexOf(payload, (byte)0, 1) : -1;
            if (ssidEnd < 0 || ssidEnd + 2 >= payload.Length)
                return ResponseState.ErrorLength;

            int passwordLength = payload[ssidEnd + 2];
            int channel = ssidEnd + 3 + passwordLength;
            if (payload.Length != channel + 14)
                return ResponseState.ErrorLength;
            if (payload[0] > 1 || payload[channel + 1] > 1)
                return ResponseState.ErrorParameter;

            WifiClientMode = payload[0] == 1;
            WifiSsid = Encoding.UTF8.GetString(payload, 1, ssidEnd - 1);
            WifiSecurityCode = payload[ssidEnd + 1];
            WifiPassword = Encoding.UTF8.GetString(payload, ssidEnd + 3, passwordLength);
            WifiChannel = payload[channel];
            DhcpEnabled = payload[channel + 1] == 1;
            IpAddress = ReadAddress(payload, channel + 2);
            SubnetMask = ReadAddress(payload, channel + 6);
            Gateway = ReadAddress(payload, channel + 10);
            return ResponseState.OK;
        }

        private ResponseState AnswerOutlet(int address, int parameter, bool write, byte[] payload, object connection, MemoryStream answer)
        {
            if (OutletType == OutletType.None || address != 0)
                return ResponseState.ErrorNoOutletResponse;

            // The key is the byte sum of the serial number's 4 bytes, as Swp50Client computes it.
            byte key = (byte)((OutletSerialNumber >> 24) + (OutletSerialNumber >> 16) + (OutletSerialNumber >> 8) + OutletSerialNumber);
            if (write)
            {
                // User bands, mode, PIN, LED and PIN check / write enable arrive scrambled.
                if ((parameter >= 0x10 && parameter <= 0x13) || parameter == 0x18)
                    Scrambling.Descramble(key, payload, 0, payload.Length);

                return WriteOutlet(parameter, payload, connection);
            }

            ResponseState state = ReadOutlet(parameter, answer);
            // User bands, mode and LED are answered scrambled; the PIN word is not.
            if (state == ResponseState.OK && (parameter == 0x10 || parameter == 0x11 || parameter == 0x13))
                Scrambling.Scramble(key, answer.GetBuffer(), 0, (int)answer.Length);

            return state;
        }

        private ResponseState ReadOutlet(int parameter, MemoryStream answer)
        {
            switch (parameter)
            {
                case 0x00:
                    short code;
                    OutletTypeCodes.TryGetValue(OutletType, out code);
                    WriteShort(answer, code);
                    return ResponseState.OK;

                case 0x01:
                    WriteInt(answer, OutletSerialNumber);
                    return ResponseState.OK;

                case 0x02:
                    WriteInt(answer, OutletProductNumber);
                    return ResponseState.OK;

                case 0x03:
                    WriteShort(answer, OutletVersion);
                    return ResponseState.OK;

                case 0x05:
                    answer.WriteByte((byte)Status);
                    return ResponseState.OK;

                case 0x10:
                    WriteInt(answer, UserBandSettings);
                    return ResponseState.OK;

                case 0x11:
                    // OneCable, Legacy, Disconnected are 0, 1, 2 on the device.
                    answer.WriteByte((byte)(Mode - 1));
                    return ResponseState.OK;

                case 0x12:
                    WriteShort(answer, PinProtected ? 0x8000 : 0);
                    return ResponseState.OK;

                case 0x13:
                    WriteBool(answer, ServiceLed);
                    return ResponseState.OK;

                case 0x14:
                    WriteInt(answer, (int)(uint)(LastProgrammed - EpochStart).TotalSeconds);
                    return ResponseState.OK;

                case 0x18:
                case 0x1F:
                    return ResponseState.ErrorInvalidRWCommand;

                default:
                    return ResponseState.ErrorUnknownParameterId;
            }
        }

        private ResponseState WriteOutlet(int parameter, byte[] payload, object connection)
        {
            bool writeEnabled = !PinProtected || _writeEnabledConnections.Contains(connection);
            int word = payload.Length == 2 ? (ushort)ReadShort(payload, 0) : 0;
            switch (parameter)
            {
                case 0x10:
                    if (payload.Length != 4)
                        return ResponseState.ErrorLength;
                    if (!writeEnabled)
                        return ResponseState.ErrorPinCode;

                    UserBandSettings = ReadInt(payload, 0);
                    Status |= OutletStatusFlags.ProgrammedAtLeastOnce;
                    return ResponseState.OK;

                case 0x11:
                    if (payload.Length != 1)
                        return ResponseState.ErrorLength;
                    if (payload[0] > 2)
                        return ResponseState.ErrorParameter;
                    if (!writeEnabled)
                        return ResponseState.ErrorPinCode;

                    Mode = (OutletMode)(payload[0] + 1);
                    Status |= OutletStatusFlags.ProgrammedAtLeastOnce;
                    return ResponseState.OK;

                case 0x12:
                    // 0x8000 | pin sets the PIN and turns the protection on.
                    if (payload.Length != 2)
                        return ResponseState.ErrorLength;
                    if ((word & 0xC000) != 0x8000)
                        return ResponseState.ErrorParameter;
                    if (!writeEnabled)
                        return ResponseState.ErrorPinCode;

                    Pin = word & 0x3FFF;
                    PinProtected = true;
                    return ResponseState.OK;

                case 0x13:
                    if (payload.Length != 1)
                        return ResponseState.ErrorLength;
                    if (payload[0] > 1)
                        return ResponseState.ErrorParameter;
                    if (!writeEnabled)
                        return ResponseState.ErrorPinCode;

                    ServiceLed = payload[0] == 1;
                    Status |= OutletStatusFlags.ProgrammedAtLeastOnce;
                    return ResponseState.OK;

                case 0x14:
                    if (payload.Length != 4)
                        return ResponseState.ErrorLength;

                    LastProgrammed = EpochStart.AddSeconds((uint)ReadInt(payload, 0));
                    return ResponseState.OK;

                case 0x18:
                    // pin checks the PIN, 0x4000 | pin also enables writes on this connection.
                    if (payload.Length != 2)
                        return ResponseState.ErrorLength;
                    if ((word & 0x8000) != 0)
                        return ResponseState.ErrorParameter;
                    if ((word & 0x3FFF) != Pin)
                        return ResponseState.ErrorPinCode;

                    if ((word & 0x4000) != 0)
                        _writeEnabledConnections.Add(connection);
                    return ResponseState.OK;

                case 0x1F:
                    if (payload.Length != 0)
                        return ResponseState.ErrorLength;

                    // The PIN goes back to 0000; the protection stays.
                    UserBandSettings = -1;
                    Mode = OutletMode.OneCable;
                    ServiceLed = false;
                    Pin = 0;
                    Status |= OutletStatusFlags.ResettedAtLeastOnce;
                    if (PinProtected)
                        Status |= OutletStatusFlags.PinResettedAtLeastOnce;
                    return ResponseState.OK;

                case 0x00:
                case 0x01:
                case 0x02:
                case 0x03:
                case 0x05:
                    return ResponseState.ErrorInvalidRWCommand;

                default:
                    return ResponseState.ErrorUnknownParameterId;
            }
        }

        private static string ParameterName(RequestClassId classId, int parameter)
        {
            Type ids = classId == RequestClassId.System ? typeof(RequestParameterSystemId)
                : classId == RequestClassId.Ip ? typeof(RequestParameterIpId)
                : classId == RequestClassId.Outlet || classId == RequestClassId.OutletRemote ? typeof(RequestParameterOutletId)
                : null;

            return ids != null && Enum.IsDefined(ids, parameter) ? Enum.GetName(ids, parameter) : "0x" + parameter.ToString("X2", CultureInfo.InvariantCulture);
        }

        private void WriteLine(string line)
        {
            TextWriter output = Output;
            if (output != null)
                output.WriteLine(line);
        }

        #endregion

        #region Payload encoding (big-endian, strings null-terminated UTF-8)

        private static void WriteBool(MemoryStream stream, bool value)
        {
            stream.WriteByte((byte)(value ? 1 : 0));
        }

        private static void WriteShort(MemoryStream stream, int value)
        {
            stream.WriteByte((byte)(value >> 8));
            stream.WriteByte((byte)value);
        }

        private static void WriteInt(MemoryStream stream, int value)
        {
            WriteShort(stream, value >> 16);
            WriteShort(stream, value);
        }

        private static void WriteString(MemoryStream stream, string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);
            stream.Write(bytes, 0, bytes.Length);
            stream.WriteByte(0);
        }

        private static short ReadShort(byte[] data, int offset)
        {
            return (short)((data[offset] << 8) | data[offset + 1]);
        }

        private static int ReadInt(byte[] data, int offset)
        {
            return (ReadShort(data, offset) << 16) | (ushort)ReadShort(data, offset + 2);
        }

        private static IpV4Address ReadAddress(byte[] data, int offset)
        {
            byte[] bytes = new byte[4];
            Array.Copy(data, offset, bytes, 0, 4);
            return new IpV4Address(bytes);
        }

        #endregion
    }
}
