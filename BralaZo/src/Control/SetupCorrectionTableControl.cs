/*
 * One row of SetupControl's correction table group: a label naming the tone measurement (or the
 * microphone, for the row built without a tone) and a picker listing ValueTableNone followed by
 * the correction tables. The row only reports a change through SelectedCorrectionTableChanged;
 * SetupControl writes the choice into the settings.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Language;

namespace BralaZo.Control
{
  public class SetupCorrectionTableControl : UserControl
  {
    private Label lblName;
    private ComboBox boxCorrectionTable;

    /// <summary>
    /// Raised whenever the picker's selection changes, also while UpdateCorrectionTables refills
    /// it.
    /// </summary>
    public event EventHandler SelectedCorrectionTableChanged;

    /// <summary>
    /// Null for the microphone row.
    /// </summary>
    public ToneMeasurement ToneMeasurement { get; }

    /// <summary>
    /// Null while ValueTableNone is chosen.
    /// </summary>
    public ValueTable SelectedCorrectionTable => this.boxCorrectionTable.SelectedItem as ValueTable;

    /// <summary>
    /// The microphone row.
    /// </summary>
    public SetupCorrectionTableControl(string correctionTableName, List<ValueTable> correctionTables)
    {
      this.InitializeComponent();
      this.lblName.Text = Language.SettingsSetupCorrectionTableMicrophone;
      this.UpdateCorrectionTables(correctionTableName, correctionTables);
    }

    /// <summary>
    /// The row of one tone measurement.
    /// </summary>
    public SetupCorrectionTableControl(ToneMeasurement toneMeasurement, string correctionTableName, List<ValueTable> correctionTables)
    {
      this.ToneMeasurement = toneMeasurement ?? throw new ArgumentNullException(nameof (toneMeasurement));
      this.InitializeComponent();
      this.lblName.Text = toneMeasurement.Name;
      this.UpdateCorrectionTables(correctionTableName, correctionTables);
    }

    /// <summary>
    /// Refills the picker with ValueTableNone and the given tables, then selects the table of that
    /// name, or ValueTableNone if there is none.
    /// </summary>
    public void UpdateCorrectionTables(string correctionTableName, List<ValueTable> correctionTables)
    {
      this.boxCorrectionTable.Items.Clear();
      this.boxCorrectionTable.Items.Add(Language.ValueTableNone);
      this.boxCorrectionTable.Items.AddRange(correctionTables.ToArray());
      this.boxCorrectionTable.SelectValueTableByName(correctionTableName);
    }

    private void boxCorrectionTable_SelectedIndexChanged(object sender, EventArgs e)
    {
      this.SelectedCorrectionTableChanged?.Invoke(this, EventArgs.Empty);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.lblName = new System.Windows.Forms.Label();
      this.boxCorrectionTable = new System.Windows.Forms.ComboBox();
      this.SuspendLayout();
      // 
      // lblName
      // 
      this.lblName.AutoSize = true;
      this.lblName.Location = new System.Drawing.Point(0, 6);
      this.lblName.Name = "lblName";
      this.lblName.Size = new System.Drawing.Size(38, 13);
      this.lblName.TabIndex = 0;
      this.lblName.Text = "#name";
      // 
      // boxCorrectionTable
      // 
      this.boxCorrectionTable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.boxCorrectionTable.FormattingEnabled = true;
      this.boxCorrectionTable.Location = new System.Drawing.Point(150, 3);
      this.boxCorrectionTable.Name = "boxCorrectionTable";
      this.boxCorrectionTable.Size = new System.Drawing.Size(162, 21);
      this.boxCorrectionTable.TabIndex = 1;
      this.boxCorrectionTable.SelectedIndexChanged += new System.EventHandler(this.boxCorrectionTable_SelectedIndexChanged);
      // 
      // SetupCorrectionTableControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.lblName);
      this.Controls.Add(this.boxCorrectionTable);
      this.Name = "SetupCorrectionTableControl";
      this.Size = new System.Drawing.Size(601, 27);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
