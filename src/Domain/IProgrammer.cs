/*
 * Declares a programmer's read-only state with change notification, along with two asynchronous
 * commits, one for system config and one for network config.
 */
using System.ComponentModel;
using System.Threading.Tasks;

namespace Brilavel.EsuControl.Core.Domain
{
  public interface IProgrammer : INotifyPropertyChanged
  {
    ProgrammerType ProgrammerType { get; }
    string SerialNumber { get; }
    string SoftwareVersion { get; }
    string HardwareVersion { get; }
    int ChargeOfBattery { get; }
    bool IsBatteryCharging { get; }
    bool IntelligentPowerSavingEnabled { get; }

    ProgrammerIpConfig IpConfig { get; }
    ProgrammerWifiConfig WifiConfig { get; }

    Task CommitSystemConfig(ProgrammerSystemConfig systemConfig);
    /// <summary>
    /// Network settings are committed as separate IP and Wi-Fi objects, whereas
    /// IProgrammerCommunicator takes a single ProgrammerNetworkConfig.
    /// </summary>
    Task CommitNetworkConfig(ProgrammerIpConfig ipConfig, ProgrammerWifiConfig wifiConfig);
  }
}
