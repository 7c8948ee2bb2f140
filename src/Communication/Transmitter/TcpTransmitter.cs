using System;
using System.IO;
using System.Net.Sockets;
using Brilavel.EsuControl.Core.Common;

namespace Brilavel.EsuControl.Core.Communication.Transmitter
{
    /// <summary>
    /// Talks to the programmer over a TCP connection.
    /// </summary>
    public class TcpTransmitter : StreamTransmitter<TcpClient>
    {
        private readonly string _host;
        private readonly int _port;

        public TcpTransmitter(string host, int port)
        {
            if (host == null)
                throw new ArgumentNullException("host");

            _host = host;
            _port = port;
        }

        protected override TcpClient Open()
        {
            TcpClient client = new TcpClient();
            try
            {
                if (!client.ConnectAsync(_host, _port).IgnoreExceptions().Wait(ConnectTimeout))
                    throw new TimeoutException("Connection timed out.");

                client.ReceiveTimeout = ResponseTimeout;
                client.SendTimeout = ResponseTimeout;
                return client;
            }
            catch
            {
                client.Dispose();
                throw;
            }
        }

        protected override Stream GetStream(TcpClient connection)
        {
            return connection.GetStream();
        }
    }
}
