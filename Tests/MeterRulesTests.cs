/*
 * The rules the measuring rests on, against the meter stand-ins: when a record check stops the
 * meter, how the setup's commands are grouped around status checks, what a failed status check
 * reports, and the order queued work keeps when auto-fetch is switched off.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using BralaZo.Business.Exceptions;
using BralaZo.Common.Data;
using BralaZo.Common.Settings;
using Xunit;

namespace BralaZo.Tests
{
    public class MeterRulesTests
    {
        [Fact]
        public void RecordLeavesTheMeterRunningOnlyForALikeRecordCheck()
        {
            using (var meter = new Meter(MeasuringDevice.Nor150))
            using (var controller = Meter.StartController())
            {
                var communication = controller.MeasurementController.CommunicationController;
                var running = new List<bool>();
                communication.RunningStateChanged += (sender, args) =>
                {
                    lock (running) running.Add(args.IsActive);
                };
                var left = MeasuringTests.Speech(controller, "Left");

                Meter.Connect(controller, left);
                Assert.True(Wait.Until(() => communication.IsDeviceRunning));
                lock (running) running.Clear();
                Meter.Setup(controller, MeasuringTests.Speech(controller, "Right"));
                lock (running) Assert.Empty(running);
                Meter.Setup(controller, MeasuringTests.Tone(controller, "Left", 1000));
                lock (running) Assert.Equal(new[] { false }, running);
                Assert.False(communication.IsDeviceRunning);

                // Connecting again on a record check starts the meter again, as the disconnect
                // stopped it.
                Meter.Setup(controller, left);
                communication.StopCommunication();
                Meter.Start(controller);
                Assert.True(Wait.Until(() => meter.Log.Any(l => l.Contains("session 2: LZfspl"))));
            }
        }

        [Fact]
        public void StatusIsClearedBeforeOrdinaryCommandsAndCheckedAfterCrucialOnes()
        {
            using (var meter = new Meter(MeasuringDevice.Nor150))
            using (var controller = Meter.StartController())
            {
                controller.CurrentSetup.Commands[MeasuringDevice.Nor150] = new List<ICommand>
                {
                    new SerialCommand { Command = "ORDINARY1" },
                    new SerialCommand { Command = "CRUCIAL1", IsCrucial = true },
                    new SerialCommand { Command = "CRUCIAL2", IsCrucial = true },
                    new SerialCommand { Command = "ORDINARY2" }
                };

                Meter.Connect(controller, MeasuringTests.Tone(controller, "Left", 1000));

                // FS both clears and checks the status; the stand-in logs a repeated command once.
                // After the commands come the sensitivity and the final check.
                Assert.Equal(new[] { "FS", "ORDINARY1", "FS", "CRUCIAL1", "CRUCIAL2", "FS", "ORDINARY2", "FS", "setsensitivity=0", "FS" },
                    meter.Commands.Where(c => !c.StartsWith("L") && c != "ID" && !c.StartsWith("init;")));
            }
        }

        [Fact]
        public void AnsweredCrucialCommandFailsTheStatusCheck()
        {
            using (new Meter(MeasuringDevice.Nor140))
            using (var controller = Meter.StartController())
            {
                // The serial meter answers SO; the program reads no reply to a setup command, so
                // the check that follows reads that answer instead of the status.
                controller.CurrentSetup.Commands[MeasuringDevice.Nor140] = new List<ICommand> { new SerialCommand { Command = "SO", IsCrucial = true } };
                var errors = new List<System.Exception>();
                controller.MeasurementController.CommunicationController.StatusCheckNotOk += (sender, args) =>
                {
                    lock (errors) errors.Add(args.Exception);
                };

                Meter.Connect(controller, MeasuringTests.Tone(controller, "Left", 1000));

                lock (errors) Assert.IsType<InvalidCommandException>(Assert.Single(errors));
            }
        }

        [Fact]
        public void SwitchingAutoFetchOffKeepsQueuedImportantActionsInOrder()
        {
            using (new Meter(MeasuringDevice.Nor150))
            using (var controller = Meter.StartController())
            {
                var communication = controller.MeasurementController.CommunicationController;
                var reached = new List<int>();
                communication.MarkerReached += (sender, args) =>
                {
                    lock (reached) reached.Add(args.Id);
                };

                var first = communication.AddMarker();
                var second = communication.AddMarker();
                communication.IsAutoFetchActive = false;
                MessageBoxes.Answer(DialogResult.OK, communication.StartCommunication);

                Assert.True(Wait.Until(() => { lock (reached) return reached.Count == 2; }));
                Assert.Equal(new[] { first, second }, reached);
            }
        }
    }
}
