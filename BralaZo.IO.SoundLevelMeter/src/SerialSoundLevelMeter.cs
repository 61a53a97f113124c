/*
 * Controls a meter over a serial line using short text commands, each answered by one reply line.
 * Connect reads the device's option numbers, which later calls check before they use a feature.
 * SetUpSpeechMeasurement stores the time constant that GetCodeForValueToFetch uses to choose which
 * stored value ReadPeriod fetches. Recording runs on the device itself: SetRunning starts or stops
 * it and polls until the device reports the new state, and ReadPeriod then fetches the latest
 * values from the device's memory.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO.Ports;
using System.Linq;
using BralaZo.Common.Extensions;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;

namespace BralaZo.IO.SoundLevelMeter
{
    public class SerialSoundLevelMeter : ISoundLevelMeter
    {
        private volatile SerialPort _port;
        /// <summary>
        /// Option numbers the device reports at Connect; null until then, and checked for options
        /// 3, 5 and 7.
        /// </summary>
        private volatile int[] _availableOptions;
        private volatile TimeConstant _currentTimeConstant;
        private volatile bool _isRunning;

        public bool IsConnected => _port?.IsOpen ?? false;
        public bool IsRunning => _isRunning;

        public void Connect(ConnectionSettings settings)
        {
            // Replies end in CR LF; ReadLine waits up to 5 s and then throws a TimeoutException.
            _port = new SerialPort(settings.SerialPort, settings.Baudrate, Parity.None, 8, StopBits.One)
                    {
                        NewLine = "\r\n",
                        Handshake = Handshake.RequestToSend,
                        DtrEnable = true,
                        ReadTimeout = 5000,
                        WriteTimeout = 1000
                    };

            _port.Open();

            try
            {
                SendString("SP");
                SendString("SO");
                // The reply is a comma-separated list of integers; a malformed entry throws
                // FormatException, which, like a missing option 3, closes the port before
                // rethrowing.
                _availableOptions = ReadString().Split(',').Select(int.Parse).ToArray();
                if (!_availableOptions.Contains(3))
                    throw new OptionMissingException(3);
            }
            catch (Exception)
            {
                Disconnect();
                throw;
            }
        }

        public void Disconnect()
        {
            _port?.Close();
        }

        public bool IsStatusOk()
        {
            SendString("FS");
            return ReadString() == "@@@@";
        }

        public void SetRunning(bool running)
        {
            if (running == _isRunning)
                return;
            // Starting or stopping can take a long time, so reads wait up to 150 s. MS is polled
            // until it returns R after ST or @ after SP, and the previous timeout is restored
            // afterwards.
            var currentTimeout = _port.ReadTimeout;
            _port.ReadTimeout = 150000;
            SendString(running ? "ST" : "SP");
            var expect = running ? "R" : "@";
            do
            {
                SendString("MS");
            } while (ReadString() != expect);

            _isRunning    = running;
            _port.ReadTimeout = currentTimeout;
        }

        public void SetUpSpeechMeasurement(Filter filter, TimeConstant timeConstant)
        {
            // Stored before the option check so GetCodeForValueToFetch sees the new time constant;
            // the commands below need option 7 and are sent without reading replies.
            _currentTimeConstant = timeConstant;
            if (!_availableOptions.Contains(7))
                throw new OptionMissingException(7);
            SetTimeConstant(timeConstant);
            SetSecondWeighting(filter);

            SendString("S0");
            SendString("M0");

            SendString("H1");

            SendString("US1");
            SendString("UM0");
            SendString("UH0");

            SendString("UR0,0");
            var valueCode = GetCodeForValueToFetch();
            SendString($"UR{valueCode},1");
        }

        /// <summary>
        /// Always 9 without option 5, whatever the time constant; otherwise 22 for Impulse and 20
        /// for Fast.
        /// </summary>
        private int GetCodeForValueToFetch()
        {
            if (!_availableOptions.Contains(5))
                return 9;
            switch (_currentTimeConstant)
            {
                case TimeConstant.Impulse:
                    return 22;
                case TimeConstant.Fast:
                    return 20;
                default:
                    throw new ArgumentOutOfRangeException(nameof(_currentTimeConstant), _currentTimeConstant, null);
            }
        }

        public SoundPressureLevel[] ReadPeriod(int seconds)
        {
            SendString("UG");
            var count = int.Parse(ReadString());

            var valueCode = GetCodeForValueToFetch();

            // Requests the last values counted back from the stored count: with 10 stored, seconds
            // 3, Fast and option 5, this sends UO20,7,3 and reads three replies; start never goes
            // below zero, and with 2 stored, seconds 3 sends UO20,0,2.
            var start = count - seconds;
            if (start < 0)
                start = 0;
            var amount = count - start;

            SendCommand($"UO{valueCode},{start},{amount}");

            var values = new SoundPressureLevel[amount];
            for (var i = 0; i < values.Length; i++)
                values[i] = ReadSoundPressureLevel();

            return values;
        }

        public void SendCommand(string command)
        {
            SendString(command);
        }


        private SoundPressureLevel ReadSoundPressureLevel()
        {
            var message = ReadString();
            var statusString = message.Length > 0 ? message[0].ToString() : null;
            var status = SoundPressureLevelStatus.OK.ByString(statusString);
            var valueString = message.Length > 0 ? message.Substring(1).Replace(" ", "") : "";
            if (!double.TryParse(valueString, NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"),
                                 out var value))
                return new SoundPressureLevel(null, status);

            return new SoundPressureLevel(value, status);
        }

        public SoundPressureLevel GetSoundPressureLevel(Filter filter, Frequency frequency)
        {
            // Discards buffered input so the next line read is the reply to this request; filters
            // other than F use code 45 and send TS45.
            ClearInput();
            var frequencyCode = filter == Filter.F ? frequency.Code : 45;

            SendString($"TS{frequencyCode}");
            return ReadSoundPressureLevel();
        }

        public FrequencyValue[] GetSpectrum(Frequency[] frequencies)
        {
            var measuredValues = new List<FrequencyValue>();
            ClearInput();

            // Expects frequencies ordered by ascending code: codes 13, 15 and 17 give amount 5, so
            // BS13,5 is sent, five replies are read and the three matching ones are kept.
            var amount = frequencies.Last().Code - frequencies.First().Code + 1;
            SendString($"BS{frequencies.First().Code},{amount}");

            for (var code = frequencies.First().Code; code <= frequencies.Last().Code; code++)
            {
                var spl       = ReadSoundPressureLevel();
                var frequency = frequencies.FirstOrDefault(f => f.Code == code);
                if (frequency != null)
                    measuredValues.Add(new FrequencyValue(spl, frequency));
            }

            return measuredValues.ToArray();
        }

        public void SetSensitivity(double sensitivity)
        {
            SendCommand("CS" + sensitivity.ToCommandString());
        }


        public void SetSecondWeighting(Filter filter)
        {
            // C and F share weighting 0; only Z selects 1.
            var weighting = filter switch
            {
                Filter.Z => 1,
                Filter.C => 0,
                Filter.F => 0,
                _        => throw new ArgumentOutOfRangeException(nameof(filter), filter, null)
            };
            SendCommand($"SN{weighting}");
        }


        public void SetTimeConstant(TimeConstant timeConstant)
        {
            var setting = timeConstant switch
            {
                TimeConstant.Impulse => 3,
                TimeConstant.Fast    => 1,
                _                    => throw new ArgumentOutOfRangeException(nameof(timeConstant), timeConstant, null)
            };
            // The same setting number is sent with both TC and XC.
            SendCommand($"TC{setting}");
            SendCommand($"XC{setting}");
        }

        private void SendString(string s)
        {
            _port.WriteLine(s);
        }

        private string ReadString()
        {
            return _port.ReadLine();
        }

        private void ClearInput()
        {
            // DiscardInBuffer rather than ReadExisting: under Mono, ReadExisting with nothing
            // waiting blocks for the whole read timeout and then throws.
            _port.DiscardInBuffer();
        }

        public void Dispose()
        {
            _port?.Dispose();
        }
    }
}
