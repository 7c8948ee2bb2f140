/*
 * Turns the app's suspend and resume notifications into SuspendCommunication and
 * ResumeCommunication. The constructor subscribes to the monitor, and each notification raises the
 * matching event when it has subscribers. A subscriber added while suspended is not told of the
 * earlier suspend.
 */
using System;

using Brilavel.EsuControl.Core.Communication.Communicator;

namespace Brilavel.EsuControl.Core.Application
{
    /// <summary>
    /// Suspends communication while the app is suspended.
    /// </summary>
    public class CommunicationSuspensionTrigger : ICommunicationSuspensionTrigger
    {
        public CommunicationSuspensionTrigger(ISuspendResumeMonitor suspendResumeMonitor)
        {
            if (suspendResumeMonitor == null)
            {
                throw new ArgumentNullException("suspendResumeMonitor");
            }

            // Nothing here unsubscribes, so the monitor keeps this object reachable while it
            // lives.
            suspendResumeMonitor.Suspending += OnSuspending;
            suspendResumeMonitor.Resuming += OnResuming;
        }

        public event Action SuspendCommunication;
        public event Action ResumeCommunication;

        private void OnSuspending()
        {
            CallAction(SuspendCommunication);
        }

        private void OnResuming()
        {
            CallAction(ResumeCommunication);
        }

        private void CallAction(Action action)
        {
            if (action != null)
            {
                action();
            }
        }
    }
}
