/*
 * Settings > Settings as a user runs it from the main window: the dialog's tabs, the folder picker,
 * the table editors, and what Save writes and re-initialises.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Settings;
using BralaZo.Component;
using BralaZo.Control;
using BralaZo.IO.Serialization;
using BralaZo.IO.SoundLevelMeter;
using Xunit;

namespace BralaZo.Tests
{
    /// <summary>
    /// Each test starts the main form on its own data folder through FormDriver.Start and then
    /// reads back the JSON files that Save wrote there.
    /// </summary>
    public class SettingsDialogTests
    {
        /// <summary>
        /// Reads the named file in the folder through a JsonFile typed to T and casts its Data to
        /// T, so the type passed in must match what the file holds.
        /// </summary>
        internal static T Load<T>(string folder, string name)
        {
            var file = new JsonFile(typeof(T));
            file.Load(Path.Combine(folder, name));
            return (T)file.Data;
        }

        [Fact]
        public void SaveWritesTheSettingsAndBothTableFilesAndADeviceChangeReinitialises()
        {
            using (var form = FormDriver.Start(out var folder))
            {
                // Kept so that the NotSame check at the end can show that the device change built
                // a new measurement controller.
                var measurementController = form.Controller().MeasurementController;
                // Both table files are removed first, so the NotEmpty checks below can only pass
                // if Save writes them again.
                File.Delete(Path.Combine(folder, "CorrectionTables.json"));
                File.Delete(Path.Combine(folder, "HearingLevelTables.json"));

                // The outer Answer records the caption of every message box raised while the
                // dialog runs, including any raised by the re-initialisation after Save. In each
                // AnswerDialog call the last delegate opens the window and the middle one works
                // it.
                var boxes = MessageBoxes.Answer(DialogResult.OK, () => FormDriver.AnswerDialog("Settings", dialog =>
                {
                    dialog.Get<CheckBox>("optSaveOnAccept").Checked = true;
                    // Choosing the "Personal" node under the picker's root is what makes the saved
                    // setup directory equal the Personal special folder, as checked below.
                    FormDriver.AnswerDialog("Browse For Folder", picker =>
                    {
                        var folders = picker.GetAllControls().OfType<TreeView>().Single();
                        folders.SelectedNode = folders.Nodes[0].Nodes.Cast<TreeNode>().Single(n => n.Text == "Personal");
                        picker.GetAllControls().OfType<Button>().Single(b => b.Text == "OK").PerformClick();
                    }, () => dialog.Handle("btnBrowseSetupPath_Click"));
                    // Moving to the Nor140 device is the change that re-initialises the controller
                    // with the serial driver.
                    dialog.Get<ComboBox>("boxMeasurementDevice").SelectedItem = MeasuringDevice.Nor140;
                    dialog.Get<RadioButton>("optC").Checked = true;
                    dialog.Get<NumericUpDownWithUnit>("numFrequency").Value = 2000;
                    var headphones = dialog.GetAllControls().OfType<SetupControl>().First();
                    // The decimal -3.5 entered here is read back as the double -3.5 from the
                    // settings file.
                    headphones.Get<NumericUpDownWithUnit>("numSensitivity").Value = -3.5m;
                    // Index 0 is the first entry, and the check below expects it to save as no
                    // hearing level table (null).
                    headphones.Get<ComboBox>("boxHearingLevelTable").SelectedIndex = 0;
                    headphones.GetAllControls().OfType<SetupFilterControl>().Single(c => c.ToneMeasurement.Name == "Noise").Get<RadioButton>("optThird").Checked = true;
                    // In the item list "(none)", "Headphones", "Bone conductor", index 2 is "Bone
                    // conductor", the name asserted below.
                    headphones.GetAllControls().OfType<SetupCorrectionTableControl>().Single(c => c.ToneMeasurement.Name == "Tone").Get<ComboBox>("boxCorrectionTable").SelectedIndex = 2;
                    dialog.Handle("btnSave_Click");
                }, () => form.Handle("btnSettings_Click")));

                // The settings are read back from the file rather than from the controller, so
                // what is checked is what Save actually wrote.
                var settings = Load<Settings>(folder, "Settings.json");
                Assert.True(settings.SaveOnMeasurementValueAccept);
                Assert.Equal(Environment.GetFolderPath(Environment.SpecialFolder.Personal), settings.Paths.SetupDirectory);
                Assert.Equal(MeasuringDevice.Nor140, settings.Connection.MeasuringDevice);
                Assert.Equal(Filter.C, settings.Speech.Filter);
                Assert.Equal(2000, settings.Linearity.Frequency);
                var headphoneSettings = settings.Devices.Single(d => d.Name == "Headphones");
                Assert.Equal(-3.5, headphoneSettings.Calibration.Sensitivity);
                Assert.Null(headphoneSettings.HearingLevel.HearingLevelTable);
                Assert.Equal(Filter.Third, headphoneSettings.Filters.Single(f => f.For == "Noise").Filter);
                Assert.Equal("Bone conductor", headphoneSettings.CorrectionTables.Single(c => c.For == "Tone").Name);
                Assert.NotEmpty(Load<List<ValueTable>>(folder, "CorrectionTables.json"));
                Assert.NotEmpty(Load<List<ValueTable>>(folder, "HearingLevelTables.json"));

                // The device change runs the start again (the demo-mode warning) with the serial driver.
                Assert.Equal(new[] { "Software protection dongle not found" }, boxes);
                Assert.NotSame(measurementController, form.Controller().MeasurementController);
                // The driver is read from the private field _soundLevelMeter, since the
                // communication controller does not expose it.
                Assert.IsType<SerialSoundLevelMeter>(form.Controller().MeasurementController.CommunicationController.Get<ISoundLevelMeter>("_soundLevelMeter"));
            }
        }

        [Fact]
        public void TableEditorCreatesEditsAndDeletesTables()
        {
            using (var form = FormDriver.Start(out var folder))
            {
                // Filled inside the dialog callback and checked only after the dialog has closed.
                List<string> deviceChoices = null;

                FormDriver.AnswerDialog("Settings", dialog =>
                {
                    var editor = dialog.Get<TableEditControl>("tableEditControlCorrectionTables");
                    // The new table is named in the Create table prompt and confirmed through its
                    // accept button.
                    FormDriver.AnswerDialog("Create table", ask =>
                    {
                        ask.GetAllControls().OfType<TextBox>().Single().Text = "Insert earphones";
                        ((Button)ask.AcceptButton).PerformClick();
                    }, () => editor.Handle("btnCreate_Click"));
                    // The choices are read right after the creation and before the delete, so the
                    // new table is listed and "Bone conductor" is still there.
                    deviceChoices = dialog.GetAllControls().OfType<SetupCorrectionTableControl>().First().Get<ComboBox>("boxCorrectionTable").Items.Cast<object>().Select(i => i.ToString()).ToList();
                    var values = editor.Get<DataGridView>("gridValues");
                    // Row 0 is the "125" entry and column 1 holds its value; going through
                    // BeginEdit and EndEdit commits the typed text the way a user's edit would.
                    values.CurrentCell = values[1, 0];
                    values.BeginEdit(true);
                    values.EditingControl.Text = "2.5";
                    values.EndEdit();
                    editor.Get<TextBox>("txtComment").Text = "for IP30";

                    // Index 1 is "Bone conductor"; the delete confirmation is answered Yes, which
                    // leaves only "Headphones" and "Insert earphones" in the saved file.
                    editor.Get<ComboBox>("boxTables").SelectedIndex = 1;
                    MessageBoxes.Answer(DialogResult.Yes, () => editor.Handle("btnDelete_Click"));
                    dialog.Handle("btnSave_Click");
                }, () => form.Handle("btnSettings_Click"));

                // The saved list keeps the editor's order, so the new table sits at index 1.
                var tables = Load<List<ValueTable>>(folder, "CorrectionTables.json");
                Assert.Equal(new[] { "Headphones", "Insert earphones" }, tables.Select(t => t.Name));
                Assert.Equal("for IP30", tables[1].Comment);
                Assert.Equal("125", tables[1].Values[0].Name);
                Assert.Equal(2.5, tables[1].Values[0].Val);
                Assert.Equal(new[] { "(none)", "Headphones", "Bone conductor", "Insert earphones" }, deviceChoices);
            }
        }
    }
}
