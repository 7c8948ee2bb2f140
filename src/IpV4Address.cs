/*
 * Holds an IPv4 address as four bytes that callers cannot reach. The constructor copies the array
 * it gets and GetBytes returns a new copy, so changing either array leaves the address as it was.
 * Parse builds an address from dotted text through the array constructor, and ToString joins the
 * bytes back with dots.
 */
using System;
using System.Globalization;

namespace Brilavel.EsuControl.Core
{
    public class IpV4Address
    {
        private readonly byte[] _bytes;

        public IpV4Address(byte b0, byte b1, byte b2, byte b3)
            : this(new[] { b0, b1, b2, b3 })
        {
        }

        public IpV4Address(byte[] bytes)
        {
            if (bytes == null)
                throw new ArgumentNullException("bytes");
            if (bytes.Length != 4)
                throw new ArgumentException("An IPv4 address has 4 bytes.", "bytes");

            _bytes = (byte[])bytes.Clone();
        }

        /// <summary>
        /// Parses the dotted form, e.g. 172.31.0.1; anything else throws a FormatException or, for a
        /// part above 255, an OverflowException.
        /// </summary>
        public static IpV4Address Parse(string address)
        {
            if (address == null)
                throw new ArgumentNullException("address");

            string[] parts = address.Split('.');
            // Split keeps empty parts, so "1.2.3.4." gives five parts and is refused here.
            if (parts.Length != 4)
                throw new FormatException("An IPv4 address has four parts.");

            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
            {
                // NumberStyles.None allows digits only. A sign, a space or an empty part, as in
                // "172..0.1", throws FormatException, while "010" is read as 10.
                bytes[i] = byte.Parse(parts[i], NumberStyles.None, CultureInfo.InvariantCulture);
            }
            return new IpV4Address(bytes);
        }

        public byte[] GetBytes()
        {
            return (byte[])_bytes.Clone();
        }

        public override string ToString()
        {
            return string.Join(".", _bytes);
        }
    }
}
