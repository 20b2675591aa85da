/*
 * The page that runs the bootloader's current operation and reports its progress. On Load it
 * labels the page, registers OperationInfo as the progress callback and starts the operation on a
 * background thread. Both the callback and the end of the run execute on that thread, so they
 * reach the controls only through BeginInvoke. OperationDone shows a cancel, error or success
 * message, stores the advanced download serial number after a successful download, and then moves
 * the main form to another page. Cancel only asks the operation to stop; the outcome still arrives
 * through OperationDone.
 */
using System;
using System.ComponentModel;
using System.Threading;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Progress Form: runs the operation that the operation page prepared in the bootloader
    /// </summary>
    public class FormProgress : Form
    {
        private FormMain m_obMainForm = null;
        private CCom m_obCCom = null;
        private CBootLoader m_obBootLoader = null;
        private COperation m_obOperation = null;

        private IContainer components = null;

        public FormProgress(FormMain obMainForm, CCom obCCom)
        {
            InitializeComponent();

            m_obMainForm = obMainForm;
            m_obCCom = obCCom;
            // The form is never taller than the main form's PanelHeight.
            int panelHeight = m_obMainForm.PanelHeight;
            if (this.Height > panelHeight) this.Height = panelHeight;

            // The page must be given a CCom whose bootloader holds an operation, because Load and
            // the handlers use these fields without further checks.
            if (m_obCCom != null)
            {
                m_obBootLoader = m_obCCom.m_ObBootLoader;
            }
            if (m_obBootLoader != null)
            {
                m_obOperation = m_obBootLoader.m_ObOperation;
            }
        }

        /// <summary>
        /// Starts the operation on a worker thread once the page is shown.
        /// </summary>
        private void FormProgress_Load(object sender, EventArgs e)
        {
            labelOperation.Text = m_obOperation.m_strName;
            labelFile.Text = string.Empty;
            // The callback is registered before the thread starts, so the first progress report
            // has a receiver.
            m_obOperation.SetOperationInfoDelegate(new delegateOperationInfo(OperationInfo));

            Thread operationThread = new Thread(RunOperation);
            // The worker takes the UI thread's cultures, so any culture-dependent text or
            // formatting it produces matches the page.
            operationThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            operationThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            // A background thread does not keep the process alive if the main form closes during a
            // run.
            operationThread.IsBackground = true;
            operationThread.Start();
        }

        private void RunOperation()
        {
            int iResult = m_obOperation.Start();
            // BeginInvoke posts OperationDone to the UI thread and returns at once, so the worker
            // ends without waiting for the message boxes.
            BeginInvoke(new Action<int>(OperationDone), iResult);
        }

        /// <summary>
        /// Called on the worker thread by the operation and by its sub-operations, which pass
        /// themselves, so the page shows the step that runs.
        /// </summary>
        private void OperationInfo(COperation.InfoType emType, COperation obOperation)
        {
            // Values are read here on the worker and captured as locals, so the posted delegate
            // shows them as they were when reported. The percent is clamped because
            // ProgressBar.Value throws outside its range; for example, -5 shows as 0 and 120 as
            // 100.
            string strName = obOperation.m_InitInfo.m_strName;
            string strFile = obOperation.m_InitInfo.m_strFilePath;
            int iPercent = Math.Max(0, Math.Min(100, obOperation.m_ActionInfo.m_iPercent));
            BeginInvoke(new MethodInvoker(delegate
            {
                labelOperation.Text = strName;
                labelFile.Text = strFile;
                progressBar.Value = iPercent;
                labelPercent.Text = iPercent.ToString() + "%";
            }));
        }

        /// <summary>
        /// Shows the result, then goes back to the operation page, or to the connection page when
        /// the chip left its bootloader or no longer answers.
        /// </summary>
        private void OperationDone(int iResult)
        {
            // Cancel is disabled first, so a late click cannot reach an operation that has already
            // finished.
            buttonCancel.Enabled = false;
            // Cancellation is tested before the result code, so a cancelled run shows the cancel
            // warning whatever code it returned.
            if (m_obOperation.IsCancel())
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Progress_Operation_Cancel"),
                    CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            else if (iResult != CResult.SUCCESS)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iResult)),
                    CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                // The next download writes the serial number that this one advanced to.
                if (m_obOperation is CDownload) CConfig.SetDownloadSNLastNum(((CDownload)m_obOperation).m_Parameters.m_uiSNNumber.ToString("X"));
                MessageBox.Show(GetSuccessInfo(), m_obOperation.m_strName,
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            // Page switching runs after every outcome, including cancel and failure.
            if (m_obBootLoader.m_bHasJumpToUserProgram || m_obBootLoader.IsNeedReconnect())
            {
                m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
            }
            else
            {
                m_obMainForm.SetChildForm(FormMain.ChildFormType.OPERATION);
            }
        }

        private string GetSuccessInfo()
        {
            switch (m_obOperation.m_EmType)
            {
                case COperation.Type.ERASE:
                    // An enabled sLib keeps its sectors through the erase.
                    if (IsSlibEnabled())
                        return CInfoStringName.GetInfoString("Info_Erase_Operation_InsLib_Success");
                    return CInfoStringName.GetInfoString("Info_Erase_Operation_Success");
                case COperation.Type.UPLOAD:
                    return CInfoStringName.GetInfoString("Info_Upload_Operation_Success");
                case COperation.Type.ACCESS_PROTECT:
                    return CInfoStringName.GetInfoString("Info_EnableRP_Operation_Success");
                case COperation.Type.ACCESS_UNPROTECT:
                    return CInfoStringName.GetInfoString("Info_DisableRP_Operation_Success");
                case COperation.Type.ERASEPROGRAM_PROTECT:
                    return CInfoStringName.GetInfoString("Info_EnableWP_Operation_Success");
                case COperation.Type.ERASEPROGRAM_UNPROTECT:
                    return CInfoStringName.GetInfoString("Info_DisableWP_Operation_Success");
                case COperation.Type.FWCRC:
                    return CInfoStringName.GetInfoString("Info_FWCRC_CheckSucceed");
                case COperation.Type.FLASHCRC:
                    // The CRC prints as eight hex digits with leading zeros, for example
                    // 0x00A1B2C3. The cast requires every operation of type FLASHCRC to be a
                    // CFlashCRC.
                    return CInfoStringName.GetInfoString("Info_FWCRC_Operation_Success") + " CRC: 0x" + ((CFlashCRC)m_obOperation).m_uiCRC.ToString("X8");
                // Any other type gets the generic success text.
                default:
                    return CInfoStringName.GetInfoString("Info_Progress_Operation_Success");
            }
        }

        /// <summary>
        /// Reads the sLib status as the operation page does: bit 3 of the status is the enable
        /// flag, and AT32F435/F437/F403E/F407E answer through the extended call.
        /// </summary>
        private bool IsSlibEnabled()
        {
            uint Status, HoldSector, HoldDataSector, Completeness_Code;
            int iResult;
            ShareParameter.MCUSERIALS mcuSeries = m_obBootLoader.m_ObDevice.m_MCUSerials;
            if (mcuSeries == ShareParameter.MCUSERIALS.AT32F435
                || mcuSeries == ShareParameter.MCUSERIALS.AT32F437
                || mcuSeries == ShareParameter.MCUSERIALS.AT32F403E
                || mcuSeries == ShareParameter.MCUSERIALS.AT32F407E)
                iResult = ATBLLIB.ATBL_GetSlibStatus_Ex(m_obBootLoader.m_hHandle, out Status, out HoldSector, out HoldDataSector, out Completeness_Code);
            else
                iResult = ATBLLIB.ATBL_GetSlibStatus(m_obBootLoader.m_hHandle, out Status, out HoldSector, out Completeness_Code);
            // A failed read counts as not enabled. For example, Status 0x08 has bit 3 set and
            // gives true, while 0x07 gives false.
            return iResult == 0 && ((Status >> 3) & 1U) == 1U;
        }

        /// <summary>
        /// Handle button cancel: the operation stops after its current step.
        /// </summary>
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Disabling the button makes a second click impossible; the run's outcome still comes
            // through OperationDone.
            buttonCancel.Enabled = false;
            m_obOperation.Cancel();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormProgress));
            this.labelOperation = new System.Windows.Forms.Label();
            this.labelFile = new System.Windows.Forms.Label();
            this.progressBar = new System.Windows.Forms.ProgressBar();
            this.labelPercent = new System.Windows.Forms.Label();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // labelOperation
            // 
            resources.ApplyResources(this.labelOperation, "labelOperation");
            this.labelOperation.Name = "labelOperation";
            // 
            // labelFile
            // 
            resources.ApplyResources(this.labelFile, "labelFile");
            this.labelFile.Name = "labelFile";
            // 
            // progressBar
            // 
            resources.ApplyResources(this.progressBar, "progressBar");
            this.progressBar.Name = "progressBar";
            // 
            // labelPercent
            // 
            resources.ApplyResources(this.labelPercent, "labelPercent");
            this.labelPercent.Name = "labelPercent";
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // FormProgress
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.labelOperation);
            this.Controls.Add(this.labelFile);
            this.Controls.Add(this.progressBar);
            this.Controls.Add(this.labelPercent);
            this.Controls.Add(this.buttonCancel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormProgress";
            this.Load += new System.EventHandler(this.FormProgress_Load);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Label labelOperation;
        private System.Windows.Forms.Label labelFile;
        private System.Windows.Forms.ProgressBar progressBar;
        private System.Windows.Forms.Label labelPercent;
        private System.Windows.Forms.Button buttonCancel;
    }
}
