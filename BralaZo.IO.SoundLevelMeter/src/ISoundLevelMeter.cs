/*
 * Common contract for the meter drivers. It covers connection, status checks, starting and
 * stopping recording, speech setup, sensitivity, weighting and time constant, and reads of single
 * levels, spectra and recent periods; it extends IDisposable so drivers release their port or
 * socket.
 */
using System;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;

namespace BralaZo.IO.SoundLevelMeter
{
    public interface ISoundLevelMeter : IDisposable
    {
        bool IsConnected { get; }
        bool IsRunning { get; }


        void Connect(ConnectionSettings settings);
        void Disconnect();

        void SendCommand(string command);
        bool IsStatusOk();

        void SetRunning(bool running);
        void SetUpSpeechMeasurement(Filter filter, TimeConstant timeConstant);

        SoundPressureLevel[] ReadPeriod(int seconds);

        SoundPressureLevel GetSoundPressureLevel(Filter filter, Frequency frequency);

        FrequencyValue[] GetSpectrum(Frequency[] frequencies);

        void SetSensitivity(double sensitivity);

        void SetSecondWeighting(Filter filter);

        void SetTimeConstant(TimeConstant timeConstant);
    }
}
