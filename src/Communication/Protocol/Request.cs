using System;
using System.IO;
using System.Linq;
using System.Text;

namespace Brilavel.EsuControl.Core.Communication.Protocol
{
    /// <summary>
    /// Request to an Brilavel device.
    /// </summary>
    public class Request
    {
        /// <summary>
        /// Holds the unscrambled frame: header, one length byte, then payload. The length byte is
        /// filled in only by ToArray.
        /// </summary>
        private readonly MemoryStream _byteStream;
        /// <summary>
        /// Index of the payload length byte. Everything after it is payload.
        /// </summary>
        private int _byteStreamPayloadLengthPos;
        private byte _scrambleKey;
        private bool _scramble;

        /// <summary>
        /// Construct a new request to the specified device parameter.
        /// </summary>
        /// <param name="classId">
        /// Class of the parameter to read/write.
        /// </param>
        /// <param name="parameterId">
        /// Id of the parameter to read/write.
        /// </param>
        /// <param name="write">
        /// <c>true</c> to create a write request.
        /// <c>false</c> to create a read request.
        /// </param>
        /// <param name="address">
        /// The address of the communication partner.
        /// </param>
        public Request(RequestClassId classId, int parameterId, bool write, int address = 0)
        {
            // Only outlet classes may carry an address. A nonzero address turns Outlet into
            // OutletRemote, any other class is rejected, and OutletRemote without an address is
            // rejected too.
            if (address != 0)
            {
                if (classId == RequestClassId.Outlet)
                {
                    classId = RequestClassId.OutletRemote;
                }
                else if (classId != RequestClassId.OutletRemote)
                {
                    throw new ProtocolException("Specified ClassId cannot be used with an address");
                }
            }
            else if (classId == RequestClassId.OutletRemote)
            {
                throw new ProtocolException("Address missing for ClassId OutletRemote");
            }

            Class = classId;
            Parameter = parameterId;
            Write = write;
            Address = address;

            _byteStream = new MemoryStream(256);
            // Writes the header now, so every AddPayload call appends after the length
            // placeholder.
            WriteHeader();
        }

        /// <summary>
        /// Request parameter class.
        /// </summary>
        public RequestClassId Class
        {
            get;
            private set;
        }

        /// <summary>
        /// Request parameter id.
        /// </summary>
        public int Parameter
        {
            get;
            private set;
        }

        /// <summary>
        /// Write request (<c>true</c>) or read request (<c>false</c>).
        /// </summary>
        public bool Write
        {
            get;
            private set;
        }

        /// <summary>
        /// Address of the parameter within its parent component or the address of the communication partner.
        /// </summary>
        public int Address
        {
            get;
            private set;
        }

        /// <summary>
        /// Add a boolean value as payload to the request.
        /// </summary>
        /// <param name="payload">
        /// Boolean value to write.
        /// </param>
        public void AddPayload(bool payload)
        {
            _byteStream.WriteByte((byte) (payload ? 1 : 0));
        }

        /// <summary>
        /// Add a byte value as payload to the request.
        /// </summary>
        /// <param name="payload">
        /// Byte value to write.
        /// </param>
        public void AddPayload(byte payload)
        {
            _byteStream.WriteByte(payload);
        }

        /// <summary>
        /// Add a byte array as payload to the request.
        /// </summary>
        /// <param name="payload">
        /// Byte array to write.
        /// </param>
        /// <param name="offset">
        /// Offset within the specified array to start copying from.
        /// </param>
        /// <param name="count">
        /// Number of bytes to copy. If specified as a negative 
        /// value, all bytes starting from within the array at 
        /// the specified offset.
        /// </param>
        public void AddPayload(byte[] payload, int offset = 0, int count = -1)
        {
            if (offset < 0)
            {
                throw new ArgumentOutOfRangeException("offset");
            }
            else if (offset > payload.Length)
            {
                throw new ArgumentOutOfRangeException("offset");
            }

            if (count < 0)
            {
                // A negative count takes the rest of the array from offset. For example, a 10-byte
                // array at offset 4 gives 6 bytes.
                count = payload.Length - offset;
            }

            _byteStream.Write(payload, offset, count);
        }

        /// <summary>
        /// Add a short integer value as payload to the request.
        /// </summary>
        /// <param name="payload">
        /// Short integer value to write.
        /// </param>
        public void AddPayload(short payload)
        {
            // Big-endian, high byte first. For example, -2 is written as FF FE.
            _byteStream.WriteByte((byte) ((payload & 0xff00) >> 8));
            _byteStream.WriteByte((byte) ((payload & 0x00ff) >> 0));
        }

        /// <summary>
        /// Add an integer value as payload to the request.
        /// </summary>
        /// <param name="payload">
        /// Integer value to write.
        /// </param>
        public void AddPayload(int payload)
        {
            // Big-endian, high byte first. For example, 0x01020304 is written as 01 02 03 04.
            _byteStream.WriteByte((byte) ((payload & 0xff000000) >> 24));
            _byteStream.WriteByte((byte) ((payload & 0x00ff0000) >> 16));
            _byteStream.WriteByte((byte) ((payload & 0x0000ff00) >> 8));
            _byteStream.WriteByte((byte) ((payload & 0x000000ff) >> 0));
        }

        /// <summary>
        /// Add a string value as payload to the request.
        /// </summary>
        /// <param name="payload">
        /// String value to write.
        /// </param>
        /// <param name="lengthPrefixed">
        /// Prefix the string with its length and drop its null termination.
        /// </param>
        public void AddPayload(string payload, bool lengthPrefixed = false)
        {
            if (lengthPrefixed)
            {
                // The limit counts UTF-8 bytes, not characters, because the prefix is a single
                // byte holding the encoded size. Multi-byte characters therefore reach the 255
                // limit sooner.
                var byteCount = Encoding.UTF8.GetByteCount(payload);
                if (byteCount > 255)
                {
                    throw new ArgumentException("String payload too large.", "payload");
                }

                _byteStream.WriteByte((byte) byteCount);
            }
            else if (!payload.EndsWith("\0", StringComparison.Ordinal))
            {
                payload += "\0";
            }

            var byteRepresentation = Encoding.UTF8.GetBytes(payload);
            _byteStream.Write(byteRepresentation, 0, byteRepresentation.Length);
        }

        /// <summary>
        /// Turn on scrambling for the request.
        /// </summary>
        /// <param name="key">
        /// Key value to scramble the request with.
        /// </param>
        /// <returns>
        /// Request instance to allow for fluent building.
        /// </returns>
        public Request Scramble(byte key)
        {
            // Only stores the key. Scrambling is applied to the array that ToArray returns, never
            // to the stored stream.
            _scramble = true;
            _scrambleKey = key;
            return this;
        }

        private void WriteHeader()
        {
            // The high nibble 0x7 is the start code that Response.Parse checks. The class goes in
            // the low nibble.
            _byteStream.WriteByte((byte) (0x70 | (int) Class));

            // Only OutletRemote frames carry the 4-byte big-endian address between the class byte
            // and the parameter byte.
            if (Class == RequestClassId.OutletRemote)
            {
                _byteStream.WriteByte((byte) ((Address & 0xff000000) >> 24));
                _byteStream.WriteByte((byte) ((Address & 0x00ff0000) >> 16));
                _byteStream.WriteByte((byte) ((Address & 0x0000ff00) >> 8));
                _byteStream.WriteByte((byte) ((Address & 0x000000ff) >> 0));
            }

            // The bit 0x80 marks a write and 0x40 a read. These are combined with the low 8 bits
            // of the parameter id. A read of parameter 5 gives 0x45.
            _byteStream.WriteByte((byte) ((Write ? 0x80 : 0x40) | (Parameter & 0xff)));
            // Remembered so ToArray can seek back and patch the real payload length.
            _byteStreamPayloadLengthPos = (int) _byteStream.Position;
            // Placeholder for the payload length, overwritten by ToArray.
            _byteStream.WriteByte(0);
        }

        /// <summary>
        /// Turn the request into an array of bytes.
        /// </summary>
        /// <returns>
        /// Byte array to send to the device.
        /// </returns>
        public byte[] ToArray()
        {
            // Payload is everything after the length byte. A frame of 3 header bytes plus 4
            // payload bytes gives length 4. The single length byte caps it at 255.
            var lengthPayload = _byteStream.Length - _byteStreamPayloadLengthPos - 1;
            if (lengthPayload > 0xff)
            {
                throw new ProtocolException("Request payload too big.");
            }

            // Patches the length byte in place, then returns to the end. This lets further
            // AddPayload calls append, and lets ToArray be called again with a correct length.
            _byteStream.Seek(_byteStreamPayloadLengthPos, SeekOrigin.Begin);
            _byteStream.WriteByte((byte) lengthPayload);
            _byteStream.Seek(0, SeekOrigin.End);

            var array = _byteStream.ToArray();
            if (_scramble)
            {
                // Scrambles only the payload of the copied array. The header and length byte stay
                // readable, and the stream itself stays unscrambled, so repeated calls scramble
                // from the same source.
                var offset = _byteStreamPayloadLengthPos + 1;
                Scrambling.Scramble(_scrambleKey, array, offset, (int) _byteStream.Length - offset);
            }
            return array;
        }
    }
}
