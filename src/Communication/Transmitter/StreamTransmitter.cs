using System;
using System.IO;
using System.Threading;
using Brilavel.EsuControl.Core.Communication.Protocol;

namespace Brilavel.EsuControl.Core.Communication.Transmitter
{
    /// <summary>
    /// Sends one request at a time over a connection that is opened by the first request. Any
    /// failure closes the connection, so the next request opens it again.
    /// </summary>
    public abstract class StreamTransmitter<TConnection> : ITransmitter where TConnection : class, IDisposable
    {
        protected const int _connectTimeout = 1000;
        protected const int _responseTimeout = 2000;

        private readonly object _requestLock = new object();
        private TConnection _connection;
        private volatile bool _disposed;

        public Response SendRequest(Request request)
        {
            if (request == null)
                throw new ArgumentNullException("request");

            byte[] requestData = request.ToArray();
            byte[] responseData = new byte[2];
            lock (_requestLock)
            {
                try
                {
                    Stream stream = GetStream(Connect());
                    stream.Write(requestData, 0, requestData.Length);
                    ReadFully(stream, responseData, 0);
                    Array.Resize(ref responseData, Response.ExpectedResponseLength(responseData, 0, responseData.Length));
                    ReadFully(stream, responseData, 2);
                }
                catch (Exception ex)
                {
                    Close();
                    throw new TransmitterException("Request failed.", ex);
                }
            }

            return new Response(responseData);
        }

        public void Suspend()
        {
            Close();
        }

        /// <summary>
        /// Does not wait for a request in progress: closing its connection makes it fail.
        /// </summary>
        public void Dispose()
        {
            _disposed = true;
            Close();
        }

        /// <summary>
        /// Opens the connection within the time limits.
        /// </summary>
        protected abstract TConnection Open();

        protected abstract Stream GetStream(TConnection connection);

        private TConnection Connect()
        {
            if (_disposed)
                throw new ObjectDisposedException(GetType().Name);

            TConnection connection = _connection;
            if (connection == null)
            {
                connection = Open();
                _connection = connection;
                // A Dispose that ran while opening may have found no connection to close.
                if (_disposed)
                    Close();
            }

            return connection;
        }

        private void Close()
        {
            TConnection connection = Interlocked.Exchange(ref _connection, null);
            if (connection != null)
                connection.Dispose();
        }

        private static void ReadFully(Stream stream, byte[] buffer, int offset)
        {
            while (offset < buffer.Length)
            {
                int count = stream.Read(buffer, offset, buffer.Length - offset);
                if (count <= 0)
                    throw new EndOfStreamException("Connection closed by the programmer.");

                offset += count;
            }
        }
    }
}
