/*
 * Declares a synchronous call that turns a Request into a Response, plus Suspend, on a disposable
 * transmitter.
 */
using Brilavel.EsuControl.Core.Communication.Protocol;
using System;

namespace Brilavel.EsuControl.Core.Communication.Transmitter
{
  public interface ITransmitter : IDisposable
  {
    Response SendRequest(Request request);
    void Suspend();
  }
}
