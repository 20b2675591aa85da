/*
 * Handles the operation page's control events and reads the chip's SLIB state into the form. The
 * Next button runs the chosen operation and moves the main form to another page; the radio buttons
 * save settings and set up the controls for the chosen operation; the browse buttons open file
 * dialogs and flash mapping dialogs. InitSlibSector fills three sector combo boxes from the
 * device's flash mapping. The two GetSlibStatus methods then query the bootloader library, store
 * the result in the m_Slib* fields and select matching combo entries. The lists must be filled
 * before a status read, or every selection falls back to none. The m_Slib* values are later passed
 * into the flash mapping dialogs.
 */
namespace ElroNex
{
    using RenvaTix;
    using static RenvaTix.Files;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    
    public partial class FormOperation : Form
    {
        /// <summary>
        /// Settings are saved before anything else, so the current page state is kept even when the
        /// click ends on the reconnect warning or on a failed operation.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            SaveConfigs();
            // A needed reconnect takes priority over the selected operation: the user is warned
            // and sent back to the connection page, and nothing runs.
            if (m_obBootLoader.IsNeedReconnect())
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                m_obMainForm?.SetChildForm(FormMain.ChildFormType.CONNECTION);
            }
            else if (radioButtonEditUserSystemData.Checked)
            {
                // The user system data radio only switches pages here; its work happens on that
                // page.
                SaveConfigs();
                m_obMainForm?.SetChildForm(FormMain.ChildFormType.USERSYSTEMDATA);
            }
            else
            {
                // Each operation method returns false to keep the user on this page, for example
                // after a validation error. Only a true result, or a case with no operation radio
                // checked, reaches the switch to the progress page.
                if (radioButtonErase.Checked)
                {
                    if (!Erase())
                        return;
                }
                else if (radioButtonDownload.Checked)
                {
                    if (!DownloadToDevice())
                        return;
                }
                else if (radioButtonUpload.Checked)
                {
                    if (!Upload())
                        return;
                }
                else if (radioButtonProtection.Checked)
                {
                    if (!Protection())
                        return;
                }
                else if (radioButtonFWCRC.Checked)
                {
                    if (!FWCRCCheck())
                        return;
                }
                else if (radioButton_DisableSlib.Checked)
                {
                    if (!DisableSlib())
                        return;
                }
                else if (radioButton_FlashCRC.Checked && !FlashCRCCheck())
                    return;
                m_obMainForm?.SetChildForm(FormMain.ChildFormType.PROGRESS);
            }
        }

        /// <summary>
        /// The full chosen path is kept in m_UploadPathText, while the text box shows a shortened
        /// form limited to UPLOAD_PATH_MAXLEN. The filter index is written back, so the next dialog
        /// opens on the same file type. Returns false on cancel and leaves both fields unchanged.
        /// </summary>
        public bool OpenUploadFileDialog()
        {
            SaveFileDialog d = new SaveFileDialog();
            d.InitialDirectory = CConfig.GetUploadPath();
            // The filter order sets the meaning of m_UploadFilterIndex. WinForms filter indexes
            // start at 1, so 1 is .bin and 4 is .srec.
            d.Filter = "Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.s19)|*.s19|S Files(*.srec)|*.srec";
            d.RestoreDirectory = true;
            d.FilterIndex = m_UploadFilterIndex;
            if (d.ShowDialog() == DialogResult.OK)
            {
                m_UploadPathText = d.FileName;
                textBoxUploadPath.Text = FilePathLengthProcess(m_UploadPathText, UPLOAD_PATH_MAXLEN);
                m_UploadFilterIndex = d.FilterIndex;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Unlike the upload dialog, this one returns nothing. A cancel leaves the stored path, the
        /// displayed text and the filter index as they were.
        /// </summary>
        public void OpenOptionFileDialog()
        {
            OpenFileDialog d = new OpenFileDialog();
            d.InitialDirectory = CConfig.GetDownloadUserSystemDataFilePath();
            d.Filter = "All FIles(*.*)|*.*|Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.srec,*.s19)|*.srec;*.s19";
            d.RestoreDirectory = true;
            d.FilterIndex = m_UserSystemDataFilterIndex;
            if (d.ShowDialog() == DialogResult.OK)
            {
                m_UserSystemDataPathText = d.FileName;
                textBoxUserSystemDataPath.Text = FilePathLengthProcess(m_UserSystemDataPathText, USERSYSTEMDATA_PATH_MAXLEN);
                m_UserSystemDataFilterIndex = d.FilterIndex;
            }
        }

        /// <summary>
        /// The sector mapping dialog opens only after an upload file has been chosen. It receives
        /// the SLIB sectors and status last read by a GetSlibStatus method, or -1 and 2 when no
        /// read has succeeded.
        /// </summary>
        private void buttonDlgUpload_Click(object sender, EventArgs e)
        {
            if (!OpenUploadFileDialog())
                return;
            FormFlashMapping formFlashMapping = new FormFlashMapping(m_obBootLoader, FormFlashMapping.FormType.UPLOAD, m_SlibStartSector, m_SlibStartDataSector, m_SlibEndSector, m_SlibStatus);
            formFlashMapping.ShowInTaskbar = false;
            formFlashMapping.Owner = this;
            formFlashMapping.ShowDialog();
        }

        private void buttonDlgUserSystemData_Click(object sender, EventArgs e)
        {
            SaveConfigs();
            OpenOptionFileDialog();
        }

        /// <summary>
        /// CheckedChanged fires for the radio that loses its check as well as the one that gains
        /// it. SaveConfigs therefore runs for both, but only the newly checked operation runs its
        /// Init method. The handlers below follow the same pattern.
        /// </summary>
        private void radioButtonErase_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();
            if (!radioButtonErase.Checked)
                return;
            InitErase();
        }

        private void radioButtonDownload_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();
            if (!radioButtonDownload.Checked)
                return;
            InitDownLoad();
        }

        private void radioButton_DisableSlib_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();
            if (!radioButton_DisableSlib.Checked)
                return;
            InitSlib();
        }

        private void radioButtonUpload_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();
            if (!radioButtonUpload.Checked)
                return;
            InitUpload();
        }

        private void radioButtonProtection_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();
            if (!radioButtonProtection.Checked)
                return;
            InitProtection();
        }

        private void radioButtonEditUserSystemData_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();
            if (!radioButtonEditUserSystemData.Checked)
                return;
            InitUserSystemData();
        }

        /// <summary>
        /// Without a bootloader object there is no device mapping to show, so the click does
        /// nothing.
        /// </summary>
        private void buttonDlgErase_Click(object sender, EventArgs e)
        {
            if (m_obBootLoader == null)
                return;
            FormFlashMapping formFlashMapping = new FormFlashMapping(m_obBootLoader, FormFlashMapping.FormType.ERASE, m_SlibStartSector, m_SlibStartDataSector, m_SlibEndSector, m_SlibStatus);
            formFlashMapping.ShowInTaskbar = false;
            formFlashMapping.Owner = this;
            formFlashMapping.ShowDialog();
        }

        private void buttonDLGBlockErase_Click(object sender, EventArgs e)
        {
            if (m_obBootLoader == null)
                return;
            FormFlashMapping formFlashMapping = new FormFlashMapping(m_obBootLoader, FormFlashMapping.FormType.BLOCKERASE, m_SlibStartSector, m_SlibStartDataSector, m_SlibEndSector, m_SlibStatus);
            formFlashMapping.ShowInTaskbar = false;
            formFlashMapping.Owner = this;
            formFlashMapping.ShowDialog();
        }

        /// <summary>
        /// These three radios pick the erase scope. Whole chip disables both detail buttons; sector
        /// selection enables only the sector dialog; block selection enables only the block dialog.
        /// </summary>
        private void radioButtonAll_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonAll.Checked)
                return;
            buttonDlgErase.Enabled = false;
            buttonDLGBlockErase.Enabled = false;
        }

        private void radioButtonSelection_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButtonSelection.Checked)
                return;
            buttonDlgErase.Enabled = true;
            buttonDLGBlockErase.Enabled = false;
        }

        private void radioButton_SelectBlock_CheckedChanged(object sender, EventArgs e)
        {
            if (!radioButton_SelectBlock.Checked)
                return;
            buttonDlgErase.Enabled = false;
            buttonDLGBlockErase.Enabled = true;
        }

        private void buttonDlgProtection_Click(object sender, EventArgs e)
        {
            if (m_obBootLoader == null)
                return;
            // The protection dialog gets zeros instead of the stored SLIB sectors and status.
            FormFlashMapping formFlashMapping = new FormFlashMapping(m_obBootLoader, FormFlashMapping.FormType.ERASEPROGRAMPROTECTION, 0, 0, 0, 0);
            formFlashMapping.ShowInTaskbar = false;
            formFlashMapping.Owner = this;
            formFlashMapping.ShowDialog();
        }

        private void radioButtonFWCRC_CheckedChanged(object sender, EventArgs e)
        {
            SaveConfigs();
            if (!radioButtonFWCRC.Checked)
                return;
            InitFWCRC();
        }

        /// <summary>
        /// Setting Handled to true drops the key. The character is upper-cased before the lookup,
        /// so 'a' becomes 'A' and is accepted, while 'g' becomes 'G', is not found and is rejected.
        /// Backspace stays allowed so the user can still delete.
        /// </summary>
        private void textBoxFillData_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = "0123456789ABCDEFabcdef\b".IndexOf(char.ToUpper(e.KeyChar)) < 0;
        }

        /// <summary>
        /// Clicking shows the full stored path for reading or copying. Leaving the box shortens it
        /// again to the display limit.
        /// </summary>
        private void textBoxUserSystemDataPath_MouseClick(object sender, MouseEventArgs e)
        {
            textBoxUserSystemDataPath.Text = m_UserSystemDataPathText;
        }

        private void textBoxUserSystemDataPath_MouseLeave(object sender, EventArgs e)
        {
            textBoxUserSystemDataPath.Text = FilePathLengthProcess(m_UserSystemDataPathText, USERSYSTEMDATA_PATH_MAXLEN);
        }

        private void textBoxUploadPath_MouseClick(object sender, MouseEventArgs e)
        {
            textBoxUploadPath.Text = m_UploadPathText;
        }

        private void textBoxUploadPath_MouseLeave(object sender, EventArgs e)
        {
            textBoxUploadPath.Text = FilePathLengthProcess(m_UploadPathText, UPLOAD_PATH_MAXLEN);
        }

        /// <summary>
        /// All serial number address, step and current value controls follow the checkbox together.
        /// </summary>
        private void cbox_writeSN_CheckedChanged(object sender, EventArgs e)
        {
            if (cbox_writeSN.Checked)
            {
                labeladdr1.Enabled = true;
                labeladdr2.Enabled = true;
                textBox_SNAddr.Enabled = true;
                labelstep1.Enabled = true;
                labelstep2.Enabled = true;
                textBox_SNStep.Enabled = true;
                labelcurrentsn1.Enabled = true;
                labelcurrentsn2.Enabled = true;
                textBox_SNNum.Enabled = true;
            }
            else
            {
                labeladdr1.Enabled = false;
                labeladdr2.Enabled = false;
                textBox_SNAddr.Enabled = false;
                labelstep1.Enabled = false;
                labelstep2.Enabled = false;
                textBox_SNStep.Enabled = false;
                labelcurrentsn1.Enabled = false;
                labelcurrentsn2.Enabled = false;
                textBox_SNNum.Enabled = false;
            }
        }

        /// <summary>
        /// Fills the start, start data and end sector combo boxes from the device's flash mapping.
        /// Each list is filled only while it is empty, so later calls keep the existing entries and
        /// only the label text is refreshed. Entries read "Sector&lt;n&gt;--0x&lt;address in
        /// hex&gt;". For example, sector number 4 at address 4096 gives "Sector4--0x1000".
        /// </summary>
        private void InitSlibSector()
        {
            int sectorNumber = 0;
            int sectorOffset = 0;
            ShareParameter.MCUSERIALS mcuSerials = m_obBootLoader.m_ObDevice.m_MCUSerials;
            switch (mcuSerials)
            {
                case ShareParameter.MCUSERIALS.AT32F421:
                case ShareParameter.MCUSERIALS.AT32F425:
                case ShareParameter.MCUSERIALS.AT32L021:
                case ShareParameter.MCUSERIALS.AT32F435:
                case ShareParameter.MCUSERIALS.AT32F437:
                case ShareParameter.MCUSERIALS.AT32F423:
                case ShareParameter.MCUSERIALS.AT32A423:
                case ShareParameter.MCUSERIALS.AT32F405:
                case ShareParameter.MCUSERIALS.AT32F402:
                case ShareParameter.MCUSERIALS.AT32F490:
                case ShareParameter.MCUSERIALS.AT32F455:
                case ShareParameter.MCUSERIALS.AT32F456:
                case ShareParameter.MCUSERIALS.AT32F457:
                case ShareParameter.MCUSERIALS.AT32M412:
                case ShareParameter.MCUSERIALS.AT32M416:
                case ShareParameter.MCUSERIALS.AT32G412:
                case ShareParameter.MCUSERIALS.AT32F422:
                case ShareParameter.MCUSERIALS.AT32F426:
                    label_StartDataSector.Text = CInfoStringName.GetInfoString("Info_SLIB_BEGINSECTOR_MESSAGE1");
                    break;
                default:
                    label_StartDataSector.Text = CInfoStringName.GetInfoString("Info_SLIB_BEGINSECTOR_MESSAGE2");
                    break;
            }
            // The offset is the number given to the first listed sector. For the series in this
            // list it is 0. For every other series it is 4 when the device sector size is 1024 and
            // 2 otherwise, so the entries start at "Sector4" or "Sector2".
            switch (mcuSerials)
            {
                case ShareParameter.MCUSERIALS.AT32F421:
                case ShareParameter.MCUSERIALS.AT32F425:
                case ShareParameter.MCUSERIALS.AT32L021:
                case ShareParameter.MCUSERIALS.AT32F435:
                case ShareParameter.MCUSERIALS.AT32F437:
                case ShareParameter.MCUSERIALS.AT32F423:
                case ShareParameter.MCUSERIALS.AT32A423:
                case ShareParameter.MCUSERIALS.AT32F405:
                case ShareParameter.MCUSERIALS.AT32F402:
                case ShareParameter.MCUSERIALS.AT32F490:
                case ShareParameter.MCUSERIALS.AT32F455:
                case ShareParameter.MCUSERIALS.AT32F456:
                case ShareParameter.MCUSERIALS.AT32F457:
                case ShareParameter.MCUSERIALS.AT32M412:
                case ShareParameter.MCUSERIALS.AT32M416:
                case ShareParameter.MCUSERIALS.AT32G412:
                case ShareParameter.MCUSERIALS.AT32F422:
                case ShareParameter.MCUSERIALS.AT32F426:
                case ShareParameter.MCUSERIALS.AT32F403E:
                case ShareParameter.MCUSERIALS.AT32F407E:
                    sectorOffset = 0;
                    break;
                default:
                    sectorOffset = m_obBootLoader.m_ObDevice.m_ISectorSize != 1024U ? 2 : 4;
                    break;
            }
            // The numbering is reset to the offset before each list, so the same flash sector gets
            // the same number in all three combo boxes.
            sectorNumber = sectorOffset;
            if (comboBox_StartSector.Items.Count == 0)
            {
                foreach (MAPPINGSECTOR mappingsector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
                {
                    bool endOfRange = false;
                    // The listed series keep every mapping sector. Any other series skips sectors
                    // whose start address is at or below 134220800, and for AT32F413, AT32F403A,
                    // AT32F407 and AT32A403A it stops at a sector-size-dependent address limit.
                    // Skipped sectors do not advance the numbering.
                    switch (mcuSerials)
                    {
                        case ShareParameter.MCUSERIALS.AT32F421:
                        case ShareParameter.MCUSERIALS.AT32F435:
                        case ShareParameter.MCUSERIALS.AT32F437:
                        case ShareParameter.MCUSERIALS.AT32F425:
                        case ShareParameter.MCUSERIALS.AT32L021:
                        case ShareParameter.MCUSERIALS.AT32A423:
                        case ShareParameter.MCUSERIALS.AT32F405:
                        case ShareParameter.MCUSERIALS.AT32F402:
                        case ShareParameter.MCUSERIALS.AT32F490:
                        case ShareParameter.MCUSERIALS.AT32F455:
                        case ShareParameter.MCUSERIALS.AT32F456:
                        case ShareParameter.MCUSERIALS.AT32F457:
                        case ShareParameter.MCUSERIALS.AT32M412:
                        case ShareParameter.MCUSERIALS.AT32M416:
                        case ShareParameter.MCUSERIALS.AT32G412:
                        case ShareParameter.MCUSERIALS.AT32F422:
                        case ShareParameter.MCUSERIALS.AT32F426:
                            break;
                        default:
                            if (mappingsector.dwStartAddress <= 134220800U)
                                continue;
                            if (mappingsector.dwSectorSize == 1024U)
                                endOfRange = mappingsector.dwStartAddress >= 134282240U && mcuSerials == ShareParameter.MCUSERIALS.AT32F413 || mappingsector.dwStartAddress >= 134347776U && (mcuSerials == ShareParameter.MCUSERIALS.AT32F403A || mcuSerials == ShareParameter.MCUSERIALS.AT32F407 || mcuSerials == ShareParameter.MCUSERIALS.AT32A403A);
                            else
                                endOfRange = mappingsector.dwStartAddress >= 134281216U && mcuSerials == ShareParameter.MCUSERIALS.AT32F413 || mappingsector.dwStartAddress >= 134347776U && (mcuSerials == ShareParameter.MCUSERIALS.AT32F403A || mcuSerials == ShareParameter.MCUSERIALS.AT32F407 || mcuSerials == ShareParameter.MCUSERIALS.AT32A403A);
                            break;
                    }
                    if (endOfRange)
                        break;
                    comboBox_StartSector.Items.Add("Sector" + sectorNumber.ToString() + "--0x" + mappingsector.dwStartAddress.ToString("X"));
                    ++sectorNumber;
                }
                // Index -1 clears the selection, so nothing appears chosen until a status read
                // selects an entry.
                comboBox_StartSector.SelectedIndex = -1;
            }
            sectorNumber = sectorOffset;
            if (comboBox_StartDataSector.Items.Count == 0)
            {
                foreach (MAPPINGSECTOR mappingsector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
                {
                    bool endOfRange = false;
                    switch (mcuSerials)
                    {
                        case ShareParameter.MCUSERIALS.AT32F421:
                        case ShareParameter.MCUSERIALS.AT32F435:
                        case ShareParameter.MCUSERIALS.AT32F437:
                        case ShareParameter.MCUSERIALS.AT32F425:
                        case ShareParameter.MCUSERIALS.AT32L021:
                        case ShareParameter.MCUSERIALS.AT32F423:
                        case ShareParameter.MCUSERIALS.AT32A423:
                        case ShareParameter.MCUSERIALS.AT32F405:
                        case ShareParameter.MCUSERIALS.AT32F402:
                        case ShareParameter.MCUSERIALS.AT32F490:
                        case ShareParameter.MCUSERIALS.AT32F455:
                        case ShareParameter.MCUSERIALS.AT32F456:
                        case ShareParameter.MCUSERIALS.AT32F457:
                        case ShareParameter.MCUSERIALS.AT32M412:
                        case ShareParameter.MCUSERIALS.AT32M416:
                        case ShareParameter.MCUSERIALS.AT32G412:
                        case ShareParameter.MCUSERIALS.AT32F422:
                        case ShareParameter.MCUSERIALS.AT32F426:
                            break;
                        default:
                            if (mappingsector.dwStartAddress <= 134220800U)
                                continue;
                            if (mappingsector.dwSectorSize == 1024U)
                                endOfRange = mappingsector.dwStartAddress >= 134282240U && mcuSerials == ShareParameter.MCUSERIALS.AT32F413 || mappingsector.dwStartAddress >= 134347776U && (mcuSerials == ShareParameter.MCUSERIALS.AT32F403A || mcuSerials == ShareParameter.MCUSERIALS.AT32F407 || mcuSerials == ShareParameter.MCUSERIALS.AT32A403A);
                            else
                                endOfRange = mappingsector.dwStartAddress >= 134281216U && mcuSerials == ShareParameter.MCUSERIALS.AT32F413 || mappingsector.dwStartAddress >= 134347776U && (mcuSerials == ShareParameter.MCUSERIALS.AT32F403A || mcuSerials == ShareParameter.MCUSERIALS.AT32F407 || mcuSerials == ShareParameter.MCUSERIALS.AT32A403A);
                            break;
                    }
                    if (endOfRange)
                        break;
                    comboBox_StartDataSector.Items.Add("Sector" + sectorNumber.ToString() + "--0x" + mappingsector.dwStartAddress.ToString("X"));
                    ++sectorNumber;
                }
                // "None" is appended as the last item only when real sectors exist. A status read
                // selects it when the chip reports the all-ones start data sector value.
                if (comboBox_StartDataSector.Items.Count > 0)
                    comboBox_StartDataSector.Items.Add("None");
                comboBox_StartDataSector.SelectedIndex = -1;
            }
            sectorNumber = sectorOffset;
            // An end list that is already filled ends the method, since it is the last of the
            // three lists.
            if (comboBox_EndSector.Items.Count != 0)
                return;
            foreach (MAPPINGSECTOR mappingsector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
            {
                bool endOfRange = false;
                switch (mcuSerials)
                {
                    case ShareParameter.MCUSERIALS.AT32F421:
                    case ShareParameter.MCUSERIALS.AT32F435:
                    case ShareParameter.MCUSERIALS.AT32F437:
                    case ShareParameter.MCUSERIALS.AT32F425:
                    case ShareParameter.MCUSERIALS.AT32L021:
                    case ShareParameter.MCUSERIALS.AT32F423:
                    case ShareParameter.MCUSERIALS.AT32A423:
                    case ShareParameter.MCUSERIALS.AT32F405:
                    case ShareParameter.MCUSERIALS.AT32F402:
                    case ShareParameter.MCUSERIALS.AT32F490:
                    case ShareParameter.MCUSERIALS.AT32F455:
                    case ShareParameter.MCUSERIALS.AT32F456:
                    case ShareParameter.MCUSERIALS.AT32F457:
                    case ShareParameter.MCUSERIALS.AT32M412:
                    case ShareParameter.MCUSERIALS.AT32M416:
                    case ShareParameter.MCUSERIALS.AT32G412:
                    case ShareParameter.MCUSERIALS.AT32F422:
                    case ShareParameter.MCUSERIALS.AT32F426:
                        break;
                    default:
                        if (mappingsector.dwStartAddress <= 134220800U)
                            continue;
                        if (mappingsector.dwSectorSize == 1024U)
                            endOfRange = mappingsector.dwStartAddress >= 134282240U && mcuSerials == ShareParameter.MCUSERIALS.AT32F413 || mappingsector.dwStartAddress >= 134347776U && (mcuSerials == ShareParameter.MCUSERIALS.AT32F403A || mcuSerials == ShareParameter.MCUSERIALS.AT32F407 || mcuSerials == ShareParameter.MCUSERIALS.AT32A403A);
                        else
                            endOfRange = mappingsector.dwStartAddress >= 134281216U && mcuSerials == ShareParameter.MCUSERIALS.AT32F413 || mappingsector.dwStartAddress >= 134347776U && (mcuSerials == ShareParameter.MCUSERIALS.AT32F403A || mcuSerials == ShareParameter.MCUSERIALS.AT32F407 || mcuSerials == ShareParameter.MCUSERIALS.AT32A403A);
                        break;
                }
                if (endOfRange)
                    break;
                comboBox_EndSector.Items.Add("Sector" + sectorNumber.ToString() + "--0x" + mappingsector.dwStartAddress.ToString("X"));
                ++sectorNumber;
            }
            comboBox_EndSector.SelectedIndex = -1;
        }

        private bool GetSlibStatus_OtherMcu()
        {
            if (m_obBootLoader == null)
                return false;
            // Every shown value is reset to "not available" before the read. A failed read
            // therefore returns false without leaving values from an earlier chip. m_SlibStatus
            // uses 0 for disabled, 1 for enabled and 2 for unknown.
            label_SlibStatusInfo.Text = "NA";
            label_SlibStatusInfo.ForeColor = Color.Black;
            m_SlibStatus = 2;
            label_SlibCount2.Text = "NA";
            m_SlibRemainTimes = 0;
            m_SlibStartSector = -1;
            comboBox_StartSector.SelectedIndex = -1;
            m_SlibStartDataSector = -1;
            comboBox_StartDataSector.SelectedIndex = -1;
            m_SlibEndSector = -1;
            comboBox_EndSector.SelectedIndex = -1;
            // A non-zero return from the library counts as a failed read, and the reset values
            // stay in place.
            if (ATBLLIB.ATBL_GetSlibStatus(m_obBootLoader.m_hHandle, out uint Status, out uint HoldSector, out uint Completeness_Code) != 0U)
                return false;
            // The remaining count is the 9-bit field at bits 16 to 24 of the completeness code, so
            // it ranges from 0 to 511.
            uint remainTimes = (Completeness_Code >> 16) & 511U;
            label_SlibCount2.Text = remainTimes.ToString();
            m_SlibRemainTimes = (int)remainTimes;
            // Bit 3 of the status word is the enable flag. When it is clear, the method returns
            // early and the three sector fields stay at -1.
            switch ((Status >> 3) & 1U)
            {
                case 0:
                    label_SlibStatusInfo.Text = CInfoStringName.GetInfoString("Info_Disable");
                    label_SlibStatusInfo.ForeColor = Color.Black;
                    m_SlibStatus = 0;
                    return true;
                case 1:
                    label_SlibStatusInfo.Text = CInfoStringName.GetInfoString("Info_Enable");
                    label_SlibStatusInfo.ForeColor = Color.Green;
                    m_SlibStatus = 1;
                    break;
                default:
                    label_SlibStatusInfo.Text = "NA";
                    label_SlibStatusInfo.ForeColor = Color.Black;
                    m_SlibStatus = 2;
                    return true;
            }
            // HoldSector packs three fields: bits 0 to 10 hold the start sector, bits 11 to 21 the
            // start data sector, and bits 22 to 31 the end sector. For example, 5 | (2047 << 11) |
            // (20 << 22) gives start 5, data 2047 (shown as "None") and end 20.
            uint startSector = HoldSector & 2047U;
            uint startDataSector = (HoldSector >> 11) & 2047U;
            uint endSector = (HoldSector >> 22) & 1023U;
            // The raw sector numbers are stored without the offset, and the flash mapping dialogs
            // receive these values.
            m_SlibStartSector = (int)startSector;
            m_SlibStartDataSector = (int)startDataSector;
            m_SlibEndSector = (int)endSector;
            uint sectorOffset = 0;
            // This offset must match the one InitSlibSector used to number the combo entries. On a
            // 1024-byte-sector AT32F413 it is 4, so a start sector of 5 selects combo index 1, the
            // "Sector5" entry.
            switch (m_obBootLoader.m_ObDevice.m_MCUSerials)
            {
                case ShareParameter.MCUSERIALS.AT32F403A:
                case ShareParameter.MCUSERIALS.AT32F407:
                case ShareParameter.MCUSERIALS.AT32A403A:
                case ShareParameter.MCUSERIALS.AT32F413:
                case ShareParameter.MCUSERIALS.AT32F415:
                case ShareParameter.MCUSERIALS.AT32WB415:
                    sectorOffset = m_obBootLoader.m_ObDevice.m_ISectorSize != 1024U ? 2U : 4U;
                    break;
                default:
                    sectorOffset = 0U;
                    break;
            }
            // The subtraction is unsigned. A sector number below the offset wraps around to a very
            // large value, fails the count check and clears the selection instead of throwing.
            uint startIndex = startSector - sectorOffset;
            if (startIndex >= 0U && startIndex < comboBox_StartSector.Items.Count)
                comboBox_StartSector.SelectedIndex = (int)startIndex;
            else
                comboBox_StartSector.SelectedIndex = -1;
            // 2047 fills the whole 11-bit field and selects the trailing "None" entry. If the list
            // is empty, Count - 1 is -1, which clears the selection.
            if (startDataSector == 2047U)
            {
                comboBox_StartDataSector.SelectedIndex = comboBox_StartDataSector.Items.Count - 1;
            }
            else
            {
                uint startDataIndex = startDataSector - sectorOffset;
                if (startDataIndex >= 0U && startDataIndex < comboBox_StartDataSector.Items.Count)
                    comboBox_StartDataSector.SelectedIndex = (int)startDataIndex;
                else
                    comboBox_StartDataSector.SelectedIndex = -1;
            }
            uint endIndex = endSector - sectorOffset;
            if (endIndex >= 0U && endIndex < comboBox_EndSector.Items.Count)
                comboBox_EndSector.SelectedIndex = (int)endIndex;
            else
                comboBox_EndSector.SelectedIndex = -1;
            return true;
        }

        /// <summary>
        /// Does the same as GetSlibStatus_OtherMcu, but uses the extended library call. That call
        /// reports the start data sector in its own word and uses 16-bit sector fields.
        /// </summary>
        private bool GetSlibStatus_F435F437()
        {
            if (m_obBootLoader == null)
                return false;
            label_SlibStatusInfo.Text = "NA";
            label_SlibStatusInfo.ForeColor = Color.Black;
            m_SlibStatus = 2;
            label_SlibCount2.Text = "NA";
            m_SlibRemainTimes = 0;
            m_SlibStartSector = -1;
            comboBox_StartSector.SelectedIndex = -1;
            m_SlibStartDataSector = -1;
            comboBox_StartDataSector.SelectedIndex = -1;
            m_SlibEndSector = -1;
            comboBox_EndSector.SelectedIndex = -1;
            // The reset above leaves "NA" and -1 values in place when this call fails.
            if (ATBLLIB.ATBL_GetSlibStatus_Ex(m_obBootLoader.m_hHandle, out uint Status, out uint HoldSector, out uint HoldDataSector, out uint Completeness_Code) != 0U)
                return false;
            uint remainTimes = (Completeness_Code >> 16) & 511U;
            label_SlibCount2.Text = remainTimes.ToString();
            m_SlibRemainTimes = (int)remainTimes;
            switch ((Status >> 3) & 1U)
            {
                case 0:
                    label_SlibStatusInfo.Text = CInfoStringName.GetInfoString("Info_Disable");
                    label_SlibStatusInfo.ForeColor = Color.Black;
                    m_SlibStatus = 0;
                    return true;
                case 1:
                    label_SlibStatusInfo.Text = CInfoStringName.GetInfoString("Info_Enable");
                    label_SlibStatusInfo.ForeColor = Color.Green;
                    m_SlibStatus = 1;
                    break;
                default:
                    label_SlibStatusInfo.Text = "NA";
                    label_SlibStatusInfo.ForeColor = Color.Black;
                    m_SlibStatus = 2;
                    return true;
            }
            // The start sector is the low 16 bits of HoldSector and the end sector the high 16
            // bits. The start data sector is the low 16 bits of HoldDataSector.
            uint startSector = HoldSector & ushort.MaxValue;
            uint startDataSector = HoldDataSector & ushort.MaxValue;
            uint endSector = (HoldSector >> 16) & ushort.MaxValue;
            m_SlibStartSector = (int)startSector;
            m_SlibStartDataSector = (int)startDataSector;
            m_SlibEndSector = (int)endSector;
            // The offset is fixed at 0 here, so each sector number is used directly as the combo
            // index. A number past the list length clears the selection.
            uint sectorOffset = 0;
            uint startIndex = startSector - sectorOffset;
            if (startIndex >= 0U && startIndex < comboBox_StartSector.Items.Count)
                comboBox_StartSector.SelectedIndex = (int)startIndex;
            else
                comboBox_StartSector.SelectedIndex = -1;
            // 65535, the all-ones 16-bit value, selects the trailing "None" entry, the same way
            // 2047 does in the 11-bit layout.
            if (startDataSector == 65535U)
            {
                comboBox_StartDataSector.SelectedIndex = comboBox_StartDataSector.Items.Count - 1;
            }
            else
            {
                uint startDataIndex = startDataSector - sectorOffset;
                if (startDataIndex >= 0U && startDataIndex < comboBox_StartDataSector.Items.Count)
                    comboBox_StartDataSector.SelectedIndex = (int)startDataIndex;
                else
                    comboBox_StartDataSector.SelectedIndex = -1;
            }
            uint endIndex = endSector - sectorOffset;
            if (endIndex >= 0U && endIndex < comboBox_EndSector.Items.Count)
                comboBox_EndSector.SelectedIndex = (int)endIndex;
            else
                comboBox_EndSector.SelectedIndex = -1;
            return true;
        }
    }
}
