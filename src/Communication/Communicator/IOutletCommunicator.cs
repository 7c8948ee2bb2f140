/*
 * Declares asynchronous outlet operations for reading config and info, writing config, and
 * setting, checking or resetting the PIN. An InfoAvailable event delivering OutletInformation sits
 * beside a start and stop pair for info polling.
 */
using System;
using System.Threading.Tasks;

namespace Brilavel.EsuControl.Core.Communication.Communicator
{
  public delegate void NotifyOutletInfoAvailableEventHandler(OutletInformation outletInfo);

  public interface IOutletCommunicator : IDisposable
  {
    event NotifyOutletInfoAvailableEventHandler InfoAvailable;

    Task<OutletConfig> GetConfig();
    Task<OutletInformation> GetInfo();
    /// <summary>
    /// The pin parameter defaults to -1 when the caller passes none, and SetPinCode's oldPin uses
    /// the same default.
    /// </summary>
    Task SetConfig(OutletConfig config, DateTime lastProgrammed, int pin = -1);
    Task SetPinCode(int newPin, int oldPin = -1);
    Task<bool> CheckPinCode(int pin);
    Task ResetToFactoryDefaults(DateTime lastProgrammed);

    void StartInfoPolling();
    void StopInfoPolling();

    /// <summary>
    /// Redeclares Dispose with new, which hides the inherited IDisposable member when called
    /// through this interface.
    /// </summary>
    new void Dispose();
  }
}
