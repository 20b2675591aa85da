/*
 * About dialog that fills the product label from the application's product name and fills the
 * version label by formatting the packed tool version into a resource-supplied format string.
 * InitializeComponent must run before the constructor's own assignments, because it creates the
 * labels and loads their resource text.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Shows the program's name and the tool version packed in ShareParameter.ISP_TOOL_VERSION.
    /// </summary>
    public class VersionAboutBox : Form
    {
        private IContainer components;
        private Label labelProductName;
        private Label labelVersion;
        private Button okButton;

        public VersionAboutBox()
        {
            this.InitializeComponent();
            this.labelProductName.Text = Application.ProductName;
            // The resource text of labelVersion is the format string, so it needs placeholders
            // {0}, {1} and {2}. The bits above 16 give the first number, then one byte each, so a
            // value of 0x010203 prints as 1, 2, 3.
            this.labelVersion.Text = String.Format(this.labelVersion.Text, ShareParameter.ISP_TOOL_VERSION >> 16,
                (ShareParameter.ISP_TOOL_VERSION >> 8) & 0xFF, ShareParameter.ISP_TOOL_VERSION & 0xFF);
        }

        private void okButton_Click(object sender, EventArgs e)
        {
            this.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(VersionAboutBox));
            this.labelProductName = new Label();
            this.labelVersion = new Label();
            this.okButton = new Button();
            this.SuspendLayout();
            // 
            // labelProductName
            // 
            resources.ApplyResources(this.labelProductName, "labelProductName");
            this.labelProductName.Name = "labelProductName";
            // 
            // labelVersion
            // 
            resources.ApplyResources(this.labelVersion, "labelVersion");
            this.labelVersion.Name = "labelVersion";
            // 
            // okButton
            // 
            resources.ApplyResources(this.okButton, "okButton");
            this.okButton.Name = "okButton";
            this.okButton.UseVisualStyleBackColor = true;
            this.okButton.Click += new EventHandler(this.okButton_Click);
            // 
            // VersionAboutBox
            // 
            resources.ApplyResources(this, "$this");
            this.AcceptButton = this.okButton;
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.labelProductName);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.okButton);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "VersionAboutBox";
            this.StartPosition = FormStartPosition.CenterParent;
            this.ResumeLayout(false);
        }
    }
}
