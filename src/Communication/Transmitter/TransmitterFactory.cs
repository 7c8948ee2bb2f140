using System;

namespace Brilavel.EsuControl.Core.Communication.Transmitter
{
    /// <summary>
    /// Makes a transmitter from a programmer URI: tcp://host:port/ or serial://name/.
    /// </summary>
    public class TransmitterFactory : ITransmitterFactory
    {
        private const string _serialPrefix = "serial://";

        public ITransmitter CreateTransmitterFromUri(string uri)
        {
            if (uri == null)
                throw new ArgumentNullException("uri");

            // The port name is taken as it stands: System.Uri would lower-case COM1 and can't take
            // /dev/ttyUSB0 as a host.
            if (uri.StartsWith(_serialPrefix, StringComparison.Ordinal) && uri.EndsWith("/", StringComparison.Ordinal) && uri.Length > _serialPrefix.Length + 1)
                return new SerialTransmitter(uri.Substring(_serialPrefix.Length, uri.Length - _serialPrefix.Length - 1));

            Uri tcpUri;
            if (Uri.TryCreate(uri, UriKind.Absolute, out tcpUri) && tcpUri.Scheme == "tcp" && tcpUri.Port > 0)
                return new TcpTransmitter(tcpUri.Host, tcpUri.Port);

            throw new TransmitterException(string.Format("Unsupported programmer URI: {0}", uri));
        }
    }
}
