/*
 * Edits copies of the controller's settings, correction tables and hearing-level tables in a modal
 * tabbed dialog, and exposes those copies through its properties. The constructor clones the data,
 * builds the controls, fills them from the copy, and adds one setup tab per device in the
 * controller's current setup. Each device tab and both table editors share the same two table
 * lists. When an editor raises UpdatedTables, every device tab is refreshed. After that, each
 * control's change handler writes straight into the copied Settings. Save first commits the table
 * being edited in each editor, then closes the dialog with DialogResult.OK.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Common.Data;
using BralaZo.Common.Settings;
using BralaZo.Component;
using BralaZo.Common.Language;
using BralaZo.Common.Extensions;

namespace BralaZo
{
    /// <summary>
    /// Callers read the three public properties after ShowDialog returns. Code in this class only
    /// reads from the controller, although both table editors also receive it through their
    /// Controller property.
    /// </summary>
    public class SettingsDialog : Form
    {
        /// <summary>
        /// Backing value for Locked; the Locked setter writes it only after the controls have been
        /// enabled or disabled.
        /// </summary>
        private bool _locked;

        /// <summary>
        /// Owns the tooltip, so Dispose releases it together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components;
        private Button btnSave;
        private Button btnCancel;
        private TabPage tabPageConnection;
        private Button btnRefreshSerialPorts;
        /// <summary>
        /// Filled from SerialPort.GetPortNames at construction and on each refresh, so it lists
        /// only the ports present at those moments.
        /// </summary>
        private ComboBox boxSerialPort;
        private ComboBox boxBaudrate;
        private Label lblSerialPort;
        private Label lblBaudrate;
        private TabPage tabPageCorrectionTables;
        private TabPage tabPageSetup;
        /// <summary>
        /// Holds one tab per device of the current setup, followed by the speech and linearity
        /// pages once the constructor has reordered them.
        /// </summary>
        private TabControl tabControlSetup;
        private TabPage tabPageSpeech;
        private TabControl tabControl;
        private TabPage tabPageHearingLevelTables;
        /// <summary>
        /// Receives the CorrectionTables list as its Tables. Its UpdatedTables event is wired in
        /// the constructor to refresh every device tab.
        /// </summary>
        private Control.TableEditControl tableEditControlCorrectionTables;
        /// <summary>
        /// Counterpart for HearingLevelTables, wired the same way to the hearing-level refresh.
        /// </summary>
        private Control.TableEditControl tableEditControlHearingLevelTables;
        private ComboBox boxMeasurementDevice;
        private Label lblMeasurementDevice;
        private TabPage tabPageGeneral;
        private CheckBox optSaveOnAccept;
        private TableLayoutPanel tableSpeech;
        private GroupBox grpFilter;
        private GroupBox grpDuration;
        private GroupBox grpTimeConstant;
        private RadioButton optC;
        private RadioButton optLin;
        private RadioButton optFast;
        private RadioButton optImpulse;
        private NumericUpDownWithUnit numDuration;
        private Label lblDuration;
        private TabPage tabPageLinearity;
        private TableLayoutPanel tableConnection;
        /// <summary>
        /// Shown only when the selected device is Nor145 or Nor150, as set in its
        /// DevicesThisIsDisplayedFor list; panelPort uses the same list.
        /// </summary>
        private DeviceDependantPanel panelIpAddress;
        private Label lblAddress;
        private DeviceDependantPanel panelPort;
        private Label lblPort;
        private DeviceDependantPanel panelBaudRate;
        /// <summary>
        /// Shown only for Nor140, like panelBaudRate.
        /// </summary>
        private DeviceDependantPanel panelSerialPort;
        /// <summary>
        /// A plain Panel rather than a DeviceDependantPanel, so UpdateConnectionTab never hides it
        /// and the device choice always stays reachable.
        /// </summary>
        private Panel panelDevice;
        /// <summary>
        /// Neither this box nor txtPort is tagged lockable, so the address and port stay editable
        /// while Locked is true.
        /// </summary>
        private TextBox txtAddress;
        private TextBox txtPort;
        private NumericUpDownWithUnit numFrequency;
        private Label lblFrequency;
        private NumericUpDownWithUnit numSensitivity;
        private Label lblSensitivity;
        private GroupBox grpPaths;
        private Button btnBrowseTemplatePath;
        private Button btnBrowseSetupPath;
        private TextBox txtTemplatePath;
        private TextBox txtSetupPath;
        private Label lblTemplatePath;
        private Label lblSetupPath;
        private ToolTip toolTip;
        private GroupBox grpGeneral;
        private NumericUpDownWithUnit numDisplayDelay;
        private Label lblDisplayDelay;

        /// <summary>
        /// New list of Clone() results of the controller's correction tables; the correction editor
        /// and every device tab work on this same list instance.
        /// </summary>
        public List<ValueTable> CorrectionTables { get; }

        /// <summary>
        /// Same arrangement as CorrectionTables, holding the hearing-level tables.
        /// </summary>
        public List<ValueTable> HearingLevelTables { get; }

        /// <summary>
        /// Clone of controller.Settings; every change handler in this dialog writes here, and
        /// controller.Settings itself is only read.
        /// </summary>
        public Settings Settings { get; }

        /// <summary>
        /// The lockable controls are the measurement device, the serial port and its refresh
        /// button, the baud rate, both speech radio groups, duration, sensitivity and frequency.
        /// Only those that GetAllControls reaches are disabled.
        /// </summary>
        public bool Locked
        {
            get => _locked;
            set
            {
                // Only controls whose Tag is the string "lockable" are affected, so the paths,
                // display delay and save-on-accept controls stay editable while locked.
                foreach (System.Windows.Forms.Control control in this.GetAllControls().Where(c => c.Tag?.ToString() == "lockable"))
                    control.Enabled = !value;
                _locked = value;
            }
        }

        /// <summary>
        /// Requires a non-null CurrentSetup, since its Devices are enumerated. It also requires
        /// stored values that fit the control ranges and radio choices; otherwise construction
        /// throws before the dialog can be shown.
        /// </summary>
        public SettingsDialog(IBralaZoController controller)
        {
            // The copies are made before any control is filled, because filling controls raises
            // change handlers that write into Settings and would fail if it were still null.
            CorrectionTables = new List<ValueTable>(controller.CorrectionTables.Select(t => t.Clone()).Cast<ValueTable>());
            HearingLevelTables = new List<ValueTable>(controller.HearingLevelTables.Select(t => t.Clone()).Cast<ValueTable>());
            Settings = (Settings)controller.Settings.Clone();

            // From here on every change handler is attached. Each assignment below that changes a
            // control's value therefore also writes that value back into Settings.
            InitializeComponent();
            
            // Every caption comes from Language. The designer's '#' texts are replaced here and in
            // the lines that follow.
            Text = Language.SettingsDialog;
            btnSave.Text = Language.SettingsSave;
            btnCancel.Text = Language.Cancel;

            tabPageSetup.Text = Language.SettingsSetup;
            tabPageCorrectionTables.Text = Language.SettingsCorrectionTables;
            tabPageHearingLevelTables.Text = Language.SettingsHearingLevelTables;
            tabPageGeneral.Text = Language.SettingsGeneral;

            grpGeneral.Text = Language.SettingsGeneral;
            optSaveOnAccept.Text = Language.SettingsGeneralSaveOnAccept;

            lblDisplayDelay.Text = Language.SettingsGeneralDisplayDelay;

            grpPaths.Text = Language.SettingsGeneralPaths;
            lblSetupPath.Text = Language.SettingsGeneralPathSetups;
            lblTemplatePath.Text = Language.SettingsGeneralPathTemplates;

            toolTip.SetToolTip(btnBrowseSetupPath, Language.SettingsGeneralBrowse);
            toolTip.SetToolTip(btnBrowseTemplatePath, Language.SettingsGeneralBrowse);

            tabPageConnection.Text = Language.SettingsConnection;
            lblSerialPort.Text = Language.SettingsConnectionSerialPort;
            lblMeasurementDevice.Text = Language.SettingsConnectionMeasurementDevice;
            lblBaudrate.Text = Language.SettingsConnectionBaudrate;
            lblAddress.Text = Language.SettingsConnectionAddress;
            lblPort.Text = Language.SettingsConnectionPort;

            tabPageSpeech.Text = Language.SettingsSetupSpeech;
            grpTimeConstant.Text = Language.SettingsSetupSpeechTimeConstant;
            grpFilter.Text = Language.SettingsSetupSpeechFilter;
            grpDuration.Text = Language.SettingsSetupSpeechDuration;

            optImpulse.Text = Language.SettingsSetupTimeConstantImpulse;
            optFast.Text = Language.SettingsSetupTimeConstantFast;

            optLin.Text = Language.SettingsSetupFilterLin;
            optC.Text = Language.SettingsSetupFilterC;

            lblDuration.Text = Language.SettingsSetupSpeechDurationLabel;
            
            tabPageLinearity.Text = Language.SettingsSetupLinearity;
            lblSensitivity.Text = Language.SettingsSetupLinearitySensitivity;
            lblFrequency.Text = Language.SettingsSetupLinearityFrequency;


            // General
            optSaveOnAccept.Checked = Settings.SaveOnMeasurementValueAccept;
            // The designer limits this control to 0 to 1000 ms in steps of 50.
            numDisplayDelay.Value = Settings.DisplayDelay;

            txtSetupPath.Text = Settings.Paths.SetupDirectory;
            txtTemplatePath.Text = Settings.Paths.TemplateDirectory;

            // Connection

            boxSerialPort.Items.AddRange(SerialPort.GetPortNames());
            // 115200 is the only baud rate offered.
            boxBaudrate.Items.AddRange(new object[] { 115200 });
            // Offers every value of the MeasuringDevice enum, in declaration order, as boxed enum
            // items, and the combo shows each one through ToString.
            foreach (MeasuringDevice device in Enum.GetValues(typeof(MeasuringDevice)))
            {
                boxMeasurementDevice.Items.Add(device);
            }

            // Selection happens only after each item list is filled, so the stored serial port,
            // device and baud rate can be matched against the items.
            boxSerialPort.SelectItemOrDefault(Settings.Connection.SerialPort);
            boxMeasurementDevice.SelectItemOrDefault(Settings.Connection.MeasuringDevice);
            boxBaudrate.SelectItemOrDefault(Settings.Connection.Baudrate);
            txtAddress.Text = Settings.Connection.Hostname;
            // Raises txtPort_TextChanged, which parses this text back to the same number.
            txtPort.Text = Settings.Connection.Port.ToString();

            // Called directly so panel visibility matches the stored device even if the selection
            // above raised no change event.
            UpdateConnectionTab();

            // Setup

            numSensitivity.Value = (decimal)Settings.Linearity.Sensitivity;
            // Designer ranges: sensitivity -84 to 15.9 dB, frequency 1 to 20000 Hz.
            numFrequency.Value = (decimal)Settings.Linearity.Frequency;

            // Only Lin and C have radio buttons here; any other stored speech filter throws before
            // the dialog is shown, and the time-constant switch below does the same.
            switch (Settings.Speech.Filter)
            {
                case Filter.Lin: optLin.Checked = true; break;
                case Filter.C: optC.Checked = true; break;
                default: throw new ArgumentOutOfRangeException();
            }

            switch (Settings.Speech.TimeConstant)
            {
                case TimeConstant.Impulse: optImpulse.Checked = true; break;
                case TimeConstant.Fast: optFast.Checked = true; break;
                default: throw new ArgumentOutOfRangeException();
            }

            // NumericUpDown rejects any Value outside Minimum to Maximum with
            // ArgumentOutOfRangeException. A stored duration outside 1 to 10 therefore stops the
            // constructor here, and the same holds for the display delay, sensitivity and
            // frequency assigned above.
            numDuration.Value = Settings.Speech.Duration;

            // Tabs are added in the order of CurrentSetup.Devices, and at this point they follow
            // the designer's speech and linearity pages.
            foreach (Device device in controller.CurrentSetup.Devices)
            {
                // Device settings are matched by Name; if names repeat, the first match is used.
                DeviceSettings devSettings = Settings.Devices.FirstOrDefault(d => d.Name == device.Name);
                // Null means no stored DeviceSettings has this device's Name.
                if (devSettings == null)
                {
                    // Every nested object is created empty, so the SetupControl gets non-null
                    // calibration, hearing-level, correction-table and filter members to edit.
                    devSettings = new DeviceSettings()
                    {
                        Name = device.Name,
                        Calibration = new CalibrationSettings(),
                        HearingLevel = new HearingLevel(),
                        CorrectionTables = new List<CorrectionTableSelection>(),
                        Filters = new List<FilterSelection>()
                    };
                    // A device with no stored settings gets empty defaults, added to the copied
                    // Settings so its tab has an object to edit.
                    Settings.Devices.Add(devSettings);
                }
                TabPage tabPage = new TabPage(device.Name) { UseVisualStyleBackColor = true };
                // The SetupControl receives the shared table lists, so edits in the table editors
                // reach it through UpdateTables.
                tabPage.Controls.Add(new Control.SetupControl(device, devSettings, CorrectionTables, HearingLevelTables) { Dock = DockStyle.Fill });
                tabControlSetup.TabPages.Add(tabPage);
            }

            tabControlSetup.TabPages.Remove(tabPageSpeech); // reorders the tabs to have the general settings at the end
            tabControlSetup.TabPages.Remove(tabPageLinearity); // see above
            tabControlSetup.TabPages.Add(tabPageSpeech);
            tabControlSetup.TabPages.Add(tabPageLinearity);

            // Correction tables
            tableEditControlCorrectionTables.Tables = CorrectionTables;
            tableEditControlCorrectionTables.Controller = controller;
            // Whenever the editor changes the table list, all device tabs reload their choices
            // from it.
            tableEditControlCorrectionTables.UpdatedTables += (sender, args) =>
            {
                // The lambda ignores sender and args, because the event only triggers a full
                // refresh of the correction choices on every device tab.
                UpdateTables(TableType.CorrectionTable);
            };

            // Hearing level tables
            tableEditControlHearingLevelTables.Tables = HearingLevelTables;
            tableEditControlHearingLevelTables.Controller = controller;
            tableEditControlHearingLevelTables.UpdatedTables += (sender, args) =>
            {
                UpdateTables(TableType.HearingLevelTable);
            };

            // Initial sync, because UpdatedTables has not fired yet when the device tabs are first
            // built.
            UpdateTables(TableType.CorrectionTable);
            UpdateTables(TableType.HearingLevelTable);
        }

        /// <summary>
        /// The list passed matches the type: CorrectionTables for TableType.CorrectionTable,
        /// HearingLevelTables otherwise.
        /// </summary>
        private void UpdateTables(TableType type)
        {
            // The speech and linearity pages hold no SetupControl, so only device tabs are
            // updated.
            foreach (TabPage page in tabControlSetup.Controls.OfType<TabPage>())
                foreach (Control.SetupControl setupControl in page.Controls.OfType<Control.SetupControl>())
                    setupControl.UpdateTables(type, type == TableType.CorrectionTable ? CorrectionTables : HearingLevelTables);
        }

        /// <summary>
        /// Reads Settings.Connection.MeasuringDevice rather than the combo box, so the setting must
        /// be written first, as boxMeasurementDevice_SelectedIndexChanged does.
        /// </summary>
        private void UpdateConnectionTab()
        {
            // Only direct children of tableConnection are checked, which gives four
            // DeviceDependantPanels here.
            foreach (DeviceDependantPanel panel in tableConnection.Controls.OfType<DeviceDependantPanel>())
            {
                // A panel with a null device list is always hidden. Example: for
                // MeasuringDevice.Nor150, the address and port panels show. The serial-port and
                // baud-rate panels list only Nor140, so they show only for that device.
                panel.Visible = panel.DevicesThisIsDisplayedFor != null && panel.DevicesThisIsDisplayedFor.Contains(Settings.Connection.MeasuringDevice);
            }
        }

        /// <summary>
        /// Passes one filter choice to CheckAcNbnOpt of the SetupControl on every device tab.
        /// </summary>
        private void SetAllAcNbn(Filter type)
        {
            // The Ctrl+Shift shortcuts in ProcessCmdKey are the only callers.
            foreach (TabPage tabPage in tabControlSetup.TabPages)
            {
                // The check matches the exact SetupControl type, so subclasses and the speech and
                // linearity content are skipped.
                foreach (var control in tabPage.Controls)
                {
                    if (control.GetType() == typeof(Control.SetupControl))
                    {
                        ((Control.SetupControl) control).CheckAcNbnOpt(type);                        
                    }
                }
            }            
        }

        // Handles all key combos when used while setup is selected
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // A tab page is visible only while it is selected, so the shortcuts apply only when
            // the Setup tab is open.
            if (tabPageSetup.Visible)
            {
                // keyData carries the modifier bits, so only the exact combination matches. Ctrl+L
                // without Shift, or Ctrl+Alt+Shift+L, falls to the default branch.
                switch (keyData)
                {
                    // Ctrl+Shift+L ticks Lin and Ctrl+Shift+C ticks C on the AC NBN filter rows of
                    // every device; Ctrl+Shift+O passes Off, which CheckAcNbnOpt ignores.
                    // Returning true consumes the key so no other control handles it.
                    case Keys.L | Keys.Shift | Keys.Control:
                        // Each shortcut changes every device tab at once, whichever device tab is
                        // currently selected.
                        SetAllAcNbn(Filter.Lin);
                        return true;
                    case Keys.C | Keys.Shift | Keys.Control:
                        SetAllAcNbn(Filter.C);
                        return true;
                    case Keys.O | Keys.Shift | Keys.Control:
                        SetAllAcNbn(Filter.Off);
                        return true;
                    // Any other key, and every key while a different top-level tab is shown, goes
                    // to the base handler so normal command-key handling still runs.
                    default:
                        return base.ProcessCmdKey(ref msg, keyData);

                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            // Commits edits still pending in each table editor into the shared lists before the
            // dialog closes. Otherwise the last table being edited would not be kept.
            tableEditControlCorrectionTables.SaveCurrentTable();
            tableEditControlHearingLevelTables.SaveCurrentTable();
            // btnSave is the form's AcceptButton and has no designer DialogResult. Both a click
            // and Enter therefore reach this handler, the only place that sets OK.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Nothing here resets Settings or the table lists, so edits already written into these
        /// copies remain on the dialog's properties.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            // The designer also gives this button DialogResult.Cancel and makes it the form's
            // CancelButton, so Escape ends the dialog the same way.
            DialogResult = DialogResult.Cancel;
        }

        private void optSaveOnAccept_CheckedChanged(object sender, EventArgs e)
        {
            // Like the handlers below, this writes immediately into the copied Settings rather
            // than waiting for Save.
            Settings.SaveOnMeasurementValueAccept = optSaveOnAccept.Checked;
        }

        private void numDisplayDelay_ValueChanged(object sender, EventArgs e)
        {
            // The control's range is 0 to 1000, so the truncating cast always fits an int.
            Settings.DisplayDelay = (int)numDisplayDelay.Value;
        }

        private void txtSetupPath_TextChanged(object sender, EventArgs e)
        {
            // Stored exactly as typed, including an empty or nonexistent path, since nothing here
            // checks the directory.
            Settings.Paths.SetupDirectory = txtSetupPath.Text;
        }

        private void txtTemplatePath_TextChanged(object sender, EventArgs e)
        {
            Settings.Paths.TemplateDirectory = txtTemplatePath.Text;
        }

        private void btnBrowseSetupPath_Click(object sender, EventArgs e)
        {
            // A null result means the folder dialog was cancelled and the text is kept. Otherwise,
            // setting the text raises TextChanged, which stores the new path in Settings.Paths.
            string folder = SelectFolder(txtSetupPath.Text);
            if (folder != null)
                txtSetupPath.Text = folder;
        }

        /// <summary>
        /// Same flow as btnBrowseSetupPath_Click, for the template directory.
        /// </summary>
        private void btnBrowseTemplatePath_Click(object sender, EventArgs e)
        {
            string folder = SelectFolder(txtTemplatePath.Text);
            if (folder != null)
                txtTemplatePath.Text = folder;
        }

        /// <summary>
        /// Both browse buttons use this helper, and on success the chosen folder comes from the
        /// dialog's FileName.
        /// </summary>
        private string SelectFolder(string initialFolder)
        {
            // The browser opens in the folder currently typed in the box. It returns null when
            // ShowDialog reports no selection.
            FolderSelectDialog dialog = new FolderSelectDialog { InitialDirectory = initialFolder };
            if (!dialog.ShowDialog()) return null;
            return dialog.FileName;
        }

        private void btnRefreshSerialPorts_Click(object sender, EventArgs e)
        {
            // The list is rebuilt from the ports present now, and then the stored port is selected
            // again.
            boxSerialPort.Items.Clear();
            boxSerialPort.Items.AddRange(SerialPort.GetPortNames());
            boxSerialPort.SelectItemOrDefault(Settings.Connection.SerialPort);
        }

        private void boxSerialPort_SelectedIndexChanged(object sender, EventArgs e)
        {
            Settings.Connection.SerialPort = boxSerialPort.SelectedItem.ToString();
        }

        private void boxMeasurementDevice_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The items are MeasuringDevice values, so the cast unboxes directly. Changing the
            // device immediately reshows the matching connection panels.
            Settings.Connection.MeasuringDevice = (MeasuringDevice)boxMeasurementDevice.SelectedItem;
            UpdateConnectionTab();
        }

        private void boxBaudrate_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The items are boxed ints, so the unboxing cast needs no parsing.
            Settings.Connection.Baudrate = (int)boxBaudrate.SelectedItem;
        }

        private void txtIpAddress_TextChanged(object sender, EventArgs e)
        {
            // Stored as typed, with no format check on the text.
            Settings.Connection.Hostname = txtAddress.Text;
        }

        private void txtPort_TextChanged(object sender, EventArgs e)
        {
            // Text that is not a whole number leaves port at 0, so "5025" stores 5025 while "" or
            // "abc" store 0.
            int.TryParse(txtPort.Text, out int port);
            // TryParse also accepts a sign, so "-1" stores -1. Text beyond the int range, such as
            // "99999999999", fails to parse and stores 0.
            Settings.Connection.Port = port;
        }

        private void optTimeConstant_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires on both the button being cleared and the one being checked. The
            // handler reads both buttons instead of the sender, so the stored value always follows
            // the checked one. When neither is checked, nothing changes.
            if (optImpulse.Checked)
            {
                Settings.Speech.TimeConstant = TimeConstant.Impulse;
                return;
            }
            if (optFast.Checked)
            {
                Settings.Speech.TimeConstant = TimeConstant.Fast;
            }
        }

        /// <summary>
        /// Same pattern as optTimeConstant_CheckedChanged, applied to the speech filter. Within
        /// grpFilter the two radio buttons are mutually exclusive, and Lin is tested first.
        /// </summary>
        private void optFilter_CheckedChanged(object sender, EventArgs e)
        {
            if (optLin.Checked)
            {
                Settings.Speech.Filter = Filter.Lin;
                return;
            }
            if (optC.Checked)
            {
                Settings.Speech.Filter = Filter.C;
            }
        }

        private void numDuration_ValueChanged(object sender, EventArgs e)
        {
            // The cast truncates, so a shown 2.5 s is stored as 2.
            Settings.Speech.Duration = (int)numDuration.Value;
        }

        private void numSensitivity_ValueChanged(object sender, EventArgs e)
        {
            // The decimal value is converted to double with no rounding step.
            Settings.Linearity.Sensitivity = (double)numSensitivity.Value;
        }

        /// <summary>
        /// The designer range is 1 to 20000 Hz, and every whole value in it converts to double
        /// exactly.
        /// </summary>
        private void numFrequency_ValueChanged(object sender, EventArgs e)
        {
            Settings.Linearity.Frequency = (double)numFrequency.Value;
        }

        protected override void Dispose(bool disposing)
        {
            // disposing is false on the finalizer path, where only the base class releases its own
            // resources. components is null only if InitializeComponent never ran.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the layout. Each change handler is attached after its control's initial Value, so
        /// designer defaults never reach Settings. The "lockable" tags set here decide which
        /// controls Locked disables.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            btnSave = new Button();
            btnCancel = new Button();
            tabPageConnection = new TabPage();
            tableConnection = new TableLayoutPanel();
            panelIpAddress = new DeviceDependantPanel();
            txtAddress = new TextBox();
            lblAddress = new Label();
            panelDevice = new Panel();
            lblMeasurementDevice = new Label();
            boxMeasurementDevice = new ComboBox();
            panelPort = new DeviceDependantPanel();
            txtPort = new TextBox();
            lblPort = new Label();
            panelSerialPort = new DeviceDependantPanel();
            lblSerialPort = new Label();
            boxSerialPort = new ComboBox();
            btnRefreshSerialPorts = new Button();
            panelBaudRate = new DeviceDependantPanel();
            lblBaudrate = new Label();
            boxBaudrate = new ComboBox();
            tabPageCorrectionTables = new TabPage();
            tableEditControlCorrectionTables = new Control.TableEditControl();
            tabPageSetup = new TabPage();
            tabControlSetup = new TabControl();
            tabPageSpeech = new TabPage();
            tableSpeech = new TableLayoutPanel();
            grpFilter = new GroupBox();
            optC = new RadioButton();
            optLin = new RadioButton();
            grpDuration = new GroupBox();
            numDuration = new NumericUpDownWithUnit();
            lblDuration = new Label();
            grpTimeConstant = new GroupBox();
            optFast = new RadioButton();
            optImpulse = new RadioButton();
            tabPageLinearity = new TabPage();
            numFrequency = new NumericUpDownWithUnit();
            lblFrequency = new Label();
            lblSensitivity = new Label();
            numSensitivity = new NumericUpDownWithUnit();
            tabControl = new TabControl();
            tabPageHearingLevelTables = new TabPage();
            tableEditControlHearingLevelTables = new Control.TableEditControl();
            tabPageGeneral = new TabPage();
            grpGeneral = new GroupBox();
            numDisplayDelay = new NumericUpDownWithUnit();
            optSaveOnAccept = new CheckBox();
            lblDisplayDelay = new Label();
            grpPaths = new GroupBox();
            btnBrowseTemplatePath = new Button();
            btnBrowseSetupPath = new Button();
            txtTemplatePath = new TextBox();
            txtSetupPath = new TextBox();
            lblTemplatePath = new Label();
            lblSetupPath = new Label();
            toolTip = new ToolTip(components);
            tabPageConnection.SuspendLayout();
            tableConnection.SuspendLayout();
            panelIpAddress.SuspendLayout();
            panelDevice.SuspendLayout();
            panelPort.SuspendLayout();
            panelSerialPort.SuspendLayout();
            panelBaudRate.SuspendLayout();
            tabPageCorrectionTables.SuspendLayout();
            tabPageSetup.SuspendLayout();
            tabControlSetup.SuspendLayout();
            tabPageSpeech.SuspendLayout();
            tableSpeech.SuspendLayout();
            grpFilter.SuspendLayout();
            grpDuration.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numDuration).BeginInit();
            grpTimeConstant.SuspendLayout();
            tabPageLinearity.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numFrequency).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numSensitivity).BeginInit();
            tabControl.SuspendLayout();
            tabPageHearingLevelTables.SuspendLayout();
            tabPageGeneral.SuspendLayout();
            grpGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numDisplayDelay).BeginInit();
            grpPaths.SuspendLayout();
            SuspendLayout();
            // 
            // btnSave
            // 
            btnSave.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnSave.Location = new System.Drawing.Point(605, 496);
            btnSave.Name = "btnSave";
            btnSave.Size = new System.Drawing.Size(75, 23);
            btnSave.TabIndex = 3;
            btnSave.Text = "#save";
            btnSave.UseVisualStyleBackColor = true;
            btnSave.Click += btnSave_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(524, 496);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "#cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // tabPageConnection
            // 
            tabPageConnection.Controls.Add(tableConnection);
            tabPageConnection.Location = new System.Drawing.Point(4, 22);
            tabPageConnection.Name = "tabPageConnection";
            tabPageConnection.Padding = new Padding(3);
            tabPageConnection.Size = new System.Drawing.Size(659, 451);
            tabPageConnection.TabIndex = 3;
            tabPageConnection.Text = "#connection";
            tabPageConnection.UseVisualStyleBackColor = true;
            // 
            // tableConnection
            // 
            tableConnection.ColumnCount = 1;
            tableConnection.ColumnStyles.Add(new ColumnStyle());
            tableConnection.Controls.Add(panelIpAddress, 0, 3);
            tableConnection.Controls.Add(panelDevice, 0, 0);
            tableConnection.Controls.Add(panelPort, 0, 4);
            tableConnection.Controls.Add(panelSerialPort, 0, 1);
            tableConnection.Controls.Add(panelBaudRate, 0, 2);
            tableConnection.Dock = DockStyle.Fill;
            tableConnection.Location = new System.Drawing.Point(3, 3);
            tableConnection.Name = "tableConnection";
            tableConnection.RowCount = 5;
            tableConnection.RowStyles.Add(new RowStyle());
            tableConnection.RowStyles.Add(new RowStyle());
            tableConnection.RowStyles.Add(new RowStyle());
            tableConnection.RowStyles.Add(new RowStyle());
            tableConnection.RowStyles.Add(new RowStyle());
            tableConnection.Size = new System.Drawing.Size(653, 445);
            tableConnection.TabIndex = 1;
            // 
            // panelIpAddress
            // 
            panelIpAddress.AutoSize = true;
            panelIpAddress.Controls.Add(txtAddress);
            panelIpAddress.Controls.Add(lblAddress);
            panelIpAddress.DevicesThisIsDisplayedFor = new MeasuringDevice[] { MeasuringDevice.Nor145, MeasuringDevice.Nor150 };
            panelIpAddress.Location = new System.Drawing.Point(3, 102);
            panelIpAddress.Name = "panelIpAddress";
            panelIpAddress.Size = new System.Drawing.Size(220, 26);
            panelIpAddress.TabIndex = 4;
            // 
            // txtAddress
            // 
            txtAddress.Location = new System.Drawing.Point(96, 3);
            txtAddress.Name = "txtAddress";
            txtAddress.Size = new System.Drawing.Size(121, 20);
            txtAddress.TabIndex = 1;
            txtAddress.TextChanged += txtIpAddress_TextChanged;
            // 
            // lblAddress
            // 
            lblAddress.AutoSize = true;
            lblAddress.Location = new System.Drawing.Point(3, 6);
            lblAddress.Name = "lblAddress";
            lblAddress.Size = new System.Drawing.Size(51, 13);
            lblAddress.TabIndex = 0;
            lblAddress.Text = "#address";
            // 
            // panelDevice
            // 
            panelDevice.AutoSize = true;
            panelDevice.Controls.Add(lblMeasurementDevice);
            panelDevice.Controls.Add(boxMeasurementDevice);
            panelDevice.Location = new System.Drawing.Point(3, 3);
            panelDevice.Name = "panelDevice";
            panelDevice.Size = new System.Drawing.Size(220, 27);
            panelDevice.TabIndex = 1;
            // 
            // lblMeasurementDevice
            // 
            lblMeasurementDevice.AutoSize = true;
            lblMeasurementDevice.Location = new System.Drawing.Point(3, 6);
            lblMeasurementDevice.Name = "lblMeasurementDevice";
            lblMeasurementDevice.Size = new System.Drawing.Size(46, 13);
            lblMeasurementDevice.TabIndex = 0;
            lblMeasurementDevice.Text = "#device";
            // 
            // boxMeasurementDevice
            // 
            boxMeasurementDevice.DropDownStyle = ComboBoxStyle.DropDownList;
            boxMeasurementDevice.FormattingEnabled = true;
            boxMeasurementDevice.Location = new System.Drawing.Point(96, 3);
            boxMeasurementDevice.Name = "boxMeasurementDevice";
            boxMeasurementDevice.Size = new System.Drawing.Size(121, 21);
            boxMeasurementDevice.TabIndex = 1;
            boxMeasurementDevice.Tag = "lockable";
            boxMeasurementDevice.SelectedIndexChanged += boxMeasurementDevice_SelectedIndexChanged;
            // 
            // panelPort
            // 
            panelPort.AutoSize = true;
            panelPort.Controls.Add(txtPort);
            panelPort.Controls.Add(lblPort);
            panelPort.DevicesThisIsDisplayedFor = new MeasuringDevice[] { MeasuringDevice.Nor145, MeasuringDevice.Nor150 };
            panelPort.Location = new System.Drawing.Point(3, 134);
            panelPort.Name = "panelPort";
            panelPort.Size = new System.Drawing.Size(220, 26);
            panelPort.TabIndex = 5;
            // 
            // txtPort
            // 
            txtPort.Location = new System.Drawing.Point(96, 3);
            txtPort.Name = "txtPort";
            txtPort.Size = new System.Drawing.Size(121, 20);
            txtPort.TabIndex = 1;
            txtPort.TextChanged += txtPort_TextChanged;
            // 
            // lblPort
            // 
            lblPort.AutoSize = true;
            lblPort.Location = new System.Drawing.Point(3, 6);
            lblPort.Name = "lblPort";
            lblPort.Size = new System.Drawing.Size(32, 13);
            lblPort.TabIndex = 0;
            lblPort.Text = "#port";
            // 
            // panelSerialPort
            // 
            panelSerialPort.AutoSize = true;
            panelSerialPort.Controls.Add(lblSerialPort);
            panelSerialPort.Controls.Add(boxSerialPort);
            panelSerialPort.Controls.Add(btnRefreshSerialPorts);
            panelSerialPort.DevicesThisIsDisplayedFor = new MeasuringDevice[] { MeasuringDevice.Nor140 };
            panelSerialPort.Location = new System.Drawing.Point(3, 36);
            panelSerialPort.Name = "panelSerialPort";
            panelSerialPort.Size = new System.Drawing.Size(247, 27);
            panelSerialPort.TabIndex = 2;
            // 
            // lblSerialPort
            // 
            lblSerialPort.AutoSize = true;
            lblSerialPort.Location = new System.Drawing.Point(2, 6);
            lblSerialPort.Name = "lblSerialPort";
            lblSerialPort.Size = new System.Drawing.Size(59, 13);
            lblSerialPort.TabIndex = 0;
            lblSerialPort.Text = "#serial port";
            // 
            // boxSerialPort
            // 
            boxSerialPort.DropDownStyle = ComboBoxStyle.DropDownList;
            boxSerialPort.FormattingEnabled = true;
            boxSerialPort.Location = new System.Drawing.Point(96, 3);
            boxSerialPort.Name = "boxSerialPort";
            boxSerialPort.Size = new System.Drawing.Size(121, 21);
            boxSerialPort.TabIndex = 1;
            boxSerialPort.Tag = "lockable";
            boxSerialPort.SelectedIndexChanged += boxSerialPort_SelectedIndexChanged;
            // 
            // btnRefreshSerialPorts
            // 
            btnRefreshSerialPorts.BackgroundImage = Properties.Resources.Refresh_32;
            btnRefreshSerialPorts.BackgroundImageLayout = ImageLayout.Zoom;
            btnRefreshSerialPorts.Location = new System.Drawing.Point(223, 3);
            btnRefreshSerialPorts.Name = "btnRefreshSerialPorts";
            btnRefreshSerialPorts.Size = new System.Drawing.Size(21, 21);
            btnRefreshSerialPorts.TabIndex = 2;
            btnRefreshSerialPorts.Tag = "lockable";
            btnRefreshSerialPorts.UseVisualStyleBackColor = true;
            btnRefreshSerialPorts.Click += btnRefreshSerialPorts_Click;
            // 
            // panelBaudRate
            // 
            panelBaudRate.AutoSize = true;
            panelBaudRate.Controls.Add(lblBaudrate);
            panelBaudRate.Controls.Add(boxBaudrate);
            panelBaudRate.DevicesThisIsDisplayedFor = new MeasuringDevice[] { MeasuringDevice.Nor140 };
            panelBaudRate.Location = new System.Drawing.Point(3, 69);
            panelBaudRate.Name = "panelBaudRate";
            panelBaudRate.Size = new System.Drawing.Size(220, 27);
            panelBaudRate.TabIndex = 3;
            // 
            // lblBaudrate
            // 
            lblBaudrate.AutoSize = true;
            lblBaudrate.Location = new System.Drawing.Point(3, 6);
            lblBaudrate.Name = "lblBaudrate";
            lblBaudrate.Size = new System.Drawing.Size(56, 13);
            lblBaudrate.TabIndex = 0;
            lblBaudrate.Text = "#baudrate";
            // 
            // boxBaudrate
            // 
            boxBaudrate.DropDownStyle = ComboBoxStyle.DropDownList;
            boxBaudrate.FormattingEnabled = true;
            boxBaudrate.Location = new System.Drawing.Point(96, 3);
            boxBaudrate.Name = "boxBaudrate";
            boxBaudrate.Size = new System.Drawing.Size(121, 21);
            boxBaudrate.TabIndex = 1;
            boxBaudrate.Tag = "lockable";
            boxBaudrate.SelectedIndexChanged += boxBaudrate_SelectedIndexChanged;
            // 
            // tabPageCorrectionTables
            // 
            tabPageCorrectionTables.Controls.Add(tableEditControlCorrectionTables);
            tabPageCorrectionTables.Location = new System.Drawing.Point(4, 22);
            tabPageCorrectionTables.Name = "tabPageCorrectionTables";
            tabPageCorrectionTables.Padding = new Padding(3);
            tabPageCorrectionTables.Size = new System.Drawing.Size(659, 451);
            tabPageCorrectionTables.TabIndex = 2;
            tabPageCorrectionTables.Text = "#correction tables";
            tabPageCorrectionTables.UseVisualStyleBackColor = true;
            // 
            // tableEditControlCorrectionTables
            // 
            tableEditControlCorrectionTables.Controller = null;
            tableEditControlCorrectionTables.Dock = DockStyle.Fill;
            tableEditControlCorrectionTables.Location = new System.Drawing.Point(3, 3);
            tableEditControlCorrectionTables.Name = "tableEditControlCorrectionTables";
            tableEditControlCorrectionTables.Size = new System.Drawing.Size(653, 445);
            tableEditControlCorrectionTables.TabIndex = 1;
            tableEditControlCorrectionTables.Tables = null;
            tableEditControlCorrectionTables.TableType = TableType.CorrectionTable;
            // 
            // tabPageSetup
            // 
            tabPageSetup.Controls.Add(tabControlSetup);
            tabPageSetup.Location = new System.Drawing.Point(4, 22);
            tabPageSetup.Name = "tabPageSetup";
            tabPageSetup.Padding = new Padding(3);
            tabPageSetup.Size = new System.Drawing.Size(659, 451);
            tabPageSetup.TabIndex = 1;
            tabPageSetup.Text = "#setup";
            tabPageSetup.UseVisualStyleBackColor = true;
            // 
            // tabControlSetup
            // 
            tabControlSetup.Controls.Add(tabPageSpeech);
            tabControlSetup.Controls.Add(tabPageLinearity);
            tabControlSetup.Dock = DockStyle.Fill;
            tabControlSetup.Location = new System.Drawing.Point(3, 3);
            tabControlSetup.Multiline = true;
            tabControlSetup.Name = "tabControlSetup";
            tabControlSetup.SelectedIndex = 0;
            tabControlSetup.Size = new System.Drawing.Size(653, 445);
            tabControlSetup.TabIndex = 0;
            // 
            // tabPageSpeech
            // 
            tabPageSpeech.Controls.Add(tableSpeech);
            tabPageSpeech.Location = new System.Drawing.Point(4, 22);
            tabPageSpeech.Name = "tabPageSpeech";
            tabPageSpeech.Size = new System.Drawing.Size(645, 419);
            tabPageSpeech.TabIndex = 1;
            tabPageSpeech.Text = "#speech";
            tabPageSpeech.UseVisualStyleBackColor = true;
            // 
            // tableSpeech
            // 
            tableSpeech.AutoScroll = true;
            tableSpeech.AutoSize = true;
            tableSpeech.BackColor = System.Drawing.Color.Transparent;
            tableSpeech.ColumnCount = 1;
            tableSpeech.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            tableSpeech.Controls.Add(grpFilter, 0, 1);
            tableSpeech.Controls.Add(grpDuration, 0, 2);
            tableSpeech.Controls.Add(grpTimeConstant, 0, 0);
            tableSpeech.Dock = DockStyle.Fill;
            tableSpeech.Location = new System.Drawing.Point(0, 0);
            tableSpeech.Name = "tableSpeech";
            tableSpeech.RowCount = 3;
            tableSpeech.RowStyles.Add(new RowStyle());
            tableSpeech.RowStyles.Add(new RowStyle());
            tableSpeech.RowStyles.Add(new RowStyle());
            tableSpeech.RowStyles.Add(new RowStyle(SizeType.Absolute, 20F));
            tableSpeech.Size = new System.Drawing.Size(645, 419);
            tableSpeech.TabIndex = 4;
            // 
            // grpFilter
            // 
            grpFilter.AutoSize = true;
            grpFilter.Controls.Add(optC);
            grpFilter.Controls.Add(optLin);
            grpFilter.Dock = DockStyle.Fill;
            grpFilter.Location = new System.Drawing.Point(3, 87);
            grpFilter.Name = "grpFilter";
            grpFilter.Size = new System.Drawing.Size(639, 78);
            grpFilter.TabIndex = 2;
            grpFilter.TabStop = false;
            grpFilter.Text = "#filter";
            // 
            // optC
            // 
            optC.AutoSize = true;
            optC.Location = new System.Drawing.Point(6, 42);
            optC.Name = "optC";
            optC.Size = new System.Drawing.Size(38, 17);
            optC.TabIndex = 2;
            optC.TabStop = true;
            optC.Tag = "lockable";
            optC.Text = "#c";
            optC.UseVisualStyleBackColor = true;
            optC.CheckedChanged += optFilter_CheckedChanged;
            // 
            // optLin
            // 
            optLin.AutoSize = true;
            optLin.Location = new System.Drawing.Point(6, 19);
            optLin.Name = "optLin";
            optLin.Size = new System.Drawing.Size(42, 17);
            optLin.TabIndex = 1;
            optLin.TabStop = true;
            optLin.Tag = "lockable";
            optLin.Text = "#lin";
            optLin.UseVisualStyleBackColor = true;
            optLin.CheckedChanged += optFilter_CheckedChanged;
            // 
            // grpDuration
            // 
            grpDuration.AutoSize = true;
            grpDuration.Controls.Add(numDuration);
            grpDuration.Controls.Add(lblDuration);
            grpDuration.Dock = DockStyle.Fill;
            grpDuration.Location = new System.Drawing.Point(3, 171);
            grpDuration.Name = "grpDuration";
            grpDuration.Size = new System.Drawing.Size(639, 245);
            grpDuration.TabIndex = 4;
            grpDuration.TabStop = false;
            grpDuration.Text = "#speech duration";
            // 
            // numDuration
            // 
            numDuration.ForceDecimals = true;
            numDuration.Location = new System.Drawing.Point(91, 19);
            numDuration.Maximum = 10M;
            numDuration.Minimum = 1M;
            numDuration.Name = "numDuration";
            numDuration.Size = new System.Drawing.Size(94, 20);
            numDuration.TabIndex = 1;
            numDuration.Tag = "lockable";
            numDuration.Unit = "s";
            numDuration.Value = 1M;
            numDuration.ValueChanged += numDuration_ValueChanged;
            // 
            // lblDuration
            // 
            lblDuration.AutoSize = true;
            lblDuration.Location = new System.Drawing.Point(6, 21);
            lblDuration.Name = "lblDuration";
            lblDuration.Size = new System.Drawing.Size(52, 13);
            lblDuration.TabIndex = 0;
            lblDuration.Text = "#duration";
            // 
            // grpTimeConstant
            // 
            grpTimeConstant.AutoSize = true;
            grpTimeConstant.Controls.Add(optFast);
            grpTimeConstant.Controls.Add(optImpulse);
            grpTimeConstant.Dock = DockStyle.Fill;
            grpTimeConstant.Location = new System.Drawing.Point(3, 3);
            grpTimeConstant.Name = "grpTimeConstant";
            grpTimeConstant.Size = new System.Drawing.Size(639, 78);
            grpTimeConstant.TabIndex = 1;
            grpTimeConstant.TabStop = false;
            grpTimeConstant.Text = "#time constant";
            // 
            // optFast
            // 
            optFast.AutoSize = true;
            optFast.Location = new System.Drawing.Point(6, 42);
            optFast.Name = "optFast";
            optFast.Size = new System.Drawing.Size(49, 17);
            optFast.TabIndex = 2;
            optFast.TabStop = true;
            optFast.Tag = "lockable";
            optFast.Text = "#fast";
            optFast.UseVisualStyleBackColor = true;
            optFast.CheckedChanged += optTimeConstant_CheckedChanged;
            // 
            // optImpulse
            // 
            optImpulse.AutoSize = true;
            optImpulse.Location = new System.Drawing.Point(6, 19);
            optImpulse.Name = "optImpulse";
            optImpulse.Size = new System.Drawing.Size(67, 17);
            optImpulse.TabIndex = 1;
            optImpulse.TabStop = true;
            optImpulse.Tag = "lockable";
            optImpulse.Text = "#impulse";
            optImpulse.UseVisualStyleBackColor = true;
            optImpulse.CheckedChanged += optTimeConstant_CheckedChanged;
            // 
            // tabPageLinearity
            // 
            tabPageLinearity.Controls.Add(numFrequency);
            tabPageLinearity.Controls.Add(lblFrequency);
            tabPageLinearity.Controls.Add(lblSensitivity);
            tabPageLinearity.Controls.Add(numSensitivity);
            tabPageLinearity.Location = new System.Drawing.Point(4, 22);
            tabPageLinearity.Name = "tabPageLinearity";
            tabPageLinearity.Padding = new Padding(3);
            tabPageLinearity.Size = new System.Drawing.Size(645, 419);
            tabPageLinearity.TabIndex = 2;
            tabPageLinearity.Text = "#linearity";
            tabPageLinearity.UseVisualStyleBackColor = true;
            // 
            // numFrequency
            // 
            numFrequency.ForceDecimals = false;
            numFrequency.Location = new System.Drawing.Point(91, 32);
            numFrequency.Maximum = 20000M;
            numFrequency.Minimum = 1M;
            numFrequency.Name = "numFrequency";
            numFrequency.Size = new System.Drawing.Size(94, 20);
            numFrequency.TabIndex = 2;
            numFrequency.Tag = "lockable";
            numFrequency.Unit = "Hz";
            numFrequency.Value = 1M;
            numFrequency.ValueChanged += numFrequency_ValueChanged;
            // 
            // lblFrequency
            // 
            lblFrequency.AutoSize = true;
            lblFrequency.Location = new System.Drawing.Point(6, 34);
            lblFrequency.Name = "lblFrequency";
            lblFrequency.Size = new System.Drawing.Size(61, 13);
            lblFrequency.TabIndex = 4;
            lblFrequency.Text = "#frequency";
            // 
            // lblSensitivity
            // 
            lblSensitivity.AutoSize = true;
            lblSensitivity.Location = new System.Drawing.Point(6, 8);
            lblSensitivity.Name = "lblSensitivity";
            lblSensitivity.Size = new System.Drawing.Size(59, 13);
            lblSensitivity.TabIndex = 3;
            lblSensitivity.Text = "#sensitivity";
            // 
            // numSensitivity
            // 
            numSensitivity.ForceDecimals = false;
            numSensitivity.Location = new System.Drawing.Point(91, 6);
            numSensitivity.Maximum = 15.9M;
            numSensitivity.Minimum = -84M;
            numSensitivity.Name = "numSensitivity";
            numSensitivity.Size = new System.Drawing.Size(94, 20);
            numSensitivity.TabIndex = 1;
            numSensitivity.Tag = "lockable";
            numSensitivity.Unit = "dB";
            numSensitivity.Value = 1M;
            numSensitivity.ValueChanged += numSensitivity_ValueChanged;
            // 
            // tabControl
            // 
            tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl.Controls.Add(tabPageConnection);
            tabControl.Controls.Add(tabPageSetup);
            tabControl.Controls.Add(tabPageCorrectionTables);
            tabControl.Controls.Add(tabPageHearingLevelTables);
            tabControl.Controls.Add(tabPageGeneral);
            tabControl.Location = new System.Drawing.Point(13, 13);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(667, 477);
            tabControl.TabIndex = 0;
            tabControl.Tag = "";
            // 
            // tabPageHearingLevelTables
            // 
            tabPageHearingLevelTables.Controls.Add(tableEditControlHearingLevelTables);
            tabPageHearingLevelTables.Location = new System.Drawing.Point(4, 22);
            tabPageHearingLevelTables.Name = "tabPageHearingLevelTables";
            tabPageHearingLevelTables.Padding = new Padding(3);
            tabPageHearingLevelTables.Size = new System.Drawing.Size(659, 451);
            tabPageHearingLevelTables.TabIndex = 4;
            tabPageHearingLevelTables.Text = "#hearing level tables";
            tabPageHearingLevelTables.UseVisualStyleBackColor = true;
            // 
            // tableEditControlHearingLevelTables
            // 
            tableEditControlHearingLevelTables.Controller = null;
            tableEditControlHearingLevelTables.Dock = DockStyle.Fill;
            tableEditControlHearingLevelTables.Location = new System.Drawing.Point(3, 3);
            tableEditControlHearingLevelTables.Name = "tableEditControlHearingLevelTables";
            tableEditControlHearingLevelTables.Size = new System.Drawing.Size(653, 445);
            tableEditControlHearingLevelTables.TabIndex = 1;
            tableEditControlHearingLevelTables.Tables = null;
            tableEditControlHearingLevelTables.TableType = TableType.HearingLevelTable;
            // 
            // tabPageGeneral
            // 
            tabPageGeneral.Controls.Add(grpGeneral);
            tabPageGeneral.Controls.Add(grpPaths);
            tabPageGeneral.Location = new System.Drawing.Point(4, 22);
            tabPageGeneral.Name = "tabPageGeneral";
            tabPageGeneral.Padding = new Padding(3);
            tabPageGeneral.Size = new System.Drawing.Size(659, 451);
            tabPageGeneral.TabIndex = 5;
            tabPageGeneral.Text = "#general";
            tabPageGeneral.UseVisualStyleBackColor = true;
            // 
            // grpGeneral
            // 
            grpGeneral.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            grpGeneral.Controls.Add(numDisplayDelay);
            grpGeneral.Controls.Add(optSaveOnAccept);
            grpGeneral.Controls.Add(lblDisplayDelay);
            grpGeneral.Location = new System.Drawing.Point(6, 6);
            grpGeneral.Name = "grpGeneral";
            grpGeneral.Size = new System.Drawing.Size(647, 100);
            grpGeneral.TabIndex = 1;
            grpGeneral.TabStop = false;
            grpGeneral.Text = "#general";
            // 
            // numDisplayDelay
            // 
            numDisplayDelay.ForceDecimals = false;
            numDisplayDelay.Increment = 50M;
            numDisplayDelay.Location = new System.Drawing.Point(131, 42);
            numDisplayDelay.Maximum = 1000M;
            numDisplayDelay.Name = "numDisplayDelay";
            numDisplayDelay.Size = new System.Drawing.Size(94, 20);
            numDisplayDelay.TabIndex = 2;
            numDisplayDelay.Tag = "";
            numDisplayDelay.Unit = "ms";
            numDisplayDelay.Value = 0M;
            numDisplayDelay.ValueChanged += numDisplayDelay_ValueChanged;
            // 
            // optSaveOnAccept
            // 
            optSaveOnAccept.AutoSize = true;
            optSaveOnAccept.Location = new System.Drawing.Point(9, 19);
            optSaveOnAccept.Name = "optSaveOnAccept";
            optSaveOnAccept.Size = new System.Drawing.Size(107, 17);
            optSaveOnAccept.TabIndex = 1;
            optSaveOnAccept.Text = "#save on accept";
            optSaveOnAccept.UseVisualStyleBackColor = true;
            optSaveOnAccept.CheckedChanged += optSaveOnAccept_CheckedChanged;
            // 
            // lblDisplayDelay
            // 
            lblDisplayDelay.AutoSize = true;
            lblDisplayDelay.Location = new System.Drawing.Point(6, 44);
            lblDisplayDelay.Name = "lblDisplayDelay";
            lblDisplayDelay.Size = new System.Drawing.Size(74, 13);
            lblDisplayDelay.TabIndex = 0;
            lblDisplayDelay.Text = "#display delay";
            // 
            // grpPaths
            // 
            grpPaths.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            grpPaths.Controls.Add(btnBrowseTemplatePath);
            grpPaths.Controls.Add(btnBrowseSetupPath);
            grpPaths.Controls.Add(txtTemplatePath);
            grpPaths.Controls.Add(txtSetupPath);
            grpPaths.Controls.Add(lblTemplatePath);
            grpPaths.Controls.Add(lblSetupPath);
            grpPaths.Location = new System.Drawing.Point(6, 112);
            grpPaths.Name = "grpPaths";
            grpPaths.Size = new System.Drawing.Size(647, 90);
            grpPaths.TabIndex = 2;
            grpPaths.TabStop = false;
            grpPaths.Text = "#paths";
            // 
            // btnBrowseTemplatePath
            // 
            btnBrowseTemplatePath.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowseTemplatePath.BackgroundImage = Properties.Resources.Search_32;
            btnBrowseTemplatePath.BackgroundImageLayout = ImageLayout.Zoom;
            btnBrowseTemplatePath.Location = new System.Drawing.Point(621, 45);
            btnBrowseTemplatePath.Name = "btnBrowseTemplatePath";
            btnBrowseTemplatePath.Size = new System.Drawing.Size(20, 20);
            btnBrowseTemplatePath.TabIndex = 4;
            btnBrowseTemplatePath.UseVisualStyleBackColor = true;
            btnBrowseTemplatePath.Click += btnBrowseTemplatePath_Click;
            // 
            // btnBrowseSetupPath
            // 
            btnBrowseSetupPath.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowseSetupPath.BackgroundImage = Properties.Resources.Search_32;
            btnBrowseSetupPath.BackgroundImageLayout = ImageLayout.Zoom;
            btnBrowseSetupPath.Location = new System.Drawing.Point(621, 19);
            btnBrowseSetupPath.Name = "btnBrowseSetupPath";
            btnBrowseSetupPath.Size = new System.Drawing.Size(20, 20);
            btnBrowseSetupPath.TabIndex = 2;
            btnBrowseSetupPath.UseVisualStyleBackColor = true;
            btnBrowseSetupPath.Click += btnBrowseSetupPath_Click;
            // 
            // txtTemplatePath
            // 
            txtTemplatePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtTemplatePath.Location = new System.Drawing.Point(131, 45);
            txtTemplatePath.Name = "txtTemplatePath";
            txtTemplatePath.Size = new System.Drawing.Size(484, 20);
            txtTemplatePath.TabIndex = 3;
            txtTemplatePath.TextChanged += txtTemplatePath_TextChanged;
            // 
            // txtSetupPath
            // 
            txtSetupPath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            txtSetupPath.Location = new System.Drawing.Point(131, 19);
            txtSetupPath.Name = "txtSetupPath";
            txtSetupPath.Size = new System.Drawing.Size(484, 20);
            txtSetupPath.TabIndex = 1;
            txtSetupPath.TextChanged += txtSetupPath_TextChanged;
            // 
            // lblTemplatePath
            // 
            lblTemplatePath.AutoSize = true;
            lblTemplatePath.Location = new System.Drawing.Point(6, 48);
            lblTemplatePath.Name = "lblTemplatePath";
            lblTemplatePath.Size = new System.Drawing.Size(78, 13);
            lblTemplatePath.TabIndex = 0;
            lblTemplatePath.Text = "#template path";
            // 
            // lblSetupPath
            // 
            lblSetupPath.AutoSize = true;
            lblSetupPath.Location = new System.Drawing.Point(6, 23);
            lblSetupPath.Name = "lblSetupPath";
            lblSetupPath.Size = new System.Drawing.Size(64, 13);
            lblSetupPath.TabIndex = 0;
            lblSetupPath.Text = "#setup path";
            // 
            // SettingsDialog
            // 
            AcceptButton = btnSave;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(692, 531);
            Controls.Add(btnCancel);
            Controls.Add(btnSave);
            Controls.Add(tabControl);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Name = "SettingsDialog";
            Text = "#settings";
            tabPageConnection.ResumeLayout(false);
            tableConnection.ResumeLayout(false);
            tableConnection.PerformLayout();
            panelIpAddress.ResumeLayout(false);
            panelIpAddress.PerformLayout();
            panelDevice.ResumeLayout(false);
            panelDevice.PerformLayout();
            panelPort.ResumeLayout(false);
            panelPort.PerformLayout();
            panelSerialPort.ResumeLayout(false);
            panelSerialPort.PerformLayout();
            panelBaudRate.ResumeLayout(false);
            panelBaudRate.PerformLayout();
            tabPageCorrectionTables.ResumeLayout(false);
            tabPageSetup.ResumeLayout(false);
            tabControlSetup.ResumeLayout(false);
            tabPageSpeech.ResumeLayout(false);
            tabPageSpeech.PerformLayout();
            tableSpeech.ResumeLayout(false);
            tableSpeech.PerformLayout();
            grpFilter.ResumeLayout(false);
            grpFilter.PerformLayout();
            grpDuration.ResumeLayout(false);
            grpDuration.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numDuration).EndInit();
            grpTimeConstant.ResumeLayout(false);
            grpTimeConstant.PerformLayout();
            tabPageLinearity.ResumeLayout(false);
            tabPageLinearity.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numFrequency).EndInit();
            ((System.ComponentModel.ISupportInitialize)numSensitivity).EndInit();
            tabControl.ResumeLayout(false);
            tabPageHearingLevelTables.ResumeLayout(false);
            tabPageGeneral.ResumeLayout(false);
            grpGeneral.ResumeLayout(false);
            grpGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numDisplayDelay).EndInit();
            grpPaths.ResumeLayout(false);
            grpPaths.PerformLayout();
            ResumeLayout(false);
        }
    }
}
