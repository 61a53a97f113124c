/*
 * Turns button clicks and keyboard shortcuts into public events and leaves the actual work to the
 * subscribers; the panel only reflects the state the host reports back. The host calls
 * SetupMeasurement once per measurement, which rebuilds two tables of labels and fills them with
 * defaults and the measurement's info values. Connection progress then arrives through SetStatus,
 * SetRunning, SetWaiting, SetStopping and ResetStatus. These store flags that UpdateVisuals reads
 * to recompute every button's enabled state, the connection icon and tooltip, and the CursorArea
 * cursor. Later readings reach the right label through the enum tag each data label carries.
 */
using System;
using System.Linq;
using System.Windows.Forms;

using BralaZo.Business.Measuring;
using BralaZo.Common.Extensions;
using BralaZo.Common.Language;
using BralaZo.Common.Measurement;

using Lang = BralaZo.Common.Language.Language;

namespace BralaZo.Control
{
    public partial class MeasurementControl : UserControl
    {
        /// <summary>
        /// Picks which event the connection button raises, and is required by the accept, fetch and
        /// fullscale buttons.
        /// </summary>
        private bool _isStarted;
        private bool _isRunning;
        private bool _isWaiting;
        private bool _isStopping;
        /// <summary>
        /// Set only by the MeasurementName setter and never cleared, not even by ResetStatus, so
        /// the connection and delete buttons stay available once any measurement has been set up.
        /// </summary>
        private bool _isMeasurementSelected;
        public event EventHandler StartMeasurementClick;
        public event EventHandler StopMeasurementClick;
        public event EventHandler AcceptClick;
        public event EventHandler DeleteClick;
        public event EventHandler IncreaseFullscaleClick;
        public event EventHandler DecreaseFullscaleClick;
        public event EventHandler FetchClick;

        public double? Fullscale
        {
            // ResetMeasuredValues writes null here, and ToDecibelString decides what text that
            // produces.
            set => lblFullscale.Text = value.ToDecibelString();
        }

        [System.ComponentModel.Browsable(false)]
        private string MeasurementName
        {
            // Any assignment counts as a selection, including the null from ResetDisplayedValues.
            // The buttons only reflect the flag after UpdateVisuals runs again.
            set
            {
                lblSelectedCell.Text = value.ToDisplayString();
                _isMeasurementSelected = true;
            }
        }

        [System.ComponentModel.Browsable(false)]
        public System.Windows.Forms.Control CursorArea { get; set; }

        public MeasurementControl()
        {
            InitializeComponent();

            #region language

            lblFullscaleLabel.Text = Lang.MeasurementFullscale;

            #endregion

            #region tooltip

            toolTip.SetToolTip(btnConnectionControl, Lang.MeasurementControlOpenConnection);
            toolTip.SetToolTip(btnAccept, Lang.MeasurementControlAcceptValue);
            toolTip.SetToolTip(btnDelete, Lang.MeasurementControlDeleteValue);
            toolTip.SetToolTip(btnFetch, Lang.MeasurementControlFetchValue);

            #endregion

            #region event handling

            btnConnectionControl.Click += (sender, args) =>
            {
                // The flag is read at click time, so one button toggles between start and stop.
                // Clicking does not flip it; the host must call SetStatus.
                var clickEvent = _isStarted ? StopMeasurementClick : StartMeasurementClick;
                clickEvent?.Invoke(this, System.EventArgs.Empty);
            };
            btnFetch.Click += (sender, args) => FetchClick?.Invoke(this, System.EventArgs.Empty);
            btnAccept.Click += (sender, args) => AcceptClick?.Invoke(this, System.EventArgs.Empty);
            btnDecreaseFullscale.Click += (sender, args) => DecreaseFullscaleClick?.Invoke(this, System.EventArgs.Empty);
            btnIncreaseFullscale.Click += (sender, args) => IncreaseFullscaleClick?.Invoke(this, System.EventArgs.Empty);
            btnDelete.Click += (sender, args) => DeleteClick?.Invoke(this, System.EventArgs.Empty);

            #endregion

            btnConnectionControl.Focus();

            // With every flag false, all buttons start disabled and the connection button shows
            // Play.
            UpdateVisuals();
        }

        public void SetupMeasurement(Measurement measurement)
        {
            // Drawing stays suspended until ResumeDrawing, so the tables are not repainted row by
            // row while they are rebuilt.
            this.SuspendDrawing();

            ClearValues();
            ClearInfo();

            foreach (var value in measurement.MeasurementValuesToDisplay)
                AddValue(value);

            foreach (var info in measurement.MeasurementInfoToDisplay)
                AddInfo(info);

            // Only visibility is set here; whether the button is enabled is still up to
            // UpdateVisuals.
            btnFetch.Visible = !measurement.NeedsAutoFetch;

            // Runs after the rows exist, because SetValue and SetInfo skip any tag without a
            // label. The info defaults written here are then overwritten by the measurement's own
            // values.
            ResetDisplayedValues();
            ResetMeasuredValues();

            foreach (var info in measurement.MeasurementInfoToDisplay)
                SetInfo(info, info.ValueToDisplayString(measurement[info]));

            // Assigned last because ResetDisplayedValues just set the name to null.
            MeasurementName = measurement.Name;

            this.ResumeDrawing();
        }

        public void SetStopping(bool isStopping)
        {
            _isStopping = isStopping;
            UpdateVisuals();
        }

        public void SetRunning(bool isRunning)
        {
            _isRunning = isRunning;
            UpdateVisuals();

            if (_isRunning)
                btnFetch.Focus();
            else
                btnAccept.Focus();
        }

        public void SetStatus(bool isStarted)
        {
            _isStarted = isStarted;
            UpdateVisuals();

            if (_isStarted)
                btnAccept.Focus();
            else
                btnConnectionControl.Focus();

            // Only closing the connection clears the readings and fullscale; starting keeps
            // whatever is shown.
            if (!_isStarted)
                ResetMeasuredValues();
        }

        public void SetWaiting(bool isWaiting)
        {
            _isWaiting = isWaiting;
            UpdateVisuals();

            // While waiting, every button except connection is disabled, so focus parks on the
            // name label.
            if (isWaiting)
            {
                ResetMeasuredValues();
                lblSelectedCell.Focus();
            }
            else
                btnAccept.Focus();
        }

        private void UpdateVisuals()
        {
            // Example: started, running, not waiting, not stopping enables all six buttons.
            // Waiting leaves only the connection button, and only if a measurement is selected.
            // Stopping disables all of them.
            btnConnectionControl.Enabled = !_isStopping && _isMeasurementSelected;
            btnConnectionControl.Image = _isStarted ? Properties.Resources.Pause_32 : Properties.Resources.Play_32;
            toolTip.SetToolTip(btnConnectionControl, _isStarted ? Lang.MeasurementControlCloseConnection : Lang.MeasurementControlOpenConnection);
            btnAccept.Enabled = !_isStopping && !_isWaiting && _isStarted;
            btnDelete.Enabled = !_isStopping && _isMeasurementSelected && !_isWaiting;
            btnFetch.Enabled = !_isStopping && !_isWaiting && _isRunning && _isStarted;
            btnDecreaseFullscale.Enabled = !_isStopping && !_isWaiting && _isStarted;
            btnIncreaseFullscale.Enabled = !_isStopping && !_isWaiting && _isStarted;

            // The waiting cursor takes precedence when both waiting and stopping are set.
            if (CursorArea != null)
                CursorArea.Cursor = _isWaiting ? Cursors.AppStarting : _isStopping ? Cursors.WaitCursor : Cursors.Default;
        }

        /// <summary>
        /// Clears only the connection flags. The selection flag, shown values and focus are left as
        /// they are.
        /// </summary>
        public void ResetStatus()
        {
            _isRunning = false;
            _isStarted = false;
            _isStopping = false;
            _isWaiting = false;
            UpdateVisuals();
        }

        private void ResetDisplayedValues()
        {
            MeasurementName = null;

            // Walks every enum member, not just the displayed ones; SetInfo ignores members that
            // have no row.
            foreach (MeasurementInfo info in Enum.GetValues(typeof(MeasurementInfo)))
                SetInfo(info, info.ValueToDisplayString(info.GetDefaultValue()));
        }

        private void ResetMeasuredValues()
        {
            foreach (MeasurementValue value in Enum.GetValues(typeof(MeasurementValue)))
                SetValue(value, value.ValueToDisplayString(value.GetDefaultValue()));

            Fullscale = null;
        }

        private void AddValue(MeasurementValue value)
        {
            var nameLabel = new Label { Text = value.GetName(), AutoSize = true };
            // The Tag is what SetValue searches for. The name label has no Tag, so lookups skip
            // it. AutoSize is off, so the data column keeps a fixed width of 110 pixels.
            var dataLabel = new Label { Text = "-", Tag = value, TextAlign = System.Drawing.ContentAlignment.TopRight };
            dataLabel.Size = new System.Drawing.Size(110, dataLabel.Size.Height);
            // The count grows first, so RowCount - 1 is the new row. Row 0 keeps the designer's
            // 1-pixel row. Example: after two values RowCount is 3 and the values occupy rows 1
            // and 2.
            tableValues.RowCount++;
            tableValues.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableValues.Controls.Add(nameLabel, 0, tableValues.RowCount - 1);
            tableValues.Controls.Add(dataLabel, 1, tableValues.RowCount - 1);
        }

        private void AddInfo(MeasurementInfo info)
        {
            var nameLabel = new Label { Text = info.GetName(), AutoSize = true };
            var dataLabel = new Label { Text = "-", Tag = info, TextAlign = System.Drawing.ContentAlignment.TopRight };
            dataLabel.Size = new System.Drawing.Size(110, dataLabel.Size.Height);
            tableInfo.RowCount++;
            tableInfo.RowStyles.Add(new RowStyle(SizeType.AutoSize));
            tableInfo.Controls.Add(nameLabel, 0, tableInfo.RowCount - 1);
            tableInfo.Controls.Add(dataLabel, 1, tableInfo.RowCount - 1);
        }

        public void SetValue(MeasurementValue value, string data)
        {
            // The type test comes before the cast so that untagged name labels don't throw. If
            // nothing matches, the call does nothing.
            var control = tableValues.Controls.OfType<Label>().FirstOrDefault(l => l.Tag is MeasurementValue && (MeasurementValue)l.Tag == value);
            if (control != null)
                control.Text = data;
        }

        public void SetInfo(MeasurementInfo info, string data)
        {
            var control = tableInfo.Controls.OfType<Label>().FirstOrDefault(l => l.Tag is MeasurementInfo && (MeasurementInfo)l.Tag == info);
            if (control != null)
                control.Text = data;
        }

        private void ClearValues()
        {
            tableValues.ClearAndDisposeControls();
            // Back to the single designer row and its style, so that AddValue starts placing rows
            // at index 1 again.
            tableValues.RowCount = 1;
            while (tableValues.RowStyles.Count > 1) tableValues.RowStyles.RemoveAt(1);
        }

        private void ClearInfo()
        {
            tableInfo.ClearAndDisposeControls();
            tableInfo.RowCount = 1;
            while (tableInfo.RowStyles.Count > 1) tableInfo.RowStyles.RemoveAt(1);
        }

        /// <summary>
        /// Runs before the focused child sees the key, so these shortcuts work anywhere in the
        /// panel. PerformClick does nothing on a disabled or hidden button, yet the key is still
        /// consumed. keyData carries modifiers, which makes Ctrl+Space distinct from Space.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.Delete:
                    btnDelete.PerformClick();
                    return true;

                case Keys.Space:
                case Keys.A:
                    btnAccept.PerformClick();
                    return true;

                case Keys.R:
                case Keys.Space | Keys.Control:
                    btnFetch.PerformClick();
                    return true;
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }
    }
}
