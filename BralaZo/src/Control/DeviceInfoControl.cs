/*
 * Info box of one device on the measurement info tab: a group titled with the device name around a
 * multi-line text box that starts with the device's Info. It does not write to the device; the
 * host reads InfoText when InfoTextChanged is raised.
 */
using System;
using System.Windows.Forms;
using BralaZo.Common.Data;

namespace BralaZo.Control
{
    public class DeviceInfoControl : UserControl
    {
        private GroupBox grpDevice;
        private TextBox txtInfo;

        /// <summary>
        /// Raised on every change of the text, not when the constructor fills it.
        /// </summary>
        public event EventHandler InfoTextChanged;

        public string InfoText => txtInfo.Text;

        public DeviceInfoControl(Device device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));
            InitializeComponent();

            grpDevice.Text = device.Name;
            txtInfo.Text = device.Info;
            txtInfo.TextChanged += txtInfo_TextChanged;
        }

        private void txtInfo_TextChanged(object sender, EventArgs e)
        {
            InfoTextChanged?.Invoke(this, EventArgs.Empty);
        }

        private void InitializeComponent()
        {
            this.grpDevice = new System.Windows.Forms.GroupBox();
            this.txtInfo = new System.Windows.Forms.TextBox();
            this.grpDevice.SuspendLayout();
            this.SuspendLayout();
            // 
            // grpDevice
            // 
            this.grpDevice.Controls.Add(this.txtInfo);
            this.grpDevice.Dock = System.Windows.Forms.DockStyle.Fill;
            this.grpDevice.Location = new System.Drawing.Point(0, 0);
            this.grpDevice.Name = "grpDevice";
            this.grpDevice.Size = new System.Drawing.Size(362, 100);
            this.grpDevice.TabIndex = 0;
            this.grpDevice.TabStop = false;
            this.grpDevice.Text = "#device";
            // 
            // txtInfo
            // 
            this.txtInfo.AcceptsReturn = true;
            this.txtInfo.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtInfo.Location = new System.Drawing.Point(3, 16);
            this.txtInfo.Multiline = true;
            this.txtInfo.Name = "txtInfo";
            this.txtInfo.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtInfo.Size = new System.Drawing.Size(356, 81);
            this.txtInfo.TabIndex = 0;
            // 
            // DeviceInfoControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.grpDevice);
            this.Name = "DeviceInfoControl";
            this.Size = new System.Drawing.Size(362, 100);
            this.grpDevice.ResumeLayout(false);
            this.grpDevice.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
