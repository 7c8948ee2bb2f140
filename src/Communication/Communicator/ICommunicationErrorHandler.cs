/*
 * Declares two error callbacks, one for protocol errors and one for client errors.
 */
namespace Brilavel.EsuControl.Core.Communication.Communicator
{
  public interface ICommunicationErrorHandler
  {
    void HandleProtocolError();
    void HandleClientError();
  }
}
