/*
 * Editor for one list of value tables (correction or hearing-level tables, chosen by TableType):
 * a picker to choose the table, buttons to create a table under a new name and to delete the
 * chosen one, its comment, and a grid of its rows (name and value). The grid edits a DataTable
 * copy; SaveCurrentTable writes it and the comment back into the chosen ValueTable, which happens
 * before another table is chosen, and which the host calls once more before it keeps the list.
 * Creating or deleting a table changes Tables itself and raises UpdatedTables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Common.Data;
using BralaZo.Common.Extensions;
using BralaZo.Common.Language;

namespace BralaZo.Control
{
    public class TableEditControl : UserControl
    {
        private List<ValueTable> _tables;
        /// <summary>
        /// The table shown in the grid; null when the list is empty.
        /// </summary>
        private ValueTable _currentTable;
        private DataTable _dataTable;
        private TableType _tableType;

        private Label lblTable;
        private ComboBox boxTables;
        private Button btnCreate;
        private Button btnDelete;
        private Label lblComment;
        private TextBox txtComment;
        private DataGridView gridValues;
        private BindingSource bindingSource;
        private System.ComponentModel.IContainer components;

        /// <summary>
        /// Raised after a table was created or deleted.
        /// </summary>
        public event EventHandler UpdatedTables;

        /// <summary>
        /// Edited in place; setting it shows its first table.
        /// </summary>
        public List<ValueTable> Tables
        {
            get => _tables;
            set
            {
                _tables = value;
                FillTables(null);
            }
        }

        /// <summary>
        /// A new table gets one row per frequency and additional measurement of the controller's
        /// current setup, named as the measurements look its values up.
        /// </summary>
        public IBralaZoController Controller { get; set; }

        /// <summary>
        /// Picks the label of the picker and the header of the value column.
        /// </summary>
        public TableType TableType
        {
            get => _tableType;
            set
            {
                _tableType = value;
                lblTable.Text = value.GetName();
            }
        }

        public TableEditControl()
        {
            InitializeComponent();

            btnCreate.Text = Language.SettingsTableCreate;
            btnDelete.Text = Language.SettingsTableDelete;
            lblComment.Text = Language.SettingsTableComment;
        }

        /// <summary>
        /// Writes the grid's rows and the comment into the chosen table; does nothing when no table
        /// is chosen.
        /// </summary>
        public void SaveCurrentTable()
        {
            if (_currentTable == null) return;
            gridValues.EndEdit();
            bindingSource.EndEdit();
            _dataTable.UpdateValueTable(_currentTable);
            _currentTable.Comment = txtComment.Text;
        }

        /// <summary>
        /// Saves the shown table, refills the picker from Tables and chooses the given table, or
        /// the first one when it is null.
        /// </summary>
        private void FillTables(ValueTable selected)
        {
            SaveCurrentTable();
            _currentTable = null;
            boxTables.Items.Clear();
            if (_tables != null)
                boxTables.Items.AddRange(_tables.ToArray());

            // Choosing an entry loads it through boxTables_SelectedIndexChanged.
            if (selected != null)
                boxTables.SelectedItem = selected;
            else if (boxTables.Items.Count > 0)
                boxTables.SelectedIndex = 0;

            if (boxTables.SelectedIndex < 0)
                ShowTable(null);
        }

        private void ShowTable(ValueTable table)
        {
            _currentTable = table;
            _dataTable = table?.ToDataTable(TableType);
            bindingSource.DataSource = _dataTable;
            txtComment.Text = table?.Comment;
            btnDelete.Enabled = table != null;
            txtComment.Enabled = table != null;
            gridValues.Enabled = table != null;
        }

        private void boxTables_SelectedIndexChanged(object sender, EventArgs e)
        {
            SaveCurrentTable();
            ShowTable(boxTables.SelectedItem as ValueTable);
        }

        private void btnCreate_Click(object sender, EventArgs e)
        {
            string name = AskTableName();
            if (name == null) return;

            var table = new ValueTable { Name = name, Comment = "", Values = new List<Value>() };
            var setup = Controller?.CurrentSetup;
            if (setup != null)
            {
                // Frequency rows are matched by the frequency's display string, additional
                // measurement rows by the measurement's name.
                table.Values.AddRange(setup.Frequencies.Select(f => new Value { Name = f.Value.ToDisplayString() }));
                table.Values.AddRange(setup.AdditionalMeasurements.Select(m => new Value { Name = m.Name }));
            }
            _tables.Add(table);
            FillTables(table);
            UpdatedTables?.Invoke(this, EventArgs.Empty);
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            if (_currentTable == null) return;
            if (MessageBox.Show(this, Language.SettingsTableDeleteConfirm, Language.SettingsTableDeleteTitle,
                    MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) != DialogResult.Yes)
                return;

            _tables.Remove(_currentTable);
            // Cleared first, so FillTables does not save the deleted table.
            _currentTable = null;
            FillTables(null);
            UpdatedTables?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns null when cancelled. Create stays disabled while the name is blank or already
        /// used by a table of the list, since tables are looked up by name.
        /// </summary>
        private string AskTableName()
        {
            using (var form = new Form())
            {
                var lblName = new Label { Text = Language.SettingsTableCreateName, AutoSize = true, Location = new System.Drawing.Point(12, 15) };
                var txtName = new TextBox { Location = new System.Drawing.Point(90, 12), Size = new System.Drawing.Size(198, 20) };
                var btnOk = new Button { Text = Language.Create, DialogResult = DialogResult.OK, Enabled = false, Location = new System.Drawing.Point(132, 45), Size = new System.Drawing.Size(75, 23) };
                var btnCancel = new Button { Text = Language.Cancel, DialogResult = DialogResult.Cancel, Location = new System.Drawing.Point(213, 45), Size = new System.Drawing.Size(75, 23) };
                txtName.TextChanged += (sender, args) =>
                    btnOk.Enabled = txtName.Text.Trim().Length > 0 && _tables.All(t => t.Name != txtName.Text.Trim());

                form.Text = Language.SettingsTableCreateTitle;
                form.FormBorderStyle = FormBorderStyle.FixedDialog;
                form.MaximizeBox = false;
                form.MinimizeBox = false;
                form.ShowInTaskbar = false;
                form.StartPosition = FormStartPosition.CenterParent;
                form.ClientSize = new System.Drawing.Size(300, 80);
                form.Controls.AddRange(new System.Windows.Forms.Control[] { lblName, txtName, btnOk, btnCancel });
                form.AcceptButton = btnOk;
                form.CancelButton = btnCancel;

                return form.ShowDialog(this) == DialogResult.OK ? txtName.Text.Trim() : null;
            }
        }

        /// <summary>
        /// Keeps text that is no number out of the value column; ToValueTable would store it as 0.
        /// An empty cell is allowed and stored as 0.
        /// </summary>
        private void gridValues_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            string text = e.FormattedValue?.ToString();
            if (e.ColumnIndex != 1 || string.IsNullOrEmpty(text) || double.TryParse(text, out _))
            {
                gridValues.Rows[e.RowIndex].ErrorText = null;
                return;
            }
            gridValues.Rows[e.RowIndex].ErrorText = Language.ErrorInvalidNumber;
            e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblTable = new System.Windows.Forms.Label();
            this.boxTables = new System.Windows.Forms.ComboBox();
            this.btnCreate = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.lblComment = new System.Windows.Forms.Label();
            this.txtComment = new System.Windows.Forms.TextBox();
            this.gridValues = new System.Windows.Forms.DataGridView();
            this.bindingSource = new System.Windows.Forms.BindingSource(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.gridValues)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // lblTable
            // 
            this.lblTable.AutoSize = true;
            this.lblTable.Location = new System.Drawing.Point(3, 6);
            this.lblTable.Name = "lblTable";
            this.lblTable.Size = new System.Drawing.Size(36, 13);
            this.lblTable.TabIndex = 0;
            this.lblTable.Text = "#table";
            // 
            // boxTables
            // 
            this.boxTables.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.boxTables.FormattingEnabled = true;
            this.boxTables.Location = new System.Drawing.Point(150, 3);
            this.boxTables.Name = "boxTables";
            this.boxTables.Size = new System.Drawing.Size(200, 21);
            this.boxTables.TabIndex = 1;
            this.boxTables.SelectedIndexChanged += new System.EventHandler(this.boxTables_SelectedIndexChanged);
            // 
            // btnCreate
            // 
            this.btnCreate.Location = new System.Drawing.Point(356, 2);
            this.btnCreate.Name = "btnCreate";
            this.btnCreate.Size = new System.Drawing.Size(75, 23);
            this.btnCreate.TabIndex = 2;
            this.btnCreate.Text = "#create";
            this.btnCreate.UseVisualStyleBackColor = true;
            this.btnCreate.Click += new System.EventHandler(this.btnCreate_Click);
            // 
            // btnDelete
            // 
            this.btnDelete.Location = new System.Drawing.Point(437, 2);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(75, 23);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.Text = "#delete";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.btnDelete_Click);
            // 
            // lblComment
            // 
            this.lblComment.AutoSize = true;
            this.lblComment.Location = new System.Drawing.Point(3, 33);
            this.lblComment.Name = "lblComment";
            this.lblComment.Size = new System.Drawing.Size(56, 13);
            this.lblComment.TabIndex = 4;
            this.lblComment.Text = "#comment";
            // 
            // txtComment
            // 
            this.txtComment.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtComment.Location = new System.Drawing.Point(150, 30);
            this.txtComment.Name = "txtComment";
            this.txtComment.Size = new System.Drawing.Size(500, 20);
            this.txtComment.TabIndex = 5;
            // 
            // gridValues
            // 
            this.gridValues.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gridValues.AutoSizeColumnsMode = System.Windows.Forms.DataGridViewAutoSizeColumnsMode.Fill;
            this.gridValues.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridValues.DataSource = this.bindingSource;
            this.gridValues.Location = new System.Drawing.Point(3, 56);
            this.gridValues.Name = "gridValues";
            this.gridValues.Size = new System.Drawing.Size(647, 386);
            this.gridValues.TabIndex = 6;
            this.gridValues.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.gridValues_CellValidating);
            // 
            // TableEditControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lblTable);
            this.Controls.Add(this.boxTables);
            this.Controls.Add(this.btnCreate);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.lblComment);
            this.Controls.Add(this.txtComment);
            this.Controls.Add(this.gridValues);
            this.Name = "TableEditControl";
            this.Size = new System.Drawing.Size(653, 445);
            ((System.ComponentModel.ISupportInitialize)(this.gridValues)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
