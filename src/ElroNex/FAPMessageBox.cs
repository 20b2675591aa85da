/*
 * A modal OK/Cancel reminder that stores the user's choice in two public flags, which the caller
 * reads after the form closes. m_continueFlag says whether to go on, and m_showAgainFlag says
 * whether the reminder should appear next time. The constructor sets both flags after the controls
 * exist, and only the button and check-box handlers change them.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ElroNex
{
    /// <summary>
    /// Reminds that a download runs without access protection. Closing with the title-bar close box
    /// leaves m_continueFlag false, so that path reads the same as Cancel.
    /// </summary>
    public class FAPMessageBox : Form
    {
        public bool m_continueFlag;
        public bool m_showAgainFlag;

        private IContainer components;
        private Panel panel1;
        private CheckBox checkBox_showagain;
        private Button button_Cancel;
        private Button button_OK;
        private Label label1;

        public FAPMessageBox()
        {
            this.InitializeComponent();
            // Defaults hold until a handler runs: the caller does not continue, and the reminder
            // shows again.
            this.m_continueFlag = false;
            this.m_showAgainFlag = true;
        }

        private void checkBox_showagain_CheckedChanged(object sender, EventArgs e)
        {
            // A ticked box means "don't show again".
            this.m_showAgainFlag = !this.checkBox_showagain.Checked;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // The flag is set before Close, so it is already in place when the caller resumes
            // after the dialog.
            m_continueFlag = true;
            this.Close();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            m_continueFlag = false;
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(FAPMessageBox));
            this.panel1 = new Panel();
            this.checkBox_showagain = new CheckBox();
            this.button_Cancel = new Button();
            this.button_OK = new Button();
            this.label1 = new Label();
            this.SuspendLayout();
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // checkBox_showagain
            // 
            resources.ApplyResources(this.checkBox_showagain, "checkBox_showagain");
            this.checkBox_showagain.Name = "checkBox_showagain";
            this.checkBox_showagain.UseVisualStyleBackColor = true;
            this.checkBox_showagain.CheckedChanged += new EventHandler(this.checkBox_showagain_CheckedChanged);
            // 
            // button_Cancel
            // 
            resources.ApplyResources(this.button_Cancel, "button_Cancel");
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new EventHandler(this.button_Cancel_Click);
            // 
            // button_OK
            // 
            resources.ApplyResources(this.button_OK, "button_OK");
            this.button_OK.Name = "button_OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new EventHandler(this.button_OK_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // FAPMessageBox
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.BackColor = SystemColors.ButtonHighlight;
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.checkBox_showagain);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FAPMessageBox";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
