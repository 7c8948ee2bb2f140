/*
 * Declares an outlet's read-only properties with change notification. It also declares
 * asynchronous operations that commit a config, set or check a PIN, and reset the outlet to
 * factory defaults.
 */
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Brilavel.EsuControl.Core.Domain
{
  public interface IOutlet : INotifyPropertyChanged
  {
    OutletType Type { get; }
    int SerialNumber { get; }
    int ProductNumber { get; }
    string Version { get; }
    DateTime LastProgrammed { get; }
    OutletStatusFlags Status { get; }
    bool PinCodeProtected { get; }
    OutletConfig Config { get; }

    /// <summary>
    /// The pin parameter defaults to -1, the same default IOutletCommunicator.SetConfig uses.
    /// </summary>
    Task CommitConfig(OutletConfig config, int pin = -1);

    Task SetPinCode(int newPin, int oldPin = -1);
    Task<bool> CheckPinCode(int pin);
    Task ResetToFactoryDefaults();
  }
}
