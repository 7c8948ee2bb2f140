/*
 * Groups a programmer's IP settings: the DHCP flag and three addresses. The addresses are stored
 * as the same objects, unchecked, and may be null.
 */
namespace Brilavel.EsuControl.Core
{
    public class ProgrammerIpConfig
    {
        public ProgrammerIpConfig(bool dhcpEnabled, IpV4Address address, IpV4Address subnetMask, IpV4Address gateway)
        {
            DhcpEnabled = dhcpEnabled;
            Address = address;
            SubnetMask = subnetMask;
            Gateway = gateway;
        }

        public bool DhcpEnabled { get; private set; }
        public IpV4Address Address { get; private set; }
        public IpV4Address SubnetMask { get; private set; }
        public IpV4Address Gateway { get; private set; }
    }
}
