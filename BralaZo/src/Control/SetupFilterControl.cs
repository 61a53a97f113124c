/*
 * One row of SetupControl's filter group: the tone measurement's name and one radio button each
 * under the Lin, C and Third column labels of SetupControl's header row. The row starts on the
 * stored filter (a filter without a button, Off, checks none) and reports each newly checked
 * button through SelectedFilterChanged; SetupControl writes the choice into the settings.
 */
using System;
using System.Windows.Forms;
using BralaZo.Common.Data;
using BralaZo.Common.Settings;

namespace BralaZo.Control
{
  public class SetupFilterControl : UserControl
  {
    /// <summary>
    /// The stored filter until a button is checked, then the filter of that button.
    /// </summary>
    private Filter _selectedFilter;
    private Label lblName;
    private RadioButton optLin;
    private RadioButton optC;
    private RadioButton optThird;

    public event EventHandler SelectedFilterChanged;

    public ToneMeasurement ToneMeasurement { get; }

    public Filter SelectedFilter => this._selectedFilter;

    public SetupFilterControl(ToneMeasurement toneMeasurement, FilterSelection filter)
    {
      if (filter == null) throw new ArgumentNullException(nameof (filter));
      this.ToneMeasurement = toneMeasurement ?? throw new ArgumentNullException(nameof (toneMeasurement));
      this.InitializeComponent();
      this.lblName.Text = toneMeasurement.Name;

      // Checking a button here already sets _selectedFilter through opt_CheckedChanged; nobody has
      // subscribed to SelectedFilterChanged yet.
      this._selectedFilter = filter.Filter;
      switch (filter.Filter)
      {
        case Filter.Lin: this.optLin.Checked = true; break;
        case Filter.C: this.optC.Checked = true; break;
        case Filter.Third: this.optThird.Checked = true; break;
      }
    }

    public void CheckOptThird(bool check)
    {
      this.optThird.Checked = check;
    }

    public void CheckOptLin(bool check)
    {
      this.optLin.Checked = check;
    }

    public void CheckOptC(bool check)
    {
      this.optC.Checked = check;
    }

    private void opt_CheckedChanged(object sender, EventArgs e)
    {
      // The button being cleared also raises CheckedChanged; only the newly checked one counts.
      if (!((RadioButton) sender).Checked)
        return;
      this._selectedFilter = sender == this.optLin ? Filter.Lin : sender == this.optC ? Filter.C : Filter.Third;
      this.SelectedFilterChanged?.Invoke(this, EventArgs.Empty);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.lblName = new System.Windows.Forms.Label();
      this.optLin = new System.Windows.Forms.RadioButton();
      this.optC = new System.Windows.Forms.RadioButton();
      this.optThird = new System.Windows.Forms.RadioButton();
      this.SuspendLayout();
      // 
      // lblName
      // 
      this.lblName.AutoSize = true;
      this.lblName.Location = new System.Drawing.Point(0, 5);
      this.lblName.Name = "lblName";
      this.lblName.Size = new System.Drawing.Size(38, 13);
      this.lblName.TabIndex = 0;
      this.lblName.Text = "#name";
      // 
      // optLin
      // 
      this.optLin.AutoSize = true;
      this.optLin.Location = new System.Drawing.Point(153, 5);
      this.optLin.Name = "optLin";
      this.optLin.Size = new System.Drawing.Size(14, 13);
      this.optLin.TabIndex = 1;
      this.optLin.TabStop = true;
      this.optLin.Tag = "lockable";
      this.optLin.UseVisualStyleBackColor = true;
      this.optLin.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
      // 
      // optC
      // 
      this.optC.AutoSize = true;
      this.optC.Location = new System.Drawing.Point(197, 5);
      this.optC.Name = "optC";
      this.optC.Size = new System.Drawing.Size(14, 13);
      this.optC.TabIndex = 2;
      this.optC.TabStop = true;
      this.optC.Tag = "lockable";
      this.optC.UseVisualStyleBackColor = true;
      this.optC.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
      // 
      // optThird
      // 
      this.optThird.AutoSize = true;
      this.optThird.Location = new System.Drawing.Point(241, 5);
      this.optThird.Name = "optThird";
      this.optThird.Size = new System.Drawing.Size(14, 13);
      this.optThird.TabIndex = 3;
      this.optThird.TabStop = true;
      this.optThird.Tag = "lockable";
      this.optThird.UseVisualStyleBackColor = true;
      this.optThird.CheckedChanged += new System.EventHandler(this.opt_CheckedChanged);
      // 
      // SetupFilterControl
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.BackColor = System.Drawing.Color.Transparent;
      this.Controls.Add(this.lblName);
      this.Controls.Add(this.optLin);
      this.Controls.Add(this.optC);
      this.Controls.Add(this.optThird);
      this.Name = "SetupFilterControl";
      this.Size = new System.Drawing.Size(601, 23);
      this.ResumeLayout(false);
      this.PerformLayout();
    }

    #endregion
  }
}
