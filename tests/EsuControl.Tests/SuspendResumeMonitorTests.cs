/*
 * Checks that the monitor turns the app's lifecycle calls into Starting, Suspending and Resuming
 * events. Starting waits until the terms of use are accepted and is raised once. Suspending is
 * raised only after a start, and Resuming only after a suspend.
 */
using Brilavel.EsuControl.Core.Application;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class SuspendResumeMonitorTests
    {
        private readonly FakeTermsOfUse _terms = new FakeTermsOfUse();
        private readonly SuspendResumeMonitor _monitor;
        private int _starting, _suspending, _resuming;

        public SuspendResumeMonitorTests()
        {
            _monitor = new SuspendResumeMonitor(_terms);
            _monitor.Starting += () => _starting++;
            _monitor.Suspending += () => _suspending++;
            _monitor.Resuming += () => _resuming++;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void StartingWaitsForTheTermsAndIsRaisedOnce(bool acceptedBeforeStart)
        {
            // While the terms are not accepted, a bare terms event raises nothing; setting the
            // flag to true is what lets Starting through.
            _terms.TermsOfUseAccepted = acceptedBeforeStart;
            _monitor.AppStarting();
            if (!acceptedBeforeStart)
            {
                _terms.Raise();
                Assert.Equal(0, _starting);
                _terms.TermsOfUseAccepted = true;
            }
            Assert.Equal(1, _starting);

            // A second start call followed by another terms event must not raise Starting again.
            _monitor.AppStarting();
            _terms.Raise();
            Assert.Equal(1, _starting);
        }

        [Fact]
        public void AcceptingBeforeAnyStartRaisesNothing()
        {
            _terms.TermsOfUseAccepted = true;
            Assert.Equal(0, _starting);
        }

        [Fact]
        public void SuspendingOnlyAfterStart()
        {
            _monitor.AppSuspending();
            _monitor.AppStarting();
            _monitor.AppSuspending();
            Assert.Equal(0, _suspending);

            // Accepting here completes the pending start, after which only one of the two suspend
            // calls is counted.
            _terms.TermsOfUseAccepted = true;
            _monitor.AppSuspending();
            _monitor.AppSuspending();
            Assert.Equal(1, _suspending);
        }

        [Fact]
        public void ResumingOnlyAfterSuspend()
        {
            _terms.TermsOfUseAccepted = true;
            _monitor.AppStarting();
            _monitor.AppResuming();
            Assert.Equal(0, _resuming);

            _monitor.AppSuspending();
            // A start call after a suspend does not raise Starting again. Resuming is counted
            // once, and a later suspend counts again.
            _monitor.AppStarting();
            _monitor.AppResuming();
            _monitor.AppResuming();
            Assert.Equal(1, _resuming);
            Assert.Equal(1, _starting);

            _monitor.AppSuspending();
            Assert.Equal(2, _suspending);
        }
    }
}
