/*
 * Implements both communicator interfaces in one class, and the chosen constructor decides the
 * role. Every request runs on the thread pool through Run, and Execute turns failures into the
 * three error events. Polling is a loop that reads the device info, raises the matching
 * InfoAvailable event and waits one interval before the next read. The suspension trigger stops
 * polling and, for the client's owner, suspends the client; a later resume restarts polling only
 * if the suspension stopped it. Dispose ends polling, cancels pending runs and, for the owner,
 * disposes the client.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Common.Logging;
using Brilavel.EsuControl.Core.Common;
using Brilavel.EsuControl.Core.Communication.Client;
using Brilavel.EsuControl.Core.Communication.Protocol;
using Brilavel.EsuControl.Core.Communication.Transmitter;

namespace Brilavel.EsuControl.Core.Communication.Communicator
{
    /// <summary>
    /// Talks to the programmer, or through it to the connected outlet, over a Swp50Client. The
    /// communicator built on a client owns it and polls the programmer; the one built on another
    /// communicator shares that client and polls the outlet.
    /// </summary>
    public class DeviceCommunicator : IProgrammerCommunicator, IOutletCommunicator
    {
        #region Attributes

        /// <summary>
        /// The delay comes after each poll ends, so the time between polls is the poll's own
        /// duration plus 1000 ms.
        /// </summary>
        private const int _pollingInterval = 1000;

        private readonly Swp50Client _client;
        /// <summary>
        /// Set only by the second constructor. It decides which info is polled and whether this
        /// instance suspends and disposes the shared client.
        /// </summary>
        private readonly bool _isOutletCommunicator;
        private readonly ICommunicationSuspensionTrigger _suspensionTrigger;
        private readonly ILog _logger;

        /// <summary>
        /// Guards _polling, _resumePolling and the setting of _disposed.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Canceled by Dispose. It cancels runs that have not yet started, and Execute checks
        /// _disposed to turn failures into cancellation.
        /// </summary>
        private readonly CancellationTokenSource _disposal = new CancellationTokenSource();
        /// <summary>
        /// Non-null while a polling loop runs. Each start creates a new source, so a stopped loop
        /// keeps its own canceled token.
        /// </summary>
        private CancellationTokenSource _polling;
        /// <summary>
        /// True only while a suspension has stopped polling that should come back on resume.
        /// </summary>
        private bool _resumePolling;
        /// <summary>
        /// Volatile because Execute reads it on pool threads without taking the lock.
        /// </summary>
        private volatile bool _disposed;

        #endregion

        #region Constructor(s)

        public DeviceCommunicator(Swp50Client client, ICommunicationSuspensionTrigger suspensionTrigger, ILog logger)
        {
            if (client == null)
                throw new ArgumentNullException("client");
            if (suspensionTrigger == null)
                throw new ArgumentNullException("suspensionTrigger");
            if (logger == null)
                throw new ArgumentNullException("logger");

            _client = client;
            _suspensionTrigger = suspensionTrigger;
            _logger = logger;

            // Both handlers are removed again in Dispose.
            _suspensionTrigger.SuspendCommunication += OnSuspendCommunication;
            _suspensionTrigger.ResumeCommunication += OnResumeCommunication;
        }

        /// <summary>
        /// The outlet's communicator, on the client of the programmer's; it leaves the client to
        /// its owner.
        /// </summary>
        public DeviceCommunicator(DeviceCommunicator programmerCommunicator, ICommunicationSuspensionTrigger suspensionTrigger, ILog logger)
            : this(programmerCommunicator == null ? null : programmerCommunicator._client, suspensionTrigger, logger)
        {
            // A null programmer communicator gives a null client to the chained constructor, which
            // throws for "client" before this line runs.
            _isOutletCommunicator = true;
        }

        #endregion

        #region Event(s)

        public event DeviceCommunicatorResponseErrorNotification ResponseError;
        public event DeviceCommunicatorProtocolErrorNotification ProtocolError;
        public event DeviceCommunicatorTransmitterErrorNotification TransmitterError;

        /// <summary>
        /// These are private and exposed only through the explicit interface events below, because
        /// both interfaces have an InfoAvailable event with different handler types.
        /// </summary>
        private event NotifyProgrammerInfoAvailableEventHandler ProgrammerInfoAvailable;
        private event NotifyOutletInfoAvailableEventHandler OutletInfoAvailable;

        event NotifyProgrammerInfoAvailableEventHandler IProgrammerCommunicator.InfoAvailable
        {
            add { ProgrammerInfoAvailable += value; }
            remove { ProgrammerInfoAvailable -= value; }
        }

        event NotifyOutletInfoAvailableEventHandler IOutletCommunicator.InfoAvailable
        {
            add { OutletInfoAvailable += value; }
            remove { OutletInfoAvailable -= value; }
        }

        #endregion

        #region Programmer

        /// <summary>
        /// An explicit implementation, because both interfaces declare a GetInfo with a different
        /// result type.
        /// </summary>
        Task<ProgrammerInformation> IProgrammerCommunicator.GetInfo()
        {
            return Run(ReadProgrammerInfo);
        }

        public Task<ProgrammerSystemConfig> GetSystemConfig()
        {
            return Run(() => new ProgrammerSystemConfig(_client.ReadProgrammerIntelligentPowerSavingEnabled()));
        }

        public Task SetSystemConfig(ProgrammerSystemConfig systemConfig)
        {
            if (systemConfig == null)
                throw new ArgumentNullException("systemConfig");

            return Run(() => _client.WriteProgrammerIntelligentPowerSavingEnabled(systemConfig.IntelligentPowerSavingEnabled));
        }

        public Task<ProgrammerNetworkConfig> GetNetworkConfig()
        {
            return Run(_client.ReadProgrammerNetworkConfig);
        }

        public Task SetNetworkConfig(ProgrammerNetworkConfig networkConfig)
        {
            return Run(() => _client.WriteProgrammerNetworkConfig(networkConfig));
        }

        /// <summary>
        /// The reads run one after another on the shared client; if any of them throws, the whole
        /// info read fails.
        /// </summary>
        private ProgrammerInformation ReadProgrammerInfo()
        {
            return new ProgrammerInformation(
                _client.ReadProgrammerType(),
                _client.ReadProgrammerSerialNumber(),
                _client.ReadProgrammerSoftwareVersion(),
                _client.ReadProgrammerHardwareVersion(),
                _client.ReadProgrammerChargeOfBattery(),
                _client.ReadProgrammerIsBatteryCharging(),
                ReadConnectedOutlet());
        }

        private OutletType ReadConnectedOutlet()
        {
            try
            {
                // Only a response meaning that no outlet answered is turned into OutletType.None.
                // Any other failure propagates, and because it is caught inside the operation, the
                // missing-outlet case raises no ResponseError.
                return _client.ReadOutletType();
            }
            catch (ResponseException ex) when (ex.Response == ResponseState.ErrorNoOutletResponse)
            {
                return OutletType.None;
            }
        }

        #endregion

        #region Outlet

        Task<OutletInformation> IOutletCommunicator.GetInfo()
        {
            return Run(ReadOutletInfo);
        }

        public Task<OutletConfig> GetConfig()
        {
            return Run(() => new OutletConfig(_client.ReadOutletUserBandSettings(), _client.ReadOutletMode(), _client.ReadOutletServiceLed()));
        }

        public Task SetConfig(OutletConfig config, DateTime lastProgrammed, int pin = -1)
        {
            if (config == null)
                throw new ArgumentNullException("config");

            return Run(() =>
            {
                // A pin of 0 or more unlocks the outlet before the writes; the default of -1
                // writes without unlocking. The last-programmed date is written after the
                // configuration.
                if (pin >= 0)
                    _client.WriteEnable(pin);
                _client.WriteOutletUserBandSettings(config.UserBandSettings);
                _client.WriteOutletMode(config.Mode);
                _client.WriteOutletServiceLed(config.ServiceLed);
                _client.WriteOutletLastProgrammed(lastProgrammed);
            });
        }

        public Task SetPinCode(int newPin, int oldPin = -1)
        {
            return Run(() =>
            {
                // As in SetConfig, a negative old pin skips the unlock step.
                if (oldPin >= 0)
                    _client.WriteEnable(oldPin);
                _client.WriteOutletPinCode(newPin);
            });
        }

        public Task<bool> CheckPinCode(int pin)
        {
            return Run(() => _client.CheckPinCode(pin));
        }

        public Task ResetToFactoryDefaults(DateTime lastProgrammed)
        {
            return Run(() =>
            {
                // The last-programmed date is written after the reset, so the reset does not undo
                // it.
                _client.ResetOutletToFactoryDefaults();
                _client.WriteOutletLastProgrammed(lastProgrammed);
            });
        }

        private OutletInformation ReadOutletInfo()
        {
            // The serial number comes first: reading it sets the client's scrambling key.
            int serialNumber = _client.ReadOutletSerialNumber();
            // The type and the other fields are read after the serial number, in the order the
            // constructor takes them.
            return new OutletInformation(
                _client.ReadOutletType(),
                serialNumber,
                _client.ReadOutletProductNumber(),
                _client.ReadOutletVersion(),
                _client.ReadOutletLastProgrammed(),
                _client.ReadOutletStatus(),
                _client.ReadOutletPinProtected());
        }

        #endregion

        #region Polling

        public void StartInfoPolling()
        {
            lock (_lock)
            {
                // Calling Start after Dispose, or while polling already runs, does nothing, so a
                // second loop never starts.
                if (_disposed || _polling != null)
                    return;

                _polling = new CancellationTokenSource();
                // The loop's task is not awaited. When its token is canceled during the delay, the
                // loop ends through Task.Delay's TaskCanceledException.
                Poll(_polling.Token).IgnoreExceptions();
            }
        }

        /// <summary>
        /// Does not wait for a poll in progress; its result is dropped.
        /// </summary>
        public void StopInfoPolling()
        {
            lock (_lock)
            {
                if (_polling != null)
                {
                    // Setting the field to null lets the next Start create a new source, while the
                    // old loop still holds its canceled token.
                    _polling.Cancel();
                    _polling = null;
                }
            }
        }

        private async Task Poll(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                // The blocking reads run on a pool thread. PollOnce catches every exception, so
                // one failed read never ends the loop.
                await Task.Run(() => PollOnce(token)).ConfigureAwait(false);
                await Task.Delay(_pollingInterval, token).ConfigureAwait(false);
            }
        }

        private void PollOnce(CancellationToken token)
        {
            try
            {
                if (_isOutletCommunicator)
                {
                    OutletInformation info = Execute(ReadOutletInfo);
                    // A poll that finishes after StopInfoPolling or Dispose still reads the
                    // device, but its result is not raised.
                    if (!token.IsCancellationRequested)
                        OutletInfoAvailable?.Invoke(info);
                }
                else
                {
                    ProgrammerInformation info = Execute(ReadProgrammerInfo);
                    if (!token.IsCancellationRequested)
                        ProgrammerInfoAvailable?.Invoke(info);
                }
            }
            catch (Exception ex)
            {
                // Communication failures are reported through the error events; polling goes on
                // until it is stopped.
                _logger.Debug("Info polling failed.", ex);
            }
        }

        #endregion

        #region Suspension

        private void OnSuspendCommunication()
        {
            lock (_lock)
            {
                // A trigger event that arrives during or after Dispose is ignored.
                if (_disposed)
                    return;

                if (_polling != null)
                {
                    _resumePolling = true;
                    // The lock is re-entrant, so taking it again inside StopInfoPolling does not
                    // block.
                    StopInfoPolling();
                }
                // Only the owner suspends the client; the outlet communicator shares that client.
                if (!_isOutletCommunicator)
                    _client.Suspend();
            }
        }

        private void OnResumeCommunication()
        {
            lock (_lock)
            {
                // Polling comes back only if the suspension stopped it; a communicator that was
                // not polling stays idle.
                if (_resumePolling)
                {
                    _resumePolling = false;
                    StartInfoPolling();
                }
            }
        }

        #endregion

        #region Dispose

        /// <summary>
        /// Stops polling and, if this communicator owns the client, disposes it. Calls still in
        /// progress end canceled and raise no events.
        /// </summary>
        public void Dispose()
        {
            lock (_lock)
            {
                if (_disposed)
                    return;

                _disposed = true;
                // Clearing this means a resume event that arrives later cannot restart polling.
                _resumePolling = false;
                StopInfoPolling();
            }

            _suspensionTrigger.SuspendCommunication -= OnSuspendCommunication;
            _suspensionTrigger.ResumeCommunication -= OnResumeCommunication;
            // Cancelling here ends Run tasks that have not started; ones already running go on
            // until their call returns or fails.
            _disposal.Cancel();
            // The outlet communicator leaves the shared client to the programmer communicator that
            // owns it.
            if (!_isOutletCommunicator)
                _client.Dispose();
        }

        #endregion

        #region Execution

        private Task<T> Run<T>(Func<T> operation)
        {
            // The token only stops a task that has not started yet; once running, the operation
            // goes on to the end.
            return Task.Run(() => Execute(operation), _disposal.Token);
        }

        private Task Run(Action operation)
        {
            // The action is wrapped as a function returning a dummy true, so both overloads share
            // one path.
            return Run(() =>
            {
                operation();
                return true;
            });
        }

        /// <summary>
        /// Runs the operation and reports its communication failure through the error events.
        /// </summary>
        private T Execute<T>(Func<T> operation)
        {
            try
            {
                return operation();
            }
            catch (Exception ex)
            {
                // After Dispose, any failure, such as one from the disposed client, becomes a
                // cancellation and raises no error event.
                if (_disposed)
                    throw new OperationCanceledException(_disposal.Token);

                RaiseError(ex);
                throw;
            }
        }

        private void RaiseError(Exception exception)
        {
            try
            {
                // Only these three exception types raise an event; any other type is still
                // rethrown by Execute.
                if (exception is TransmitterException)
                    TransmitterError?.Invoke();
                else if (exception is ResponseException)
                    ResponseError?.Invoke();
                else if (exception is ProtocolException)
                    ProtocolError?.Invoke();
            }
            catch (Exception ex)
            {
                // A handler that throws is logged, so the original failure is still the one
                // rethrown.
                _logger.Error("Communication error handler failed.", ex);
            }
        }

        #endregion
    }
}
