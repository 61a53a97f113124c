/*
 * Main window that connects a BralaZoController to the user interface. It loads a setup or
 * measurement file into the controller, builds one grid for each enabled measurement type and one
 * info box per device, and writes every edit back into the controller's CurrentSetup while marking
 * unsaved changes in the title. Selecting a grid cell sends that measurement's setup to the
 * measurement controller and to the MeasurementControl, whose start, stop, fetch, accept and
 * delete buttons come back here. Events from the communication side are moved onto the UI thread
 * before they touch controls. Construction must run in this order: controller init, culture,
 * designer layout, file load, texts, handlers, info fields, grids.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Business.Measuring;
using BralaZo.Common;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Language;
using BralaZo.Common.Measurement;
using BralaZo.Component;
using static BralaZo.Component.ExtendedDataGridView;
using BralaZo.Control;
using BralaZo.IO.Export;

namespace BralaZo
{
    /// <summary>
    /// Every edit is written straight into _controller.CurrentSetup. The form itself keeps only the
    /// selected cell, the two title flags and the grids built for the current setup.
    /// </summary>
    public class MainForm : Form
    {
        /// <summary>
        /// Created in InitController. After the settings dialog changes the measuring device, its
        /// Init runs again and its events are subscribed again.
        /// </summary>
        private BralaZoController _controller;
        /// <summary>
        /// True when the loaded file had the .nas extension. While it is true the title shows
        /// Language.New instead of the file name, and Save goes through the Save As dialog.
        /// </summary>
        private bool _isSetup;
        /// <summary>
        /// Dirty flag, set by info edits, calibration changes, clearing and accepted values;
        /// loading and saving set it back to false.
        /// </summary>
        private bool _isSavingNeeded;
        /// <summary>
        /// Holds the cell whose measurement was last sent to the measurement controller.
        /// GetCurrentDataGridView, deleting and the keyboard shortcuts all start from it, and it
        /// stays null until some grid reports a selection.
        /// </summary>
        private MeasurementCell _selectedMeasurementCell;

        /// <summary>
        /// One grid per measurement type. Each is null when that type is switched off in
        /// CurrentSetup.MeasurementTypes, and InitDataTables builds it again from scratch.
        /// </summary>
        private FrequencyDataGridView _gridFrequency;
        private AdditionalMeasurementsDataGridView _gridAdditional;
        private SystemCalibrationDataGridView _gridSystemCalibration;
        private LinearityDataGridView _gridLinearity;

        /// <summary>
        /// Setting either flag rebuilds the window title at once, so use the property rather than
        /// the field wherever the title should follow the change.
        /// </summary>
        private bool IsSetup
        {
            get => _isSetup;
            set
            {
                _isSetup = value;
                UpdateTitle();
            }
        }

        /// <summary>
        /// Writes through this setter add or remove the asterisk in the title.
        /// </summary>
        private bool IsSavingNeeded
        {
            get => _isSavingNeeded;
            set
            {
                _isSavingNeeded = value;
                UpdateTitle();
            }
        }

        public MainForm()
        {
            Init();
        }

        /// <summary>
        /// The steps depend on each other: the controller must exist before the culture can be set,
        /// the culture must be set before InitializeComponent reads resources, and the designer
        /// controls must exist before a file is loaded into them. Any exception that escapes is
        /// reported and then closes the form.
        /// </summary>
        private void Init()
        {
            try
            {
                // False means the controller could not supply its settings or tables. The form has
                // already been asked to close, so no layout is built.
                if (!InitController()) return;
                InitLanguage();
                
                InitializeComponent();
                
                // The designer assigns null to CursorArea, so it is set to the form only after
                // InitializeComponent.
                measurementControl.CursorArea = this;
                // LoadMeasurementOrSetup reports its own errors and returns, so a broken default
                // setup still lets the rest of Init run.
                LoadMeasurementOrSetup(_controller.Settings.Paths.DefaultSetup);
                
                InitText();
                InitEventHandlers();
                InitMeasurementInfo();
                InitDataTables();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                Close();
            }
        }

        /// <summary>
        /// Missing settings, correction tables or hearing-level tables are handled like an
        /// exception: the form is closed and false tells Init to stop.
        /// </summary>
        private bool InitController()
        {
            try
            {
                // A new controller instance is created before Init fills its settings and tables.
                _controller = new BralaZoController();
                _controller.Init();
                if (_controller.Settings == null || _controller.CorrectionTables == null || _controller.HearingLevelTables == null)
                {
                    Close();
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                HandleException(ex);
                Close();
                return false;
            }
        }

        private void InitLanguage()
        {
            // Set before InitializeComponent, so the ComponentResourceManager there and all later
            // text lookups run under the controller's culture.
            Thread.CurrentThread.CurrentUICulture = _controller.Language;
        }

        /// <summary>
        /// Replaces the designer texts, such as "#file", with Language strings. It must run after
        /// InitializeComponent because it writes to those controls.
        /// </summary>
        private void InitText()
        {
            btnFile.Text = Language.MenuFile;
            btnNew.Text = Language.MenuFileNew;
            btnOpenSetup.Text = Language.MenuFileOpenSetup;
            btnOpenMeasurement.Text = Language.MenuFileOpenMeasurement;
            btnSave.Text = Language.MenuFileSave;
            btnSaveAs.Text = Language.MenuFileSaveAs;
            btnExport.Text = Language.MenuFileExportTestReport;
            btnCustomExport.Text = Language.MenuFileExportCustomTestReport;
            btnClearValues.Text = Language.MenuFileClearValues;
            btnExit.Text = Language.MenuFileExit;
            btnSettings.Text = Language.MenuSettings;
            btnHelp.Text = Language.MenuHelp;
            btnViewManual.Text = Language.MenuHelpViewManual;
            btnAbout.Text = Language.MenuHelpAbout + " " + Language.BralaZo;

            tabPageData.Text = Language.Data;
            tabPageInfo.Text = Language.MeasurementInfo;

            lblCustomer.Text = Language.InfoCustomer;
            lblDeviceBrand.Text = Language.InfoDeviceBrand;
            lblDeviceType.Text = Language.InfoDeviceType;
            lblDeviceSerialNumber.Text = Language.InfoDeviceSerialNumber;
            lblCertificateNumber.Text = Language.InfoCertificateNumber;
            lblMeasurementDate.Text = Language.InfoDate;
            lblNotes.Text = Language.InfoNotes;
        }

        /// <summary>
        /// Rebuilds one DeviceInfoControl for each device of CurrentSetup below panelInfo, which
        /// keeps row 0.
        /// </summary>
        private void InitInfoBoxes()
        {
            tablePanelInfo.RowCount = 1;

            // ToList copies the matches first, because disposing a control removes it from the
            // Controls collection being enumerated.
            tablePanelInfo.Controls.OfType<DeviceInfoControl>().ToList().ForEach(c => c.Dispose());

            foreach (var device in _controller.CurrentSetup.Devices)
            {
                var infoControl = new DeviceInfoControl(device)
                {
                    Dock = DockStyle.Fill
                };
                // The closure captures this device and this control, so each box writes only to
                // its own device's Info and marks the file dirty.
                infoControl.InfoTextChanged += (sender, args) =>
                {
                    device.Info = infoControl.InfoText;
                    IsSavingNeeded = true;
                };

                // The row number grows by one per device. With two devices the boxes land in rows
                // 1 and 2, and RowCount ends at 3.
                tablePanelInfo.RowCount++;
                tablePanelInfo.RowStyles.Add(new RowStyle(SizeType.AutoSize));
                tablePanelInfo.Controls.Add(infoControl);
                tablePanelInfo.SetRow(infoControl, tablePanelInfo.RowCount - 1);
            }
        }

        /// <summary>
        /// Wires the MeasurementControl buttons once. The controller events are wired in a separate
        /// method so they can be subscribed again after the controller is re-initialised.
        /// </summary>
        private void InitEventHandlers()
        {
            measurementControl.AcceptClick += MeasurementControlOnAcceptClick;
            measurementControl.StartMeasurementClick += MeasurementControlOnStartMeasurementClick;
            measurementControl.StopMeasurementClick += MeasurementControlOnStopMeasurementClick;
            measurementControl.DeleteClick += MeasurementControlOnDeleteClick;
            measurementControl.FetchClick += MeasurementControlOnFetchClick;

            InitControllerEventHandlers();
        }

        /// <summary>
        /// Every handler attached here moves its work through Invoke when it is raised off the UI
        /// thread.
        /// </summary>
        private void InitControllerEventHandlers()
        {
            _controller.MeasurementController.MeasurementValueUpdated += MeasurementControllerOnMeasurementValueUpdated;
            _controller.MeasurementController.SetupSent += MeasurementControllerOnSetupSent;
            _controller.MeasurementController.CommunicationController.CommunicationStateChanged += CommunicationControllerOnCommunicationStateChanged;
            _controller.MeasurementController.CommunicationController.RunningStateChanged += CommunicationControllerOnRunningStateChanged;
            _controller.MeasurementController.CommunicationController.CommunicationThreadDied += CommunicationControllerOnCommunicationThreadDied;
            _controller.MeasurementController.CommunicationController.StatusCheckNotOk += CommunicationControllerOnStatusCheckNotOk;
        }

        /// <summary>
        /// Assigning the text boxes fires their TextChanged handlers, which copy the same values
        /// back and set IsSavingNeeded. Callers therefore reset the flag afterwards, as
        /// LoadMeasurementOrSetup does.
        /// </summary>
        private void InitMeasurementInfo()
        {
            txtCustomer.Text = _controller.CurrentSetup.Info.Customer;
            txtDeviceBrand.Text = _controller.CurrentSetup.Info.DeviceBrand;
            txtDeviceType.Text = _controller.CurrentSetup.Info.DeviceType;
            txtDeviceSerialNumber.Text = _controller.CurrentSetup.Info.DeviceSerialNumber;
            txtCertificateNumber.Text = _controller.CurrentSetup.Info.CertificateNumber;
            // A setup without a measurement date shows today. If the picker's value actually
            // changes, the ValueChanged handler then stores that date into the setup.
            dateMeasurementDate.Value = _controller.CurrentSetup.Info.MeasurementDate ?? DateTime.Today;
            txtNotes.Text = _controller.CurrentSetup.Info.Notes;
            
            InitInfoBoxes();

        }

        /// <summary>
        /// Rebuilds every grid from CurrentSetup and lays them out in tablePanelData in a fixed
        /// order: frequency, additional, system calibration, linearity. The first grid built then
        /// picks a starting cell.
        /// </summary>
        public void InitDataTables()
        {
            var cachedCursor = Cursor;
            Cursor = Cursors.WaitCursor;

            // The first enabled type in that order becomes this grid. For example, with frequency
            // off but additional and linearity on, the additional grid gets the first selection.
            ExtendedDataGridView tabSelectionPriorityGrid = null;

            if (_controller.CurrentSetup.MeasurementTypes.FrequencyMeasurements)
            {
                _gridFrequency = new FrequencyDataGridView(_controller);
                _gridFrequency.LoadData(_controller.CurrentSetup);
                // Both handlers are attached before SelectNextCell runs further down, so a
                // selection made there can reach GridOnSelectedMeasurementCellChanged.
                _gridFrequency.FrequencyCalibrationValueChanged += GridFrequency_FrequencyCalibrationValueChanged;
                _gridFrequency.SelectedMeasurementCellChanged += GridOnSelectedMeasurementCellChanged;
                tabSelectionPriorityGrid = _gridFrequency;
            }
            else
            {
                _gridFrequency = null;
            }

            if (_controller.CurrentSetup.MeasurementTypes.AdditionalMeasurements)
            {
                _gridAdditional = new AdditionalMeasurementsDataGridView(_controller);
                _gridAdditional.LoadData(_controller.CurrentSetup);
                _gridAdditional.SelectedMeasurementCellChanged += GridOnSelectedMeasurementCellChanged;
                if (tabSelectionPriorityGrid == null)
                {
                    tabSelectionPriorityGrid = _gridAdditional;
                }
            }
            else
            {
                _gridAdditional = null;
            }

            if (_controller.CurrentSetup.MeasurementTypes.SystemcalibrationMeasurements)
            {
                _gridSystemCalibration = new SystemCalibrationDataGridView(_controller);
                _gridSystemCalibration.LoadData(_controller.CurrentSetup);
                _gridSystemCalibration.SelectedMeasurementCellChanged += GridOnSelectedMeasurementCellChanged;
                if (tabSelectionPriorityGrid == null)
                {
                    tabSelectionPriorityGrid = _gridSystemCalibration;
                }
            }
            else
            {
                _gridSystemCalibration = null;
            }

            if (_controller.CurrentSetup.MeasurementTypes.LinearityMeasurement)
            {
                _gridLinearity = new LinearityDataGridView(_controller);
                _gridLinearity.LoadData(_controller.CurrentSetup);
                _gridLinearity.SelectedMeasurementCellChanged += GridOnSelectedMeasurementCellChanged;
                if (tabSelectionPriorityGrid == null)
                {
                    tabSelectionPriorityGrid = _gridLinearity;
                }
            }
            else
            {
                _gridLinearity = null;
            }

            // Null when no measurement type is enabled, in which case no cell is selected.
            tabSelectionPriorityGrid?.SelectNextCell();

            // Clears and disposes the old captions and grids, and removes every row style except
            // the first, so AddDataTable starts again from a single row. With RowCount 5, the loop
            // removes four styles, each at index 1.
            tablePanelData.ClearAndDisposeControls();
            for (var i = 1; i < tablePanelData.RowCount; i++)
            {
                tablePanelData.RowStyles.RemoveAt(1);
            }
            tablePanelData.RowCount = 1;

            if (_gridFrequency != null)
            {
                AddDataTable(Language.MeasurementTypeFrequency, _gridFrequency);
            }
            if (_gridAdditional != null)
            {
                AddDataTable(Language.MeasurementTypeAdditional, _gridAdditional);
            }
            if (_gridSystemCalibration != null)
            {
                AddDataTable(Language.MeasurementTypeSystemCalibration, _gridSystemCalibration);
            }
            if (_gridLinearity != null)
            {
                AddDataTable(Language.MeasurementTypeLinearity, _gridLinearity);
            }

            Cursor = cachedCursor;
        }

        /// <summary>
        /// Places a bold caption and its grid in two consecutive rows. The first call reuses the
        /// empty row 0 for the caption, and later calls add a row for it. With two grids: caption
        /// in row 0, grid in row 1, caption in row 2, grid in row 3, RowCount 4.
        /// </summary>
        private void AddDataTable(string name, ExtendedDataGridView dataGridView)
        {
            var label = new Label
            {
                Text = name,
                AutoSize = true,
                Font = new Font("Microsoft Sans Serif", 9.75f, FontStyle.Bold, GraphicsUnit.Point, 0),
                Margin = new Padding(0, 10, 0, 2)
            };
            if (tablePanelData.RowCount > 1)
            {
                tablePanelData.RowCount += 1;
                tablePanelData.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            }
            tablePanelData.Controls.Add(label, 0, tablePanelData.RowCount - 1);

            tablePanelData.RowCount += 1;
            tablePanelData.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tablePanelData.Controls.Add(dataGridView, 0, tablePanelData.RowCount - 1);
        }

        /// <summary>
        /// Puts the MeasurementControl into its waiting state and sends the cell's measurement to
        /// both the measurement controller and the control. The SetupSent or
        /// CommunicationStateChanged handlers clear the waiting state again.
        /// </summary>
        private void InitSelectedMeasurementCell(MeasurementCell measurementCell)
        {
            measurementControl.SetWaiting(true);

            _controller.MeasurementController.SetupMeasurement(measurementCell.Measurement);
            measurementControl.SetupMeasurement(measurementCell.Measurement);
        }

        private void UpdateTitle()
        {
            // Produces "<application name> - <New or file name>", with an asterisk appended while
            // there are unsaved changes.
            Text = Language.BralaZo + " - " + (IsSetup ? Language.New : _controller.CurrentFileName) + (IsSavingNeeded ? "*" : string.Empty);
        }

        /// <summary>
        /// Empties every recorded value in CurrentSetup: frequency calibrations, each device's
        /// system calibration and attenuator data, each channel's frequency and additional data,
        /// and the linearity data. The setup structure and the info fields stay as they are.
        /// </summary>
        private void ClearValues()
        {
            foreach (var f in _controller.CurrentSetup.Frequencies)
            {
                f.Calibration = null;
            }

            foreach (var d in _controller.CurrentSetup.Devices)
            {
                d.SystemCalibration = null;
                d.AttenuatorData.Clear();
                foreach (var tm in d.ToneMeasurements)
                {
                    foreach (var cm in tm.ChannelMeasurements)
                    {
                        cm.FrequencyData.Clear();
                        cm.AdditionalData.Clear();
                    }
                }
            }

            foreach (var lm in _controller.CurrentSetup.Linearity.ChannelMeasurements)
            {
                lm.Data.Clear();
                lm.IsOk = false;
            }

            // Only the grids that exist are repainted, so they show the emptied values.
            _gridFrequency?.Refresh();
            _gridAdditional?.Refresh();
            _gridSystemCalibration?.Refresh();
            _gridLinearity?.Refresh();

            IsSavingNeeded = true;
        }

        /// <summary>
        /// Asks for confirmation, with No as the default button, before clearing the value of the
        /// selected cell.
        /// </summary>
        private void DeleteSelectedValue()
        {
            if (MessageBox.Show(string.Format(Language.DeleteValueText, _controller.MeasurementController.CurrentMeasurement.Name),
                    Language.DeleteValueCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            var changed = _selectedMeasurementCell.SetValue(null);
            switch (_selectedMeasurementCell.Measurement)
            {
                case FrequencyMeasurement _:
                    // For frequency cells the measurement itself also holds a deviation or a
                    // calibration value, chosen by whether the selected cell is a DeviationCell.
                    // SetValue stands on the left of ||, so it always runs; changed only adds
                    // whether the cell itself changed.
                    changed = _selectedMeasurementCell.Measurement.SetValue(_selectedMeasurementCell is DeviationCell
                        ? Business.Measuring.ValueType.Deviation
                        : Business.Measuring.ValueType.Calibration, null) || changed;
                    break;
            }

            IsSavingNeeded |= changed;
            // Only the grid that owns the selected measurement is repainted.
            GetCurrentDataGridView()?.Invalidate();
        }

        /// <summary>
        /// Returns the data grid view corresponding to the currently selected cell, or null when
        /// no cell is selected or its grid is gone.
        /// </summary>
        private ExtendedDataGridView GetCurrentDataGridView()
        {
            ExtendedDataGridView gridView = null;

            switch (_selectedMeasurementCell?.Measurement)
            {
                case FrequencyMeasurement _:
                    gridView = _gridFrequency;
                    break;
                case AdditionalMeasurement _:
                    // intentional fallback
                case AdditionalRecordMeasurement _:
                    gridView = _gridAdditional;
                    break;
                case SystemCalibrationMeasurement _:
                    gridView = _gridSystemCalibration;
                    break;
                case LinearityMeasurement _:
                    gridView = _gridLinearity;
                    break;
            }

            return gridView;
        }

        /// <summary>
        /// A setup has no measurement file yet, so saving it goes through Save As. Otherwise
        /// SaveSetup is called with null instead of a file name, and a thrown exception is reported
        /// and gives false.
        /// </summary>
        private bool SaveMeasurement()
        {
            if (_isSetup)
            {
                return ShowSaveAsDialog();
            }
            try
            {
                _controller.SaveSetup(null);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }
            IsSetup = false;
            IsSavingNeeded = false;
            return true;
        }

        /// <summary>
        /// Clears both flags only when SaveSetup returns normally, so the title is rebuilt without
        /// New and without the asterisk, and returns whether it did.
        /// </summary>
        private bool SaveMeasurementAs(string fileName)
        {
            try
            {
                _controller.SaveSetup(fileName);
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return false;
            }

            IsSetup = false;
            IsSavingNeeded = false;
            return true;
        }

        /// <summary>
        /// Returns false when the dialog is cancelled or the save fails; SaveMeasurementAs reports
        /// a failure.
        /// </summary>
        private bool ShowSaveAsDialog()
        {
            var saveMeasurementDialog = new SaveFileDialog
            {
                Filter = Language.FileTypeBralaZoMeasurementFile +"|*.nam"
            };

            if (saveMeasurementDialog.ShowDialog(this) != DialogResult.OK)
            {
                return false;
            }

            return SaveMeasurementAs(saveMeasurementDialog.FileName);
        }

        /// <summary>
        /// Returns whether the caller may discard the current data. That is true when nothing is
        /// unsaved or the user picks No, the save result on Yes, and false on Cancel or when the
        /// box is closed.
        /// </summary>
        private bool HandleUnsavedChanges()
        {
            if (!IsSavingNeeded) return true;

            switch (MessageBox.Show(this, Language.UnsavedChangesText, Language.UnsavedChangesCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Warning))
            {
                case DialogResult.Yes:
                    return SaveMeasurement();
                case DialogResult.No:
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Shows a warning and returns false while communication with the meter is active.
        /// FormClosing uses this to keep the window open.
        /// </summary>
        private bool HandleRunningMeasurement()
        {
            if (!_controller.MeasurementController.CommunicationController.IsCommunicationActive)
                return true;

            MessageBox.Show(this,
                string.Format(Language.ConnectionActiveText, Language.BralaZo), Language.ConnectionActiveCaption, MessageBoxButtons.OK,
                MessageBoxIcon.Warning);

            return false;
        }

        /// <summary>
        /// Every open path ends here. After LoadSetup, the info fields and grids are rebuilt from
        /// the new CurrentSetup; if loading fails, the previous flags stay unchanged.
        /// </summary>
        public void LoadMeasurementOrSetup(string fileName, bool checkForUnsavedChanges = false)
        {
            // None of the callers here pass true; the menu handlers call HandleUnsavedChanges
            // themselves before showing their dialogs.
            if (checkForUnsavedChanges && !HandleUnsavedChanges()) return;

            try
            {
                _controller.LoadSetup(fileName);
                InitMeasurementInfo();
                InitDataTables();
            }
            catch (Exception ex)
            {
                HandleException(ex);
                return;
            }

            // Files with the .nas extension are treated as setups, and every other file as a
            // measurement.
            IsSetup = Path.GetExtension(fileName) == GlobalVariables.SetupExtension;
            // Must come after InitMeasurementInfo, whose TextChanged side effects set the flag.
            IsSavingNeeded = false;
        }

        /// <summary>
        /// Checks for the template first, so a missing file is reported with the localized message.
        /// That exception and any from ExcelExporter go to HandleException, so nothing is thrown
        /// back to the menu handler.
        /// </summary>
        private void ExportToExcel(string targetFileName, string templateFileName)
        {
            try
            {
                if (!File.Exists(templateFileName))
                {
                    throw new FileNotFoundException(string.Format(Language.ExceptionTemplateNotFound, templateFileName));
                }
                ExcelExporter.ExportData(templateFileName, targetFileName, _controller.CurrentSetup, _controller.Settings);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// _controller may be null when its constructor threw, hence the null-conditional chain.
        /// The message box is shown even when nothing was logged.
        /// </summary>
        private void HandleException(Exception e)
        {
            _controller?.ErrorLogger?.WriteError(e);
            MessageBox.Show(this, e.Message, Language.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        #region event handlers

        private void btnNew_Click(object sender, EventArgs e)
        {
            if (!HandleUnsavedChanges()) return;
            LoadMeasurementOrSetup(_controller.Settings.Paths.DefaultSetup);
        }

        private void btnOpenSetup_Click(object sender, EventArgs e)
        {
            if (!HandleUnsavedChanges()) return;

            // InitialDirectory expands environment variables in the configured setup directory.
            // For example, "%userprofile%\Setups" becomes the full path for the current user.
            var loadSetupDialog = new OpenFileDialog
            {
                Filter = Language.FileTypeBralaZoSetupFile + "|*.nas",
                InitialDirectory = Environment.ExpandEnvironmentVariables(_controller.Settings.Paths.SetupDirectory)
            };

            if (loadSetupDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            LoadMeasurementOrSetup(loadSetupDialog.FileName);
        }

        private void btnOpenMeasurement_Click(object sender, EventArgs e)
        {
            if (!HandleUnsavedChanges()) return;

            var loadMeasurementDialog = new OpenFileDialog
            {
                Filter = Language.FileTypeBralaZoMeasurementFile + "|*.nam"
            };

            if (loadMeasurementDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            LoadMeasurementOrSetup(loadMeasurementDialog.FileName);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            SaveMeasurement();
        }

        private void btnSaveAs_Click(object sender, EventArgs e)
        {
            ShowSaveAsDialog();
        }

        private void btnExport_Click(object sender, EventArgs e)
        {
            // The current file name is offered as the name of the report.
            var saveReportDialog = new SaveFileDialog
            {
                Title = Language.ExportAsTestReport,
                Filter = Language.FileTypeExcelWorkbook + "|*.xlsx",
                FileName = _controller.CurrentFileName
            };

            if (saveReportDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            // The path is joined with a backslash before expansion. A TemplateDirectory of
            // "%appdata%\Templates" and a TemplateFileName of "report.xltx" give
            // "%appdata%\Templates\report.xltx", which is then expanded for the current user.
            var templateFileName = _controller.Settings.Paths.TemplateDirectory + "\\" + _controller.CurrentSetup.TemplateFileName;
            templateFileName = Environment.ExpandEnvironmentVariables(templateFileName);

            ExportToExcel(saveReportDialog.FileName, templateFileName);
        }

        /// <summary>
        /// Shows two dialogs in a row, first for the template and then for the target workbook.
        /// Cancelling either one ends the export with nothing written.
        /// </summary>
        private void btnCustomExport_Click(object sender, EventArgs e)
        {
            var openTemplateDialog = new OpenFileDialog
            {
                Filter = Language.FileTypeExcelWorkbookTemplate + "|*.xltx",
                Title = Language.ChooseTemplateTestReport,
                InitialDirectory = Environment.ExpandEnvironmentVariables(_controller.Settings.Paths.TemplateDirectory),
                FileName = _controller.CurrentFileName
            };

            if (openTemplateDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            var saveReportDialog = new SaveFileDialog
            {
                Filter = Language.FileTypeExcelWorkbook + "|*.xlsx",
                Title = Language.ExportAsTestReport
            };

            if (saveReportDialog.ShowDialog(this) != DialogResult.OK)
            {
                return;
            }

            ExportToExcel(saveReportDialog.FileName, openTemplateDialog.FileName);
        }

        private void btnClearValues_Click(object sender, EventArgs e)
        {
            // No is the default button, so pressing Enter does not wipe the values.
            if (MessageBox.Show(this, Language.ClearValuesText, Language.ClearValuesCaption, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
            {
                return;
            }

            ClearValues();
        }

        private void btnExit_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The dialog is locked while communication is active. After OK the new settings are saved.
        /// If the measuring device changed, the controller is re-initialised, its events are
        /// subscribed again and the grids are rebuilt. In every case the selected measurement is
        /// sent again.
        /// </summary>
        private void btnSettings_Click(object sender, EventArgs e)
        {
            var settingsDialog = new SettingsDialog(_controller);
            if (_controller.MeasurementController.CommunicationController.IsCommunicationActive)
            {
                settingsDialog.Locked = true;
            }
            if (settingsDialog.ShowDialog(this) != DialogResult.OK) return;

            try
            {
                // The devices are compared before SaveSettings, so the old device is still read
                // from _controller.Settings.
                var measuringDeviceChanged = _controller.Settings.Connection.MeasuringDevice !=
                                             settingsDialog.Settings.Connection.MeasuringDevice;

                _controller.SaveSettings(settingsDialog.Settings, settingsDialog.CorrectionTables, settingsDialog.HearingLevelTables);
                
                if (measuringDeviceChanged)
                {
                    _controller.Init();
                    InitControllerEventHandlers();
                    InitDataTables();
                }
                
                InitSelectedMeasurementCell(_selectedMeasurementCell);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        /// <summary>
        /// OpenDocument passes the path to the shell (xdg-open on Unix), which opens the manual in
        /// the program registered for PDF files. The path lies below the user's local application
        /// data folder.
        /// </summary>
        private void btnViewManual_Click(object sender, EventArgs args)
        {
            try
            {
                Environment.ExpandEnvironmentVariables(
                    GlobalVariables.ProgramDataFolderPath + GlobalVariables.ManualFileName).OpenDocument();
            }
            catch (Exception e)
            {
                HandleException(e);
            }
        }

        private void btnAbout_Click(object sender, EventArgs e)
        {
            new AboutDialog(_controller).ShowDialog(this);
        }

        /// <summary>
        /// Each info handler copies its control's value into CurrentSetup.Info and marks the file
        /// dirty. These handlers also fire when InitMeasurementInfo fills the boxes.
        /// </summary>
        private void txtCustomer_TextChanged(object sender, EventArgs e)
        {
            _controller.CurrentSetup.Info.Customer = txtCustomer.Text;
            IsSavingNeeded = true;
        }

        private void txtDeviceBrand_TextChanged(object sender, EventArgs e)
        {
            _controller.CurrentSetup.Info.DeviceBrand = txtDeviceBrand.Text;
            IsSavingNeeded = true;
        }

        private void txtDeviceType_TextChanged(object sender, EventArgs e)
        {
            _controller.CurrentSetup.Info.DeviceType = txtDeviceType.Text;
            IsSavingNeeded = true;
        }

        private void txtDeviceSerialNumber_TextChanged(object sender, EventArgs e)
        {
            _controller.CurrentSetup.Info.DeviceSerialNumber = txtDeviceSerialNumber.Text;
            IsSavingNeeded = true;
        }

        /// <summary>
        /// The designer's CustomFormat of a single space shows an empty picker. The first change
        /// switches it to the culture's short date pattern.
        /// </summary>
        private void dateMeasurementDate_ValueChanged(object sender, EventArgs e)
        {
            dateMeasurementDate.CustomFormat = Thread.CurrentThread.CurrentCulture.DateTimeFormat.ShortDatePattern;
            _controller.CurrentSetup.Info.MeasurementDate = dateMeasurementDate.Value;
            IsSavingNeeded = true;
        }

        private void txtCertificateNumber_TextChanged(object sender, EventArgs e)
        {
            _controller.CurrentSetup.Info.CertificateNumber = txtCertificateNumber.Text;
            IsSavingNeeded = true;
        }

        private void txtNotes_TextChanged(object sender, EventArgs e)
        {
            _controller.CurrentSetup.Info.Notes = txtNotes.Text;
            IsSavingNeeded = true;
        }

        /// <summary>
        /// Ctrl+A selects all text in the text boxes wired to this handler, the customer and notes
        /// boxes. SuppressKeyPress stops the key from being processed further. Modifiers must be
        /// exactly Control, so Ctrl+Shift+A is ignored.
        /// </summary>
        private void txt_KeyDown(object sender, KeyEventArgs e)
        {
            var typingControl = sender as TextBox;
            if (typingControl == null)
            {
                return;
            }
            if (e.Modifiers != Keys.Control)
            {
                return;
            }
            if (e.KeyCode != Keys.A)
            {
                return;
            }
            typingControl.SelectAll();
            e.SuppressKeyPress = true;
        }

        private void GridFrequency_FrequencyCalibrationValueChanged(object sender, EventArgs e)
        {
            IsSavingNeeded = true;
        }

        /// <summary>
        /// Ignores null and the already selected cell, so the same setup is not sent twice.
        /// Otherwise it clears the selection in every other grid, so at most one cell is selected
        /// across all tables, and sends the new cell's measurement.
        /// </summary>
        private void GridOnSelectedMeasurementCellChanged(object sender, SelectedMeasurementCellChangedEventArgs e)
        {
            if (e.SelectedCell == null) return;

            if (ReferenceEquals(_selectedMeasurementCell, e.SelectedCell))
            {
                return;
            }

            // Only the ExtendedDataGridView controls inside tablePanelData are visited; these are
            // the grids AddDataTable placed there.
            foreach (var gridView in tablePanelData.GetAllControls().OfType<ExtendedDataGridView>())
            {
                if (!ReferenceEquals(sender, gridView))
                {
                    gridView.SelectedCell = null;
                }
            }

            _selectedMeasurementCell = e.SelectedCell;
            InitSelectedMeasurementCell(_selectedMeasurementCell);
        }

        /// <summary>
        /// Does nothing while communication is already active. The waiting state is set before
        /// starting and cleared again only if StartCommunication throws; on success the
        /// CommunicationStateChanged handler takes over.
        /// </summary>
        private void MeasurementControlOnStartMeasurementClick(object sender, EventArgs args)
        {
            if (_controller.MeasurementController.CommunicationController.IsCommunicationActive)
            {
                return;
            }

            measurementControl.SetWaiting(true);
            try
            {
                _controller.MeasurementController.CommunicationController.StartCommunication();
            }
            catch (Exception ex)
            {
                measurementControl.SetWaiting(false);
                HandleException(ex);
            }
        }

        /// <summary>
        /// SetStopping marks the control before StopCommunication is called. ResetStatus runs only
        /// when StopCommunication returns without an exception.
        /// </summary>
        private void MeasurementControlOnStopMeasurementClick(object sender, EventArgs args)
        {
            try
            {
                measurementControl.SetStopping(true);
                _controller.MeasurementController.CommunicationController.StopCommunication();
                measurementControl.ResetStatus();
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        private void MeasurementControlOnFetchClick(object o, EventArgs eventArgs)
        {
            _controller.MeasurementController.CommunicationController.ReadPeriod();
        }

        /// <summary>
        /// AcceptCurrentValues reports whether anything changed, and the flag is only raised here,
        /// so accepting unchanged values cannot clear pending changes. The grid is then repainted
        /// and moves to the next cell, and the file is saved when the settings ask for it.
        /// </summary>
        private void MeasurementControlOnAcceptClick(object sender, EventArgs args)
        {
            var changed = _controller.MeasurementController.AcceptCurrentValues();
            if (!IsSavingNeeded)
            {
                IsSavingNeeded = changed;
            }
            GetCurrentDataGridView()?.Invalidate();
            GetCurrentDataGridView()?.SelectNextCell();

            if (_controller.Settings.SaveOnMeasurementValueAccept)
            {
                SaveMeasurement();
            }
        }

        private void MeasurementControlOnDeleteClick(object sender, EventArgs eventArgs)
        {
            DeleteSelectedValue();
        }

        /// <summary>
        /// Runs the update on the UI thread, and Invoke waits until it is done. Values that arrive
        /// after communication has gone inactive are dropped, so they cannot overwrite the reset
        /// display.
        /// </summary>
        private void MeasurementControllerOnMeasurementValueUpdated(object sender, ValueUpdatedEventArgs args)
        {
            void Action ()
            {
                if (!_controller.MeasurementController.CommunicationController.IsCommunicationActive)
                {
                    return;
                }
                measurementControl.SetValue(args.Type, args.Type.ValueToDisplayString(args.Value));
            }

            if (InvokeRequired)
            {
                Invoke(new Action(Action));
            }
            else
            {
                Action();
            }

        }

        /// <summary>
        /// Ends the waiting state started in InitSelectedMeasurementCell once the controller
        /// reports the setup as sent.
        /// </summary>
        private void MeasurementControllerOnSetupSent(object sender, EventArgs args)
        {
            void Action ()
            {
                measurementControl.SetWaiting(false);
            }

            if (InvokeRequired)
            {
                Invoke(new Action(Action));
            }
            else
            {
                Action();
            }

        }

        /// <summary>
        /// When communication becomes active, the selected measurement is sent again so the meter
        /// starts on the current cell. When communication ends, the waiting state is cleared.
        /// </summary>
        private void CommunicationControllerOnCommunicationStateChanged(object o, StatusChangedEventArgs args)
        {
            void Action ()
            {
                measurementControl.SetStatus(args.IsActive);
                if (args.IsActive)
                {
                    InitSelectedMeasurementCell(_selectedMeasurementCell);
                }
                else
                {
                    measurementControl.SetWaiting(false);
                }
            }

            if (InvokeRequired)
            {
                Invoke(new Action(Action));
            }
            else
            {
                Action();
            }
        }

        private void CommunicationControllerOnRunningStateChanged(object o, StatusChangedEventArgs args)
        {
            void Action ()
            {
                measurementControl.SetRunning(args.IsActive);
            }

            if (InvokeRequired)
            {
                Invoke(new Action(Action));
            }
            else
            {
                Action();
            }

        }

        /// <summary>
        /// The communication thread has already ended, so the display is reset and the thread's
        /// exception is reported.
        /// </summary>
        private void CommunicationControllerOnCommunicationThreadDied(object sender, ThreadExceptionEventArgs args)
        {
            void Action ()
            {
                measurementControl.ResetStatus();
                HandleException(args.Exception);
            }

            if (InvokeRequired)
            {
                Invoke(new Action(Action));
            }
            else
            {
                Action();
            }
        }

        /// <summary>
        /// A failed status check stops communication before the display is reset and the error is
        /// shown.
        /// </summary>
        private void CommunicationControllerOnStatusCheckNotOk(object sender, ThreadExceptionEventArgs args)
        {
            void Action ()
            {
                _controller.MeasurementController.CommunicationController.StopCommunication();
                measurementControl.ResetStatus();
                HandleException(args.Exception);
            }

            if (InvokeRequired)
            {
                Invoke(new Action(Action));
            }
            else
            {
                Action();
            }
        }

        /// <summary>
        /// HandleRunningMeasurement is asked first. While communication is active, closing is
        /// cancelled and the unsaved-changes prompt is not shown at all.
        /// </summary>
        private void MainForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            e.Cancel = !HandleRunningMeasurement() || !HandleUnsavedChanges();
        }

        private void MainForm_FormClosed(object sender, FormClosedEventArgs e)
        {
            _controller.Dispose();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Don't go through if data tab is not selected
            if (tabControl.SelectedTab != null && tabControl.SelectedTab.Name != "tabPageData")
            {
                return base.ProcessCmdKey(ref msg, keyData);
            }

            switch (keyData)
            {
                case Keys.U:
                case Keys.Up | Keys.Control:
                    GetCurrentDataGridView()?.SelectPreviousCell();
                    return true;
                case Keys.D:
                case Keys.Down | Keys.Control:
                    GetCurrentDataGridView()?.SelectNextCell();
                    return true;
                case Keys.N:
                case Keys.Right | Keys.Control:
                    {
                        // Each grid type has its own method. A linearity grid has none, but the
                        // key is still consumed by the final return true.
                        var currentDataGridView = GetCurrentDataGridView();
                        var frequencyDataGridView = currentDataGridView as FrequencyDataGridView;
                        if (frequencyDataGridView != null)
                        {
                            frequencyDataGridView.SelectNextChannelMeasurement();
                            break;
                        }
                        var additionalGridView = currentDataGridView as AdditionalMeasurementsDataGridView;
                        if (additionalGridView != null)
                        {
                            additionalGridView.SelectNextChannelMeasurement();
                            break;
                        }
                        var systemCalibrationGridView = currentDataGridView as SystemCalibrationDataGridView;
                        if (systemCalibrationGridView != null)
                        {
                            systemCalibrationGridView.SelectNextDevice();
                        }
                        break;
                    }
                case Keys.B:
                case Keys.Left | Keys.Control:
                    {
                        var currentDataGridView = GetCurrentDataGridView();
                        var frequencyDataGridView = currentDataGridView as FrequencyDataGridView;
                        if (frequencyDataGridView != null)
                        {
                            frequencyDataGridView.SelectPreviousChannelMeasurement();
                            break;
                        }
                        var additionalGridView = currentDataGridView as AdditionalMeasurementsDataGridView;
                        if (additionalGridView != null)
                        {
                            additionalGridView.SelectPreviousChannelMeasurement();
                            break;
                        }
                        var systemCalibrationGridView = currentDataGridView as SystemCalibrationDataGridView;
                        systemCalibrationGridView?.SelectPreviousDevice();
                        break;
                    }
                case Keys.Up | Keys.Shift:
                    ModifyHearingLevelValue(5);
                    return true;
                case Keys.Up | Keys.Shift | Keys.Control:
                    ModifyHearingLevelValue(1);
                    return true;
                case Keys.Down | Keys.Shift:
                    ModifyHearingLevelValue(-5);
                    return true;
                case Keys.Down | Keys.Shift | Keys.Control:
                    ModifyHearingLevelValue(-1);
                    return true;
                case Keys.I | Keys.Shift | Keys.Control:
                    // Start and stop reuse the button handlers with null arguments, which those
                    // handlers never read.
                    MeasurementControlOnStartMeasurementClick(null, null);
                    return true;
                case Keys.T | Keys.Shift | Keys.Control:
                    MeasurementControlOnStopMeasurementClick(null, null);
                    return true;

                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }

            // Reached through the break in the N and B cases, so those keys are marked as handled
            // even when no grid acted.
            return true;
        }

        /// <summary>
        /// Steps the current measurement's HearingLevelValue by difference, treating an unset value
        /// as 0. For example, 40 with Shift+Up becomes 45, and an unset value with Ctrl+Shift+Down
        /// becomes -1. It acts only while communication is active and a frequency or additional
        /// grid is current, and the control shows the new value at once.
        /// </summary>
        private void ModifyHearingLevelValue(double difference)
        {
            if (!_controller.MeasurementController.CommunicationController.IsCommunicationActive)
            {
                return;
            }

            var currentGridView = GetCurrentDataGridView();
            if (!(currentGridView is FrequencyDataGridView || currentGridView is AdditionalMeasurementsDataGridView))
            {
                return;
            }

            var hearingLevelValue = (double?)_controller.MeasurementController.CurrentMeasurement[MeasurementInfo.HearingLevelValue] ?? 0;
            hearingLevelValue += difference;
            _controller.MeasurementController.CurrentMeasurement[MeasurementInfo.HearingLevelValue] = hearingLevelValue;
            measurementControl.SetInfo(MeasurementInfo.HearingLevelValue, MeasurementInfo.HearingLevelValue.ValueToDisplayString(hearingLevelValue));
        }

        /// <summary>
        /// Disposes the controller and then the designer's component container before the base
        /// form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            _controller?.Dispose();

            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion
        
        #region Windows Form Designer generated code

        /// <summary>
        /// Holds the designer-created non-control components; Dispose releases them.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Builds the layout: the measurement control in the top row of tableMain, and below it the
        /// tab control with the data tab and the info tab. The info tab holds the info panel, the
        /// per-device rows and the notes box. InitText later overwrites the menu, tab and label
        /// texts set here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.btnFile = new System.Windows.Forms.ToolStripMenuItem();
            this.btnNew = new System.Windows.Forms.ToolStripMenuItem();
            this.btnOpenMeasurement = new System.Windows.Forms.ToolStripMenuItem();
            this.btnOpenSetup = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.btnSave = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSaveAs = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.btnExport = new System.Windows.Forms.ToolStripMenuItem();
            this.btnCustomExport = new System.Windows.Forms.ToolStripMenuItem();
            this.separator = new System.Windows.Forms.ToolStripSeparator();
            this.btnClearValues = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.btnExit = new System.Windows.Forms.ToolStripMenuItem();
            this.btnSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.btnHelp = new System.Windows.Forms.ToolStripMenuItem();
            this.btnViewManual = new System.Windows.Forms.ToolStripMenuItem();
            this.btnAbout = new System.Windows.Forms.ToolStripMenuItem();
            this.tableMain = new System.Windows.Forms.TableLayoutPanel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageData = new System.Windows.Forms.TabPage();
            this.tablePanelData = new System.Windows.Forms.TableLayoutPanel();
            this.tabPageInfo = new System.Windows.Forms.TabPage();
            this.tablePanelInfo = new System.Windows.Forms.TableLayoutPanel();
            this.panelInfo = new System.Windows.Forms.Panel();
            this.lblCustomer = new System.Windows.Forms.Label();
            this.txtCustomer = new System.Windows.Forms.TextBox();
            this.lblDeviceBrand = new System.Windows.Forms.Label();
            this.dateMeasurementDate = new System.Windows.Forms.DateTimePicker();
            this.txtDeviceBrand = new System.Windows.Forms.TextBox();
            this.lblMeasurementDate = new System.Windows.Forms.Label();
            this.lblDeviceType = new System.Windows.Forms.Label();
            this.txtCertificateNumber = new System.Windows.Forms.TextBox();
            this.txtDeviceType = new System.Windows.Forms.TextBox();
            this.lblCertificateNumber = new System.Windows.Forms.Label();
            this.lblDeviceSerialNumber = new System.Windows.Forms.Label();
            this.txtDeviceSerialNumber = new System.Windows.Forms.TextBox();
            this.txtNotes = new System.Windows.Forms.TextBox();
            this.lblNotes = new System.Windows.Forms.Label();
            this.measurementControl = new BralaZo.Control.MeasurementControl();
            this.menuStrip.SuspendLayout();
            this.tableMain.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPageData.SuspendLayout();
            this.tabPageInfo.SuspendLayout();
            this.tablePanelInfo.SuspendLayout();
            this.panelInfo.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnFile,
            this.btnSettings,
            this.btnHelp});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(1022, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStrip1";
            // 
            // btnFile
            // 
            this.btnFile.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnNew,
            this.btnOpenMeasurement,
            this.btnOpenSetup,
            this.toolStripSeparator2,
            this.btnSave,
            this.btnSaveAs,
            this.toolStripSeparator1,
            this.btnExport,
            this.btnCustomExport,
            this.separator,
            this.btnClearValues,
            this.toolStripSeparator3,
            this.btnExit});
            this.btnFile.Name = "btnFile";
            this.btnFile.Size = new System.Drawing.Size(42, 20);
            this.btnFile.Text = "#file";
            // 
            // btnNew
            // 
            this.btnNew.Name = "btnNew";
            this.btnNew.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.N)));
            this.btnNew.Size = new System.Drawing.Size(229, 22);
            this.btnNew.Text = "#new";
            this.btnNew.Click += new System.EventHandler(this.btnNew_Click);
            // 
            // btnOpenMeasurement
            // 
            this.btnOpenMeasurement.Name = "btnOpenMeasurement";
            this.btnOpenMeasurement.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.O)));
            this.btnOpenMeasurement.Size = new System.Drawing.Size(229, 22);
            this.btnOpenMeasurement.Text = "#open measurement";
            this.btnOpenMeasurement.Click += new System.EventHandler(this.btnOpenMeasurement_Click);
            // 
            // btnOpenSetup
            // 
            this.btnOpenSetup.Name = "btnOpenSetup";
            this.btnOpenSetup.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.O)));
            this.btnOpenSetup.Size = new System.Drawing.Size(229, 22);
            this.btnOpenSetup.Text = "#open setup";
            this.btnOpenSetup.Click += new System.EventHandler(this.btnOpenSetup_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(226, 6);
            // 
            // btnSave
            // 
            this.btnSave.Name = "btnSave";
            this.btnSave.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.S)));
            this.btnSave.Size = new System.Drawing.Size(229, 22);
            this.btnSave.Text = "#save";
            this.btnSave.Click += new System.EventHandler(this.btnSave_Click);
            // 
            // btnSaveAs
            // 
            this.btnSaveAs.Name = "btnSaveAs";
            this.btnSaveAs.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.S)));
            this.btnSaveAs.Size = new System.Drawing.Size(229, 22);
            this.btnSaveAs.Text = "#save as";
            this.btnSaveAs.Click += new System.EventHandler(this.btnSaveAs_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(226, 6);
            // 
            // btnExport
            // 
            this.btnExport.Name = "btnExport";
            this.btnExport.ShortcutKeys = ((System.Windows.Forms.Keys)((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.E)));
            this.btnExport.Size = new System.Drawing.Size(229, 22);
            this.btnExport.Text = "#export";
            this.btnExport.Click += new System.EventHandler(this.btnExport_Click);
            // 
            // btnCustomExport
            // 
            this.btnCustomExport.Name = "btnCustomExport";
            this.btnCustomExport.ShortcutKeys = ((System.Windows.Forms.Keys)(((System.Windows.Forms.Keys.Control | System.Windows.Forms.Keys.Shift) 
            | System.Windows.Forms.Keys.E)));
            this.btnCustomExport.Size = new System.Drawing.Size(229, 22);
            this.btnCustomExport.Text = "#custom export";
            this.btnCustomExport.Click += new System.EventHandler(this.btnCustomExport_Click);
            // 
            // separator
            // 
            this.separator.Name = "separator";
            this.separator.Size = new System.Drawing.Size(226, 6);
            // 
            // btnClearValues
            // 
            this.btnClearValues.Name = "btnClearValues";
            this.btnClearValues.Size = new System.Drawing.Size(229, 22);
            this.btnClearValues.Text = "#clear values";
            this.btnClearValues.Click += new System.EventHandler(this.btnClearValues_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(226, 6);
            // 
            // btnExit
            // 
            this.btnExit.Name = "btnExit";
            this.btnExit.Size = new System.Drawing.Size(229, 22);
            this.btnExit.Text = "#exit";
            this.btnExit.Click += new System.EventHandler(this.btnExit_Click);
            // 
            // btnSettings
            // 
            this.btnSettings.Name = "btnSettings";
            this.btnSettings.Size = new System.Drawing.Size(67, 20);
            this.btnSettings.Text = "#settings";
            this.btnSettings.Click += new System.EventHandler(this.btnSettings_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnViewManual,
            this.btnAbout});
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(49, 20);
            this.btnHelp.Text = "#help";
            // 
            // btnViewManual
            // 
            this.btnViewManual.Name = "btnViewManual";
            this.btnViewManual.Size = new System.Drawing.Size(148, 22);
            this.btnViewManual.Text = "#view manual";
            this.btnViewManual.Click += new System.EventHandler(this.btnViewManual_Click);
            // 
            // btnAbout
            // 
            this.btnAbout.Name = "btnAbout";
            this.btnAbout.Size = new System.Drawing.Size(148, 22);
            this.btnAbout.Text = "#about";
            this.btnAbout.Click += new System.EventHandler(this.btnAbout_Click);
            // 
            // tableMain
            // 
            this.tableMain.ColumnCount = 1;
            this.tableMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableMain.Controls.Add(this.tabControl, 0, 1);
            this.tableMain.Controls.Add(this.measurementControl, 0, 0);
            this.tableMain.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableMain.Location = new System.Drawing.Point(0, 24);
            this.tableMain.Name = "tableMain";
            this.tableMain.RowCount = 2;
            this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this.tableMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableMain.Size = new System.Drawing.Size(1022, 585);
            this.tableMain.TabIndex = 4;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPageData);
            this.tabControl.Controls.Add(this.tabPageInfo);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(3, 153);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(1016, 429);
            this.tabControl.TabIndex = 2;
            // 
            // tabPageData
            // 
            this.tabPageData.Controls.Add(this.tablePanelData);
            this.tabPageData.Location = new System.Drawing.Point(4, 22);
            this.tabPageData.Name = "tabPageData";
            this.tabPageData.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageData.Size = new System.Drawing.Size(1008, 403);
            this.tabPageData.TabIndex = 0;
            this.tabPageData.Text = "#data";
            this.tabPageData.UseVisualStyleBackColor = true;
            // 
            // tablePanelData
            // 
            this.tablePanelData.AutoScroll = true;
            this.tablePanelData.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tablePanelData.ColumnCount = 1;
            this.tablePanelData.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tablePanelData.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tablePanelData.Location = new System.Drawing.Point(3, 3);
            this.tablePanelData.Name = "tablePanelData";
            this.tablePanelData.RowCount = 1;
            this.tablePanelData.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tablePanelData.Size = new System.Drawing.Size(1002, 397);
            this.tablePanelData.TabIndex = 1;
            // 
            // tabPageInfo
            // 
            this.tabPageInfo.AutoScroll = true;
            this.tabPageInfo.Controls.Add(this.tablePanelInfo);
            this.tabPageInfo.Controls.Add(this.txtNotes);
            this.tabPageInfo.Controls.Add(this.lblNotes);
            this.tabPageInfo.Location = new System.Drawing.Point(4, 22);
            this.tabPageInfo.Name = "tabPageInfo";
            this.tabPageInfo.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageInfo.Size = new System.Drawing.Size(1008, 403);
            this.tabPageInfo.TabIndex = 1;
            this.tabPageInfo.Text = "#measurement info";
            this.tabPageInfo.UseVisualStyleBackColor = true;
            // 
            // tablePanelInfo
            // 
            this.tablePanelInfo.AutoSize = true;
            this.tablePanelInfo.ColumnCount = 1;
            this.tablePanelInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.AutoSize));
            this.tablePanelInfo.Controls.Add(this.panelInfo, 0, 0);
            this.tablePanelInfo.Location = new System.Drawing.Point(3, 3);
            this.tablePanelInfo.Name = "tablePanelInfo";
            this.tablePanelInfo.RowCount = 1;
            this.tablePanelInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 220F));
            this.tablePanelInfo.Size = new System.Drawing.Size(368, 220);
            this.tablePanelInfo.TabIndex = 1;
            // 
            // panelInfo
            // 
            this.panelInfo.AutoSize = true;
            this.panelInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.panelInfo.Controls.Add(this.lblCustomer);
            this.panelInfo.Controls.Add(this.txtCustomer);
            this.panelInfo.Controls.Add(this.lblDeviceBrand);
            this.panelInfo.Controls.Add(this.dateMeasurementDate);
            this.panelInfo.Controls.Add(this.txtDeviceBrand);
            this.panelInfo.Controls.Add(this.lblMeasurementDate);
            this.panelInfo.Controls.Add(this.lblDeviceType);
            this.panelInfo.Controls.Add(this.txtCertificateNumber);
            this.panelInfo.Controls.Add(this.txtDeviceType);
            this.panelInfo.Controls.Add(this.lblCertificateNumber);
            this.panelInfo.Controls.Add(this.lblDeviceSerialNumber);
            this.panelInfo.Controls.Add(this.txtDeviceSerialNumber);
            this.panelInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelInfo.Location = new System.Drawing.Point(3, 3);
            this.panelInfo.Name = "panelInfo";
            this.panelInfo.Size = new System.Drawing.Size(362, 214);
            this.panelInfo.TabIndex = 0;
            // 
            // lblCustomer
            // 
            this.lblCustomer.AutoSize = true;
            this.lblCustomer.Location = new System.Drawing.Point(3, 6);
            this.lblCustomer.Name = "lblCustomer";
            this.lblCustomer.Size = new System.Drawing.Size(57, 13);
            this.lblCustomer.TabIndex = 0;
            this.lblCustomer.Text = "#customer";
            // 
            // txtCustomer
            // 
            this.txtCustomer.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCustomer.Location = new System.Drawing.Point(146, 3);
            this.txtCustomer.Multiline = true;
            this.txtCustomer.Name = "txtCustomer";
            this.txtCustomer.Size = new System.Drawing.Size(213, 59);
            this.txtCustomer.TabIndex = 1;
            this.txtCustomer.TextChanged += new System.EventHandler(this.txtCustomer_TextChanged);
            this.txtCustomer.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
            // 
            // lblDeviceBrand
            // 
            this.lblDeviceBrand.AutoSize = true;
            this.lblDeviceBrand.Location = new System.Drawing.Point(4, 71);
            this.lblDeviceBrand.Name = "lblDeviceBrand";
            this.lblDeviceBrand.Size = new System.Drawing.Size(74, 13);
            this.lblDeviceBrand.TabIndex = 2;
            this.lblDeviceBrand.Text = "#deviceBrand";
            // 
            // dateMeasurementDate
            // 
            this.dateMeasurementDate.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dateMeasurementDate.CustomFormat = " ";
            this.dateMeasurementDate.Format = System.Windows.Forms.DateTimePickerFormat.Custom;
            this.dateMeasurementDate.Location = new System.Drawing.Point(146, 175);
            this.dateMeasurementDate.Name = "dateMeasurementDate";
            this.dateMeasurementDate.Size = new System.Drawing.Size(213, 20);
            this.dateMeasurementDate.TabIndex = 6;
            this.dateMeasurementDate.Value = new System.DateTime(2017, 1, 1, 0, 0, 0, 0);
            this.dateMeasurementDate.ValueChanged += new System.EventHandler(this.dateMeasurementDate_ValueChanged);
            // 
            // txtDeviceBrand
            // 
            this.txtDeviceBrand.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDeviceBrand.Location = new System.Drawing.Point(146, 68);
            this.txtDeviceBrand.Name = "txtDeviceBrand";
            this.txtDeviceBrand.Size = new System.Drawing.Size(213, 20);
            this.txtDeviceBrand.TabIndex = 2;
            this.txtDeviceBrand.TextChanged += new System.EventHandler(this.txtDeviceBrand_TextChanged);
            // 
            // lblMeasurementDate
            // 
            this.lblMeasurementDate.AutoSize = true;
            this.lblMeasurementDate.Location = new System.Drawing.Point(4, 175);
            this.lblMeasurementDate.Name = "lblMeasurementDate";
            this.lblMeasurementDate.Size = new System.Drawing.Size(35, 13);
            this.lblMeasurementDate.TabIndex = 2;
            this.lblMeasurementDate.Text = "#date";
            // 
            // lblDeviceType
            // 
            this.lblDeviceType.AutoSize = true;
            this.lblDeviceType.Location = new System.Drawing.Point(4, 97);
            this.lblDeviceType.Name = "lblDeviceType";
            this.lblDeviceType.Size = new System.Drawing.Size(70, 13);
            this.lblDeviceType.TabIndex = 2;
            this.lblDeviceType.Text = "#deviceType";
            // 
            // txtCertificateNumber
            // 
            this.txtCertificateNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtCertificateNumber.Location = new System.Drawing.Point(146, 149);
            this.txtCertificateNumber.Name = "txtCertificateNumber";
            this.txtCertificateNumber.Size = new System.Drawing.Size(213, 20);
            this.txtCertificateNumber.TabIndex = 5;
            this.txtCertificateNumber.TextChanged += new System.EventHandler(this.txtCertificateNumber_TextChanged);
            // 
            // txtDeviceType
            // 
            this.txtDeviceType.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDeviceType.Location = new System.Drawing.Point(146, 94);
            this.txtDeviceType.Name = "txtDeviceType";
            this.txtDeviceType.Size = new System.Drawing.Size(213, 20);
            this.txtDeviceType.TabIndex = 3;
            this.txtDeviceType.TextChanged += new System.EventHandler(this.txtDeviceType_TextChanged);
            // 
            // lblCertificateNumber
            // 
            this.lblCertificateNumber.AutoSize = true;
            this.lblCertificateNumber.Location = new System.Drawing.Point(3, 149);
            this.lblCertificateNumber.Name = "lblCertificateNumber";
            this.lblCertificateNumber.Size = new System.Drawing.Size(71, 13);
            this.lblCertificateNumber.TabIndex = 2;
            this.lblCertificateNumber.Text = "#certificateNr";
            // 
            // lblDeviceSerialNumber
            // 
            this.lblDeviceSerialNumber.AutoSize = true;
            this.lblDeviceSerialNumber.Location = new System.Drawing.Point(4, 123);
            this.lblDeviceSerialNumber.Name = "lblDeviceSerialNumber";
            this.lblDeviceSerialNumber.Size = new System.Drawing.Size(57, 13);
            this.lblDeviceSerialNumber.TabIndex = 2;
            this.lblDeviceSerialNumber.Text = "#deviceNr";
            // 
            // txtDeviceSerialNumber
            // 
            this.txtDeviceSerialNumber.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtDeviceSerialNumber.Location = new System.Drawing.Point(146, 120);
            this.txtDeviceSerialNumber.Name = "txtDeviceSerialNumber";
            this.txtDeviceSerialNumber.Size = new System.Drawing.Size(213, 20);
            this.txtDeviceSerialNumber.TabIndex = 4;
            this.txtDeviceSerialNumber.TextChanged += new System.EventHandler(this.txtDeviceSerialNumber_TextChanged);
            // 
            // txtNotes
            // 
            this.txtNotes.AcceptsReturn = true;
            this.txtNotes.AcceptsTab = true;
            this.txtNotes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtNotes.Location = new System.Drawing.Point(377, 25);
            this.txtNotes.Multiline = true;
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtNotes.Size = new System.Drawing.Size(638, 372);
            this.txtNotes.TabIndex = 2;
            this.txtNotes.TextChanged += new System.EventHandler(this.txtNotes_TextChanged);
            this.txtNotes.KeyDown += new System.Windows.Forms.KeyEventHandler(this.txt_KeyDown);
            // 
            // lblNotes
            // 
            this.lblNotes.AutoSize = true;
            this.lblNotes.Location = new System.Drawing.Point(374, 9);
            this.lblNotes.Name = "lblNotes";
            this.lblNotes.Size = new System.Drawing.Size(73, 13);
            this.lblNotes.TabIndex = 2;
            this.lblNotes.Text = "Bemerkungen";
            // 
            // measurementControl
            // 
            this.measurementControl.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.measurementControl.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.measurementControl.CursorArea = null;
            this.measurementControl.Location = new System.Drawing.Point(3, 3);
            this.measurementControl.Name = "measurementControl";
            this.measurementControl.Size = new System.Drawing.Size(1016, 144);
            this.measurementControl.TabIndex = 3;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1022, 609);
            this.Controls.Add(this.tableMain);
            this.Controls.Add(this.menuStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip;
            this.MinimumSize = new System.Drawing.Size(680, 490);
            this.Name = "MainForm";
            this.Text = "#bralazo";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.MainForm_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.MainForm_FormClosed);
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.tableMain.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPageData.ResumeLayout(false);
            this.tabPageInfo.ResumeLayout(false);
            this.tabPageInfo.PerformLayout();
            this.tablePanelInfo.ResumeLayout(false);
            this.tablePanelInfo.PerformLayout();
            this.panelInfo.ResumeLayout(false);
            this.panelInfo.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// These fields are assigned only inside InitializeComponent, which is why Init calls it
        /// before anything that reads them.
        /// </summary>
        private MenuStrip menuStrip;
        private ToolStripMenuItem btnFile;
        private ToolStripMenuItem btnNew;
        private ToolStripMenuItem btnOpenSetup;
        private ToolStripMenuItem btnOpenMeasurement;
        private ToolStripMenuItem btnSave;
        private ToolStripMenuItem btnSaveAs;
        private ToolStripMenuItem btnExport;
        private ToolStripSeparator separator;
        private ToolStripMenuItem btnClearValues;
        private ToolStripMenuItem btnSettings;
        private MeasurementControl measurementControl;
        private TableLayoutPanel tableMain;
        private TabControl tabControl;
        private TabPage tabPageData;
        private TableLayoutPanel tablePanelData;
        private TabPage tabPageInfo;
        private TableLayoutPanel tablePanelInfo;
        private Panel panelInfo;
        private Label lblCustomer;
        private TextBox txtCustomer;
        private Label lblDeviceBrand;
        private DateTimePicker dateMeasurementDate;
        private TextBox txtDeviceBrand;
        private Label lblMeasurementDate;
        private Label lblDeviceType;
        private TextBox txtCertificateNumber;
        private TextBox txtDeviceType;
        private Label lblCertificateNumber;
        private Label lblDeviceSerialNumber;
        private TextBox txtDeviceSerialNumber;
        private TextBox txtNotes;
        private Label lblNotes;
        private ToolStripSeparator toolStripSeparator1;
        private ToolStripMenuItem btnCustomExport;
        private ToolStripSeparator toolStripSeparator2;
        private ToolStripSeparator toolStripSeparator3;
        private ToolStripMenuItem btnExit;
        private ToolStripMenuItem btnHelp;
        private ToolStripMenuItem btnViewManual;
        private ToolStripMenuItem btnAbout;

        #endregion


    }
}
