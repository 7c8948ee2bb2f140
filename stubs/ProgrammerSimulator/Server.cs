// Stand-in for the programmer device (not a real device): the TCP side, which cuts each
// connection's bytes into request frames and sends back the simulator's answers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Brilavel.EsuControl.Core.Communication.Protocol;

namespace Brilavel.EsuControl.ProgrammerSimulator
{
    /// <summary>
    /// Listens on 127.0.0.1 and serves each connection on its own thread until EOF or a socket
    /// error.
    /// </summary>
    internal class Server : IDisposable
    {
        private readonly Simulator _simulator;
        private readonly TcpListener _listener;
        private readonly List<TcpClient> _clients = new List<TcpClient>();
        private bool _stopped;

        public Server(Simulator simulator, int port)
        {
            if (simulator == null)
                throw new ArgumentNullException("simulator");

            _simulator = simulator;
            _listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port
        {
            get { return ((IPEndPoint)_listener.LocalEndpoint).Port; }
        }

        public void Start()
        {
            _listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "Simulator accept" }.Start();
        }

        public void Dispose()
        {
            lock (_clients)
            {
                _stopped = true;
                _listener.Stop();
                foreach (TcpClient client in _clients)
                {
                    client.Close();
                }
                _clients.Clear();
            }
        }

        private void Accept()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (Exception e) when (IsClosed(e))
                {
                    return;
                }

                lock (_clients)
                {
                    if (_stopped)
                    {
                        client.Close();
                        return;
                    }
                    _clients.Add(client);
                }
                new Thread(() => Serve(client)) { IsBackground = true, Name = "Simulator connection" }.Start();
            }
        }

        private void Serve(TcpClient client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] frame;
                while ((frame = ReadFrame(stream)) != null)
                {
                    byte[] response = _simulator.Answer(frame, client);
                    stream.Write(response, 0, response.Length);
                }
            }
            catch (Exception e) when (IsClosed(e))
            {
            }
            finally
            {
                lock (_clients)
                {
                    _clients.Remove(client);
                }
                client.Close();
                _simulator.Disconnected(client);
            }
        }

        /// <summary>
        /// Reads one request frame; a byte without the 0x7 start code is a frame of its own.
        /// </summary>
        /// <returns>The frame, or null at EOF.</returns>
        private static byte[] ReadFrame(Stream stream)
        {
            int start = stream.ReadByte();
            if (start < 0)
                return null;
            if ((start & 0xF0) != 0x70)
                return new[] { (byte)start };

            // [4-byte address for OutletRemote], parameter, length
            int header = (start & 0x0F) == (int)RequestClassId.OutletRemote ? 6 : 2;
            byte[] frame = new byte[1 + header];
            frame[0] = (byte)start;
            stream.ReadExactly(frame, 1, header);

            int length = frame[header];
            Array.Resize(ref frame, 1 + header + length);
            stream.ReadExactly(frame, 1 + header, length);
            return frame;
        }

        private static bool IsClosed(Exception e)
        {
            return e is IOException || e is SocketException || e is ObjectDisposedException || e is InvalidOperationException;
        }
    }
}
