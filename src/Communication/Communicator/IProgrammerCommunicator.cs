/*
 * Declares asynchronous programmer operations that read info, read and write system config, and
 * read and write network config. It also exposes four events: three parameterless error
 * notifications and InfoAvailable, which carries ProgrammerInformation and sits beside a start and
 * stop pair for info polling.
 */
using System;
using System.Threading.Tasks;

namespace Brilavel.EsuControl.Core.Communication.Communicator
{
  public delegate void NotifyProgrammerInfoAvailableEventHandler(ProgrammerInformation programmerInfo);

  public interface IProgrammerCommunicator : IDisposable
  {
    /// <summary>
    /// Each error event uses one of the three communicator error delegates, so every handler takes
    /// no arguments.
    /// </summary>
    event DeviceCommunicatorResponseErrorNotification ResponseError;
    event DeviceCommunicatorProtocolErrorNotification ProtocolError;
    event DeviceCommunicatorTransmitterErrorNotification TransmitterError;
    event NotifyProgrammerInfoAvailableEventHandler InfoAvailable;

    Task<ProgrammerInformation> GetInfo();
    Task<ProgrammerSystemConfig> GetSystemConfig();
    Task SetSystemConfig(ProgrammerSystemConfig systemConfig);
    Task<ProgrammerNetworkConfig> GetNetworkConfig();
    Task SetNetworkConfig(ProgrammerNetworkConfig networkConfig);

    void StartInfoPolling();
    void StopInfoPolling();

    /// <summary>
    /// Redeclares Dispose with new, which hides the inherited IDisposable member when called
    /// through this interface.
    /// </summary>
    new void Dispose();
  }
}
