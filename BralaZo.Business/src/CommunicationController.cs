/*
 * Sends all traffic with the sound level meter through one background thread. Public methods only
 * enqueue closures, and the thread started by StartCommunication connects, then runs them one at a
 * time in FIFO order. While auto-fetch is on, a fetch action reads the level and optional
 * spectrum, waits the display delay and enqueues itself again, so other requests interleave
 * between fetch cycles. Actions marked important survive when auto-fetch is switched off; the rest
 * are dropped. Results and failures are reported through events raised on the worker thread.
 * Cached last-sent commands, sensitivity and weighting let repeated requests skip the device until
 * Cleanup resets them.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using BralaZo.Business.Exceptions;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Language;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;
using BralaZo.IO.SoundLevelMeter;

namespace BralaZo.Business
{
    /// <summary>
    ///     Communication controller.
    /// </summary>
    public class CommunicationController : ICommunicationController, IDisposable
    {
        #region Private fields

        /// <summary>
        /// Pending device work, filled by callers and drained only by the worker thread; every
        /// access holds its lock.
        /// </summary>
        private readonly Queue<NorAction> _queue;
        private Thread _thread;
        /// <summary>
        /// Last command sent per Command key, used to skip identical resends; cleared when the
        /// device stops running or communication ends. Concurrent, as callers read it while the
        /// worker thread writes it.
        /// </summary>
        private volatile ConcurrentDictionary<string, ICommand> _sentCommands;
        /// <summary>
        /// Polled by the worker loop; once set, the loop exits after its current action, and
        /// exceptions are no longer reported.
        /// </summary>
        private volatile bool _stopThread;

        /// <summary>
        /// These are read by each fetch cycle when it runs, so a change takes effect on the next
        /// cycle without re-enqueueing anything.
        /// </summary>
        private volatile Filter _currentFilter;
        private volatile Frequency _currentFrequency;
        private volatile Frequency[] _currentSpectrum;
        private volatile int _currentSecondsToFetch;

        /// <summary>
        /// _isAutoFetchActive changes only when the queued start action runs or when the setter
        /// switches fetching off. _stopAutoFetch changes at once, so a start action still waiting
        /// in the queue can see it was cancelled.
        /// </summary>
        private volatile bool _isAutoFetchActive;
        private volatile bool _stopAutoFetch;

        #endregion

        #region Events

        public event EventHandler<StatusChangedEventArgs> CommunicationStateChanged;
        public event EventHandler<StatusChangedEventArgs> RunningStateChanged;
        public event EventHandler<SoundPressureLevelUpdatedEventArgs> SoundPressureLevelUpdated;
        public event EventHandler<SpectrumUpdatedEventArgs> SpectrumUpdated;
        public event EventHandler<PeriodUpdatedEventArgs> PeriodUpdated;
        public event EventHandler<ThreadExceptionEventArgs> CommunicationThreadDied;
        public event EventHandler<ThreadExceptionEventArgs> StatusCheckNotOk;
        public event EventHandler<MarkerReachedEventArgs> MarkerReached;

        #endregion

        #region Public Properties

        public Filter CurrentFilter
        {
            get => _currentFilter;
            set => _currentFilter = value;
        }

        public Frequency CurrentFrequency
        {
            get => _currentFrequency;
            set => _currentFrequency = value;
        }

        public Frequency[] CurrentSpectrum
        {
            get => _currentSpectrum;
            set => _currentSpectrum = value;
        }

        public int CurrentSecondsToFetch
        {
            get => _currentSecondsToFetch;
            set => _currentSecondsToFetch = value;
        }

        /// <summary>
        ///     Gets a value indicating whether this instance is communication active.
        /// </summary>
        /// <value><c>true</c> if this instance is communication active; otherwise, <c>false</c>.</value>
        public bool IsCommunicationActive => _soundLevelMeter.IsConnected;

        /// <summary>
        ///     Gets a value indicating whether this device is currently running.
        /// </summary>
        /// <value><c>true</c> if this device is running; otherwise, <c>false</c>.</value>
        public bool IsDeviceRunning => _soundLevelMeter.IsRunning;

        /// <summary>
        ///     Gets or sets a value indicating whether is auto fetch active.
        /// </summary>
        /// <value><c>true</c> if is auto fetch active; otherwise, <c>false</c>.</value>
        public bool IsAutoFetchActive
        {
            get => _isAutoFetchActive;
            set
            {
                // Set before the equality check, so switching off cancels a start action that is
                // still queued even though _isAutoFetchActive is not yet true.
                _stopAutoFetch = !value;
                if (_isAutoFetchActive == value)
                {
                    return;
                }

                if (value)
                {
                    // Queued rather than applied at once, so fetching starts after work already
                    // queued. It is marked important so filtering does not drop it, leaving
                    // _stopAutoFetch to cancel it.
                    Enqueue(new NorAction(() =>
                    {
                        // Already active when an earlier start action ran after an off and on, whose
                        // fetch cycle is still going.
                        if (_stopAutoFetch || _isAutoFetchActive)
                        {
                            return;
                        }

                        _isAutoFetchActive = true;

                        if (IsCommunicationActive)
                        {
                            FetchRequiredValues();
                        }
                    }, isImportant: true));
                }
                else
                {
                    // Keeps only important actions, in their order, which drops every pending
                    // fetch cycle and ordinary command.
                    lock (_queue)
                    {
                        var toKeep = _queue.Where(a => a.IsImportant).ToList();
                        _queue.Clear();
                        toKeep.ForEach(_queue.Enqueue);
                    }
                    // A fetch cycle that is already running sees this flag and does not enqueue
                    // its successor.
                    _isAutoFetchActive = false;
                }
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        ///     Initializes a new instance of the <see cref="BralaZo.Business.CommunicationController" /> class.
        /// </summary>
        /// <param name="controller">Controller.</param>
        /// <param name="soundLevelMeter">Sound level meter.</param>
        public CommunicationController(IBralaZoController controller, ISoundLevelMeter soundLevelMeter)
        {
            _controller = controller;
            _soundLevelMeter = soundLevelMeter;
            _sentCommands = new ConcurrentDictionary<string, ICommand>();
            _queue = new Queue<NorAction>();
            _stopThread = false;
            // Auto-fetch starts enabled, so StartCommunication begins fetching right away.
            _isAutoFetchActive = true;
        }

        /// <summary>
        ///     Starts the communication.
        /// </summary>
        public void StartCommunication()
        {
            // Already connected, so there is nothing to start.
            if (_soundLevelMeter.IsConnected)
            {
                return;
            }

            _controller.IsDongleOk(Language.WarningMeasuredValuesFalsified, Language.WarningNotLicencedTitle);

            try
            {
                _stopThread = false;

                // The meter is connected on the worker thread, so connection errors arrive through
                // CommunicationThreadDied, not as exceptions from this method.
                _thread = new Thread(() =>
                {
                    try
                    {
                        _soundLevelMeter.Connect(_controller.Settings.Connection);
                        CommunicationStateChanged?.Invoke(this, new StatusChangedEventArgs(true));
                        // Runs at most one action, then sleeps 10 ms; an action that blocks, such
                        // as a command timeout or the display delay, holds up everything behind
                        // it.
                        while (!_stopThread)
                        {
                            NorAction action = null;
                            lock (_queue)
                            {
                                if (_queue.Count > 0)
                                {
                                    action = _queue.Dequeue();
                                }
                            }

                            action?.Action();

                            Thread.Sleep(10);
                        }
                    }
                    catch (Exception e)
                    {
                        // Errors after a stop request come from shutting down and are ignored.
                        if (_stopThread)
                        {
                            return;
                        }

                        // Otherwise the queue and caches are cleared, the failure is reported and
                        // the meter is disconnected. The thread then ends, so StartCommunication
                        // must be called again.
                        Exception error = new CommunicationWithMeasuringDeviceFailedException(
                            string.Format(Language.ConnectionLostError, e.Message), e);
                        Cleanup();
                        CommunicationThreadDied?.Invoke(this, new ThreadExceptionEventArgs(error));
                        _soundLevelMeter.Disconnect();
                    }
                });
                _thread.Start();

                // The first fetch is queued now; it cannot run before Connect returns, because the
                // worker only dequeues after connecting.
                if (_isAutoFetchActive)
                {
                    FetchRequiredValues();
                }
            }
            catch (Exception e)
            {
                // Only failures while creating or starting the thread reach here.
                throw new CommunicationWithMeasuringDeviceFailedException(
                    string.Format(
                        Language.CanNotConnectError,
                        e.Message),
                    e);
            }
        }

        /// <summary>
        ///     Stops the communication.
        /// </summary>
        public void StopCommunication()
        {
            Stopwatch timer = new Stopwatch();
            try
            {
                // Asks the worker to stop, then waits up to one second for it to exit, polling
                // every millisecond; after that it goes on whether or not the thread has ended.
                _stopThread = true;
                timer.Start();
                while (_thread != null && _thread.IsAlive && timer.ElapsedMilliseconds < 1000)
                {
                    Thread.Sleep(1);
                }
            }
            finally
            {
                timer.Stop();
                // Disconnecting, clearing and the state event run even if waiting throws.
                if (_soundLevelMeter.IsConnected)
                {
                    _soundLevelMeter.Disconnect();
                }

                Cleanup();

                CommunicationStateChanged?.Invoke(this, new StatusChangedEventArgs(false));
            }
        }

        /// <summary>
        /// Resets the queue and every cache, so after reconnecting, sensitivity, weighting and
        /// commands are sent again instead of skipped.
        /// </summary>
        private void Cleanup()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
            _sentCommands.Clear();
            _previousSensitivity = null;
            _previousSecondWeighting = null;
        }

        /// <summary>
        ///     Sets the device to running or stops running.
        /// </summary>
        /// <param name="running">If set to <c>true</c> running.</param>
        public void SetRunning(bool running)
        {
            // Important, so it still runs after auto-fetch is switched off; stopping also forgets
            // sent commands so they are sent again on the next run.
            Enqueue(new NorAction(() =>
            {
                _soundLevelMeter.SetRunning(running);
                if (!running)
                {
                    _sentCommands.Clear();
                }

                RunningStateChanged?.Invoke(this, new StatusChangedEventArgs(running));
            }, isImportant: true));
        }

        /// <summary>
        ///     Adds a marker to be shown once the queue has reached it.
        /// </summary>
        /// <returns>The marker.</returns>
        public int AddMarker()
        {
            // Random.Next excludes its bound, so ids range from 0 to int.MaxValue - 1; uniqueness
            // is not checked.
            var id = _random.Next(int.MaxValue);
            // MarkerReached fires only after every action queued before the marker has run, which
            // lets callers wait for earlier work.
            Enqueue(
                new NorAction(() => { MarkerReached?.Invoke(this, new MarkerReachedEventArgs(id)); },
                    isImportant: true));
            return id;
        }

        /// <summary>
        ///     Reads the period.
        /// </summary>
        public void ReadPeriod()
        {
            Enqueue(new NorAction(() =>
            {
                // The seconds value is read when the action runs, not when it is queued; the
                // action is not important, so switching auto-fetch off discards a pending read.
                var result = _soundLevelMeter.ReadPeriod(CurrentSecondsToFetch);
                PeriodUpdated?.Invoke(this, new PeriodUpdatedEventArgs(result));
            }));
        }

        /// <summary>
        ///     Sets up a speech measurement when in widescreen mode.
        /// </summary>
        /// <param name="filter">Filter.</param>
        /// <param name="timeConstant">Time constant.</param>
        public void SetUpSpeechMeasurement(Filter filter, TimeConstant timeConstant)
        {
            Enqueue(new NorAction(() =>
            {
                _soundLevelMeter.SetUpSpeechMeasurement(filter, timeConstant);
            }));
        }

        /// <summary>
        ///     Determines whether the command is equal to a previously sent command.
        /// </summary>
        /// <returns><c>true</c> if will command be sent the specified command; otherwise, <c>false</c>.</returns>
        /// <param name="command">Command.</param>
        public bool WillCommandBeSent(ICommand command)
        {
            // Reads the cache from the calling thread; true when nothing was sent under this key,
            // or when the last command sent under it differs by Equals.
            return !_sentCommands.TryGetValue(command.Command, out var sent) || !sent.Equals(command);
        }

        /// <summary>
        ///     Sends the command.
        /// </summary>
        /// <param name="command">Command.</param>
        public void SendCommand(ICommand command)
        {
            Enqueue(new NorAction(() =>
            {
                // Checked again when the action runs, because an identical command queued earlier
                // may have been sent in between.
                if (_sentCommands.TryGetValue(command.Command, out var sent) && sent.Equals(command))
                {
                    return;
                }

                _soundLevelMeter.SendCommand(command.ToString());
                // Recorded only after sending returns; if sending throws, the worker thread dies
                // and the cache is cleared.
                _sentCommands[command.Command] = command;

                if (command.Timeout != null)
                {
                    // Sleeps the worker after the command, holding back every later queued action
                    // for the timeout.
                    Thread.Sleep(command.Timeout.Value);
                }
            }));
        }

        /// <summary>
        ///     Clears the status of the sound level meter.
        /// </summary>
        public void ClearStatus()
        {
            Enqueue(new NorAction(() =>
            {
                // The status result is discarded, and unlike CheckStatus no event is raised.
                _soundLevelMeter.IsStatusOk();
            }, isImportant: true));
        }

        /// <summary>
        ///     Checks the status of the sound level meter.
        /// </summary>
        public void CheckStatus()
        {
            Enqueue(new NorAction(() =>
            {
                if (_soundLevelMeter.IsStatusOk())
                {
                    return;
                }

                // A bad status is reported through the event as an InvalidCommandException instead
                // of being thrown, so the worker keeps running.
                StatusCheckNotOk?.Invoke(this,
                    new ThreadExceptionEventArgs(new InvalidCommandException()));
            }, isImportant: true));
        }

        /// <summary>
        ///     Sets the sensitivity of the device.
        /// </summary>
        /// <param name="sensitivity">Sensitivity.</param>
        public void SetSensitivity(double sensitivity)
        {
            Enqueue(new NorAction(() =>
            {
                // Skipped when IsEqual reports a match with the last value applied; Cleanup resets
                // that value.
                if (_previousSensitivity.IsEqual(sensitivity))
                {
                    return;
                }

                _soundLevelMeter.SetSensitivity(sensitivity);
                _previousSensitivity = sensitivity;
            }));
        }

        /// <summary>
        ///     Sets the frequency weighting of sound waves.
        /// </summary>
        /// <param name="filter">Filter.</param>
        public void SetSecondWeighting(Filter filter)
        {
            Enqueue(new NorAction(() =>
            {
                // Null after Cleanup, so the first weighting after connecting is always sent.
                if (_previousSecondWeighting == filter)
                {
                    return;
                }

                _soundLevelMeter.SetSecondWeighting(filter);
                _previousSecondWeighting = filter;
            }));
        }

        private void Enqueue(NorAction action)
        {
            lock (_queue)
            {
                _queue.Enqueue(action);
            }
        }

        private void FetchRequiredValues()
        {
            Enqueue(new NorAction(() =>
            {
                // One fetch cycle reads the level, then the spectrum only when one is configured,
                // and reports each through its event.
                var soundPressureLevel = _soundLevelMeter.GetSoundPressureLevel(_currentFilter, _currentFrequency);
                SoundPressureLevelUpdated?.Invoke(this, new SoundPressureLevelUpdatedEventArgs(soundPressureLevel));

                if (_currentSpectrum != null)
                {
                    var spectrumLevels = _soundLevelMeter.GetSpectrum(_currentSpectrum);
                    SpectrumUpdated?.Invoke(this, new SpectrumUpdatedEventArgs(spectrumLevels));
                }

                // The delay blocks the worker, so other queued actions wait until it ends.
                Thread.Sleep(_controller.Settings.DisplayDelay);

                // Re-enqueued at the tail, so actions queued during this cycle run before the next
                // one; the successor is not important, so switching off drops it.
                if (IsAutoFetchActive)
                {
                    FetchRequiredValues();
                }
            }));
        }

        /// <summary>
        ///     Releases all resource used by the <see cref="BralaZo.Business.CommunicationController" /> object.
        /// </summary>
        /// <remarks>
        ///     Call <see cref="M:BralaZo.Business.CommunicationController.Dispose" /> when you are finished using the
        ///     <see cref="BralaZo.Business.CommunicationController" />. The <see cref="M:BralaZo.Business.CommunicationController.Dispose" />
        ///     method leaves the
        ///     <see cref="BralaZo.Business.CommunicationController" /> in an unusable state. After calling
        ///     <see cref="M:BralaZo.Business.CommunicationController.Dispose" />, you must release all references to the
        ///     <see cref="BralaZo.Business.CommunicationController" /> so the garbage collector can reclaim the memory that the
        ///     <see cref="BralaZo.Business.CommunicationController" /> was occupying.
        /// </remarks>
        public void Dispose()
        {
            try
            {
                // The meter is disposed even if stopping throws.
                StopCommunication();
            }
            finally
            {
                _soundLevelMeter?.Dispose();
            }
        }

        #endregion

        #region Private fields

        private readonly IBralaZoController _controller;
        private readonly ISoundLevelMeter _soundLevelMeter;
        private readonly Random _random = new Random();

        /// <summary>
        /// Last values applied on the worker thread; null means none has been applied since the
        /// last Cleanup.
        /// </summary>
        private double? _previousSensitivity;
        private Filter? _previousSecondWeighting;

        #endregion
    }
}
