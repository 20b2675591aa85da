/*
 * Switches off the form's option controls: the erase scope choices and erase buttons, file add and
 * delete, the jump, optimize and verify boxes, the user system data inputs, the FAP and
 * serial-number fields, the upload path, the protection combos, fill data, the Slib settings and
 * the flash CRC sector range. Each mode setup method here (InitFWCRC, InitFlashCRC,
 * InitProtection, InitUserSystemData) calls it first and then enables only what its mode uses, so
 * a control enabled by an earlier mode does not stay enabled.
 */
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormOperation : Form
    {
        /// <summary>
        /// Only the Enabled flags change; text, items and selections are kept, so a mode that
        /// re-enables a control sees its earlier value. A control missing from this list would stay
        /// enabled after switching to a mode that does not use it.
        /// </summary>
        private void DisableAll()
        {
            this.radioButtonAll.Enabled = false;
            this.radioButtonSelection.Enabled = false;
            this.radioButton_SelectBlock.Enabled = false;
            this.buttonDlgErase.Enabled = false;
            this.buttonDLGBlockErase.Enabled = false;
            this.button_AddFile.Enabled = false;
            this.button_DeleteFile.Enabled = false;
            this.label_EraseOption.Enabled = false;
            this.comboBox_EraseOption.Enabled = false;
            this.checkBoxJump.Enabled = false;
            this.checkBoxOptimize.Enabled = false;
            this.checkBoxVerify.Enabled = false;

            this.checkBoxUserSystemData.Enabled = false;
            this.textBoxUserSystemDataPath.Enabled = false;
            this.buttonDlgUserSystemData.Enabled = false;

            this.checkBoxEnableFAP.Enabled = false;
            this.comboBox_ProtectLevel.Enabled = false;
            this.cbox_writeSN.Enabled = false;
            this.labeladdr1.Enabled = false;
            this.labeladdr2.Enabled = false;
            this.textBox_SNAddr.Enabled = false;
            this.labelcurrentsn1.Enabled = false;
            this.labelcurrentsn2.Enabled = false;
            this.textBox_SNNum.Enabled = false;
            this.labelstep1.Enabled = false;
            this.labelstep2.Enabled = false;
            this.textBox_SNStep.Enabled = false;
            this.textBoxUploadPath.Enabled = false;
            this.buttonDlgUpload.Enabled = false;
            this.comboBoxProtectionED.Enabled = false;
            this.comboBoxProtectionRW.Enabled = false;
            this.buttonDlgProtection.Enabled = false;
            this.label4.Enabled = false;
            this.textBoxFillData.Enabled = false;
            this.label_SLibStatus.Enabled = false;
            this.label_SlibStatusInfo.Enabled = false;
            this.label_SlibPassword1.Enabled = false;
            this.label_SlibPassword2.Enabled = false;
            this.textBox_SlibPassword.Enabled = false;
            this.label_StartSector.Enabled = false;
            this.comboBox_StartSector.Enabled = false;
            this.label_StartDataSector.Enabled = false;
            this.comboBox_StartDataSector.Enabled = false;
            this.label_EndSector.Enabled = false;
            this.comboBox_EndSector.Enabled = false;
            this.label_SlibCount1.Enabled = false;
            this.label_SlibCount2.Enabled = false;
            this.checkBox_EnableSlib.Enabled = false;

            // The CRC sector pair is enabled again only by InitFlashCRC.
            this.label_CRC_StartSector.Enabled = false;
            this.comboBox_CRC_StartSector.Enabled = false;
            this.label_CRC_EndSector.Enabled = false;
            this.comboBox_CRC_EndSector.Enabled = false;
        }
    }
}
