using System;
using System.IO;
using System.IO.Ports;

namespace Brilavel.EsuControl.Core.Communication.Transmitter
{
    /// <summary>
    /// Talks to the programmer over a serial line, 115200 baud 8N1.
    /// </summary>
    public class SerialTransmitter : StreamTransmitter<SerialPort>
    {
        private const int _baudRate = 115200;

        private readonly string _portName;

        /// <param name="portName">The port as the Uart preference holds it, e.g. COM1 or /dev/ttyUSB0.</param>
        public SerialTransmitter(string portName)
        {
            if (portName == null)
                throw new ArgumentNullException("portName");

            _portName = portName;
        }

        protected override SerialPort Open()
        {
            SerialPort port = new SerialPort(_portName, _baudRate, Parity.None, 8, StopBits.One);
            port.ReadTimeout = _responseTimeout;
            port.WriteTimeout = _responseTimeout;
            port.Open();
            return port;
        }

        protected override Stream GetStream(SerialPort connection)
        {
            return connection.BaseStream;
        }
    }
}
