/*
 * Checks how the client converts typed values to request bytes and response bytes back to typed
 * values. It runs over a scripted transmitter that records every sent frame and answers from a
 * queue in order. Scrambled outlet calls need the outlet serial number read first, because the key
 * comes from it; ReadSerial queues that answer and performs the read. Helper methods build OK and
 * error responses and scramble payloads with the key the client is expected to use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Communication.Client;
using Brilavel.EsuControl.Core.Communication.Protocol;
using Brilavel.EsuControl.Core.Communication.Transmitter;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class Swp50ClientTests
    {
        /// <summary>Byte sum of the serial 12 34 56 78, wrapped.</summary>
        private const byte Key = 0x14;

        private readonly ScriptedTransmitter _transmitter = new ScriptedTransmitter();
        private readonly Swp50Client _client;

        public Swp50ClientTests() => _client = new Swp50Client(_transmitter);

        /// <summary>
        /// Stands in for the transport. Each request is recorded as its frame and answered with the
        /// next queued bytes; an empty queue makes Dequeue throw, which fails the test.
        /// </summary>
        private class ScriptedTransmitter : ITransmitter
        {
            public readonly List<byte[]> Sent = new List<byte[]>();
            public readonly Queue<byte[]> Answers = new Queue<byte[]>();
            public bool Disposed;

            public Response SendRequest(Request request)
            {
                Sent.Add(request.ToArray());
                return new Response(Answers.Dequeue());
            }

            public void Suspend() { }
            public void Dispose() => Disposed = true;
        }

        /// <summary>
        /// Builds an OK response: the state byte 0x70, the payload length, then the payload.
        /// </summary>
        private static byte[] Ok(params byte[] payload) => new byte[] { 0x70, (byte)payload.Length }.Concat(payload).ToArray();

        /// <summary>
        /// Error responses put the state in the low nibble and carry no payload.
        /// </summary>
        private static byte[] Error(ResponseState state) => new byte[] { (byte)(0x70 | (int)state), 0 };

        private static byte[] Scrambled(params byte[] payload)
        {
            // Scrambles the given array in place before wrapping it, so the client must descramble
            // it with Key.
            Scrambling.Scramble(Key, payload, 0, payload.Length);
            return Ok(payload);
        }

        private void Answer(params byte[][] answers) => Array.ForEach(answers, _transmitter.Answers.Enqueue);

        /// <summary>
        /// The serial bytes 12 34 56 78 sum to 0x12+0x34+0x56+0x78 = 0x114, which wraps to the key
        /// 0x14.
        /// </summary>
        private void ReadSerial()
        {
            Answer(Ok(0x12, 0x34, 0x56, 0x78));
            Assert.Equal(0x12345678, _client.ReadOutletSerialNumber());
        }

        private byte[] LastSentPayload(bool descramble)
        {
            var payload = _transmitter.Sent.Last().Skip(3).ToArray();
            if (descramble)
                Scrambling.Descramble(Key, payload, 0, payload.Length);
            return payload;
        }

        [Theory]
        [InlineData(0x01, ProgrammerType.Swp50)]
        [InlineData(0x81, ProgrammerType.Rvp700)]
        [InlineData(0x02, ProgrammerType.Unknown)]
        public void ProgrammerTypeByteIsConverted(byte code, ProgrammerType expected)
        {
            Answer(Ok(code));
            Assert.Equal(expected, _client.ReadProgrammerType());
            // Each type read sends exactly one frame: a System read with parameter 0x00 and no
            // payload.
            Assert.Equal(new byte[] { 0x70, 0x40, 0x00 }, _transmitter.Sent.Single());
        }

        [Theory]
        [InlineData(0x0001, OutletType.BrilavelEsu53)]
        [InlineData(0x0002, OutletType.BrilavelEsu54)]
        [InlineData(0x0003, OutletType.BrilavelEsu56)]
        [InlineData(0x0004, OutletType.BrilavelEsu57)]
        [InlineData(0x0005, OutletType.BrilavelEsu51)]
        [InlineData(0x1001, OutletType.GalrerioRv700_10E)]
        [InlineData(0x1002, OutletType.GalrerioRv700_14E)]
        [InlineData(0x1003, OutletType.GalrerioRv700_17E)]
        [InlineData(0x1004, OutletType.GalrerioRv700_8E)]
        [InlineData(0x0006, OutletType.Unknown)]
        public void OutletTypeCodeIsConverted(int code, OutletType expected)
        {
            // The code is sent as two bytes, high byte first.
            Answer(Ok((byte)(code >> 8), (byte)code));
            Assert.Equal(expected, _client.ReadOutletType());
        }

        [Theory]
        [InlineData(0x01, OutletStatusFlags.ProgrammedAtLeastOnce)]
        [InlineData(0x02, OutletStatusFlags.ResettedAtLeastOnce)]
        [InlineData(0x04, OutletStatusFlags.PinResettedAtLeastOnce)]
        [InlineData(0xF8, OutletStatusFlags.None)]
        public void StatusBitsAreConverted(byte bits, OutletStatusFlags expected)
        {
            // Only the three low bits map to flags. 0xF8 sets only higher bits, so it reads as
            // None.
            Answer(Ok(bits));
            Assert.Equal(expected, _client.ReadOutletStatus());
        }

        [Theory]
        [InlineData(0x00, OutletMode.OneCable)]
        [InlineData(0x01, OutletMode.Legacy)]
        [InlineData(0x02, OutletMode.Disconnected)]
        [InlineData(0x03, OutletMode.Unknown)]
        public void ModeIsReadDescrambled(byte code, OutletMode expected)
        {
            ReadSerial();
            Answer(Scrambled(code));
            Assert.Equal(expected, _client.ReadOutletMode());
        }

        [Theory]
        [InlineData(OutletMode.OneCable, 0x00)]
        [InlineData(OutletMode.Legacy, 0x01)]
        [InlineData(OutletMode.Disconnected, 0x02)]
        [InlineData(OutletMode.Unknown, 0x00)]
        public void ModeIsWrittenScrambled(OutletMode mode, byte expected)
        {
            ReadSerial();
            Answer(Ok());
            _client.WriteOutletMode(mode);
            // Unknown is written as 0x00, the same code as OneCable.
            Assert.Equal(new byte[] { expected }, LastSentPayload(true));
        }

        [Theory]
        [InlineData(WifiSecurity.Open, 0x00)]
        [InlineData(WifiSecurity.WpaTkipPsk, 0x02)]
        [InlineData(WifiSecurity.WpaAesPsk, 0x07)]
        [InlineData(WifiSecurity.Wpa2AesPsk, 0x04)]
        [InlineData(WifiSecurity.Wpa2MixedPsk, 0x06)]
        public void NetworkConfigWrittenReadsBackTheSame(WifiSecurity security, byte code)
        {
            var config = Check.Config(security, security == WifiSecurity.Open ? "" : "secret");
            Answer(Ok());
            _client.WriteProgrammerNetworkConfig(config);

            var payload = LastSentPayload(false);
            // One leading byte, the eight-byte SSID "Home net" and its terminator put the security
            // code at index 10. The password length prefix follows right after it.
            int securityPos = 1 + "Home net".Length + 1;
            Assert.Equal(code, payload[securityPos]);
            Assert.Equal(config.Wifi.Password.Length, payload[securityPos + 1]);

            // The written payload is echoed back as the read answer, so reading must return the
            // same config.
            Answer(Ok(payload));
            Check.SameConfig(config, _client.ReadProgrammerNetworkConfig());
            // Sent[1] is the read request: Ip class, read parameter 0x01, empty payload.
            Assert.Equal(new byte[] { 0x71, 0x41, 0x00 }, _transmitter.Sent[1]);
        }

        [Fact]
        public void UnknownWifiSecurityIsWrittenAsMixedAndReadFromUnknownCodes()
        {
            Answer(Ok());
            _client.WriteProgrammerNetworkConfig(Check.Config(WifiSecurity.Unknown, ""));
            var payload = LastSentPayload(false);
            int securityPos = 1 + "Home net".Length + 1;
            // Unknown security is written as 0x06, the same code as Wpa2MixedPsk.
            Assert.Equal(0x06, payload[securityPos]);

            // 0x05 is not one of the mapped codes, so it reads back as Unknown.
            payload[securityPos] = 0x05;
            Answer(Ok(payload));
            Assert.Equal(WifiSecurity.Unknown, _client.ReadProgrammerNetworkConfig().Wifi.Security);
        }

        [Fact]
        public void BatteryChargeIsTheSecondByteAndChargingBit7OfTheFirst()
        {
            // One answer is queued per call. The charge 42 comes from the second byte; 0x85 has
            // bit 7 set and reads as charging, while 0x7F lacks it and reads as not charging.
            Answer(Ok(0x85, 42), Ok(0x85, 42), Ok(0x7F, 42));

            Assert.Equal(42, _client.ReadProgrammerChargeOfBattery());
            Assert.True(_client.ReadProgrammerIsBatteryCharging());
            Assert.False(_client.ReadProgrammerIsBatteryCharging());
        }

        [Fact]
        public void WrongPinAnswerIsFalseAndOtherErrorsAreThrown()
        {
            ReadSerial();
            Answer(Ok(), Error(ResponseState.ErrorPinCode), Error(ResponseState.ErrorNoOutletResponse), Error(ResponseState.ErrorInternal));

            // Only ErrorPinCode becomes false. Other error states surface as a ResponseException
            // that carries the state, for calls other than the PIN check too.
            Assert.True(_client.CheckPinCode(1234));
            Assert.False(_client.CheckPinCode(1234));
            Assert.Equal(ResponseState.ErrorNoOutletResponse, Assert.Throws<ResponseException>(() => _client.CheckPinCode(1234)).Response);
            Assert.Equal(ResponseState.ErrorInternal, Assert.Throws<ResponseException>(() => _client.ReadProgrammerType()).Response);
        }

        [Fact]
        public void PinRequestsCarryTheirFlagBitsScrambled()
        {
            ReadSerial();
            Answer(Ok(), Ok(), Ok());

            _client.CheckPinCode(1234);
            // 1234 is 0x04D2. The check goes out as an Outlet write with parameter 0x18, carrying
            // the PIN unchanged.
            Assert.Equal(new byte[] { 0x72, 0x98, 2 }, _transmitter.Sent.Last().Take(3));
            Assert.Equal(new byte[] { 0x04, 0xD2 }, LastSentPayload(true));
            _client.WriteOutletPinCode(1234);
            // Writing the PIN uses parameter 0x12 and sets bit 15 of the value, which gives
            // 0x84D2.
            Assert.Equal(new byte[] { 0x72, 0x92, 2 }, _transmitter.Sent.Last().Take(3));
            Assert.Equal(new byte[] { 0x84, 0xD2 }, LastSentPayload(true));
            _client.WriteEnable(0x3FFF);
            // Enable sets bit 14, so 0x3FFF goes out as 0x7FFF.
            Assert.Equal(new byte[] { 0x7F, 0xFF }, LastSentPayload(true));
        }

        [Theory]
        [InlineData(-1)]
        [InlineData(0x4000)]
        public void PinOutOfRangeIsNotSent(int pin)
        {
            ReadSerial();

            // PINs are limited to 0 through 0x3FFF. Out-of-range values throw before anything is
            // sent, so only the serial read remains in Sent.
            Assert.Throws<ArgumentOutOfRangeException>(() => _client.CheckPinCode(pin));
            Assert.Throws<ArgumentOutOfRangeException>(() => _client.WriteOutletPinCode(pin));
            Assert.Throws<ArgumentOutOfRangeException>(() => _client.WriteEnable(pin));
            Assert.Single(_transmitter.Sent);
        }

        [Fact]
        public void ScrambledCallsNeedTheSerialNumberFirst()
        {
            var calls = new Action[]
            {
                () => _client.ReadOutletUserBandSettings(), () => _client.WriteOutletUserBandSettings(1),
                () => _client.ReadOutletMode(), () => _client.WriteOutletMode(OutletMode.Legacy),
                () => _client.ReadOutletServiceLed(), () => _client.WriteOutletServiceLed(true),
                () => _client.WriteOutletPinCode(1), () => _client.CheckPinCode(1), () => _client.WriteEnable(1)
            };

            foreach (var call in calls)
                Assert.Throws<InvalidOperationException>(call);
            Assert.Empty(_transmitter.Sent);
        }

        [Fact]
        public void ScramblingKeyIsTheByteSumOfTheSerial()
        {
            ReadSerial();
            Answer(Ok(), Scrambled(0x0A, 0x0B, 0x0C, 0x0D));

            _client.WriteOutletUserBandSettings(0x01020304);
            // The written value is scrambled with the key from the serial's byte sum, and the
            // scrambled answer is descrambled with the same key.
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, LastSentPayload(true));
            Assert.Equal(0x0A0B0C0D, _client.ReadOutletUserBandSettings());
        }

        [Fact]
        public void VersionAndLastProgrammedAreConverted()
        {
            Answer(Ok(0x12, 0x03), Ok(0x5E, 0x0B, 0xE1, 0x00), Ok(0xFF, 0xFF, 0xFF, 0xFF), Ok());
            var newYear2020 = new DateTime(2020, 1, 1, 0, 0, 0, DateTimeKind.Utc);

            Assert.Equal("V1.2.03", _client.ReadOutletVersion());
            // The four bytes are big-endian seconds since the Unix epoch: 0x5E0BE100 is
            // 1577836800, the instant held in newYear2020.
            Assert.Equal(newYear2020, _client.ReadOutletLastProgrammed());
            // All-ones is 4294967295 seconds, so the count is read as unsigned.
            Assert.Equal(new DateTime(2106, 2, 7, 6, 28, 15, DateTimeKind.Utc), _client.ReadOutletLastProgrammed());
            // The write uses the last queued Ok() and encodes the same instant back into the same
            // four bytes.
            _client.WriteOutletLastProgrammed(newYear2020);
            Assert.Equal(new byte[] { 0x5E, 0x0B, 0xE1, 0x00 }, LastSentPayload(false));
        }

        [Fact]
        public void DisposedClientThrows()
        {
            _client.Dispose();
            // Calling Dispose a second time must not throw.
            _client.Dispose();

            Assert.True(_transmitter.Disposed);
            Assert.Throws<ObjectDisposedException>(() => _client.ReadProgrammerType());
            Assert.Throws<ObjectDisposedException>(() => _client.Suspend());
        }
    }
}
