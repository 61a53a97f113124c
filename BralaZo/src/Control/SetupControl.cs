/*
 * Builds a settings panel that binds one DeviceSettings object to calibration inputs, a hearing
 * level table picker, per-tone filter rows and correction table rows. The constructor fills every
 * input from the settings, shows inputs that depend on the device, and adds one child row per tone
 * measurement. Where a tone has no selection entry yet, it creates one in the settings, so later
 * lookups always find one. Each change handler writes straight back into the same DeviceSettings
 * instance. UpdateTables reloads the table lists after tables change, and CheckAcNbnOpt lets a
 * caller tick one filter option on matching rows.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Language;
using BralaZo.Common.Settings;

namespace BralaZo.Control
{
  public class SetupControl : UserControl
  {
    /// <summary>
    /// Shared with the caller; every handler below mutates this instance in place.
    /// </summary>
    private readonly DeviceSettings _deviceSettings;
    private IContainer components;
    private GroupBox grpCorrectionTable;
    private GroupBox grpFilter;
    private Label lblHearingLevelTable;
    private ComboBox boxHearingLevelTable;
    private TableLayoutPanel tableCorrectionTable;
    private TableLayoutPanel tableMain;
    private GroupBox grpHearingLevelTable;
    private TableLayoutPanel tableFilter;
    private Label lblThird;
    private Label lblC;
    private Label lblLin;
    private GroupBox grpCalibration;
    private BralaZo.Component.NumericUpDownWithUnit numSensitivity;
    private Label lblSensitivity;
    private Label lblHint;
    private Panel panelFilterTitle;
    private BralaZo.Component.NumericUpDownWithUnit numCalibrationLevel;
    private Label lblCalibrationLevel;

    /// <summary>
    /// All four arguments are required; a null throws ArgumentNullException before any control is
    /// built.
    /// </summary>
    public SetupControl(Device device, DeviceSettings deviceSettings, List<ValueTable> correctionTables, List<ValueTable> hearingLevelTables)
    {
      if (device == null) throw new ArgumentNullException(nameof (device));
      if (correctionTables == null) throw new ArgumentNullException(nameof (correctionTables));
      if (hearingLevelTables == null) throw new ArgumentNullException(nameof (hearingLevelTables));
      this._deviceSettings = deviceSettings ?? throw new ArgumentNullException(nameof (deviceSettings));
      this.InitializeComponent();

      // add translations
      this.grpCalibration.Text = Language.SettingsSetupCalibration;
      this.lblSensitivity.Text = Language.SettingsSetupCalibrationSensitivity;
      this.lblCalibrationLevel.Text = Language.SettingsSetupCalibrationCalibrationLevel;
      this.grpFilter.Text = Language.SettingsSetupFilter;
      this.lblC.Text = Language.SettingsSetupFilterC;
      this.lblLin.Text = Language.SettingsSetupFilterLin;
      this.lblThird.Text = Language.SettingsSetupFilterThird;
      this.grpHearingLevelTable.Text = Language.SettingsSetupHearingLevelTable;
      this.lblHearingLevelTable.Text = Language.SettingsSetupHearingLevelTable;
      this.grpCorrectionTable.Text = Language.SettingsSetupCorrectionTable;

      // Index 0 is the plain ValueTableNone string, not a ValueTable, so choosing it stores a null
      // table name through boxHearingLevelTable_SelectedIndexChanged.
      this.boxHearingLevelTable.Items.Add(Language.ValueTableNone);
      this.boxHearingLevelTable.Items.AddRange(hearingLevelTables.ToArray());
      // SelectedIndexChanged is already wired by InitializeComponent, so this selection also
      // writes the chosen name back into the settings.
      this.boxHearingLevelTable.SelectValueTableByName(this._deviceSettings.HearingLevel.HearingLevelTable);

      // The Value setter raises ValueChanged, which writes the value back into Calibration; a
      // stored value outside the control's Minimum..Maximum makes the setter throw
      // ArgumentOutOfRangeException.
      this.numSensitivity.Value = (decimal) this._deviceSettings.Calibration.Sensitivity;
      this.numCalibrationLevel.Value = (decimal) this._deviceSettings.Calibration.CalibrationLevel;

      if (device.IsBoneConductor)
        this.lblHint.Visible = true;

      // Calibration

      if (device.HasSystemCalibration)
      {
        // The designer leaves both hidden, so they appear only for devices with system
        // calibration.
        this.lblCalibrationLevel.Visible = true;
        this.numCalibrationLevel.Visible = true;
      }

      // CorrectionTables

      if (device.HasMicrophoneCorrection)
      {
        // The microphone row is built from the stored table name without a tone measurement; the
        // handlers treat a control whose ToneMeasurement is null as this row.
        var control = new SetupCorrectionTableControl(this._deviceSettings.MicrophoneCorrectionTable, correctionTables)
        {
          Dock = DockStyle.Fill
        };
        control.SelectedCorrectionTableChanged += this.OnSelectedCorrectionTableChanged;
        // Adds one auto-sized row and puts the control in that last row; row 0 holds nothing, so
        // with a microphone and two tones the rows used are 1, 2 and 3.
        this.tableCorrectionTable.RowCount++;
        this.tableCorrectionTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tableCorrectionTable.Controls.Add(control);
        this.tableCorrectionTable.SetRow(control, this.tableCorrectionTable.RowCount - 1);
      }

      // Each tone is matched to settings entries whose For equals its Name; if several match, only
      // the first is used.
      foreach (ToneMeasurement toneMeasurement in device.ToneMeasurements)
      {
        var correctionTableSelection = this._deviceSettings.CorrectionTables.FirstOrDefault(t => t.For == toneMeasurement.Name);
        var filter = this._deviceSettings.Filters.FirstOrDefault(t => t.For == toneMeasurement.Name);
        // Missing entries are created and added here, so opening the panel changes the settings
        // even without user input, and the First lookups in the handlers find an entry for every
        // tone.
        if (correctionTableSelection == null)
        {
          correctionTableSelection = new CorrectionTableSelection
          {
            Name = "",
            For = toneMeasurement.Name
          };
          this._deviceSettings.CorrectionTables.Add(correctionTableSelection);
        }
        if (filter == null)
        {
          filter = new FilterSelection
          {
            Filter = Common.Settings.Filter.Lin,
            For = toneMeasurement.Name
          };
          this._deviceSettings.Filters.Add(filter);
        }
        var correctionTableControl = new SetupCorrectionTableControl(toneMeasurement, correctionTableSelection.Name, correctionTables)
        {
          Dock = DockStyle.Fill
        };
        var filterControl = new SetupFilterControl(toneMeasurement, filter)
        {
          Dock = DockStyle.Fill
        };
        correctionTableControl.SelectedCorrectionTableChanged += this.OnSelectedCorrectionTableChanged;
        filterControl.SelectedFilterChanged += this.OnSelectedFilterChanged;
        this.tableCorrectionTable.RowCount++;
        this.tableCorrectionTable.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tableCorrectionTable.Controls.Add(correctionTableControl);
        this.tableCorrectionTable.SetRow(correctionTableControl, this.tableCorrectionTable.RowCount - 1);
        // Row 0 holds the header panel with the filter column labels, so the first tone's filter
        // row lands in row 1.
        this.tableFilter.RowCount++;
        this.tableFilter.RowStyles.Add(new RowStyle(SizeType.AutoSize));
        this.tableFilter.Controls.Add(filterControl);
        this.tableFilter.SetRow(filterControl, this.tableFilter.RowCount - 1);
      }
    }

    /// <summary>
    /// Only Correction and UserDefinedHearingLevel are handled; any other TableType throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public void UpdateTables(TableType type, List<ValueTable> tables)
    {
      switch (type)
      {
        case TableType.Correction:
          foreach (SetupCorrectionTableControl control in this.tableCorrectionTable.Controls.OfType<SetupCorrectionTableControl>())
          {
            // Each row reselects its table by the name now stored in the settings; if no entry
            // matches the tone, null is passed.
            if (control.ToneMeasurement == null)
              control.UpdateCorrectionTables(this._deviceSettings.MicrophoneCorrectionTable, tables);
            else
              control.UpdateCorrectionTables(this._deviceSettings.CorrectionTables.FirstOrDefault(t => t.For == control.ToneMeasurement.Name)?.Name, tables);
          }
          break;
        case TableType.UserDefinedHearingLevel:
          // Rebuilds the list with ValueTableNone first again, then reselects by the stored name.
          this.boxHearingLevelTable.Items.Clear();
          this.boxHearingLevelTable.Items.Add(Language.ValueTableNone);
          this.boxHearingLevelTable.Items.AddRange(tables.ToArray());
          this.boxHearingLevelTable.SelectValueTableByName(this._deviceSettings.HearingLevel.HearingLevelTable);
          break;
        default:
          throw new ArgumentOutOfRangeException(nameof(type), type, null);
      }
    }

    /// <summary>
    /// Writes the table chosen in a row back to the settings; a null SelectedCorrectionTable stores
    /// a null name.
    /// </summary>
    private void OnSelectedCorrectionTableChanged(object sender, EventArgs eventArgs)
    {
      var setupCorrectionTableControl = (SetupCorrectionTableControl) sender;
      if (setupCorrectionTableControl.ToneMeasurement == null)
      {
        this._deviceSettings.MicrophoneCorrectionTable = setupCorrectionTableControl.SelectedCorrectionTable?.Name;
      }
      else
      {
        // First rather than FirstOrDefault relies on the constructor having created an entry for
        // every tone.
        var correctionTableSelection = this._deviceSettings.CorrectionTables.First(t => t.For == setupCorrectionTableControl.ToneMeasurement.Name);
        correctionTableSelection.Name = setupCorrectionTableControl.SelectedCorrectionTable?.Name;
      }
    }

    private void OnSelectedFilterChanged(object sender, EventArgs eventArgs)
    {
      var setupFilterControl = (SetupFilterControl) sender;
      // First relies on the constructor having added a FilterSelection for every tone measurement.
      this._deviceSettings.Filters.First(f => f.For == setupFilterControl.ToneMeasurement.Name).Filter = 
        setupFilterControl.SelectedFilter;
    }

    private void boxHearingLevelTable_SelectedIndexChanged(object sender, EventArgs e)
    {
      // The as-cast yields null for the ValueTableNone string, so that choice clears the stored
      // name.
      this._deviceSettings.HearingLevel.HearingLevelTable =
        (this.boxHearingLevelTable.SelectedItem as ValueTable)?.Name;
    }

    private void numSensitivity_ValueChanged(object sender, EventArgs e)
    {
      // Converts decimal to double; the control keeps the value within its range and two decimal
      // places.
      this._deviceSettings.Calibration.Sensitivity = (double) this.numSensitivity.Value;
    }

    private void numCalibrationLevel_ValueChanged(object sender, EventArgs e)
    {
      this._deviceSettings.Calibration.CalibrationLevel = (double) this.numCalibrationLevel.Value;
    }

    /// <summary>
    /// For every filter row whose tone name contains "AC NBN", calls the CheckOpt method that
    /// matches the given filter, with true; filter values other than Third, Lin and C change
    /// nothing.
    /// </summary>
    public void CheckAcNbnOpt(Common.Settings.Filter type)
    {
      foreach (var control in tableFilter.Controls)
      {
        // The exact type check skips the header panel in row 0, and it would also skip any
        // subclass of SetupFilterControl.
        if (control.GetType() == typeof(SetupFilterControl))
        {
          var filterControl = (SetupFilterControl) control;
          if (filterControl.ToneMeasurement.Name.Contains("AC NBN"))
          {
            if (type == Common.Settings.Filter.Third)
            {
              filterControl.CheckOptThird(true);
            }
            else if (type == Common.Settings.Filter.Lin)
            {
              filterControl.CheckOptLin(true);
            }
            else if (type == Common.Settings.Filter.C)
            {
              filterControl.CheckOptC(true);
            }
          }
        }
      }
    }

    /// <summary>
    ///   Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">
    ///   true if managed resources should be disposed; otherwise, false.
    /// </param>
    protected override void Dispose(bool disposing)
    {
      if (disposing && this.components != null)
        this.components.Dispose();
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    ///   Required method for Designer support - do not modify
    ///   the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent()
    {
      this.grpCorrectionTable = new System.Windows.Forms.GroupBox();
      this.tableCorrectionTable = new System.Windows.Forms.TableLayoutPanel();
      this.grpFilter = new System.Windows.Forms.GroupBox();
      this.tableFilter = new System.Windows.Forms.TableLayoutPanel();
      this.panelFilterTitle = new System.Windows.Forms.Panel();
      this.lblThird = new System.Windows.Forms.Label();
      this.lblC = new System.Windows.Forms.Label();
      this.lblLin = new System.Windows.Forms.Label();
      this.lblHearingLevelTable = new System.Windows.Forms.Label();
      this.boxHearingLevelTable = new System.Windows.Forms.ComboBox();
      this.tableMain = new System.Windows.Forms.TableLayoutPanel();
      this.grpHearingLevelTable = new System.Windows.Forms.GroupBox();
      this.grpCalibration = new System.Windows.Forms.GroupBox();
      this.numCalibrationLevel = new BralaZo.Component.NumericUpDownWithUnit();
      this.numSensitivity = new BralaZo.Component.NumericUpDownWithUnit();
      this.lblCalibrationLevel = new System.Windows.Forms.Label();
      this.lblHint = new System.Windows.Forms.Label();
      this.lblSensitivity = new System.Windows.Forms.Label();
      this.grpCorrectionTable.SuspendLayout();
      this.grpFilter.SuspendLayout();
      this.tableFilter.SuspendLayout();
      this.panelFilterTitle.SuspendLayout();
      this.tableMain.SuspendLayout();
      this.grpHearingLevelTable.SuspendLayout();
      this.grpCalibration.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numCalibrationLevel)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.numSensitivity)).BeginInit();
      this.SuspendLayout();
      // 
      // grpCorrectionTable
      // 
      this.grpCorrectionTable.AutoSize = true;
      this.grpCorrectionTable.Controls.Add(this.tableCorrectionTable);
      this.grpCorrectionTable.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grpCorrectionTable.Location = new System.Drawing.Point(3, 232);
      this.grpCorrectionTable.Name = "grpCorrectionTable";
      this.grpCorrectionTable.Size = new System.Drawing.Size(613, 54);
      this.grpCorrectionTable.TabIndex = 4;
      this.grpCorrectionTable.TabStop = false;
      this.grpCorrectionTable.Text = "#correction table";
      // 
      // tableCorrectionTable
      // 
      this.tableCorrectionTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tableCorrectionTable.AutoSize = true;
      this.tableCorrectionTable.ColumnCount = 1;
      this.tableCorrectionTable.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableCorrectionTable.Location = new System.Drawing.Point(3, 16);
      this.tableCorrectionTable.Name = "tableCorrectionTable";
      this.tableCorrectionTable.RowCount = 1;
      this.tableCorrectionTable.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableCorrectionTable.Size = new System.Drawing.Size(607, 19);
      this.tableCorrectionTable.TabIndex = 1;
      // 
      // grpFilter
      // 
      this.grpFilter.AutoSize = true;
      this.grpFilter.Controls.Add(this.tableFilter);
      this.grpFilter.Dock = System.Windows.Forms.DockStyle.Fill;
      this.grpFilter.Location = new System.Drawing.Point(3, 93);
      this.grpFilter.Name = "grpFilter";
      this.grpFilter.Size = new System.Drawing.Size(613, 68);
      this.grpFilter.TabIndex = 2;
      this.grpFilter.TabStop = false;
      this.grpFilter.Text = "#filter";
      // 
      // tableFilter
      // 
      this.tableFilter.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tableFilter.AutoSize = true;
      this.tableFilter.ColumnCount = 1;
      this.tableFilter.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableFilter.Controls.Add(this.panelFilterTitle, 0, 0);
      this.tableFilter.Location = new System.Drawing.Point(3, 16);
      this.tableFilter.Name = "tableFilter";
      this.tableFilter.RowCount = 1;
      this.tableFilter.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableFilter.Size = new System.Drawing.Size(607, 33);
      this.tableFilter.TabIndex = 0;
      // 
      // panelFilterTitle
      // 
      this.panelFilterTitle.AutoSize = true;
      this.panelFilterTitle.Controls.Add(this.lblThird);
      this.panelFilterTitle.Controls.Add(this.lblC);
      this.panelFilterTitle.Controls.Add(this.lblLin);
      this.panelFilterTitle.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panelFilterTitle.Location = new System.Drawing.Point(3, 3);
      this.panelFilterTitle.Name = "panelFilterTitle";
      this.panelFilterTitle.Size = new System.Drawing.Size(601, 27);
      this.panelFilterTitle.TabIndex = 1;
      // 
      // lblThird
      // 
      this.lblThird.Location = new System.Drawing.Point(228, 7);
      this.lblThird.Name = "lblThird";
      this.lblThird.Size = new System.Drawing.Size(38, 13);
      this.lblThird.TabIndex = 2;
      this.lblThird.Text = "#third";
      this.lblThird.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // lblC
      // 
      this.lblC.Location = new System.Drawing.Point(184, 7);
      this.lblC.Name = "lblC";
      this.lblC.Size = new System.Drawing.Size(38, 13);
      this.lblC.TabIndex = 3;
      this.lblC.Text = "#c";
      this.lblC.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // lblLin
      // 
      this.lblLin.Location = new System.Drawing.Point(140, 7);
      this.lblLin.Name = "lblLin";
      this.lblLin.Size = new System.Drawing.Size(38, 13);
      this.lblLin.TabIndex = 4;
      this.lblLin.Text = "#lin";
      this.lblLin.TextAlign = System.Drawing.ContentAlignment.TopCenter;
      // 
      // lblHearingLevelTable
      // 
      this.lblHearingLevelTable.AutoSize = true;
      this.lblHearingLevelTable.Location = new System.Drawing.Point(6, 22);
      this.lblHearingLevelTable.Name = "lblHearingLevelTable";
      this.lblHearingLevelTable.Size = new System.Drawing.Size(74, 13);
      this.lblHearingLevelTable.TabIndex = 1;
      this.lblHearingLevelTable.Text = "#hearing level";
      // 
      // boxHearingLevelTable
      // 
      this.boxHearingLevelTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.boxHearingLevelTable.FormattingEnabled = true;
      this.boxHearingLevelTable.Location = new System.Drawing.Point(156, 19);
      this.boxHearingLevelTable.Name = "boxHearingLevelTable";
      this.boxHearingLevelTable.Size = new System.Drawing.Size(162, 21);
      this.boxHearingLevelTable.TabIndex = 1;
      this.boxHearingLevelTable.SelectedIndexChanged += new System.EventHandler(this.boxHearingLevelTable_SelectedIndexChanged);
      // 
      // tableMain
      // 
      this.tableMain.AutoScroll = true;
      this.tableMain.AutoSize = true;
      this.tableMain.BackColor = System.Drawing.Color.Transparent;
      this.tableMain.ColumnCount = 1;
      this.tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
      this.tableMain.Controls.Add(this.grpFilter, 0, 1);
      this.tableMain.Controls.Add(this.grpHearingLevelTable, 0, 2);
      this.tableMain.Controls.Add(this.grpCorrectionTable, 0, 3);
      this.tableMain.Controls.Add(this.grpCalibration, 0, 0);
      this.tableMain.Dock = System.Windows.Forms.DockStyle.Fill;
      this.tableMain.Location = new System.Drawing.Point(0, 0);
      this.tableMain.Name = "tableMain";
      this.tableMain.RowCount = 4;
      this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
      this.tableMain.Size = new System.Drawing.Size(619, 289);
      this.tableMain.TabIndex = 3;
      // 
      // grpHearingLevelTable
      // 
      this.grpHearingLevelTable.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.grpHearingLevelTable.AutoSize = true;
      this.grpHearingLevelTable.Controls.Add(this.lblHearingLevelTable);
      this.grpHearingLevelTable.Controls.Add(this.boxHearingLevelTable);
      this.grpHearingLevelTable.Location = new System.Drawing.Point(3, 167);
      this.grpHearingLevelTable.Name = "grpHearingLevelTable";
      this.grpHearingLevelTable.Size = new System.Drawing.Size(613, 59);
      this.grpHearingLevelTable.TabIndex = 3;
      this.grpHearingLevelTable.TabStop = false;
      this.grpHearingLevelTable.Text = "#hearing level";
      // 
      // grpCalibration
      // 
      this.grpCalibration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.grpCalibration.AutoSize = true;
      this.grpCalibration.Controls.Add(this.numCalibrationLevel);
      this.grpCalibration.Controls.Add(this.numSensitivity);
      this.grpCalibration.Controls.Add(this.lblCalibrationLevel);
      this.grpCalibration.Controls.Add(this.lblHint);
      this.grpCalibration.Controls.Add(this.lblSensitivity);
      this.grpCalibration.Location = new System.Drawing.Point(3, 3);
      this.grpCalibration.Name = "grpCalibration";
      this.grpCalibration.Size = new System.Drawing.Size(613, 84);
      this.grpCalibration.TabIndex = 1;
      this.grpCalibration.TabStop = false;
      this.grpCalibration.Text = "#calibration";
      // 
      // numCalibrationLevel
      // 
      this.numCalibrationLevel.DecimalPlaces = 2;
      this.numCalibrationLevel.ForceDecimals = false;
      this.numCalibrationLevel.Location = new System.Drawing.Point(156, 45);
      this.numCalibrationLevel.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
      this.numCalibrationLevel.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
      this.numCalibrationLevel.Name = "numCalibrationLevel";
      this.numCalibrationLevel.Size = new System.Drawing.Size(162, 20);
      this.numCalibrationLevel.TabIndex = 2;
      this.numCalibrationLevel.Tag = "lockable";
      this.numCalibrationLevel.Unit = "dB";
      this.numCalibrationLevel.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
      this.numCalibrationLevel.Visible = false;
      this.numCalibrationLevel.ValueChanged += new System.EventHandler(this.numCalibrationLevel_ValueChanged);
      // 
      // numSensitivity
      // 
      this.numSensitivity.DecimalPlaces = 2;
      this.numSensitivity.ForceDecimals = false;
      this.numSensitivity.Increment = new decimal(new int[] {
            1,
            0,
            0,
            65536});
      this.numSensitivity.Location = new System.Drawing.Point(156, 19);
      this.numSensitivity.Maximum = new decimal(new int[] {
            1000,
            0,
            0,
            0});
      this.numSensitivity.Minimum = new decimal(new int[] {
            1000,
            0,
            0,
            -2147483648});
      this.numSensitivity.Name = "numSensitivity";
      this.numSensitivity.Size = new System.Drawing.Size(162, 20);
      this.numSensitivity.TabIndex = 1;
      this.numSensitivity.Tag = "lockable";
      this.numSensitivity.Unit = "dB";
      this.numSensitivity.Value = new decimal(new int[] {
            0,
            0,
            0,
            0});
      this.numSensitivity.ValueChanged += new System.EventHandler(this.numSensitivity_ValueChanged);
      // 
      // lblCalibrationLevel
      // 
      this.lblCalibrationLevel.AutoSize = true;
      this.lblCalibrationLevel.Location = new System.Drawing.Point(6, 47);
      this.lblCalibrationLevel.Name = "lblCalibrationLevel";
      this.lblCalibrationLevel.Size = new System.Drawing.Size(87, 13);
      this.lblCalibrationLevel.TabIndex = 1;
      this.lblCalibrationLevel.Text = "#calibration level";
      this.lblCalibrationLevel.Visible = false;
      // 
      // lblHint
      // 
      this.lblHint.AutoSize = true;
      this.lblHint.Location = new System.Drawing.Point(324, 21);
      this.lblHint.Name = "lblHint";
      this.lblHint.Size = new System.Drawing.Size(61, 13);
      this.lblHint.TabIndex = 1;
      this.lblHint.Text = "1V = x.x dB";
      this.lblHint.Visible = false;
      // 
      // lblSensitivity
      // 
      this.lblSensitivity.AutoSize = true;
      this.lblSensitivity.Location = new System.Drawing.Point(6, 21);
      this.lblSensitivity.Name = "lblSensitivity";
      this.lblSensitivity.Size = new System.Drawing.Size(59, 13);
      this.lblSensitivity.TabIndex = 1;
      this.lblSensitivity.Text = "#sensitivity";
      // 
      // SetupControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AutoSize = true;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.tableMain);
      this.Name = "SetupControl";
      this.Size = new System.Drawing.Size(619, 289);
      this.grpCorrectionTable.ResumeLayout(false);
      this.grpCorrectionTable.PerformLayout();
      this.grpFilter.ResumeLayout(false);
      this.grpFilter.PerformLayout();
      this.tableFilter.ResumeLayout(false);
      this.tableFilter.PerformLayout();
      this.panelFilterTitle.ResumeLayout(false);
      this.tableMain.ResumeLayout(false);
      this.tableMain.PerformLayout();
      this.grpHearingLevelTable.ResumeLayout(false);
      this.grpHearingLevelTable.PerformLayout();
      this.grpCalibration.ResumeLayout(false);
      this.grpCalibration.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numCalibrationLevel)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.numSensitivity)).EndInit();
      this.ResumeLayout(false);
      this.PerformLayout();

    }
    #endregion
  }
}
