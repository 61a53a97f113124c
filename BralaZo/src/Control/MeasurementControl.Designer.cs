namespace BralaZo.Control
{
    partial class MeasurementControl
    {
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Label lblSelectedCell;
        private System.Windows.Forms.Button btnConnectionControl;
        private System.Windows.Forms.Button btnAccept;
        private System.Windows.Forms.Button btnDelete;
        private System.Windows.Forms.Button btnIncreaseFullscale;
        private System.Windows.Forms.Button btnDecreaseFullscale;
        private System.Windows.Forms.Label lblFullscaleLabel;
        private System.Windows.Forms.Label lblFullscale;
        private System.Windows.Forms.Button btnFetch;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.TableLayoutPanel tableInfo;
        private System.Windows.Forms.TableLayoutPanel tableValues;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.lblSelectedCell = new System.Windows.Forms.Label();
            this.btnIncreaseFullscale = new System.Windows.Forms.Button();
            this.btnDecreaseFullscale = new System.Windows.Forms.Button();
            this.lblFullscaleLabel = new System.Windows.Forms.Label();
            this.lblFullscale = new System.Windows.Forms.Label();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.tableInfo = new System.Windows.Forms.TableLayoutPanel();
            this.tableValues = new System.Windows.Forms.TableLayoutPanel();
            this.btnFetch = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.btnAccept = new System.Windows.Forms.Button();
            this.btnConnectionControl = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblSelectedCell
            // 
            this.lblSelectedCell.AutoSize = true;
            this.lblSelectedCell.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblSelectedCell.Location = new System.Drawing.Point(4, 4);
            this.lblSelectedCell.Name = "lblSelectedCell";
            this.lblSelectedCell.Size = new System.Drawing.Size(87, 13);
            this.lblSelectedCell.TabIndex = 0;
            this.lblSelectedCell.Text = "#selected cell";
            // 
            // btnIncreaseFullscale
            // 
            this.btnIncreaseFullscale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnIncreaseFullscale.Location = new System.Drawing.Point(741, 116);
            this.btnIncreaseFullscale.Name = "btnIncreaseFullscale";
            this.btnIncreaseFullscale.Size = new System.Drawing.Size(75, 23);
            this.btnIncreaseFullscale.TabIndex = 20;
            this.btnIncreaseFullscale.Text = "+10 dB";
            this.btnIncreaseFullscale.UseVisualStyleBackColor = true;
            this.btnIncreaseFullscale.Visible = false;
            // 
            // btnDecreaseFullscale
            // 
            this.btnDecreaseFullscale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDecreaseFullscale.Location = new System.Drawing.Point(741, 145);
            this.btnDecreaseFullscale.Name = "btnDecreaseFullscale";
            this.btnDecreaseFullscale.Size = new System.Drawing.Size(75, 23);
            this.btnDecreaseFullscale.TabIndex = 21;
            this.btnDecreaseFullscale.Text = "-10 dB";
            this.btnDecreaseFullscale.UseVisualStyleBackColor = true;
            this.btnDecreaseFullscale.Visible = false;
            // 
            // lblFullscaleLabel
            // 
            this.lblFullscaleLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFullscaleLabel.AutoSize = true;
            this.lblFullscaleLabel.Location = new System.Drawing.Point(604, 135);
            this.lblFullscaleLabel.Name = "lblFullscaleLabel";
            this.lblFullscaleLabel.Size = new System.Drawing.Size(52, 13);
            this.lblFullscaleLabel.TabIndex = 0;
            this.lblFullscaleLabel.Text = "#fullscale";
            this.lblFullscaleLabel.Visible = false;
            // 
            // lblFullscale
            // 
            this.lblFullscale.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblFullscale.Location = new System.Drawing.Point(663, 135);
            this.lblFullscale.Name = "lblFullscale";
            this.lblFullscale.Size = new System.Drawing.Size(58, 13);
            this.lblFullscale.TabIndex = 0;
            this.lblFullscale.Text = " #99.9 dB";
            this.lblFullscale.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblFullscale.Visible = false;
            // 
            // tableInfo
            // 
            this.tableInfo.AutoSize = true;
            this.tableInfo.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableInfo.ColumnCount = 2;
            this.tableInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableInfo.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableInfo.Location = new System.Drawing.Point(300, 40);
            this.tableInfo.Name = "tableInfo";
            this.tableInfo.RowCount = 1;
            this.tableInfo.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tableInfo.Size = new System.Drawing.Size(0, 1);
            this.tableInfo.TabIndex = 6;
            // 
            // tableValues
            // 
            this.tableValues.AutoSize = true;
            this.tableValues.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableValues.ColumnCount = 2;
            this.tableValues.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableValues.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.tableValues.Font = new System.Drawing.Font("Microsoft Sans Serif", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tableValues.Location = new System.Drawing.Point(7, 39);
            this.tableValues.Name = "tableValues";
            this.tableValues.RowCount = 1;
            this.tableValues.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 1F));
            this.tableValues.Size = new System.Drawing.Size(0, 1);
            this.tableValues.TabIndex = 6;
            // 
            // btnFetch
            // 
            this.btnFetch.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnFetch.Enabled = false;
            this.btnFetch.Image = global::BralaZo.Properties.Resources.Incoming_Data_32;
            this.btnFetch.Location = new System.Drawing.Point(780, 54);
            this.btnFetch.Name = "btnFetch";
            this.btnFetch.Size = new System.Drawing.Size(36, 36);
            this.btnFetch.TabIndex = 10;
            this.btnFetch.UseVisualStyleBackColor = true;
            this.btnFetch.Visible = false;
            // 
            // btnDelete
            // 
            this.btnDelete.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnDelete.Enabled = false;
            this.btnDelete.Image = global::BralaZo.Properties.Resources.Delete_32;
            this.btnDelete.Location = new System.Drawing.Point(684, 3);
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Size = new System.Drawing.Size(36, 36);
            this.btnDelete.TabIndex = 3;
            this.btnDelete.UseVisualStyleBackColor = true;
            // 
            // btnAccept
            // 
            this.btnAccept.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnAccept.Enabled = false;
            this.btnAccept.Image = global::BralaZo.Properties.Resources.Checkmark_32;
            this.btnAccept.Location = new System.Drawing.Point(732, 4);
            this.btnAccept.Name = "btnAccept";
            this.btnAccept.Size = new System.Drawing.Size(36, 36);
            this.btnAccept.TabIndex = 2;
            this.btnAccept.UseVisualStyleBackColor = true;
            // 
            // btnConnectionControl
            // 
            this.btnConnectionControl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.btnConnectionControl.Enabled = false;
            this.btnConnectionControl.Image = global::BralaZo.Properties.Resources.Play_32;
            this.btnConnectionControl.Location = new System.Drawing.Point(780, 4);
            this.btnConnectionControl.Name = "btnConnectionControl";
            this.btnConnectionControl.Size = new System.Drawing.Size(36, 36);
            this.btnConnectionControl.TabIndex = 1;
            this.btnConnectionControl.UseVisualStyleBackColor = true;
            // 
            // MeasurementControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.tableValues);
            this.Controls.Add(this.tableInfo);
            this.Controls.Add(this.btnDecreaseFullscale);
            this.Controls.Add(this.btnIncreaseFullscale);
            this.Controls.Add(this.btnFetch);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.btnAccept);
            this.Controls.Add(this.btnConnectionControl);
            this.Controls.Add(this.lblFullscale);
            this.Controls.Add(this.lblFullscaleLabel);
            this.Controls.Add(this.lblSelectedCell);
            this.Name = "MeasurementControl";
            this.Size = new System.Drawing.Size(820, 177);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
