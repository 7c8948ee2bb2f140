/*
 * Turns the platform's start, suspend and resume calls into Starting, Suspending and Resuming
 * events, holding back Starting until the terms of use are accepted. A private state enum admits
 * each transition from only one state: NotStarted to Started or WaitingForTermsOfUse, Started to
 * Suspended, and Suspended back to Started. A call made in any other state is ignored.
 */
using System;
using System.ComponentModel;

using Brilavel.CrossMvvm.Core.Common;

namespace Brilavel.EsuControl.Core.Application
{
    public class SuspendResumeMonitor : ISuspendResumeMonitor, ISuspendResumeActivator
    {
        private readonly ITermsOfUseAcceptance _termsOfUseAcceptance;
        private State _state = State.NotStarted;

        public SuspendResumeMonitor(ITermsOfUseAcceptance termsOfUseAcceptance)
        {
            if (termsOfUseAcceptance == null)
            {
                throw new ArgumentNullException("termsOfUseAcceptance");
            }

            _termsOfUseAcceptance = termsOfUseAcceptance;
            // Any change notification from the acceptance object rechecks the state, so Starting
            // is raised at most once from the waiting state.
            WeakEventHandling.Subscribe(_termsOfUseAcceptance, this, l => l.OnTermsOfUseAccepted);
        }

        public event Action Starting;
        public event Action Suspending;
        public event Action Resuming;

        public void AppStarting()
        {
            if (_state == State.NotStarted)
            {
                if (_termsOfUseAcceptance.TermsOfUseAccepted)
                {
                    _state = State.Started;
                    CallAction(Starting);
                }
                else
                {
                    // While waiting, suspend and resume calls do nothing, since they require
                    // Started or Suspended.
                    _state = State.WaitingForTermsOfUse;
                }
            }
        }

        public void AppSuspending()
        {
            if (_state == State.Started)
            {
                _state = State.Suspended;
                CallAction(Suspending);
            }
        }

        public void AppResuming()
        {
            if (_state == State.Suspended)
            {
                _state = State.Started;
                CallAction(Resuming);
            }
        }

        private void OnTermsOfUseAccepted(object sender, PropertyChangedEventArgs e)
        {
            // The handler runs for any property change, so both the state and the flag are checked
            // again each time.
            bool shouldStart = _state == State.WaitingForTermsOfUse && _termsOfUseAcceptance.TermsOfUseAccepted;

            if (shouldStart)
            {
                _state = State.Started;
                CallAction(Starting);
            }
        }

        private void CallAction(Action action)
        {
            if (action != null)
            {
                action();
            }
        }

        private enum State
        {
            NotStarted,
            WaitingForTermsOfUse,
            Started,
            Suspended,
        }
    }
}
