/*
 * Runs a meter stand-in (stubs/MeterStandIn) for one test: the TCP meter on a free port of
 * 127.0.0.1, or the serial meter behind socat on a pty linked under /tmp. It makes a fresh data
 * folder whose Settings.json points at the stand-in, keeps the commands the stand-in logs on
 * standard error, and ends it on Dispose. The serial driver needs LD_PRELOAD of libptyserial.so in
 * the test process (see the README's test command).
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Business.Measuring;
using BralaZo.Common.Settings;
using BralaZo.IO.Serialization;
using Xunit;

namespace BralaZo.Tests
{
    internal sealed class Meter : IDisposable
    {
        private readonly Process _process;
        private readonly List<string> _log = new List<string>();
        private readonly string _link;

        /// <summary>
        /// The data folder (Valdevel\BralaZo) whose Settings.json points at this stand-in.
        /// </summary>
        public string Folder { get; }

        /// <summary>
        /// Starts the stand-in for the driver of the given device (Nor140 serial, Nor150 TCP),
        /// simulating 1000 Hz at 70 dB with 1 % distortion; change edits the settings further.
        /// </summary>
        public Meter(MeasuringDevice device, Action<Settings> change = null)
        {
            var output = AppDomain.CurrentDomain.BaseDirectory;
            var configuration = Path.GetFileName(Path.GetFullPath(Path.Combine(output, "..")));
            var exe = Path.GetFullPath(Path.Combine(output, "../../../../stubs/MeterStandIn/bin", configuration, "net48/MeterStandIn.exe"));
            var start = new ProcessStartInfo { UseShellExecute = false, RedirectStandardError = true };
            var port = 0;
            if (device == MeasuringDevice.Nor140)
            {
                _link = Path.Combine(Path.GetTempPath(), "bralazo-meter-" + Path.GetRandomFileName());
                start.FileName = "socat";
                start.Arguments = $"pty,link={_link},raw,echo=0 \"EXEC:mono {exe} serial\"";
            }
            else
            {
                var listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                port = ((IPEndPoint)listener.LocalEndpoint).Port;
                listener.Stop();
                start.FileName = "mono";
                start.Arguments = $"\"{exe}\" tcp {port}";
            }

            _process = new Process { StartInfo = start };
            _process.ErrorDataReceived += (sender, args) =>
            {
                lock (_log)
                {
                    if (args.Data != null) _log.Add(args.Data);
                }
            };
            _process.Start();
            _process.BeginErrorReadLine();
            if (!Wait.Until(() => Log.Any(l => l.Contains(" meter on "))))
            {
                Dispose();
                throw new InvalidOperationException("the meter stand-in did not start: " + string.Join("\n", Log));
            }

            Folder = DataFolder.Create();
            var settings = new JsonFile(typeof(Settings));
            settings.Load(Path.Combine(Folder, "Settings.json"));
            var connection = ((Settings)settings.Data).Connection;
            connection.MeasuringDevice = device;
            connection.SerialPort = _link;
            connection.Hostname = "127.0.0.1";
            connection.Port = port;
            change?.Invoke((Settings)settings.Data);
            settings.Save();
        }

        public List<string> Log
        {
            get
            {
                lock (_log) return _log.ToList();
            }
        }

        /// <summary>
        /// The commands received so far, in order, without the stand-in's time and session
        /// prefixes; a command repeating the one before is logged once.
        /// </summary>
        public List<string> Commands => Log.Where(l => l.Contains(" -> "))
                                           .Select(l => l.Substring(13))
                                           .Select(l => l.StartsWith("session ") ? l.Substring(l.IndexOf(": ") + 2) : l)
                                           .Select(l => l.Substring(0, l.IndexOf(" -> ")))
                                           .ToList();

        /// <summary>
        /// A controller started as the program starts it, with the shipped default setup loaded.
        /// </summary>
        public static BralaZoController StartController()
        {
            var controller = new BralaZoController();
            MessageBoxes.Answer(DialogResult.OK, controller.Init);
            controller.LoadSetup(controller.Settings.Paths.DefaultSetup);
            return controller;
        }

        /// <summary>
        /// Connects as the window does: the measurement is set up before, and again once the
        /// connection stands.
        /// </summary>
        public static void Connect(BralaZoController controller, Measurement measurement)
        {
            controller.MeasurementController.SetupMeasurement(measurement);
            Start(controller);
        }

        /// <summary>
        /// The window's Start: connects, and sets the current measurement up again from the
        /// connection event, while the communication thread waits as it does for the window.
        /// </summary>
        public static void Start(BralaZoController controller)
        {
            var measuring = controller.MeasurementController;
            var communication = measuring.CommunicationController;
            EventHandler<StatusChangedEventArgs> connected = null;
            connected = (sender, args) =>
            {
                communication.CommunicationStateChanged -= connected;
                measuring.SetupMeasurement(measuring.CurrentMeasurement);
            };
            communication.CommunicationStateChanged += connected;
            Sent(controller, () => MessageBoxes.Answer(DialogResult.OK, communication.StartCommunication));
        }

        public static void Setup(BralaZoController controller, Measurement measurement)
        {
            Sent(controller, () => controller.MeasurementController.SetupMeasurement(measurement));
        }

        /// <summary>
        /// Runs the action and waits until the setup it sends has reached the meter.
        /// </summary>
        private static void Sent(BralaZoController controller, Action action)
        {
            var measuring = controller.MeasurementController;
            var communication = measuring.CommunicationController;
            var sent = false;
            Exception error = null;
            EventHandler setupSent = (sender, args) => sent = true;
            EventHandler<ThreadExceptionEventArgs> died = (sender, args) => error = args.Exception;
            measuring.SetupSent += setupSent;
            communication.CommunicationThreadDied += died;
            action();
            Assert.True(Wait.Until(() => sent), "setup not sent " + error);
            measuring.SetupSent -= setupSent;
            communication.CommunicationThreadDied -= died;
            // A moment for the communication thread to take up its next action, as before a
            // user's next step.
            Thread.Sleep(100);
        }

        public void Dispose()
        {
            // Killing socat closes the serial stand-in's standard input, which ends it too.
            if (!_process.HasExited) _process.Kill();
            _process.WaitForExit(5000);
            if (_link != null) File.Delete(_link);
        }
    }

    internal static class Wait
    {
        /// <summary>
        /// Polls the condition, letting window messages through, for at most the given time.
        /// </summary>
        public static bool Until(Func<bool> condition, int milliseconds = 10000)
        {
            var timer = Stopwatch.StartNew();
            while (!condition())
            {
                if (timer.ElapsedMilliseconds > milliseconds) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }

            return true;
        }
    }
}
