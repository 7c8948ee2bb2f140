// Stand-in for the platform's USB serial device watch: the machine's serial ports.
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Ports;

using Brilavel.EsuControl.Core.Application;

namespace Brilavel.EsuControl.Example
{
    /// <summary>
    /// The ports are read anew on every get, so no change is ever notified.
    /// </summary>
    public class SerialPortUartMonitor : IUartMonitor
    {
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
            }
            remove
            {
            }
        }

        public IList<string> UartsAvailable
        {
            get
            {
                return SerialPort.GetPortNames();
            }
        }
    }
}
