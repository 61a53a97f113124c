/*
 * Modal About box: the program name and version, the About texts of Language and the vendor
 * information read from the Vendor file (controller.VendorInfo), one "key: value" line per entry.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using BralaZo.Business;
using BralaZo.Common.Language;

namespace BralaZo
{
    /// <summary>
    /// Builds its controls, then overwrites their designer placeholder texts with strings from
    /// Language and the vendor lines. OK is both the accept and the cancel button, so Enter, Escape
    /// and OK all close the dialog with OK.
    /// </summary>
    public class AboutDialog : Form
    {
        private Label lblProduct;
        private Label lblText;
        private Label lblContact;
        private TextBox txtVendor;
        private Button btnOk;

        public AboutDialog(IBralaZoController controller)
        {
            if (controller == null) throw new ArgumentNullException(nameof(controller));
            // Creates the labels, box and button, so every text assignment below must come after
            // this call.
            InitializeComponent();

            Text = Language.AboutDialog;
            lblProduct.Text = Language.BralaZo + " " + Application.ProductVersion;
            lblText.Text = Language.AboutText;
            lblContact.Text = Language.AboutContact;
            btnOk.Text = Language.Ok;

            // With no vendor info the read-only box stays empty.
            if (controller.VendorInfo != null)
                txtVendor.Lines = controller.VendorInfo.Select(v => v.Key + ": " + v.Value).ToArray();
        }

        private void InitializeComponent()
        {
            this.lblProduct = new System.Windows.Forms.Label();
            this.lblText = new System.Windows.Forms.Label();
            this.lblContact = new System.Windows.Forms.Label();
            this.txtVendor = new System.Windows.Forms.TextBox();
            this.btnOk = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // lblProduct
            // 
            this.lblProduct.AutoSize = true;
            this.lblProduct.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lblProduct.Location = new System.Drawing.Point(12, 12);
            this.lblProduct.Name = "lblProduct";
            this.lblProduct.Size = new System.Drawing.Size(70, 16);
            this.lblProduct.TabIndex = 0;
            this.lblProduct.Text = "#product";
            // 
            // lblText
            // 
            this.lblText.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblText.Location = new System.Drawing.Point(12, 40);
            this.lblText.Name = "lblText";
            this.lblText.Size = new System.Drawing.Size(360, 40);
            this.lblText.TabIndex = 1;
            this.lblText.Text = "#text";
            // 
            // lblContact
            // 
            this.lblContact.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblContact.Location = new System.Drawing.Point(12, 84);
            this.lblContact.Name = "lblContact";
            this.lblContact.Size = new System.Drawing.Size(360, 20);
            this.lblContact.TabIndex = 2;
            this.lblContact.Text = "#contact";
            // 
            // txtVendor
            // 
            this.txtVendor.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtVendor.Location = new System.Drawing.Point(12, 108);
            this.txtVendor.Multiline = true;
            this.txtVendor.Name = "txtVendor";
            this.txtVendor.ReadOnly = true;
            this.txtVendor.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtVendor.Size = new System.Drawing.Size(360, 110);
            this.txtVendor.TabIndex = 3;
            this.txtVendor.TabStop = false;
            // 
            // btnOk
            // 
            this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOk.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOk.Location = new System.Drawing.Point(297, 226);
            this.btnOk.Name = "btnOk";
            this.btnOk.Size = new System.Drawing.Size(75, 23);
            this.btnOk.TabIndex = 4;
            this.btnOk.Text = "#ok";
            this.btnOk.UseVisualStyleBackColor = true;
            // 
            // AboutDialog
            // 
            this.AcceptButton = this.btnOk;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnOk;
            this.ClientSize = new System.Drawing.Size(384, 261);
            this.Controls.Add(this.btnOk);
            this.Controls.Add(this.txtVendor);
            this.Controls.Add(this.lblContact);
            this.Controls.Add(this.lblText);
            this.Controls.Add(this.lblProduct);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "AboutDialog";
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "#about";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
