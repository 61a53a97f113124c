/*
 * Measuring against the meter stand-ins (1000 Hz, 70 dB, 1 % distortion), one test per job of the
 * measurement panel: through the controllers as the program joins them, or through MainForm's
 * handlers where the job is the window's.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Business.Measuring;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Measurement;
using BralaZo.Common.Settings;
using BralaZo.Component;
using BralaZo.Control;
using Xunit;
using Cell = BralaZo.Component.ExtendedDataGridView.MeasurementCell;
using ValueType = BralaZo.Business.Measuring.ValueType;

namespace BralaZo.Tests
{
    public class MeasuringTests
    {
        /// <summary>
        /// Builds the frequency measurement for the first device's first tone measurement, on the
        /// named channel and the setup frequency of that value; First throws if either is missing.
        /// </summary>
        internal static FrequencyMeasurement Tone(BralaZoController controller, string channel, double frequency)
        {
            var device = controller.CurrentSetup.Devices[0];
            var tone = device.ToneMeasurements[0];
            return new FrequencyMeasurement(controller, device, tone, tone.ChannelMeasurements.First(c => c.Name == channel),
                controller.CurrentSetup.Frequencies.First(f => f.Value == frequency));
        }

        /// <summary>
        /// The shipped setup's speech check (a record measurement) of Headphones, Tone, channel.
        /// </summary>
        internal static AdditionalRecordMeasurement Speech(BralaZoController controller, string channel)
        {
            // Record is looked up by type, so the first additional measurement of that type is
            // used, whatever its place in the list.
            var device = controller.CurrentSetup.Devices[0];
            var tone = device.ToneMeasurements[0];
            return new AdditionalRecordMeasurement(controller, device, tone, tone.ChannelMeasurements.First(c => c.Name == channel),
                controller.CurrentSetup.AdditionalMeasurements.First(a => a.Type == ExtraMeasurementType.Record));
        }

        /// <summary>
        /// Presses keys as the window passes them on: first to the control's ProcessCmdKey.
        /// </summary>
        private static bool Press(System.Windows.Forms.Control control, Keys keys)
        {
            // An empty Message is enough here; the returned bool says whether the key was handled.
            return (bool)control.Call("ProcessCmdKey", new Message(), keys);
        }

        /// <summary>
        /// The text the measurement panel shows for a value or an info.
        /// </summary>
        private static string Shown(MeasurementControl panel, object tag)
        {
            // Finds the single Label tagged with the given MeasurementValue or MeasurementInfo;
            // Single throws when none or more than one carry the tag.
            return panel.GetAllControls().OfType<Label>().Single(l => tag.Equals(l.Tag)).Text;
        }

        private static IEnumerable<Cell> Cells(DataGridView grid)
        {
            // Grid cells keep their MeasurementCell in Value, so other cell values are dropped by
            // OfType.
            return grid.Rows.Cast<DataGridViewRow>().SelectMany(r => r.Cells.Cast<DataGridViewCell>()).Select(c => c.Value).OfType<Cell>();
        }

        /// <summary>
        /// Selects the cell as a click does and waits for a reading of every value it shows.
        /// </summary>
        private static Cell Select(MainForm window, string grid, System.Func<Measurement, bool> which)
        {
            // Setting SelectedCell acts as a click does; the wait lasts until every value the
            // measurement shows has a reading, and a timeout fails the Assert.
            var gridView = window.Get<ExtendedDataGridView>(grid);
            var cell = Cells(gridView).First(c => which(c.Measurement));
            gridView.SelectedCell = cell;
            Assert.True(Wait.Until(() => cell.Measurement.MeasurementValuesToDisplay.All(v => cell.Measurement[v] != null)));
            return cell;
        }

        /// <summary>
        /// Both drivers run the same steps, so one test covers the TCP meter and the serial meter
        /// alike.
        /// </summary>
        [Theory] // jobs 16 (TCP meter, Nor150 driver) and 17 (serial meter)
        [InlineData(MeasuringDevice.Nor150)]
        [InlineData(MeasuringDevice.Nor140)]
        public void ConnectShowsLiveReadingsAndDisconnectEndsThem(MeasuringDevice device)
        {
            using (var meter = new Meter(device))
            using (var controller = Meter.StartController())
            {
                // The event comes from the communication thread, so the dictionary is only touched
                // under its lock.
                var values = new Dictionary<MeasurementValue, object>();
                controller.MeasurementController.MeasurementValueUpdated += (sender, args) =>
                {
                    lock (values) values[args.Type] = args.Value;
                };

                Meter.Connect(controller, Tone(controller, "Left", 1000));
                // Four kinds of value are awaited: level, deviation, distortion and actual
                // frequency.
                Assert.True(Wait.Until(() => { lock (values) return values.Count == 4; }));

                lock (values)
                {
                    Assert.Equal(70.0, ((SoundPressureLevel)values[MeasurementValue.SoundPressureLevel]).Value);
                    // The deviation must be exactly 0.0 for the 70 dB reading.
                    Assert.Equal(0.0, values[MeasurementValue.Deviation]);
                    Assert.Equal(1.0, (double)values[MeasurementValue.Distortion], 1);
                    Assert.InRange(((MeasuredFrequency)values[MeasurementValue.ActualFrequency]).Value.Value, 990, 1010);
                }

                var communication = controller.MeasurementController.CommunicationController;
                communication.StopCommunication();
                Assert.False(communication.IsCommunicationActive);
                System.Threading.Thread.Sleep(300);
                var heard = meter.Log.Count;
                System.Threading.Thread.Sleep(700);
                Assert.Equal(heard, meter.Log.Count);
            }
        }

        [Fact] // job 19, serial meter
        public void RecordFetchesPeriodsAndAcceptsTheirAverage()
        {
            using (var meter = new Meter(MeasuringDevice.Nor140))
            using (var controller = Meter.StartController())
            {
                var speech = Speech(controller, "Left");
                Meter.Connect(controller, speech);
                var communication = controller.MeasurementController.CommunicationController;
                Assert.True(Wait.Until(() => communication.IsDeviceRunning));
                Assert.Contains("ST", meter.Commands);

                System.Threading.Thread.Sleep(2200);
                // Each ReadPeriod adds one to AverageCount, and the wait checks each step in turn.
                communication.ReadPeriod();
                Assert.True(Wait.Until(() => (int)speech[MeasurementValue.AverageCount] == 1));
                communication.ReadPeriod();
                Assert.True(Wait.Until(() => (int)speech[MeasurementValue.AverageCount] == 2));
                // Only the values stored so far (one a second) are asked for, not the 5 s period.
                Assert.All(meter.Commands.Where(c => c.StartsWith("UO")), c => Assert.Matches("^UO20,0,[23]$", c));
                // The latest value is the 70 dB level, while the average reads 0.0.
                Assert.Equal(70.0, speech[MeasurementValue.LatestValue]);
                Assert.Equal(0.0, (double)speech[MeasurementValue.Average], 6);

                // Without a dongle, accepting shows the licence warning, and AcceptCurrentValues
                // still returns true.
                Assert.Equal(new[] { "Warning - Licence" },
                    MessageBoxes.Answer(DialogResult.OK, () => Assert.True(controller.MeasurementController.AcceptCurrentValues())));
                // Without a dongle the accepted value is falsified by up to 5 dB.
                Assert.InRange(speech.ChannelMeasurement.AdditionalData.Single(d => d.Name == "Speech").Value, -5.0, 5.0);
                // The attenuator entry named Speech gets the 70 dB reading as it came, unlike the
                // falsified channel value.
                Assert.Equal(70.0, speech.Device.AttenuatorData.Single(d => d.Name == "Speech").Value);
            }
        }
        [Fact] // job 15, TCP meter
        public void SelectingACellShowsItsSetupAndSendsItToTheMeter()
        {
            using (var meter = new Meter(MeasuringDevice.Nor150))
            {
                using (var window = FormDriver.Open())
                {
                    window.Show();
                    var panel = window.Get<MeasurementControl>("measurementControl");
                    // The OK answers the box the start shows; the wait for "70.0 dB" confirms live
                    // readings before any cell is picked.
                    MessageBoxes.Answer(DialogResult.OK, () => window.Handle("MeasurementControlOnStartMeasurementClick"));
                    Assert.True(Wait.Until(() => Shown(panel, MeasurementValue.SoundPressureLevel) == "70.0 dB"));
                    var values = panel.Get<TableLayoutPanel>("tableValues");
                    // The labels shown before the selection are kept to check that they get
                    // disposed.
                    var shownBefore = values.Controls.OfType<Label>().ToList();

                    // Picks the bone conductor's 1000 Hz cell.
                    var cell = Select(window, "_gridFrequency", m => m is FrequencyMeasurement f && f.Device.IsBoneConductor && f.Frequency.Value == 1000);

                    // The previous cell's rows are released, not only removed.
                    Assert.All(shownBefore, l => Assert.True(l.IsDisposed));
                    // RowStyles must shrink with RowCount, so no style is left behind for removed
                    // rows.
                    Assert.Equal(values.RowCount, values.RowStyles.Count);

                    Assert.Equal(cell.Measurement.Name, panel.Get<Label>("lblSelectedCell").Text);
                    // The hearing level of 40 dB belongs to the selected cell's setup.
                    Assert.Equal("40.0 dB", Shown(panel, MeasurementInfo.HearingLevel));
                    // Selecting the cell sends a setsensitivity command to the meter.
                    Assert.True(Wait.Until(() => meter.Commands.Any(c => c.StartsWith("setsensitivity=93.979"))));
                    // The deviation is the reading minus the hearing level: 70 − 40 = 30 dB.
                    Assert.True(Wait.Until(() => Shown(panel, MeasurementValue.Deviation) == "30.0 dB"));
                }
            }
        }

        [Fact] // job 18, serial meter
        public void AcceptStoresEachKindSavesAndMovesOn()
        {
            // With SaveOnMeasurementValueAccept on, each accept writes the open file.
            using (var meter = new Meter(MeasuringDevice.Nor140, s => s.SaveOnMeasurementValueAccept = true))
            {
                // Default.nas is copied under a .nam name so it opens as a measurement with a file
                // that accepts save to.
                var file = Path.Combine(meter.Folder, "Booth.nam");
                File.Copy(Path.Combine(meter.Folder, "Default.nas"), file);
                using (var window = FormDriver.Open())
                {
                    window.Show();
                    window.LoadMeasurementOrSetup(file);
                    MessageBoxes.Answer(DialogResult.OK, () => window.Handle("MeasurementControlOnStartMeasurementClick"));
                    Assert.True(Wait.Until(() => meter.Commands.Contains("TS45")));

                    // Selects the cell, accepts it with the box answered, then checks which cell
                    // the selection moved to.
                    void Accept(string grid, System.Func<Measurement, bool> which, string next)
                    {
                        Select(window, grid, which);
                        MessageBoxes.Answer(DialogResult.OK, () => window.Handle("MeasurementControlOnAcceptClick"));
                        Assert.Equal(next, window.Get<Cell>("_selectedMeasurementCell").Measurement.Name);
                    }

                    // Each accept moves on within its grid to the name given as next.
                    Accept("_gridFrequency", m => m is FrequencyMeasurement f && f.ChannelMeasurement.Name == "Left" && f.Frequency.Value == 1000,
                        "Frequency response: 1.5 kHz - Headphones - Tone - Left");
                    Accept("_gridAdditional", m => m is AdditionalMeasurement a && a.ChannelMeasurement.Name == "Left",
                        "Additional report: Masking noise - Headphones - Noise - Right");
                    Accept("_gridSystemCalibration", m => ((SystemCalibrationMeasurement)m).Device.Name == "Headphones",
                        "System calibration report: Bone conductor");
                    Accept("_gridLinearity", m => m is LinearityMeasurement l && l.ChannelMeasurement.Name == "Left" && l.Level == 80,
                        "Linearity report: Left - 90.0 dB");
                }

                // Reading Booth.nam back from disk shows that the accepts were saved.
                var setup = SettingsDialogTests.Load<AudiometerCalibration>(meter.Folder, "Booth.nam");
                var headphones = setup.Devices[0];
                // Without a dongle accepted values are falsified by up to 5 dB, except the 80 dB
                // linearity reference.
                var tone = headphones.ToneMeasurements[0].ChannelMeasurements[0].FrequencyData.Single(d => d.Name == "1000");
                Assert.InRange(tone.Value, -5.0, 5.0);
                // The 1 % distortion is stored as read.
                Assert.Equal(1.0, tone.Distortion);
                // The measured actual frequency becomes the 1000 Hz frequency's calibration.
                Assert.InRange(setup.Frequencies.Single(f => f.Value == 1000).Calibration.Value, 990, 1010);
                Assert.InRange(headphones.ToneMeasurements[1].ChannelMeasurements[0].AdditionalData.Single(d => d.Name == "Masking noise").Value, -5.0, 5.0);
                // Both accepts that store an attenuator value store the 70 dB reading.
                Assert.Equal(new[] { 70.0, 70.0 }, headphones.AttenuatorData.Select(d => d.Value));
                Assert.InRange(headphones.SystemCalibration.Value, -29.0, -19.0);
                var reference = setup.Linearity.ChannelMeasurements[0].Data.Single();
                // The reference entry keeps its name "80", the 70 dB reading and a 0.0 deviation.
                Assert.Equal(("80", 70.0, 0.0), (reference.Name, reference.MeasuredValue, reference.Value));
            }
        }

        [Fact] // job 20
        public void DeleteRemovesTheCellsDeviationAndDistortion()
        {
            using (var window = FormDriver.Start(out _))
            {
                window.Show();
                var cell = window.Get<Cell>("_selectedMeasurementCell");
                var tone = (FrequencyMeasurement)cell.Measurement;
                // Setting a deviation shows a box, answered with OK; the distortion and
                // calibration then set silently.
                MessageBoxes.Answer(DialogResult.OK, () => tone.SetValue(ValueType.Deviation, 1.5));
                tone.SetValue(ValueType.Distortion, 0.5);
                tone.SetValue(ValueType.FrequencyCalibration, 126.0);

                // Yes confirms the one Delete box.
                Assert.Equal(new[] { "Delete" }, MessageBoxes.Answer(DialogResult.Yes, () => window.Handle("MeasurementControlOnDeleteClick")));

                // The delete empties the channel's frequency data but keeps the frequency
                // calibration.
                Assert.Empty(tone.ChannelMeasurement.FrequencyData);
                Assert.Equal(126.0, tone.Frequency.Calibration);
                // The delete marks the window as needing a save.
                Assert.True(window.Get<bool>("_isSavingNeeded"));

                // Deleting the now empty cell changes nothing and keeps the earlier change.
                MessageBoxes.Answer(DialogResult.Yes, () => window.Handle("MeasurementControlOnDeleteClick"));
                // The second delete finds nothing to remove and leaves the earlier mark set.
                Assert.True(window.Get<bool>("_isSavingNeeded"));
            }
        }

        [Fact] // job 21, TCP meter
        public void KeysConnectMoveChangeTheHearingLevelAcceptAndDisconnect()
        {
            using (var meter = new Meter(MeasuringDevice.Nor150))
            {
                using (var window = FormDriver.Open())
                {
                    window.Show();
                    var panel = window.Get<MeasurementControl>("measurementControl");
                    // Names the measurement of the cell now selected, for checking moves.
                    string Selected() => window.Get<Cell>("_selectedMeasurementCell").Measurement.Name;
                    var communication = window.Controller().MeasurementController.CommunicationController;

                    MessageBoxes.Answer(DialogResult.OK, () => Assert.True(Press(window, Keys.Control | Keys.Shift | Keys.I)));
                    Assert.True(Wait.Until(() => Shown(panel, MeasurementValue.SoundPressureLevel) == "70.0 dB"));
                    // D moves down one row in the column: 125 Hz Left to 250 Hz Left; N then goes
                    // to the next column's first row, 125 Hz Right.
                    Press(window, Keys.D);
                    Assert.Equal("Frequency response: 250 Hz - Headphones - Tone - Left", Selected());
                    Press(window, Keys.N);
                    Assert.Equal("Frequency response: 125 Hz - Headphones - Tone - Right", Selected());

                    // Together the two presses leave a hearing level of 74 dB.
                    Press(window, Keys.Shift | Keys.Up);
                    Press(window, Keys.Control | Keys.Shift | Keys.Down);
                    Assert.Equal("74.0 dB", Shown(panel, MeasurementInfo.HearingLevel));
                    // With the 70 dB reading the deviation is 70 − 74 = −4 dB.
                    Assert.True(Wait.Until(() => Shown(panel, MeasurementValue.Deviation) == "-4.0 dB"));

                    var accepted = (FrequencyMeasurement)window.Get<Cell>("_selectedMeasurementCell").Measurement;
                    // A on the panel accepts: the hearing level is stored as the attenuator, a
                    // deviation is stored, and the selection moves down to 250 Hz Right.
                    MessageBoxes.Answer(DialogResult.OK, () => Assert.True(Press(panel, Keys.A)));
                    Assert.Equal(74.0, accepted.GetValue(ValueType.Attenuator));
                    Assert.NotNull(accepted.GetValue(ValueType.Deviation));
                    Assert.Equal("Frequency response: 250 Hz - Headphones - Tone - Right", Selected());

                    // Ctrl+Shift+T ends the communication.
                    Press(window, Keys.Control | Keys.Shift | Keys.T);
                    Assert.False(communication.IsCommunicationActive);

                    // With one channel column and one system calibrated device, N and B stay in it;
                    // the last frequency has a distortion cell.
                    window.LoadMeasurementOrSetup(MainFormTests.WriteSetup(meter.Folder, "One column.nas", s =>
                    {
                        // Removing the second device, tone measurement, channel and additional
                        // measurement, and every frequency above 4000 Hz, leaves one channel
                        // column and one system calibrated device.
                        s.Devices.RemoveAt(1);
                        s.Devices[0].ToneMeasurements.RemoveAt(1);
                        s.Devices[0].ToneMeasurements[0].ChannelMeasurements.RemoveAt(1);
                        s.AdditionalMeasurements.RemoveAt(1);
                        s.Frequencies.RemoveAll(f => f.Value > 4000);
                    }));
                    // Pressed on the window's thread as the program does; a walk that never ends is
                    // aborted by a watchdog, so the test fails instead of hanging.
                    void PressInTime(Keys key)
                    {
                        // The test thread is captured so the timer thread can abort it.
                        var thread = Thread.CurrentThread;
                        try
                        {
                            // The timer fires once after 5000 ms, and disposing it after the press
                            // stops it.
                            using (new System.Threading.Timer(_ => thread.Abort(), null, 5000, Timeout.Infinite))
                            {
                                Assert.True(Press(window, key));
                            }
                        }
                        catch (ThreadAbortException)
                        {
                            // ResetAbort keeps the abort from being raised again at the end of the
                            // catch, so Assert.Fail reports the key and cell.
                            Thread.ResetAbort();
                            Assert.Fail(key + " in " + Selected());
                        }
                    }
                    // In each grid, N stays on the first deviation cell, as there is no other
                    // column, and B moves on to its NextCell.
                    foreach (var grid in new[] { "_gridFrequency", "_gridAdditional", "_gridSystemCalibration" })
                    {
                        var gridView = window.Get<ExtendedDataGridView>(grid);
                        var cell = Cells(gridView).OfType<ExtendedDataGridView.DeviationCell>().First();
                        gridView.SelectedCell = cell;
                        PressInTime(Keys.N);
                        Assert.Same(cell, window.Get<Cell>("_selectedMeasurementCell"));
                        PressInTime(Keys.B);
                        Assert.Same(cell.NextCell, window.Get<Cell>("_selectedMeasurementCell"));
                    }

                    // From a distortion cell, the last one included, the walks start at its row.
                    var frequencies = window.Get<ExtendedDataGridView>("_gridFrequency");
                    // The first deviation cell is where B and D wrap to from the last distortion
                    // cell.
                    var first = Cells(frequencies).OfType<ExtendedDataGridView.DeviationCell>().First();
                    var distortion = Cells(frequencies).OfType<ExtendedDataGridView.DistortionCell>().Last();
                    frequencies.SelectedCell = distortion;
                    PressInTime(Keys.N);
                    // From a distortion cell N goes to the cell before it in the same row.
                    Assert.Same(distortion.PreviousCell, window.Get<Cell>("_selectedMeasurementCell"));
                    frequencies.SelectedCell = distortion;
                    // Each walk starts again from the distortion cell, so earlier moves don't
                    // affect it.
                    PressInTime(Keys.B);
                    Assert.Same(first, window.Get<Cell>("_selectedMeasurementCell"));
                    frequencies.SelectedCell = distortion;
                    PressInTime(Keys.D);
                    Assert.Same(first, window.Get<Cell>("_selectedMeasurementCell"));

                    // With no grid at all the moving keys do nothing.
                    window.LoadMeasurementOrSetup(MainFormTests.WriteSetup(meter.Folder, "No grid.nas", s =>
                        s.MeasurementTypes = new MeasurementTypes()));
                    // Each moving key still counts as handled when no grid is shown.
                    foreach (var key in new[] { Keys.U, Keys.D, Keys.N, Keys.B }) Assert.True(Press(window, key));
                }
            }
        }
    }
}
