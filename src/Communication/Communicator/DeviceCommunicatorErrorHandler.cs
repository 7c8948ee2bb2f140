/*
 * Defines three parameterless notification delegates, one each for protocol, response and
 * transmitter errors.
 */
namespace Brilavel.EsuControl.Core.Communication.Communicator
{
  public delegate void DeviceCommunicatorProtocolErrorNotification();
  public delegate void DeviceCommunicatorResponseErrorNotification();
  public delegate void DeviceCommunicatorTransmitterErrorNotification();
}
