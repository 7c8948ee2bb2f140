/*
 * Exposes start, suspend and resume notifications as parameterless Action events that subscribers
 * attach to.
 */
using System;

namespace Brilavel.EsuControl.Core.Application
{
  public interface ISuspendResumeMonitor
  {
    event Action Starting;
    event Action Suspending;
    event Action Resuming;
  }
}
