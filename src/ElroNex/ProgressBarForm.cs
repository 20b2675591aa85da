using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ElroNex
{
    /// <summary>
    /// Progress of the new-version download. FormConnection shows it with ShowDialog on its own
    /// thread and sets it from the download thread, so every setter passes itself to the thread
    /// that owns the form. Shown again after Close, the form has no handle until ShowDialog makes
    /// one, while under Mono InvokeRequired stays true: the first setter of a download waits for it.
    /// </summary>
    public class ProgressBarForm : Form
    {
        private IContainer components;
        private ProgressBar progressBar1;
        private Label labelInfo;

        public ProgressBarForm()
        {
            this.InitializeComponent();
        }

        // Search mode: the size is unknown, so the bar only runs.
        public void SetAllProgress()
        {
            if (this.InvokeRequired)
            {
                while (!IsHandleCreated) ;
                this.Invoke(new MethodInvoker(SetAllProgress));
                return;
            }
            this.progressBar1.Style = ProgressBarStyle.Marquee;
        }

        public void SetProgress(int max, int cur)
        {
            if (this.InvokeRequired)
            {
                while (!IsHandleCreated) ;
                this.Invoke(new MethodInvoker(() => SetProgress(max, cur)));
                return;
            }
            this.progressBar1.Style = ProgressBarStyle.Blocks;
            this.progressBar1.Maximum = max;
            this.progressBar1.Value = cur;
        }

        public void SetOperationInfo(string info)
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(() => SetOperationInfo(info)));
                return;
            }
            this.labelInfo.Text = info;
        }

        public void CloseBar()
        {
            if (this.InvokeRequired)
            {
                this.Invoke(new MethodInvoker(CloseBar));
                return;
            }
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
            ComponentResourceManager resources = new ComponentResourceManager(typeof(ProgressBarForm));
            this.progressBar1 = new ProgressBar();
            this.labelInfo = new Label();
            this.SuspendLayout();
            // 
            // progressBar1
            // 
            resources.ApplyResources(this.progressBar1, "progressBar1");
            this.progressBar1.Name = "progressBar1";
            // 
            // labelInfo
            // 
            resources.ApplyResources(this.labelInfo, "labelInfo");
            this.labelInfo.Name = "labelInfo";
            // 
            // ProgressBarForm
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.progressBar1);
            this.Controls.Add(this.labelInfo);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Name = "ProgressBarForm";
            this.ResumeLayout(false);
        }
    }
}
