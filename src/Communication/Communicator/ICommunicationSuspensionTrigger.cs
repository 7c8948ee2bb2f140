/*
 * Exposes suspend and resume communication signals as parameterless Action events for listeners.
 */
using System;

namespace Brilavel.EsuControl.Core.Communication.Communicator
{
  public interface ICommunicationSuspensionTrigger
  {
    event Action SuspendCommunication;
    event Action ResumeCommunication;
  }
}
