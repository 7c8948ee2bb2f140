/*
 * Declares a single factory method that creates a transmitter from a URI string.
 */
namespace Brilavel.EsuControl.Core.Communication.Transmitter
{
  public interface ITransmitterFactory
  {
    ITransmitter CreateTransmitterFromUri(string uri);
  }
}
