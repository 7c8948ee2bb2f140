// Stand-in for the platform's Wi-Fi settings: prints that they open.
using System;

using Brilavel.EsuControl.Core.Application;

namespace Brilavel.EsuControl.Example
{
    public class ConsoleWifiManager : IWifiManager
    {
        public void OpenSystemSettings()
        {
            Console.WriteLine("The system's Wi-Fi settings open.");
        }
    }
}
