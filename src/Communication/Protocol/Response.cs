using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Brilavel.EsuControl.Core.Communication.Protocol
{
    /// <summary>
    /// Response sent by an Brilavel device.
    /// </summary>
    public class Response
    {
        /// <summary>
        /// A read-only view of the payload bytes. Each GetPayloadAs call advances its position, so
        /// values must be read in the order they were sent.
        /// </summary>
        private MemoryStream _payloadStream;
        private bool _descrambled;

        /// <summary>
        /// Construct the response by parsing a byte array
        /// received from an Brilavel device.
        /// </summary>
        /// <param name="data">
        /// Byte array received from an Brilavel device.
        /// </param>
        public Response(byte[] data)
        {
            Parse(data);
        }

        /// <summary>
        /// State of the response.
        /// </summary>
        public ResponseState State
        {
            get;
            private set;
        }

        /// <summary>
        /// Determine the expected length of a response based on just a few initial bytes.
        /// </summary>
        /// <param name="partialData">
        /// Partial response data.
        /// </param>
        /// <param name="offset">
        /// Offset within the array to start reading bytes from.
        /// </param>
        /// <param name="length">
        /// Number of bytes to be read from the array.
        /// </param>
        /// <returns></returns>
        public static int ExpectedResponseLength(byte[] partialData, int offset, int length)
        {
            if (partialData == null)
            {
                throw new ArgumentNullException("partialData");
            }
            if (offset < 0 || offset > partialData.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            if (length < 0 || offset + length > partialData.Length)
            {
                throw new ArgumentOutOfRangeException("length");
            }
            // With fewer than 2 bytes the length byte is not known yet, so the caller is told to
            // read the 2-byte header first.
            if (length < 2)
            {
                return 2; // header
            }

            // Header plus the announced payload. For example, 70 03 gives 5 bytes in total.
            return 2 + partialData[offset + 1]; // header + payload
        }

        /// <summary>
        /// Get the payload of the response as a boolean value.
        /// </summary>
        /// <returns>
        /// Boolean payload.
        /// </returns>
        public bool GetPayloadAsBool()
        {
            int value = _payloadStream.ReadByte();
            if (value < 0)
            {
                throw new ProtocolException("Boolean payload expected in response.");
            }
            // Only 0 and 1 are accepted. Any other byte is treated as malformed rather than as
            // true.
            if (value > 0x01)
            {
                throw new ProtocolException("Boolean payload out of range.");
            }

            return (value == 0x01);
        }

        /// <summary>
        /// Get the payload of the response as a single byte.
        /// </summary>
        /// <returns>
        /// Byte payload.
        /// </returns>
        public byte GetPayloadAsByte()
        {
            int value = _payloadStream.ReadByte();
            if (value < 0)
            {
                throw new ProtocolException("Single byte payload expected in response.");
            }
            return (byte) value;
        }

        /// <summary>
        /// Get the payload of the response as an array of bytes.
        /// </summary>
        /// <param name="count">
        /// Number of bytes to return from the payload.
        /// </param>
        /// <returns>
        /// Byte array payload.
        /// </returns>
        public byte[] GetPayloadAsByteArray(int count)
        {
            // Checks the remaining bytes up front, so a short payload throws without moving the
            // position.
            if (_payloadStream.Position + count > _payloadStream.Length)
            {
                throw new ProtocolException("Byte array payload of length " + count + " expected in response.");
            }
            byte[] value = new byte[count];
            _payloadStream.Read(value, 0, value.Length);
            return value;
        }
        
        /// <summary>
        /// Get the payload of the response as a short integer.
        /// </summary>
        /// <returns>
        /// Short integer payload.
        /// </returns>
        public short GetPayloadAsShort()
        {
            if (_payloadStream.Position + 2 > _payloadStream.Length)
            {
                throw new ProtocolException("Short integer payload expected in response.");
            }
            byte[] bytes = new byte[2];
            _payloadStream.Read(bytes, 0, bytes.Length);
            // Big-endian, the reverse of Request.AddPayload(short). FF FE gives -2.
            return (short) ((bytes[0] << 8) | (bytes[1] << 0));
        }

        /// <summary>
        /// Get the payload of the response as an integer.
        /// </summary>
        /// <returns>
        /// Integer payload.
        /// </returns>
        public int GetPayloadAsInt()
        {
            if (_payloadStream.Position + 4 > _payloadStream.Length)
            {
                throw new ProtocolException("Integer payload expected in response.");
            }
            byte[] bytes = new byte[4];
            _payloadStream.Read(bytes, 0, bytes.Length);
            // Big-endian, the reverse of Request.AddPayload(int).
            return (bytes[0] << 24) | (bytes[1] << 16) | (bytes[2] << 8) | (bytes[3] << 0);
        }

        /// <summary>
        /// Get the payload of a response as a null-terminated string.
        /// </summary>
        /// <returns>
        /// String payload.
        /// </returns>
        public string GetPayloadAsString()
        {
            long prevPos = _payloadStream.Position;
            if (_payloadStream.Length <= prevPos)
            {
                throw new ProtocolException("String payload expected in response.");
            }

            // A string can take at most the remaining payload, terminator included. A leading zero
            // byte yields an empty string.
            byte[] buf = new byte[_payloadStream.Length - prevPos];
            int len;
            for (len = 0; len < buf.Length; len++)
            {
                // On success the position ends just past the terminator, so the next value follows
                // directly.
                byte b = (byte) _payloadStream.ReadByte();
                if (b == 0)
                {
                    break;
                }
                buf[len] = b;
            }
            if (len >= buf.Length)
            {
                // Restores the position when no terminator is found, so a failed read consumes
                // nothing.
                _payloadStream.Seek(prevPos, SeekOrigin.Begin);
                throw new ProtocolException("String payload expected, trailing null byte not found.");
            }

            return Encoding.UTF8.GetString(buf, 0, len);
        }

        /// <summary>
        /// Get the payload of a response as a string prefixed with its length as a byte value.
        /// </summary>
        /// <returns>
        /// String payload.
        /// </returns>
        public string GetPayloadAsLengthPrefixedString()
        {
            // If the array read fails, the length byte has already been consumed. A prefix of 0
            // yields an empty string.
            byte len = GetPayloadAsByte();
            byte[] buf = GetPayloadAsByteArray(len);
            return Encoding.UTF8.GetString(buf, 0, len);
        }

        /// <summary>
        /// Turn on descrambling the payload of the response.
        /// </summary>
        /// <param name="key">
        /// Key value to descramble the received response with.
        /// </param>
        /// <returns>
        /// Response instance to allow for fluent access.
        /// </returns>
        public Response Descramble(byte key)
        {
            // Descrambling twice would corrupt the payload, so a second call is refused.
            if (_descrambled)
            {
                throw new InvalidOperationException("Response already descrambled.");
            }

            // The whole payload is descrambled, including bytes already read. The current read
            // position carries over to the new stream.
            byte[] byteArray = _payloadStream.ToArray();
            Scrambling.Descramble(key, byteArray, 0, byteArray.Length);

            MemoryStream descrambledPayload = new MemoryStream(byteArray, false);
            descrambledPayload.Seek(_payloadStream.Position, SeekOrigin.Begin);
            _payloadStream = descrambledPayload;
            _descrambled = true;

            return this;
        }

        private void Parse(byte[] data)
        {
            if (data == null || data.Length < 2)
            {
                throw new ProtocolException("Response is too short");
            }

            // The high nibble must be the 0x7 start code that requests also use. The low nibble
            // carries the state.
            if ((data[0] & 0xf0) != 0x70)
            {
                throw new ProtocolException("Response has unknown start code");
            }

            byte length = data[1];
            // Only the announced payload length is used, and any extra trailing bytes are ignored.
            if (length + 2 > data.Length)
            {
                throw new ProtocolException("Response is missing payload");
            }

            int state = data[0] & 0x0f;
            State = (ResponseState) state;
            // Wraps the received array without copying. The payload starts after the 2-byte
            // header.
            _payloadStream = new MemoryStream(data, 2, length, false);
        }
    }
}
