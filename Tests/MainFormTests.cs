/*
 * The main window's jobs as a user runs them: start, the File menu (new, open, save, export, clear),
 * the info tab, typing a calibration value, About, View manual, errors and Exit. Handlers and the
 * methods behind the file dialogs are called through FormDriver.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using BralaZo.Common.Data;
using BralaZo.Component;
using BralaZo.Control;
using BralaZo.IO.Serialization;
using OfficeOpenXml;
using Xunit;

namespace BralaZo.Tests
{
    /// <summary>
    /// Each test starts its own window on a fresh data folder and disposes it with using; the title
    /// reads "BralaZo - " plus the file name, or New, with a trailing * while changes are unsaved.
    /// </summary>
    public class MainFormTests
    {
        /// <summary>
        /// Writes the shipped default setup, changed by edit, under a new name.
        /// </summary>
        internal static string WriteSetup(string folder, string name, Action<AudiometerCalibration> edit)
        {
            // The shipped Default.nas copied by DataFolder.Create is read as an
            // AudiometerCalibration, so every written setup starts from the same defaults.
            var file = new JsonFile(typeof(AudiometerCalibration));
            file.Load(Path.Combine(folder, "Default.nas"));
            // The edit works on the loaded object itself, so its changes are what SaveAs writes.
            edit((AudiometerCalibration)file.Data);
            file.SaveAs(Path.Combine(folder, name));
            // FileName is read after SaveAs, so it is the new full path that the tests load or
            // check.
            return file.FileName;
        }

        /// <summary>
        /// Counts only the ExtendedDataGridView controls in tablePanelData; the default setup gives
        /// 4, and turning off the linearity measurement gives 3.
        /// </summary>
        private static int GridCount(MainForm form) => form.Get<TableLayoutPanel>("tablePanelData").Controls.OfType<ExtendedDataGridView>().Count();

        [Fact]
        public void StartWarnsOfDemoModeAndShowsTheDefaultSetup()
        {
            // The folder is made here rather than through FormDriver.Start so that the captions of
            // the boxes shown while the window is built can be checked.
            DataFolder.Create();
            MainForm form = null;

            var boxes = MessageBoxes.Answer(DialogResult.OK, () => form = new MainForm());

            using (form)
            {
                // The only box shown on start is the dongle warning.
                Assert.Equal(new[] { "Software protection dongle not found" }, boxes);
                // Though the default setup is loaded and its file name is Default, the title shows
                // it as New.
                Assert.Equal("BralaZo - New", form.Text);
                Assert.Equal(4, GridCount(form));
                Assert.Equal("Default", form.Controller().CurrentFileName);
            }
        }

        [Fact]
        public void NewAsksAboutUnsavedChangesAndLoadsTheDefaultSetupAgain()
        {
            using (var form = FormDriver.Start(out _))
            {
                form.Get<TextBox>("txtCustomer").Text = "Customer";

                // Cancel leaves everything as typed: the customer text is still in the setup.
                Assert.Equal(new[] { "Unsaved Changes" }, MessageBoxes.Answer(DialogResult.Cancel, () => form.Handle("btnNew_Click")));
                Assert.Equal("Customer", form.Controller().CurrentSetup.Info.Customer);

                // No discards the change and loads the default setup again, so setup, text box and
                // title are all reset.
                Assert.Equal(new[] { "Unsaved Changes" }, MessageBoxes.Answer(DialogResult.No, () => form.Handle("btnNew_Click")));
                Assert.Equal("", form.Controller().CurrentSetup.Info.Customer);
                Assert.Equal("", form.Get<TextBox>("txtCustomer").Text);
                Assert.Equal("BralaZo - New", form.Text);
            }
        }

        [Fact]
        public void OpeningASetupOrAMeasurementShowsIt()
        {
            using (var form = FormDriver.Start(out var folder))
            {
                form.Show();
                // Turning off the linearity measurement drops one grid, which the grid count
                // checks.
                var setup = WriteSetup(folder, "Booth.nas", s =>
                {
                    s.Info.Customer = "Booth";
                    s.MeasurementTypes.LinearityMeasurement = false;
                });
                // The first frequency gets calibration 126.5, which the frequency grid must show
                // once the measurement is loaded.
                var measurement = WriteSetup(folder, "Audiometer 7.nam", s => s.Frequencies[0].Calibration = 126.5);

                // Loading a .nas setup keeps the title at New, while a .nam file puts its name
                // without extension into the title.
                form.LoadMeasurementOrSetup(setup);
                Assert.Equal("BralaZo - New", form.Text);
                Assert.Equal("Booth", form.Get<TextBox>("txtCustomer").Text);
                Assert.Equal(3, GridCount(form));

                form.LoadMeasurementOrSetup(measurement);
                Assert.Equal("BralaZo - Audiometer 7", form.Text);
                // Column 2, row 3 of the grid holds the first frequency's calibration; row 4 holds
                // the second's.
                Assert.Equal("126.5", form.Get<FrequencyDataGridView>("_gridFrequency")[2, 3].Value.ToString());
                // The measurement was written from the default setup, whose linearity grid is on,
                // so 4 grids are back.
                Assert.Equal(4, GridCount(form));
            }
        }

        [Fact]
        public void SaveAsThenSaveWriteTheMeasurement()
        {
            using (var form = FormDriver.Start(out var folder))
            {
                // The file goes into its own Visit folder so that deleting that folder later makes
                // the next save fail.
                var file = Path.Combine(Directory.CreateDirectory(Path.Combine(folder, "Visit")).FullName, "Audiometer 7.nam");
                form.Get<TextBox>("txtCustomer").Text = "Customer";

                // SaveMeasurementAs is called with the path directly, in place of what the Save As
                // dialog would hand it.
                form.Call("SaveMeasurementAs", file);
                Assert.Contains("\"Customer\": \"Customer\"", File.ReadAllText(file));
                Assert.Equal("BralaZo - Audiometer 7", form.Text);

                form.Get<TextBox>("txtNotes").Text = "second visit";
                // Any edit after a save marks the title with *; Save writes to the same file
                // without asking for a path and clears the mark.
                Assert.Equal("BralaZo - Audiometer 7*", form.Text);
                form.Handle("btnSave_Click");
                Assert.Contains("\"Notes\": \"second visit\"", File.ReadAllText(file));
                Assert.Equal("BralaZo - Audiometer 7", form.Text);

                // A failed save keeps the changes marked as unsaved.
                Directory.Delete(Path.GetDirectoryName(file), true);
                form.Get<TextBox>("txtNotes").Text = "third visit";
                // Saving into the deleted folder shows one Error box and leaves the * in place.
                Assert.Equal(new[] { "Error" }, MessageBoxes.Answer(DialogResult.OK, () => form.Handle("btnSave_Click")));
                Assert.Equal("BralaZo - Audiometer 7*", form.Text);
            }
        }

        [Fact]
        public void ExportWritesTheReportFromTheSettingsTemplateOrAChosenOne()
        {
            using (var form = FormDriver.Start(out var folder))
            {
                var controller = form.Controller();
                form.Get<TextBox>("txtCustomer").Text = "Customer";
                controller.CurrentSetup.Frequencies[0].Calibration = 126.5;
                // The template path is the settings' TemplateDirectory plus the setup's
                // TemplateFileName, with variables such as %localappdata% expanded.
                var settingsTemplate = Environment.ExpandEnvironmentVariables(controller.Settings.Paths.TemplateDirectory + "\\" + controller.CurrentSetup.TemplateFileName);
                var chosenTemplate = Path.Combine(folder, "Chosen.xltx");
                // The chosen template is built on the spot: a sheet Mine and a workbook name
                // Client on C5, so only that name links it to the data.
                using (var package = new ExcelPackage())
                {
                    var sheet = package.Workbook.Worksheets.Add("Mine");
                    package.Workbook.Names.Add("Client", sheet.Cells["C5"]);
                    package.SaveAs(new FileInfo(chosenTemplate));
                }
                var report = Path.Combine(folder, "Report.xlsx");
                var customReport = Path.Combine(folder, "Custom.xlsx");

                // No box means both exports ran without an error.
                Assert.Empty(MessageBoxes.Answer(DialogResult.OK, () =>
                {
                    form.Call("ExportToExcel", report, settingsTemplate);
                    form.Call("ExportToExcel", customReport, chosenTemplate);
                }));

                using (var package = new ExcelPackage(new FileInfo(report)))
                {
                    // The Client name receives the customer in both reports, by name and not by
                    // sheet.
                    Assert.Equal("Customer", package.Workbook.Names["Client"].Value);
                    // Row 4, column 3 in EPPlus's 1-based cells is the same place as the grid's
                    // 0-based [2, 3], and it holds the first frequency's calibration.
                    Assert.Equal(126.5, package.Workbook.Worksheets["FrequencyData"].Cells[4, 3].Value);
                }
                using (var package = new ExcelPackage(new FileInfo(customReport)))
                {
                    Assert.Equal("Customer", package.Workbook.Worksheets["Mine"].Cells["C5"].Value);
                }
            }
        }

        [Fact]
        public void ClearValuesAsksAndEmptiesEveryValue()
        {
            using (var form = FormDriver.Start(out _))
            {
                var setup = form.Controller().CurrentSetup;
                setup.Frequencies[0].Calibration = 126.5;
                setup.Devices[0].SystemCalibration = 94;
                setup.Linearity.ChannelMeasurements[0].IsOk = true;

                // No leaves the values as set.
                Assert.Equal(new[] { "Clear values" }, MessageBoxes.Answer(DialogResult.No, () => form.Handle("btnClearValues_Click")));
                Assert.Equal(126.5, setup.Frequencies[0].Calibration);

                // Yes empties frequency calibrations, system calibrations and channel IsOk flags,
                // and marks the window unsaved.
                MessageBoxes.Answer(DialogResult.Yes, () => form.Handle("btnClearValues_Click"));
                Assert.Null(setup.Frequencies[0].Calibration);
                Assert.Null(setup.Devices[0].SystemCalibration);
                Assert.False(setup.Linearity.ChannelMeasurements[0].IsOk);
                Assert.Equal("BralaZo - New*", form.Text);
            }
        }

        [Fact]
        public void InfoTabEditsLandInTheSetupAndTheSavedFile()
        {
            using (var form = FormDriver.Start(out var folder))
            {
                var setup = form.Controller().CurrentSetup;
                // One DeviceInfoControl per device, in setup order; its first child holds the
                // device name as text.
                var boxes = form.Get<TableLayoutPanel>("tablePanelInfo").Controls.OfType<DeviceInfoControl>().ToList();
                Assert.Equal(setup.Devices.Select(d => d.Name), boxes.Select(b => b.Controls[0].Text));

                form.Get<TextBox>("txtDeviceSerialNumber").Text = "SN 4711";
                // The second box's one TextBox holds the second device's info text.
                boxes[1].Controls[0].Controls.OfType<TextBox>().Single().Text = "B-71 used";
                var file = Path.Combine(folder, "Audiometer 7.nam");
                // The typed text reaches the setup and the file once the measurement is saved.
                form.Call("SaveMeasurementAs", file);

                Assert.Equal("SN 4711", setup.Info.DeviceSerialNumber);
                Assert.Equal("B-71 used", setup.Devices[1].Info);
                Assert.Contains("\"DeviceSerialNumber\": \"SN 4711\"", File.ReadAllText(file));
                Assert.Contains("\"Info\": \"B-71 used\"", File.ReadAllText(file));
            }
        }

        [Fact]
        public void TypingACalibrationValueStoresIt()
        {
            using (var form = FormDriver.Start(out _))
            {
                form.Show();
                var grid = form.Get<FrequencyDataGridView>("_gridFrequency");

                // Row 4 is the second frequency, since the first is in row 3.
                grid.CurrentCell = grid[2, 4];
                // The value goes through the grid's editing control, as typing does, so the text
                // "251.5" is parsed to the number 251.5 on EndEdit.
                grid.BeginEdit(true);
                grid.EditingControl.Text = "251.5";
                grid.EndEdit();

                Assert.Equal(251.5, form.Controller().CurrentSetup.Frequencies[1].Calibration);
                Assert.Equal("BralaZo - New*", form.Text);
            }
        }

        [Fact]
        public void AboutShowsTheVendorInfo()
        {
            using (var form = FormDriver.Start(out _))
            {
                string vendor = null;

                // The answer reads the vendor text and then closes the dialog; without Close the
                // modal About would never return, and the count shows it was shown once.
                var shown = FormDriver.AnswerDialog("About", dialog =>
                {
                    vendor = dialog.Get<TextBox>("txtVendor").Text;
                    dialog.Close();
                }, () => form.Handle("btnAbout_Click"));

                Assert.Equal(1, shown);
                Assert.Contains("Name: Example Calibration Services", vendor);
            }
        }

        [Fact]
        public void ViewManualOpensTheManual()
        {
            using (var form = FormDriver.Start(out var folder))
            {
                // No box and no Error.log mean the manual opened without an error being shown or
                // logged.
                Assert.Empty(MessageBoxes.Answer(DialogResult.OK, () => form.Handle("btnViewManual_Click")));
                Assert.False(File.Exists(Path.Combine(folder, "Error.log")));
            }
        }

        [Fact]
        public void ErrorsAreShownAndAppendedToErrorLog()
        {
            using (var form = FormDriver.Start(out var folder))
            {
                var broken = Path.Combine(folder, "Broken.nam");
                // A file with FileVersion 0 doesn't load, as the settings file in ControllerTests
                // doesn't.
                File.WriteAllText(broken, "{ \"FileVersion\": 0 }");

                var boxes = MessageBoxes.Answer(DialogResult.OK, () =>
                {
                    // Loading twice shows that each error adds its own entry to Error.log instead
                    // of replacing it.
                    form.LoadMeasurementOrSetup(broken);
                    form.LoadMeasurementOrSetup(broken);
                });

                Assert.Equal(new[] { "Error", "Error" }, boxes);
                var log = File.ReadAllText(Path.Combine(folder, "Error.log"));
                // Splitting on the separator gives one piece more than it has separators, hence
                // the minus one.
                Assert.Equal(2, log.Split(new[] { "------------ Error ------------" }, StringSplitOptions.None).Length - 1);
                // A failed load leaves the window on the setup it had.
                Assert.Equal("BralaZo - New", form.Text);
            }
        }

        [Fact]
        public void ExitAsksAboutUnsavedChangesAndRefusesWhileConnected()
        {
            using (var form = FormDriver.Start(out _))
            {
                form.Show();
                form.Get<TextBox>("txtNotes").Text = "unsaved";

                // Cancel on the unsaved-changes box keeps the window open.
                Assert.Equal(new[] { "Unsaved Changes" }, MessageBoxes.Answer(DialogResult.Cancel, () => form.Handle("btnExit_Click")));
                Assert.False(form.IsDisposed);

                // Yes, and the Save As of the new setup fails: the window stays.
                var boxes = MessageBoxes.Answer(DialogResult.Yes, () => FormDriver.AnswerDialog("Save As", dialog =>
                {
                    // The combo box whose text is empty takes the path; saving to it fails, so an
                    // Error box follows the question.
                    dialog.Controls.OfType<ComboBox>().Single(c => c.Text == "").Text = "/proc/Audiometer 7.nam";
                    dialog.Controls.OfType<Button>().Single(b => b.Text == "Save").PerformClick();
                }, () => form.Handle("btnExit_Click")));
                // Yes on a new setup opens Save As, and a failed save keeps the window open.
                Assert.Equal(new[] { "Unsaved Changes", "Error" }, boxes);
                Assert.False(form.IsDisposed);

                // A meter that answered the connection handshake (the Nor150 driver's state after
                // Connect).
                var listener = new TcpListener(IPAddress.Loopback, 0);
                // Port 0 lets the system pick a free port, read back from LocalEndpoint.
                listener.Start();
                // The meter driver is private to the CommunicationController, so it is reached by
                // reflection.
                var meter = form.Controller().MeasurementController.CommunicationController.Get<object>("_soundLevelMeter");
                var client = new TcpClient();
                client.Connect(IPAddress.Loopback, ((IPEndPoint)listener.LocalEndpoint).Port);
                // Giving the driver a connected client and the confirmed flag makes it count as
                // connected without a real meter.
                meter.Set("_client", client);
                meter.Set("_isConnectionConfirmed", true);

                // While connected, Exit shows only the Active connection box and the window stays,
                // before any question about unsaved changes.
                Assert.Equal(new[] { "Active connection" }, MessageBoxes.Answer(DialogResult.OK, () => form.Handle("btnExit_Click")));
                Assert.False(form.IsDisposed);

                // After Disconnect, Exit asks about unsaved changes again, and No closes and
                // disposes the window without saving.
                meter.Call("Disconnect");
                listener.Stop();
                Assert.Equal(new[] { "Unsaved Changes" }, MessageBoxes.Answer(DialogResult.No, () => form.Handle("btnExit_Click")));
                Assert.True(form.IsDisposed);
            }
        }
    }
}
