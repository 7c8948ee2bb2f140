/*
 * Pairs the programmer's IP and Wi-Fi settings in one read-only object; neither part is checked
 * for null.
 */
namespace Brilavel.EsuControl.Core
{
    public class ProgrammerNetworkConfig
    {
        public ProgrammerNetworkConfig(ProgrammerIpConfig ip, ProgrammerWifiConfig wifi)
        {
            Ip = ip;
            Wifi = wifi;
        }

        public ProgrammerIpConfig Ip { get; private set; }
        public ProgrammerWifiConfig Wifi { get; private set; }
    }
}
