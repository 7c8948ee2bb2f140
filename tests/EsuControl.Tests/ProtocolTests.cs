/*
 * Checks how protocol requests are framed and how responses are parsed, byte by byte. A request
 * frame is a class byte, a direction-and-parameter byte, a payload length byte and the payload;
 * remote outlet requests also carry a four-byte address after the class byte. A response is a
 * state byte and a length byte, followed by a payload that typed reads consume in order.
 * Scrambling changes only the payload, and the same key reverses it.
 */
using System;
using System.Linq;
using Brilavel.EsuControl.Core.Communication.Protocol;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class ProtocolTests
    {
        /// <summary>
        /// Strips the three header bytes, which fits only requests that carry no address.
        /// </summary>
        private static byte[] Payload(Request request) => request.ToArray().Skip(3).ToArray();

        [Fact]
        public void RequestHeaderCarriesClassDirectionParameterAndLength()
        {
            // The first byte is 0x70 plus the class (System gives 0x70, Ip 0x71). The second is
            // 0x40 plus the parameter for a read, or 0x80 plus it for a write. The third is the
            // payload length.
            Assert.Equal(new byte[] { 0x70, 0x45, 0x00 }, new Request(RequestClassId.System, 0x05, false).ToArray());

            var write = new Request(RequestClassId.Ip, 0x01, true);
            write.AddPayload((byte)0x33);
            Assert.Equal(new byte[] { 0x71, 0x81, 0x01, 0x33 }, write.ToArray());
        }

        [Fact]
        public void OutletRequestWithAddressBecomesOutletRemoteWithBigEndianAddress()
        {
            // Passing an address to an Outlet request switches it to OutletRemote. Its class byte
            // 0x73 is followed by the address, high byte first, before the parameter byte.
            var request = new Request(RequestClassId.Outlet, 0x10, false, 0x01020304);

            Assert.Equal(RequestClassId.OutletRemote, request.Class);
            Assert.Equal(new byte[] { 0x73, 0x01, 0x02, 0x03, 0x04, 0x50, 0x00 }, request.ToArray());
        }

        [Theory]
        [InlineData(RequestClassId.System, 5)]
        [InlineData(RequestClassId.OutletRemote, 0)]
        public void AddressRulesAreEnforced(RequestClassId classId, int address)
        {
            Assert.Throws<ProtocolException>(() => new Request(classId, 0x00, false, address));
        }

        [Fact]
        public void NumericPayloadsAreBigEndian()
        {
            var request = new Request(RequestClassId.System, 0x00, true);
            request.AddPayload(true);
            request.AddPayload((short)-2);
            request.AddPayload(0x01020304);
            request.AddPayload(new byte[] { 9, 8, 7, 6 }, 1, 2);
            request.AddPayload(new byte[] { 5, 4, 3 }, 1);

            // Byte count: bool 1, short 2, int 4, then two bytes from offset 1, then the rest of
            // the three-byte array from offset 1 (2 bytes), so 1+2+4+2+2 = 11.
            Assert.Equal(11, request.ToArray()[2]);
            Assert.Equal(new byte[] { 0x01, 0xFF, 0xFE, 0x01, 0x02, 0x03, 0x04, 8, 7, 4, 3 }, Payload(request));
        }

        [Fact]
        public void StringsGetExactlyOneNullTerminator()
        {
            var request = new Request(RequestClassId.System, 0x00, true);
            request.AddPayload("ab");
            request.AddPayload("c\0");

            // "ab" gets a terminator added, while "c" followed by its own null character gets no
            // extra one.
            Assert.Equal(new byte[] { 0x61, 0x62, 0, 0x63, 0 }, Payload(request));
        }

        [Fact]
        public void LengthPrefixCountsUtf8Bytes()
        {
            var request = new Request(RequestClassId.System, 0x00, true);
            request.AddPayload("\u00e4x", true);

            // ä takes two UTF-8 bytes, so the prefix is 3 for ä plus x, and no terminator follows.
            Assert.Equal(new byte[] { 3, 0xC3, 0xA4, 0x78 }, Payload(request));
            // 128 copies of ä take 256 bytes, one more than a single prefix byte can count.
            Assert.Throws<ArgumentException>(() => request.AddPayload(new string('\u00e4', 128), true));
        }

        [Fact]
        public void PayloadOver255BytesIsRefused()
        {
            var request = new Request(RequestClassId.System, 0x00, true);
            request.AddPayload(new byte[255]);
            Assert.Equal(255, request.ToArray()[2]);

            // AddPayload accepts the 256th byte; the limit is only checked when the frame is
            // built.
            request.AddPayload((byte)0);
            Assert.Throws<ProtocolException>(() => request.ToArray());
        }

        [Fact]
        public void ResponseStateIsTheLowNibble()
        {
            // The state byte's high nibble is 7 and its low nibble is the state, so 0x7A carries
            // ErrorPinCode.
            Assert.Equal(ResponseState.OK, new Response(new byte[] { 0x70, 0 }).State);
            Assert.Equal(ResponseState.ErrorPinCode, new Response(new byte[] { 0x7A, 0 }).State);
        }

        [Fact]
        public void MalformedResponsesAreRefused()
        {
            // Each of these is refused: a frame shorter than two bytes, a high nibble other than
            // 7, and a length byte of 3 followed by only two payload bytes.
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x70 }));
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x60, 0 }));
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x70, 3, 1, 2 }));
        }

        [Fact]
        public void PayloadIsReadInOrder()
        {
            // The length byte 19 covers everything up to the last 0x00. The trailing 0xEE lies one
            // byte beyond it, so it is not payload.
            var response = new Response(new byte[]
            {
                0x70, 19, 0x01, 0x07, 0xFF, 0xFE, 0x01, 0x02, 0x03, 0x04, 0x61, 0x62, 0x00, 0x02, 0x63, 0x64, 0x00, 9, 8, 7, 0x00, 0xEE
            });

            Assert.True(response.GetPayloadAsBool());
            Assert.Equal(7, response.GetPayloadAsByte());
            Assert.Equal(-2, response.GetPayloadAsShort());
            Assert.Equal(0x01020304, response.GetPayloadAsInt());
            Assert.Equal("ab", response.GetPayloadAsString());
            Assert.Equal("cd", response.GetPayloadAsLengthPrefixedString());
            Assert.Equal("", response.GetPayloadAsLengthPrefixedString());
            Assert.Equal(new byte[] { 9, 8, 7 }, response.GetPayloadAsByteArray(3));
            Assert.False(response.GetPayloadAsBool());
            // The byte past the announced length is not payload.
            Assert.Throws<ProtocolException>(() => response.GetPayloadAsByte());
        }

        [Fact]
        public void ShortPayloadsThrow()
        {
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x70, 0 }).GetPayloadAsBool());
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x70, 0 }).GetPayloadAsByte());
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x70, 1, 1 }).GetPayloadAsShort());
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x70, 3, 1, 2, 3 }).GetPayloadAsInt());
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x70, 0 }).GetPayloadAsString());
            // A prefix of 3 with only one byte after it must throw rather than read past the
            // payload.
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x70, 2, 3, 0x61 }).GetPayloadAsLengthPrefixedString());

            // Failed string and array reads consume nothing.
            var response = new Response(new byte[] { 0x70, 2, 0x61, 0x62 });
            Assert.Throws<ProtocolException>(() => response.GetPayloadAsString());
            Assert.Throws<ProtocolException>(() => response.GetPayloadAsByteArray(3));
            Assert.Equal(new byte[] { 0x61, 0x62 }, response.GetPayloadAsByteArray(2));
        }

        [Fact]
        public void BooleanOutOfRangeThrows()
        {
            Assert.Throws<ProtocolException>(() => new Response(new byte[] { 0x70, 1, 2 }).GetPayloadAsBool());
        }

        [Fact]
        public void ExpectedResponseLengthNeedsTheHeaderFirst()
        {
            var data = new byte[] { 0xAA, 0x70, 0x04 };

            // With only the state byte available, the answer is the two-byte header. Once the
            // length byte 4 can be read, the answer is 2 + 4 = 6.
            Assert.Equal(2, Response.ExpectedResponseLength(data, 1, 1));
            Assert.Equal(6, Response.ExpectedResponseLength(data, 1, 2));
            Assert.Throws<ArgumentOutOfRangeException>(() => Response.ExpectedResponseLength(data, 2, 2));
        }

        [Fact]
        public void ScrambleThenDescrambleGivesTheInput()
        {
            var input = Enumerable.Range(0, 256).Select(i => (byte)i).ToArray();
            var data = (byte[])input.Clone();

            // Only the 254 bytes starting at index 1 change; the first and last bytes lie outside
            // the range.
            Scrambling.Scramble(0x5A, data, 1, 254);
            Assert.Equal(input[0], data[0]);
            Assert.Equal(input[255], data[255]);
            Assert.NotEqual(input, data);

            Scrambling.Descramble(0x5A, data, 1, 254);
            Assert.Equal(input, data);
        }

        [Fact]
        public void RequestScramblesOnlyThePayload()
        {
            var request = new Request(RequestClassId.Outlet, 0x10, true);
            request.AddPayload(0x01020304);
            request.Scramble(0x0A);

            var frame = request.ToArray();
            Assert.Equal(new byte[] { 0x72, 0x90, 0x04 }, frame.Take(3));
            var payload = frame.Skip(3).ToArray();
            Assert.NotEqual(new byte[] { 1, 2, 3, 4 }, payload);
            Scrambling.Descramble(0x0A, payload, 0, 4);
            Assert.Equal(new byte[] { 1, 2, 3, 4 }, payload);
            // Building the frame a second time gives the same bytes, so the payload is not
            // scrambled again.
            Assert.Equal(frame, request.ToArray());
        }

        [Fact]
        public void ResponseDescramblesOnce()
        {
            var data = new byte[] { 0x70, 4, 1, 2, 3, 4 };
            Scrambling.Scramble(0x0A, data, 2, 4);
            var response = new Response(data);

            Assert.Equal(0x01020304, response.Descramble(0x0A).GetPayloadAsInt());
            // A second descramble is refused rather than applied to data that is already plain.
            Assert.Throws<InvalidOperationException>(() => response.Descramble(0x0A));
        }
    }
}
