/*
 * One page of the main form's step-by-step flow. On construction it asks the bootloader to
 * recognise the device, then reads the access-protection status and sets the text and buttons from
 * it. Next is enabled only when the flash reads as unprotected, either at once or after a
 * successful unprotect run through the bootloader's operation. Back, Next and Close hand control
 * to FormMain through SetChildForm or CloseForm.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Flash Status Form: recognises the device and shows its access protection
    /// </summary>
    public class FormFlashStatus : Form
    {
        private FormMain m_obMainForm = null;
        private CCom m_obCCom = null;

        private IContainer components = null;

        public FormFlashStatus(FormMain obMainForm, CCom obCCom)
        {
            InitializeComponent();

            m_obMainForm = obMainForm;
            m_obCCom = obCCom;
            int panelHeight = m_obMainForm.PanelHeight;
            // The page is clamped to the main form's panel height; a shorter page keeps its own
            // height.
            if (this.Height > panelHeight) this.Height = panelHeight;

            Init();
        }

        private void Init()
        {
            // The device is recognised here; the pages after this one read m_ObDevice.
            int iRlt = m_obCCom.m_ObBootLoader.InitDevice();
            // On failure only the error text shows and ShowFlashStatus is skipped, so neither Next
            // nor unprotect is offered.
            if (0 != iRlt)
            {
                textBoxInfo.Text = CInfoStringName.GetInfoString(CResult.GetInfoStringName(iRlt));
                return;
            }

            ShowFlashStatus();
        }

        /// <summary>
        /// Readable flash enables Next; protected flash offers removing the protection.
        /// </summary>
        private void ShowFlashStatus()
        {
            bool bEnabled = false;
            // A failed status read shows an error and leaves both buttons as the designer set
            // them.
            if (0 != m_obCCom.m_ObBootLoader.GetAccessProtectionStatus(out bEnabled))
            {
                textBoxInfo.Text = CInfoStringName.GetInfoString("Info_FlashStatus_FAP_Error");
            }
            else if (bEnabled)
            {
                textBoxInfo.Text = CInfoStringName.GetInfoString("Info_FlashStatus_FAP_Warning");
                buttonUnProtect.Visible = true;
            }
            else
            {
                textBoxInfo.Text = CInfoStringName.GetInfoString("Info_FlashStatus_FAP_Readable");
                buttonNext.Enabled = true;
            }
        }

        private void buttonUnProtect_Click(object sender, EventArgs e)
        {
            CBootLoader obBootLoader = m_obCCom.m_ObBootLoader;
            // ReadoutUnProtect is called before m_ObOperation.Start. Start runs synchronously on
            // the UI thread, so the page does not respond until it returns.
            obBootLoader.ReadoutUnProtect();
            int iRlt = obBootLoader.m_ObOperation.Start();
            // On failure the unprotect button stays visible and Next stays as it was, so the user
            // can try again.
            if (CResult.SUCCESS != iRlt)
            {
                textBoxInfo.Text = CInfoStringName.GetInfoString("Info_FlashStatus_RDUP_Fail") + Environment.NewLine + CInfoStringName.GetInfoString(CResult.GetInfoStringName(iRlt));
                return;
            }

            textBoxInfo.Text = CInfoStringName.GetInfoString("Info_FlashStatus_RDUP_Success");
            buttonUnProtect.Visible = false;
            // Only after a successful run is Next enabled and the unprotect button hidden.
            buttonNext.Enabled = true;
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            m_obMainForm.SetChildForm(FormMain.ChildFormType.DEVICEINFO);
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            m_obMainForm.CloseForm();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormFlashStatus));
            this.label1 = new System.Windows.Forms.Label();
            this.textBoxInfo = new System.Windows.Forms.TextBox();
            this.buttonUnProtect = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.SuspendLayout();
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            resources.ApplyResources(this.textBoxInfo, "textBoxInfo");
            this.textBoxInfo.Multiline = true;
            this.textBoxInfo.Name = "textBoxInfo";
            this.textBoxInfo.ReadOnly = true;
            resources.ApplyResources(this.buttonUnProtect, "buttonUnProtect");
            this.buttonUnProtect.Name = "buttonUnProtect";
            this.buttonUnProtect.UseVisualStyleBackColor = true;
            this.buttonUnProtect.Click += new System.EventHandler(this.buttonUnProtect_Click);
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.label1);
            this.Controls.Add(this.textBoxInfo);
            this.Controls.Add(this.buttonUnProtect);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormFlashStatus";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox textBoxInfo;
        private System.Windows.Forms.Button buttonUnProtect;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonClose;
    }
}
