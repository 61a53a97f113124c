/*
 * Declares the contract for driving the sound level meter. Communication and running are switched
 * by separate calls, and each has its own status event. Levels, spectra, periods and marker hits
 * arrive as events. Thread failures and failed status checks arrive as events that carry the
 * exception. The contract is IDisposable, so its owner releases it.
 */
using BralaZo.Common.Data;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;
using System;
using System.Threading;

namespace BralaZo.Business
{
    public interface ICommunicationController : IDisposable
    {
        event EventHandler<StatusChangedEventArgs> CommunicationStateChanged;
        event EventHandler<StatusChangedEventArgs> RunningStateChanged;
        event EventHandler<SoundPressureLevelUpdatedEventArgs> SoundPressureLevelUpdated;
        event EventHandler<SpectrumUpdatedEventArgs> SpectrumUpdated;
        event EventHandler<PeriodUpdatedEventArgs> PeriodUpdated;
        /// <summary>
        /// Both failure events use ThreadExceptionEventArgs, so handlers get the exception object
        /// rather than just a message.
        /// </summary>
        event EventHandler<ThreadExceptionEventArgs> CommunicationThreadDied;
        event EventHandler<ThreadExceptionEventArgs> StatusCheckNotOk;
        event EventHandler<MarkerReachedEventArgs> MarkerReached;

        Filter CurrentFilter { get; set; }

        Frequency CurrentFrequency { get; set; }

        Frequency[] CurrentSpectrum { get; set; }

        int CurrentSecondsToFetch { get; set; }

        bool IsCommunicationActive { get; }

        bool IsDeviceRunning { get; }

        /// <summary>
        /// This one has a setter, unlike the two read-only state flags above, so callers switch
        /// auto-fetch by assignment.
        /// </summary>
        bool IsAutoFetchActive { get; set; }

        void StartCommunication();

        void StopCommunication();

        void SetRunning(bool running);

        int AddMarker();

        void ReadPeriod();

        void SetUpSpeechMeasurement(Filter filter, TimeConstant timeConstant);

        /// <summary>
        /// Takes the same ICommand as SendCommand, so a caller can query a command before passing
        /// it on.
        /// </summary>
        bool WillCommandBeSent(ICommand command);

        void SendCommand(ICommand command);

        void ClearStatus();

        void CheckStatus();

        void SetSensitivity(double sensitivity);

        void SetSecondWeighting(Filter filter);
    }
}
