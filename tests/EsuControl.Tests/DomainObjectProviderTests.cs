/*
 * Checks how DomainObjectProvider searches for a programmer, keeps it and drops it. The test class
 * acts as both the discovery and the communicator factory. It records each search with its
 * cancellation token and answers only the first search with a fixed URI. Later searches stay
 * pending until a test completes them. A SuspendResumeMonitor drives the provider: AppStarting and
 * AppResuming each start a search and AppSuspending stops the work. A fake communicator lets a
 * test raise programmer info or a transmitter error by hand.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Brilavel.EsuControl.Core;
using Brilavel.EsuControl.Core.Application;
using Brilavel.EsuControl.Core.Communication.Communicator;
using Brilavel.EsuControl.Core.Communication.Discovery;
using Brilavel.EsuControl.Core.Communication.Transmitter;
using Common.Logging.Simple;
using Xunit;

namespace Brilavel.EsuControl.Tests
{
    public class DomainObjectProviderTests : IProgrammerDiscovery, ICommunicatorFactory, IDisposable
    {
        /// <summary>
        /// The monitor gets terms that are already accepted, so starting the app can start
        /// searching.
        /// </summary>
        private readonly FakeTermsOfUse _terms = new FakeTermsOfUse { TermsOfUseAccepted = true };
        private readonly SuspendResumeMonitor _monitor;
        private readonly DomainObjectProvider _provider;
        private readonly List<CancellationToken> _searches = new List<CancellationToken>();
        /// <summary>
        /// Searches after the first are held here so a test can cancel or fail them at a chosen
        /// moment.
        /// </summary>
        private readonly List<TaskCompletionSource<string>> _pendingSearches = new List<TaskCompletionSource<string>>();
        /// <summary>
        /// When false, even the first search waits, which the aborted-search test needs.
        /// </summary>
        private bool _firstSearchAnswers = true;
        /// <summary>
        /// Written on the provider's thread and read by the test thread in WaitUntil, hence
        /// volatile.
        /// </summary>
        private volatile FakeProgrammerCommunicator _communicator;
        /// <summary>
        /// Counts every PropertyChanged of the provider, whatever the property.
        /// </summary>
        private int _programmerChanges;

        public DomainObjectProviderTests()
        {
            _monitor = new SuspendResumeMonitor(_terms);
            _provider = new DomainObjectProvider(this, this, new AppPreferencesManager(new MemoryPreferences()),
                new BrilavelDevicePolicy(), _monitor, new NoOpLogger());
            _provider.PropertyChanged += (s, e) => _programmerChanges++;
        }

        /// <summary>
        /// Suspending after each test stops the provider's searching so it does not outlive the
        /// test.
        /// </summary>
        public void Dispose() => _monitor.AppSuspending();

        public Task<string> DiscoverProgrammerUriAsync(CancellationToken cancellationToken, int timeout = 0)
        {
            // Searches can come from the provider's threads while the test reads Searches, so both
            // lock the same list.
            lock (_searches)
            {
                _searches.Add(cancellationToken);
                // Only the first recorded search answers at once; any later call gets a task that
                // stays pending.
                if (_searches.Count == 1 && _firstSearchAnswers)
                    return Task.FromResult("tcp://127.0.0.1:1234/");
                var search = new TaskCompletionSource<string>();
                _pendingSearches.Add(search);
                return search.Task;
            }
        }

        public IProgrammerCommunicator CreateProgrammerCommunicator(string uri) => _communicator = new FakeProgrammerCommunicator();

        /// <summary>
        /// Outlet communication is not part of these scenarios, so asking for it throws.
        /// </summary>
        public IOutletCommunicator CreateOutletCommunicator(IProgrammerCommunicator programmerCommunicator) => throw new NotSupportedException();

        private int Searches
        {
            get { lock (_searches) return _searches.Count; }
        }

        /// <summary>
        /// Polls every 20 ms and fails through Assert once the timeout passes, so a hung scenario
        /// fails instead of blocking.
        /// </summary>
        private static void WaitUntil(Func<bool> condition, int timeout = 5000)
        {
            var watch = Stopwatch.StartNew();
            while (!condition())
            {
                Assert.True(watch.ElapsedMilliseconds < timeout, "condition not met in time");
                Thread.Sleep(20);
            }
        }

        /// <summary>Waits until the first search has connected and finished.</summary>
        private FakeProgrammerCommunicator Connect()
        {
            _monitor.AppStarting();
            // A cancelled token on the first search is taken as the sign that the provider
            // finished that search after connecting.
            WaitUntil(() => _communicator != null && _communicator.Polling && _searches[0].IsCancellationRequested);
            return _communicator;
        }

        /// <summary>
        /// Only the programmer type varies; every other field is fixed.
        /// </summary>
        private static ProgrammerInformation Info(ProgrammerType type) =>
            new ProgrammerInformation(type, "12345678", "V1.00.00", "V1.0", 80, false, OutletType.None);

        [Fact]
        public void TransmitterErrorDropsTheProgrammerAndSearchesAtOnce()
        {
            var communicator = Connect();
            // Swp50 is accepted by BrilavelDevicePolicy, so the provider takes this programmer as
            // current.
            communicator.RaiseInfo(Info(ProgrammerType.Swp50));
            Assert.NotNull(_provider.CurrentProgrammer);

            communicator.RaiseTransmitterError();

            // Checked right after raising the event, so the drop and the dispose must happen
            // inside the error handler.
            Assert.Null(_provider.CurrentProgrammer);
            Assert.True(communicator.Disposed);
            // Well before the 5 s timer tick.
            WaitUntil(() => Searches == 2, 2000);
        }

        [Fact]
        public void RefusedProgrammerTypeIsDropped()
        {
            var communicator = Connect();
            // Rvp700 is refused by BrilavelDevicePolicy.
            communicator.RaiseInfo(Info(ProgrammerType.Rvp700));

            Assert.Null(_provider.CurrentProgrammer);
            // A refused programmer never becomes current, so no change event at all is raised.
            Assert.Equal(0, _programmerChanges);
            Assert.True(communicator.Disposed);
            // The refusal by itself does not start another search.
            Assert.Equal(1, Searches);
        }

        [Fact]
        public void AnAbortedSearchThatEndsLateLeavesTheNextSearchAlone()
        {
            _firstSearchAnswers = false;
            _monitor.AppStarting();
            _monitor.AppSuspending();
            _monitor.AppResuming();
            // Starting and resuming each begin a search while suspending does not, giving two.
            Assert.Equal(2, Searches);

            // Ending the first, already aborted search late must not disturb the second one.
            _pendingSearches[0].SetCanceled();
            Thread.Sleep(200);
            // The failure of the second search is then reported normally.
            _pendingSearches[1].SetException(new TransmitterException("no programmer"));

            // The timer that the resume started still runs, so its next tick searches again.
            WaitUntil(() => Searches == 3, 7000);
        }

        /// <summary>
        /// Only TransmitterError and InfoAvailable keep their handlers; the other two events ignore
        /// subscriptions. Every request fails with a TransmitterException, and Polling and Disposed
        /// record the provider's calls for the tests.
        /// </summary>
        private class FakeProgrammerCommunicator : IProgrammerCommunicator
        {
            public volatile bool Polling;
            public bool Disposed;

            public event DeviceCommunicatorResponseErrorNotification ResponseError { add { } remove { } }
            public event DeviceCommunicatorProtocolErrorNotification ProtocolError { add { } remove { } }
            public event DeviceCommunicatorTransmitterErrorNotification TransmitterError;
            public event NotifyProgrammerInfoAvailableEventHandler InfoAvailable;

            public void RaiseInfo(ProgrammerInformation info) => InfoAvailable(info);
            public void RaiseTransmitterError() => TransmitterError();

            public Task<ProgrammerInformation> GetInfo() => Fail<ProgrammerInformation>();
            public Task<ProgrammerSystemConfig> GetSystemConfig() => Fail<ProgrammerSystemConfig>();
            public Task<ProgrammerNetworkConfig> GetNetworkConfig() => Fail<ProgrammerNetworkConfig>();
            public Task SetSystemConfig(ProgrammerSystemConfig systemConfig) => Fail<bool>();
            public Task SetNetworkConfig(ProgrammerNetworkConfig networkConfig) => Fail<bool>();
            public void StartInfoPolling() => Polling = true;
            public void StopInfoPolling() => Polling = false;
            public void Dispose() => Disposed = true;

            private static Task<T> Fail<T>() => Task.FromException<T>(new TransmitterException("no device"));
        }
    }
}
