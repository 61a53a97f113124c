/*
 * Controls a meter over a TCP text protocol where every command and reply is one ASCII line.
 * Connect runs a session handshake and loads a measurement setup. SetUpSpeechMeasurement stores
 * the filter and time constant, and SetRunning uses them to build the command that a background
 * thread sends in a loop, storing each level under a millisecond timestamp. ReadPeriod then
 * filters those stored levels by age. While that thread runs, calls that would share the stream
 * either do nothing or return placeholder results, and Dispose stops the thread before closing the
 * reader, writer and client.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using BralaZo.Common.Extensions;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;

namespace BralaZo.IO.SoundLevelMeter
{
    public class Nor150 : ISoundLevelMeter
    {
        private volatile TcpClient _client;
        /// <summary>
        /// Levels recorded by the background loop, keyed by the time in milliseconds, so a later
        /// reading within the same millisecond replaces the earlier one; they are cleared whenever
        /// recording stops. Concurrent, as callers read and clear it while the loop adds to it.
        /// </summary>
        private volatile ConcurrentDictionary<long, SoundPressureLevel> _measuredValues = new ConcurrentDictionary<long, SoundPressureLevel>();
        private volatile StreamReader _reader;
        private volatile StreamWriter _writer;

        private volatile string _hostname;
        private volatile int _port;
        /// <summary>
        /// Set only after the device answers the ID request with a positive session number;
        /// IsConnected needs this as well as an open socket.
        /// </summary>
        private volatile bool _isConnectionConfirmed;

        private volatile bool _isRunning;
        /// <summary>
        /// Polled by the recording loop between exchanges, so setting it ends the loop after the
        /// current request.
        /// </summary>
        private volatile bool _threadShouldStop;
        private volatile Thread _thread;

        private volatile TimeConstant _currentTimeConstant;
        private volatile Filter _currentFilter;

        public bool IsConnected => _isConnectionConfirmed && (_client?.Connected ?? false);
        public bool IsRunning => _isRunning;

        public void Connect(ConnectionSettings settings)
        {
            _hostname = settings.Hostname;
            _port = settings.Port;

            // Cleared first so IsConnected reports false until the handshake below succeeds.
            _isConnectionConfirmed = false;

            _client = new TcpClient();
            _client.Connect(_hostname, _port);

            var stream = _client.GetStream();
            // Short timeouts for the handshake; ReadString turns a read timeout into an empty
            // string, which the session check below treats as a failed reply.
            stream.ReadTimeout = 1000;
            stream.WriteTimeout = 1000;
            _writer = new StreamWriter(stream, Encoding.ASCII);
            _reader = new StreamReader(stream, Encoding.ASCII);

            try
            {
                SendString("ID");
                // The device must answer ID with a positive integer, which is echoed back in the
                // init command; any other reply disconnects without throwing.
                if (int.TryParse(ReadString(), out var readSessionId) && readSessionId > 0)
                {
                    _isConnectionConfirmed = true;

                    SendString("init;" + readSessionId);
                    ReadString();

                    // Loading the setup gets a 7 s read timeout that is restored afterwards; a
                    // reply other than OK disconnects and returns without an exception.
                    var timeout = stream.ReadTimeout;
                    stream.ReadTimeout = 7000;
                    SendString(@"Loadsetup<\Internal\setups\Standard\MeasSetup-Default-0-0-0>");
                    if (ReadString() != "OK")
                    {
                        Disconnect();
                        return;
                    }

                    stream.ReadTimeout = timeout;
                }
                else
                {
                    Disconnect();
                }
            }
            catch (Exception)
            {
                // Any failure, including a SocketException from CheckConnection, closes everything
                // before it is passed on.
                Disconnect();
                throw;
            }
        }

        public void Disconnect()
        {
            _isConnectionConfirmed = false;
            Dispose();
        }

        public void SendCommand(string command)
        {
            // While recording, the background loop owns the stream, so commands are dropped rather
            // than mixed into its request and reply pairs.
            if (_isRunning)
                return;
            SendString(command);
        }

        public bool IsStatusOk()
        {
            // Reported as OK without asking while recording, for the same reason SendCommand is
            // skipped; otherwise the reply to FS must be exactly @@@@.
            if (_isRunning)
                return true;
            SendString("FS");
            return ReadString() == "@@@@";
        }

        /// <summary>
        /// Starts or stops the background recording thread and blocks until IsRunning matches the
        /// request or the thread has ended; the thread sets the flag true when it begins and false
        /// in its finally block when it leaves, so a thread that fails at once leaves IsRunning
        /// false.
        /// </summary>
        public void SetRunning(bool running)
        {
            if (running == _isRunning)
                return;

            if (running)
            {
                _threadShouldStop = false;
                void Run()
                {
                    _isRunning = true;
                    try
                    {
                        // For example, Filter.C with TimeConstant.Fast gives LCfspl; an
                        // unsupported value throws here, which ends the thread at once.
                        var command = "L" + FilterToString(_currentFilter) + TimeConstantToString(_currentTimeConstant) + "spl";

                        // Runs until asked to stop or until the TCP state leaves Established; any
                        // exception, including a SocketException from CheckConnection, ends the
                        // loop silently.
                        while (!_threadShouldStop && _client.GetState() == TcpState.Established)
                        {
                            SendString(command);
                            var measuredValue = ReadSoundPressureLevel();
                            _measuredValues[DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond] = measuredValue;
                            Thread.Sleep(1);
                        }
                    }
                    catch (Exception)
                    {
                    }
                    finally
                    {
                        // Stored levels never outlive a recording session.
                        _measuredValues.Clear();
                        _isRunning = false;
                    }
                }

                _thread = new Thread(Run);
                _thread.Start();
            }
            else
            {
                _threadShouldStop = true;
                _measuredValues.Clear();
            }

            while (_isRunning != running && _thread.IsAlive) Thread.Sleep(1);
        }

        /// <summary>
        /// Only stores the values for the next SetRunning; nothing is sent to the device.
        /// </summary>
        public void SetUpSpeechMeasurement(Filter filter, TimeConstant timeConstant)
        {
            _currentFilter = filter;
            _currentTimeConstant = timeConstant;
        }

        public SoundPressureLevel[] ReadPeriod(int seconds)
        {
            CheckConnection();

            // Keeps entries younger than the window: with seconds 3 and now 100000 ms, a key of
            // 97500 (2500 ms old) is kept and 96000 (4000 ms old) is not.
            var timeNow = DateTime.Now.Ticks / TimeSpan.TicksPerMillisecond;
            return _measuredValues.Where(p => timeNow - p.Key < seconds * 1000).Select(p => p.Value).ToArray();
        }

        public SoundPressureLevel GetSoundPressureLevel(Filter filter, Frequency frequency)
        {
            // Returns an Error level with no value while recording, since the stream is in use.
            if (_isRunning)
                return new SoundPressureLevel(null, SoundPressureLevelStatus.Error);

            // Filter F appends the frequency code, giving LFFSPL 20 for code 20; Filter Z gives
            // LZFSPL.
            var command = "L" + FilterToString(filter) + "FSPL" + (filter == Filter.F ? $" {frequency.Code}" : "");
            SendString(command);
            return ReadSoundPressureLevel();
        }

        private string TimeConstantToString(TimeConstant timeConstant)
        {
            return timeConstant switch
            {
                TimeConstant.Impulse => "i",
                TimeConstant.Fast    => "f",
                _                    => throw new ArgumentOutOfRangeException(nameof(timeConstant), timeConstant, null)
            };
        }

        private string FilterToString(Filter filter)
        {
            return filter switch
            {
                Filter.Z => "Z",
                Filter.C => "C",
                Filter.F => "F",
                _        => throw new ArgumentOutOfRangeException(nameof(filter), filter, null)
            };
        }

        public FrequencyValue[] GetSpectrum(Frequency[] frequencies)
        {
            if (_isRunning)
                return new FrequencyValue[0];
            
            SendString("LFFspl");

            // Reply values are comma separated and taken in order as codes 13, 14, 15 and onward;
            // a value whose code is not among the requested frequencies is dropped.
            var currentFrequencyCode = 13;
            return ReadString().Split(',')
                .Select(v =>
                        {
                            var frequency = frequencies.FirstOrDefault(f => f.Code == currentFrequencyCode);
                            currentFrequencyCode++;
                            return new
                                   {
                                       Frequency = frequency,
                                       Value = v
                                   };
                        })
                .Where(a => a.Frequency != null)
                .Select(a =>
                        {
                            // Letters and spaces are stripped before parsing with en-US rules, so
                            // 45.2 dB becomes 45.2; anything still unparsable becomes an Error
                            // level.
                            var spl = double.TryParse(
                                            Regex.Replace(a.Value, "[A-Za-z ]", ""),
                                            NumberStyles.Float,
                                            CultureInfo.CreateSpecificCulture("en-US"),
                                            out var value
                                        )
                                              ? new SoundPressureLevel(value, SoundPressureLevelStatus.OK)
                                              : new SoundPressureLevel(null, SoundPressureLevelStatus.Error);

                            return new FrequencyValue(spl, a.Frequency);
                        })
                .ToArray();
        }

        public void SetSensitivity(double sensitivity)
        {
            // en-US formatting keeps the decimal point, so 1.5 is sent as setsensitivity=1.5
            // whatever the machine culture; the reply line is read and discarded.
            var ci = CultureInfo.CreateSpecificCulture("en-US");
            SendString("setsensitivity=" + sensitivity.ToString(ci));
            ReadString();
        }

        public void SetSecondWeighting(Filter filter)
        {
        }


        public void SetTimeConstant(TimeConstant timeConstant)
        {
        }

        /// <summary>
        /// Takes the status from the reply's first character through ByString and the value from
        /// the rest with spaces removed. An empty reply gives the status for null and no value, and
        /// an unparsable rest keeps the status but drops the value.
        /// </summary>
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

        private void SendString(string s)
        {
            // Checked before and after the write, so a dropped connection surfaces as a
            // SocketException on either side of it.
            CheckConnection();
            _writer.WriteLine(s);
            _writer.Flush();
            CheckConnection();
        }

        private string ReadString()
        {
            CheckConnection();
            string result;
            try
            {
                // A read timeout surfaces as an IOException and is returned as an empty string,
                // which callers treat as a failed reply.
                result = _reader.ReadLine();
            }
            catch (IOException)
            {
                return string.Empty;
            }

            CheckConnection();
            return result;
        }

        private void CheckConnection()
        {
            // Every send and read passes through here, so a lost connection ends the recording
            // loop and makes Connect fail.
            if (!_client.Connected || _client.GetState() != TcpState.Established)
                throw new SocketException(0);
        }

        public void Dispose()
        {
            // Also called by Disconnect; stops the recording thread before the stream it uses is
            // disposed.
            _threadShouldStop = true;
            if (_thread?.IsAlive ?? false)
                _thread.Abort();
            _reader?.Dispose();
            _writer?.Dispose();
            _client?.Close();
        }
    }
}
