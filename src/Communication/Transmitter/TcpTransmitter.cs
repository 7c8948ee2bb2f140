using System;
using System.IO;
using System.Net.Sockets;
using System.Threading;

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
                // A blocking connect needs no pool thread to complete (waiting on an asynchronous one
                // can starve the pool, which the polling communicators keep busy); the timer only
                // ends one that takes too long.
                using (new Timer(state => client.Dispose(), null, _connectTimeout, Timeout.Infinite))
                    client.Connect(_host, _port);

                client.ReceiveTimeout = _responseTimeout;
                client.SendTimeout = _responseTimeout;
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
