/*
 * Keeps track of one attached programmer device and the outlet connected to it, and publishes both
 * as CurrentProgrammer and CurrentOutlet with change notifications. When the suspend/resume
 * monitor reports a start or resume, discovery looks for the programmer's URI, and the timer
 * retries until a search succeeds. A found URI becomes a programmer communicator whose polled info
 * reports create, replace or drop the programmer and outlet objects. Communication errors, a
 * disallowed device or a change to the connection preferences tear the objects down and start
 * discovery again. _discoveryTask and _discoveryCancellation together mark the one search that may
 * be running at a time.
 */
using Common.Logging;
using Brilavel.EsuControl.Core.Common;
using Brilavel.EsuControl.Core.Communication.Communicator;
using Brilavel.EsuControl.Core.Communication.Discovery;
using Brilavel.EsuControl.Core.Domain;
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Timer = Brilavel.EsuControl.Core.Common.Timer;

namespace Brilavel.EsuControl.Core.Application
{
    public class DomainObjectProvider : IProgrammerProvider, IOutletProvider, INotifyPropertyChanged
    {
        #region Attributes

        private readonly ICommunicatorFactory _communicatorFactory;
        private readonly IProgrammerDiscovery _discovery;
        private readonly IAppPreferencesManager _preferencesManager;
        private readonly IDevicePolicy _devicePolicy;
        private readonly ISuspendResumeMonitor _suspendResumeMonitor;
        private readonly ILog _logger;

        #region Discovery

        /// <summary>
        /// Passed as the timeout argument to each DiscoverProgrammerUriAsync call.
        /// </summary>
        private const int _discoveryTimeout = 3000;
        /// <summary>
        /// Given to the discovery timer when it is constructed.
        /// </summary>
        private const int _discoveryInterval = 5000;

        private readonly Timer _discoveryTimer;
        /// <summary>
        /// Non-null while a search is in flight, so InitiateDiscovery will not start a second one;
        /// it is cleared by AbortDiscovery or by the search's own continuation.
        /// </summary>
        private Task<string> _discoveryTask;
        private CancellationTokenSource _discoveryCancellation;

        #endregion

        #region Communication

        /// <summary>
        /// Set only after discovery returns a URI; OnAppResuming checks whether it is null to
        /// decide if a new search is needed.
        /// </summary>
        private IProgrammerCommunicator _programmerCommunicator;
        /// <summary>
        /// Built on top of _programmerCommunicator, so OnNoProgrammerFound disposes it before the
        /// programmer communicator.
        /// </summary>
        private IOutletCommunicator _outletCommunicator;

        #endregion

        #region Domain Objects

        private IProgrammer _programmer;
        private IOutlet _outlet;

        #endregion

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Discovery does not start here; it starts once the monitor raises Starting or Resuming.
        /// </summary>
        public DomainObjectProvider(ICommunicatorFactory communicatorFactory, IProgrammerDiscovery discovery, IAppPreferencesManager preferencesManager, IDevicePolicy devicePolicy, ISuspendResumeMonitor suspendResumeMonitor, ILog logger)
        {
            if (communicatorFactory == null)
            {
                throw new ArgumentNullException("communicatorFactory");
            }
            if (discovery == null)
            {
                throw new ArgumentNullException("discovery");
            }
            if (preferencesManager == null)
            {
                throw new ArgumentNullException("preferencesManager");
            }
            if (devicePolicy == null)
            {
                throw new ArgumentNullException("devicePolicy");
            }
            if (suspendResumeMonitor == null)
            {
                throw new ArgumentNullException("suspendResumeMonitor");
            }
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            _communicatorFactory = communicatorFactory;
            _discovery = discovery;
            _preferencesManager = preferencesManager;
            _devicePolicy = devicePolicy;
            _suspendResumeMonitor = suspendResumeMonitor;
            _logger = logger;

            _preferencesManager.PropertyChanged += OnPreferencesManagerPropertyChanged;

            // Starting and Resuming share one handler, so a first launch and a return from
            // suspension follow the same path.
            _suspendResumeMonitor.Starting += OnAppResuming;
            _suspendResumeMonitor.Suspending += OnAppSuspending;
            _suspendResumeMonitor.Resuming += OnAppResuming;

            // The timer ignores its state argument; every time it fires it only attempts a
            // discovery.
            _discoveryTimer = new Timer(state => InitiateDiscovery(), null, _discoveryInterval);
        }

        #endregion

        #region Event(s)

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Property(s)
        #region [public] CurrentProgrammer: IProgrammer

        public IProgrammer CurrentProgrammer
        {
            get { return _programmer; }
            private set 
            {
                // Compares by reference. A repeated info report with the same serial keeps the
                // existing object, so no log entry and no event are produced.
                if (_programmer != value)
                {
                    _programmer = value;

                    LogProgrammer();

                    RaisePropertyChanged();
                }
            }
        }

        #endregion
        #region [public] CurrentOutlet: IOutlet

        public IOutlet CurrentOutlet
        {
            get { return _outlet; }
            private set 
            {
                if (_outlet != value)
                {
                    _outlet = value;

                    LogOutlet();

                    RaisePropertyChanged();
                }
            }
        }

        #endregion
        #endregion

        #region Event Handling

        private void OnPreferencesManagerPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only the connection settings matter here. With no programmer yet, nothing is done,
            // because discovery is either already retrying or stopped while suspended.
            if (e.PropertyName == "ConnectionType" || e.PropertyName == "Uart")
            {
                if (CurrentProgrammer != null)
                {
                    OnNoProgrammerFound();
                    StartDiscovery();
                }
            }
        }

        private void OnAppSuspending()
        {
            StopDiscovery();
        }

        private void OnAppResuming()
        {
            // An existing communicator means a programmer is connected, so resuming does not
            // search again.
            if (_programmerCommunicator == null)
            {
                StartDiscovery();
            }
        }

        #endregion

        #region Discovery

        /// <summary>
        /// With delayed set, the immediate attempt is skipped and the first search waits for the
        /// timer to fire.
        /// </summary>
        private void StartDiscovery(bool delayed = false)
        {
            if (!delayed)
            {
                InitiateDiscovery();
            }
            _discoveryTimer.Start();
        }

        private void StopDiscovery()
        {
            // The timer is stopped before the abort so it cannot start a new search right after
            // the current one is cancelled.
            _discoveryTimer.Stop();
            AbortDiscovery();
        }

        private void InitiateDiscovery()
        {
            if (_discoveryTask == null)
            {
                // The local copy lets the continuation cancel its own source even after the fields
                // have been replaced by a newer search.
                CancellationTokenSource cancellation = _discoveryCancellation = new CancellationTokenSource();
                _discoveryTask = _discovery.DiscoverProgrammerUriAsync(_discoveryCancellation.Token, _discoveryTimeout).IgnoreExceptions();
                // On a fault, everything is torn down and the timer keeps retrying. On success,
                // the timer stops and the URI is connected. On cancellation, only the cleanup
                // below runs.
                _discoveryTask.ContinueWith(t =>
                {
                    if (t.IsFaulted)
                    {
                        OnNoProgrammerFound();
                    }
                    else if (!t.IsCanceled)
                    {
                        _discoveryTimer.Stop();
                        OnProgrammerFound(t.Result);
                    }
                    // These fields are cleared after every outcome, so the next InitiateDiscovery
                    // can start a fresh search, unless an abort has already handed them to a newer
                    // search.
                    cancellation.Cancel();
                    if (_discoveryTask == t)
                    {
                        _discoveryTask = null;
                        _discoveryCancellation = null;
                    }
                });
            }
        }

        private void AbortDiscovery()
        {
            if (_discoveryTask != null)
            {
                // The fields are cleared right away so a new search can start before the cancelled
                // task's continuation runs; that continuation's identity check then leaves the
                // newer fields alone.
                _discoveryCancellation.Cancel();
                _discoveryCancellation = null;
                _discoveryTask = null;
            }
        }

        #endregion

        #region Programmer

        private void OnProgrammerFound(string uri)
        {
            // TransmitterError and ProtocolError both lead to the same teardown and rediscovery.
            _programmerCommunicator = _communicatorFactory.CreateProgrammerCommunicator(uri);
            _programmerCommunicator.TransmitterError += OnCommunicationError;
            _programmerCommunicator.ProtocolError += OnCommunicationError;
            _programmerCommunicator.InfoAvailable += OnProgrammerInfo;
            // Polling starts only after all handlers are attached, so the first InfoAvailable
            // report cannot be missed.
            _programmerCommunicator.StartInfoPolling();
        }

        private void OnNoProgrammerFound()
        {
            // The outlet goes first because its communicator was created from the programmer
            // communicator.
            OnNoOutletFound();

            // Listeners are told the programmer is gone before its communicator is disposed.
            CurrentProgrammer = null;

            if (_programmerCommunicator != null)
            {
                _programmerCommunicator.Dispose();
                _programmerCommunicator = null;
            }
        }

        #endregion

        #region Outlet

        private void OnOutletFound(OutletType type)
        {
            // Only the first report of a connected outlet creates a communicator; later reports
            // reuse it until OnNoOutletFound disposes it.
            if (_outletCommunicator == null)
            {
                _outletCommunicator = _communicatorFactory.CreateOutletCommunicator(_programmerCommunicator);
                _outletCommunicator.InfoAvailable += OnOutletInfo;
                _outletCommunicator.StartInfoPolling();
            }
        }

        private void OnNoOutletFound()
        {
            CurrentOutlet = null;

            if (_outletCommunicator != null)
            {
                _outletCommunicator.Dispose();
                _outletCommunicator = null;
            }
        }

        #endregion

        #region Event Handling

        private void OnCommunicationError()
        {
            // Dropping the old communicator and searching immediately lets the provider reconnect,
            // for example after the device is unplugged and plugged back in.
            OnNoProgrammerFound();
            StartDiscovery();
        }

        private void OnProgrammerInfo(ProgrammerInformation programmerInfo)
        {
            if (_devicePolicy.IsProgrammerTypeAllowed(programmerInfo.ProgrammerType))
            {
                // For example, polls that keep returning the same serial reuse the existing Swp50;
                // a report with a different serial replaces it and raises PropertyChanged once.
                if (CurrentProgrammer == null || CurrentProgrammer.SerialNumber != programmerInfo.SerialNumber)
                {
                    CurrentProgrammer = new Swp50(_programmerCommunicator, programmerInfo);
                }

                // Outlet handling runs on every programmer report, so an outlet that is removed is
                // noticed on the next poll.
                if (programmerInfo.ConnectedOutlet == OutletType.None)
                {
                    OnNoOutletFound();
                }
                else 
                {
                    OnOutletFound(programmerInfo.ConnectedOutlet);
                }
            }
            else 
            {
                OnNoProgrammerFound();
                // The search is delayed so a disallowed programmer is not queried again at once;
                // the next attempt waits for the timer.
                StartDiscovery(delayed: true);
            }
        }

        private void OnOutletInfo(OutletInformation outletInfo)
        {
            if (_devicePolicy.IsOutletTypeAllowed(outletInfo.Type))
            {
                // An outlet object is replaced only when its serial number changes, in the same
                // way as the programmer.
                if (CurrentOutlet == null || CurrentOutlet.SerialNumber != outletInfo.SerialNumber)
                {
                    CurrentOutlet = new Outlet(_outletCommunicator, outletInfo);
                }
            }
            else 
            {
                // A disallowed outlet is dropped on its own; the programmer and its communicator
                // stay connected.
                OnNoOutletFound();
            }
        }
 
        #endregion

        #region Logging

        private void LogProgrammer()
        {
            // Reads the property just set by the setter; the detail lines are built only when
            // debug logging is enabled.
            IProgrammer programmer = CurrentProgrammer;

            if (programmer != null)
            {
                _logger.Info("Programmer available.");
                if (_logger.IsDebugEnabled)
                {
                    _logger.DebugFormat("  type: {0}", programmer.ProgrammerType);
                    _logger.DebugFormat("  serial: {0}", programmer.SerialNumber);
                    _logger.DebugFormat("  SW: {0}", programmer.SoftwareVersion);
                    _logger.DebugFormat("  HW: {0}", programmer.HardwareVersion);
                    _logger.DebugFormat("  battery: {0}%", programmer.ChargeOfBattery);
                    _logger.DebugFormat("  charging: {0}", programmer.IsBatteryCharging);
                }
            }
            else 
            {
                _logger.Info("Programmer no longer available.");
            }
        }

        private void LogOutlet()
        {
            // Uses the same pattern as LogProgrammer: one info line, then optional debug details
            // for the outlet just set.
            IOutlet outlet = CurrentOutlet;

            if (outlet != null)
            {
                _logger.Info("Outlet available.");
                if (_logger.IsDebugEnabled)
                {
                    _logger.DebugFormat("  type: {0}", outlet.Type);
                    _logger.DebugFormat("  product: {0}", outlet.ProductNumber);
                    _logger.DebugFormat("  serial: {0}", outlet.SerialNumber);
                    _logger.DebugFormat("  version: {0}", outlet.Version);
                    _logger.DebugFormat("  status: {0}", outlet.Status);
                    _logger.DebugFormat("  programmed: {0}", outlet.LastProgrammed);
                    _logger.DebugFormat("  pin protected: {0}", outlet.PinCodeProtected);
                }
            }
            else 
            {
                _logger.Info("Outlet no longer available.");
            }
        }

        #endregion

        #region Framework Event Emit

        /// <summary>
        /// CallerMemberName fills in the calling property's name, for example "CurrentOutlet" when
        /// called from that setter.
        /// </summary>
        private void RaisePropertyChanged([CallerMemberName] string propertyName = "")
        {
            // Copying the handler first means a subscriber removed between the null check and the
            // call cannot cause a null invocation.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
