/*
 * Validates the sector-protection (SLIB) settings and manages the multi-file download list on the
 * operation form. GetSlibStatus picks a status routine by MCU series, and DisableSlib and
 * EnableSlibParameterCheck check m_SlibStatus, the hex password box and the three sector combo
 * boxes before anything is sent to m_obBootLoader. SNAddressInSlibCheck, DownloadFileInSlibCheck
 * and GetNecessarySectorIndex turn target addresses into sector numbers through
 * FlashGetSectorIndex; the two checks reject any sector inside the inclusive range
 * m_SlibStartSector..m_SlibEndSector. The add and delete handlers keep listFileInfo,
 * m_listStartAddress and m_listFilePath aligned by index, and then rebuild the list view from
 * listFileInfo. The two EOPB0 checks compare byte 16 of a user system data file with the EOPB0
 * value read back from the device.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using System.Security.Cryptography;
using RenvaTix;

namespace ElroNex
{
    public partial class FormOperation : Form
    {
        #region 扇区保护

        //Get SLIB Status
        private bool GetSlibStatus()
        {
            // The series check only chooses a routine. AT32F435, AT32F437, AT32F403E and AT32F407E
            // use the _F435F437 variant, every other series uses _OtherMcu, and the result is
            // passed back unchanged.
            ShareParameter.MCUSERIALS mcuSeries = m_obBootLoader.m_ObDevice.m_MCUSerials;
            if (mcuSeries == ShareParameter.MCUSERIALS.AT32F435
                || mcuSeries == ShareParameter.MCUSERIALS.AT32F437
                || mcuSeries == ShareParameter.MCUSERIALS.AT32F403E
                || mcuSeries == ShareParameter.MCUSERIALS.AT32F407E)
            {
                return GetSlibStatus_F435F437();
            }
            else
            {
                return GetSlibStatus_OtherMcu();
            }
        }

        /// <summary>
        /// Disable Slib
        /// </summary>
        /// <returns>true Success;false failed</returns>
        private bool DisableSlib()
        {
            // Returns false with no message when there is no bootloader object, because every
            // later step goes through it.
            if (m_obBootLoader == null)
                return false;
            // Only a status other than 2 or 0 gets past this point. A status of 2 shows the
            // Info_Slib_Status_Null error, and 0 shows the already-disabled warning. Both return
            // false without contacting the device.
            if (m_SlibStatus == 2)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Status_Null"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (m_SlibStatus == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Hasbeen_Disable"),
                                               CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            // An empty password box is rejected first, so the hex conversions below never see
            // empty text.
            if (textBox_SlibPassword.Text == "")
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Password_Null"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The text is read as base-16, and the all-zeros and all-ones values are refused. For
            // example, "1234ABCD" gives 0x1234ABCD and passes, while "FFFFFFFF" or "0" shows the
            // input-error message.
            uint uiPasswordValue = ShareParameter.StringToUInt32(textBox_SlibPassword.Text, 16);
            if (uiPasswordValue == 0 || uiPasswordValue == 0xFFFFFFFF)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Password_InputError"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            CDisableSlib.CParameters parameters = new CDisableSlib.CParameters();
            // The value actually sent comes from this second parse, not from uiPasswordValue.
            // UInt32.Parse with HexNumber throws FormatException or OverflowException on text it
            // cannot read, so the box must hold plain hex digits that fit in 32 bits.
            parameters.m_uiPassword = UInt32.Parse(textBox_SlibPassword.Text, System.Globalization.NumberStyles.HexNumber);
            // True only means the request was handed to the bootloader; this method does not look
            // at any outcome of that call.
            m_obBootLoader.DisableSlib(parameters);
            return true;
        }
        /// <summary>
        /// Enable Slib Parameter Check
        /// </summary>
        /// <returns>true:check success;false failed</returns>
        private bool EnableSlibParameterCheck()
        {
            // This only validates and sends nothing. Status 2 is rejected as in DisableSlib, but
            // here 1 is the blocked value (already enabled) and 0 is allowed through.
            if (m_SlibStatus == 2)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Status_Null"),
                CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            else if (m_SlibStatus == 1)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_SLIB_HASBEEN_ENABLE_ERROR"),
                                               CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            if (textBox_SlibPassword.Text == "")
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Password_Null"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The password rules match DisableSlib: hex text that is non-empty and neither 0 nor
            // 0xFFFFFFFF.
            uint uiPasswordValue = ShareParameter.StringToUInt32(textBox_SlibPassword.Text, 16);
            if (uiPasswordValue == 0 || uiPasswordValue == 0xFFFFFFFF)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_Password_InputError"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // Each of the three combo boxes must have a selection (SelectedIndex not -1). The
            // error names the combo's label text so the user can see which one is blank.
            if (comboBox_StartSector.SelectedIndex == -1)
            {
                MessageBox.Show("\"" + label_StartSector.Text + "\" " + CInfoStringName.GetInfoString("Info_SLIB_SECTOR_ERROR"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (comboBox_StartDataSector.SelectedIndex == -1)
            {
                MessageBox.Show("\"" + label_StartDataSector.Text + "\" " + CInfoStringName.GetInfoString("Info_SLIB_SECTOR_ERROR"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            if (comboBox_EndSector.SelectedIndex == -1)
            {
                MessageBox.Show("\"" + label_EndSector.Text + "\" " + CInfoStringName.GetInfoString("Info_SLIB_SECTOR_ERROR"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // The ordering rules below compare combo positions, not sector numbers, so they assume
            // all three lists are in the same ascending order. The series listed here allow the
            // data-start sector to equal the start sector; every other series requires it to be
            // strictly greater.
            ShareParameter.MCUSERIALS mcuSeries = m_obBootLoader.m_ObDevice.m_MCUSerials;
            if (mcuSeries == ShareParameter.MCUSERIALS.AT32F421
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F425
               || mcuSeries == ShareParameter.MCUSERIALS.AT32L021
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F435
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F437
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F423
               || mcuSeries == ShareParameter.MCUSERIALS.AT32A423
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F405
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F402
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F490
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F455
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F456
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F457
               || mcuSeries == ShareParameter.MCUSERIALS.AT32M412
               || mcuSeries == ShareParameter.MCUSERIALS.AT32M416
               || mcuSeries == ShareParameter.MCUSERIALS.AT32G412
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F422
               || mcuSeries == ShareParameter.MCUSERIALS.AT32F426)
            {
                // When the last entry of the data-start combo is chosen, the data-start position
                // is not compared at all, and only start <= end is required.
                if (comboBox_StartDataSector.SelectedIndex == comboBox_StartDataSector.Items.Count - 1)
                {
                    if(comboBox_StartSector.SelectedIndex> comboBox_EndSector.SelectedIndex)
                    {
                        MessageBox.Show("\"" + label_EndSector.Text + "\" " + CInfoStringName.GetInfoString("Info_Slib_Enable_Compare_Error1") + " " + "\"" + label_StartSector.Text + "\"",
                                                           CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else
                {
                    // Otherwise start <= data start <= end must hold. For example, start 2, data
                    // 2, end 5 passes for these series.
                    if (comboBox_StartSector.SelectedIndex > comboBox_StartDataSector.SelectedIndex)
                    {
                        MessageBox.Show("\"" + label_StartDataSector.Text + "\" " + CInfoStringName.GetInfoString("Info_Slib_Enable_Compare_Error1") + " " + "\"" + label_StartSector.Text + "\"",
                                                           CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else if (comboBox_EndSector.SelectedIndex < comboBox_StartDataSector.SelectedIndex)
                    {
                        MessageBox.Show("\"" + label_EndSector.Text + "\" " + CInfoStringName.GetInfoString("Info_Slib_Enable_Compare_Error1") + " " + "\"" + label_StartDataSector.Text + "\"",
                                                           CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            else
            {
                // Same last-entry rule as above: only start <= end is checked.
                if (comboBox_StartDataSector.SelectedIndex == comboBox_StartDataSector.Items.Count - 1)
                {
                    if (comboBox_StartSector.SelectedIndex > comboBox_EndSector.SelectedIndex)
                    {
                        MessageBox.Show("\"" + label_EndSector.Text + "\" " + CInfoStringName.GetInfoString("Info_Slib_Enable_Compare_Error1") + " " + "\"" + label_StartSector.Text + "\"",
                                                           CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else
                {
                    // For the remaining series the start must be strictly before the data start,
                    // so start 2, data 2, end 5 fails here with the Compare_Error2 message,
                    // although the same values pass for the listed series.
                    if (comboBox_StartSector.SelectedIndex >= comboBox_StartDataSector.SelectedIndex)
                    {
                        MessageBox.Show("\"" + label_StartDataSector.Text + "\" " + CInfoStringName.GetInfoString("Info_Slib_Enable_Compare_Error2") + " " + "\"" + label_StartSector.Text + "\"",
                                                           CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    else if (comboBox_EndSector.SelectedIndex < comboBox_StartDataSector.SelectedIndex)
                    {
                        MessageBox.Show("\"" + label_EndSector.Text + "\" " + CInfoStringName.GetInfoString("Info_Slib_Enable_Compare_Error1") + " " + "\"" + label_StartDataSector.Text + "\"",
                                                           CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            

            // True means every selection and ordering rule held; the caller still has to issue the
            // enable itself.
            return true;
        }

        /// <summary>
        /// Returns true at once when SN writing is off, so the SN address box is only read when it
        /// is actually used.
        /// </summary>
        private bool SNAddressInSlibCheck()
        {
            if (cbox_writeSN.Checked == false)
            {
                return true;
            }
            if (textBox_SNAddr.Text == "")
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_SN_Null_Error"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            int flashSize = m_obBootLoader.m_ObDevice.m_IFlashSize;
            // The SN address box is read as hex. UInt32.Parse throws if the text is not plain hex
            // digits that fit in 32 bits.
            uint uiSnAddress = UInt32.Parse(textBox_SNAddr.Text, System.Globalization.NumberStyles.HexNumber);
            // The SN is treated as four bytes, start through start+3. Both ends are mapped to
            // sectors because the value can straddle a boundary. For example, with a sector size
            // of 0x800, 0x08000FFE is in sector 1 and 0x08001001 is in sector 2.
            uint uiSnAddressEnd = uiSnAddress + 3;

            int ndex = FlashGetSectorIndex(uiSnAddress, flashSize);
            // The protected range is inclusive at both ends. A hit on either end shows the same
            // message and returns false.
            if (ndex >= m_SlibStartSector && ndex <= m_SlibEndSector)
            {
                MessageBox.Show(cbox_writeSN.Text + " " + labeladdr1.Text + " " + CInfoStringName.GetInfoString("Info_Slib_OperateSector_InSlib"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            // The end byte is checked separately so an SN that starts just below the protected
            // range but ends inside it is still caught.
            ndex = FlashGetSectorIndex(uiSnAddressEnd, flashSize);
            if (ndex >= m_SlibStartSector && ndex <= m_SlibEndSector)
            {
                MessageBox.Show(cbox_writeSN.Text + " " + labeladdr1.Text + " " + CInfoStringName.GetInfoString("Info_Slib_OperateSector_InSlib"),
                                               CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// This only applies to AT32F403A, AT32F407 and AT32A403A when the user-system-data
        /// checkbox is ticked; every other case returns true.
        /// </summary>
        private bool ISWriteEOPB0_F403A()
        {
            ShareParameter.MCUSERIALS mcuSeries = m_obBootLoader.m_ObDevice.m_MCUSerials;
            if (mcuSeries == ShareParameter.MCUSERIALS.AT32F403A || mcuSeries == ShareParameter.MCUSERIALS.AT32F407 || mcuSeries == ShareParameter.MCUSERIALS.AT32A403A)
            {
                if (checkBoxUserSystemData.Checked == true)
                {
                    byte[] userSystemData = GetUserSystemDataFromFile(m_UserSystemDataPathText);
                    // A file that cannot be read returns false with no message from this method.
                    if (userSystemData == null)
                    {
                        return false;
                    }
                    // Reads the device's current user system data into m_ObUserSystemData, so the
                    // EOPB0 comparison below uses fresh values.
                    m_obBootLoader.GetUserSystemData();

                    // Only bit 0 is compared. For example, a file byte of 0x01 against a device
                    // EOPB0 of 0xFE gives 1 against 0, so the check fails.
                    if ((userSystemData[16] & 0x01) != (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x01))
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString("AT403A_EOPB0_Notset_Info"),
                        CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same flow as the F403A check, but for AT32F435 and AT32F437, with a multi-bit comparison
        /// whose width depends on m_IFlashSize.
        /// </summary>
        private bool ISWriteEOPB0_F435F437()
        {
            ShareParameter.MCUSERIALS mcuSeries = m_obBootLoader.m_ObDevice.m_MCUSerials;
            if (mcuSeries == ShareParameter.MCUSERIALS.AT32F435 || mcuSeries == ShareParameter.MCUSERIALS.AT32F437)
            {
                if (checkBoxUserSystemData.Checked == true)
                {
                    byte[] userSystemData = GetUserSystemDataFromFile(m_UserSystemDataPathText);
                    if (userSystemData == null)
                    {
                        return false;
                    }
                    m_obBootLoader.GetUserSystemData();
                    // Above 256 the low three bits of byte 16 are compared; otherwise only the low
                    // two bits are.
                    if (m_obBootLoader.m_ObDevice.m_IFlashSize > 256)//根据flash的大小来设置
                    {
                        // Values 0 to 5 must match exactly, while 6 and 7 count as equal to each
                        // other. For example, a file value of 6 against a device value of 7
                        // passes, but 5 against 4 fails.
                        if ((((userSystemData[16] & 0x07) == 0 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 0))
                            || ((userSystemData[16] & 0x07) == 1 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 1)
                            || ((userSystemData[16] & 0x07) == 2 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 2)
                            || ((userSystemData[16] & 0x07) == 3 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 3)
                            || ((userSystemData[16] & 0x07) == 4 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 4)
                            || ((userSystemData[16] & 0x07) == 5 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 5)
                            || ((userSystemData[16] & 0x07) == 6 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 6 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 7)
                            || ((userSystemData[16] & 0x07) == 7 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 6 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x07) != 7))
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("AT403A_EOPB0_Notset_Info"),
                            CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                    else
                    {
                        // In the two-bit case, 0 and 1 must match exactly, while 2 and 3 count as
                        // equal to each other. For example, a file value of 3 against a device
                        // value of 2 passes, but 3 against 1 fails.
                        if ((((userSystemData[16] & 0x03) == 0 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x03) != 0))
                            || ((userSystemData[16] & 0x03) == 1 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x03) != 1)
                            || ((userSystemData[16] & 0x03) == 2 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x03) != 2 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x03) != 3)
                            || ((userSystemData[16] & 0x03) == 3 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x03) != 2 && (m_obBootLoader.m_ObUserSystemData.EOPB0 & 0x03) != 3))
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("AT403A_EOPB0_Notset_Info"),
                            CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Index i is used for both listFileInfo and m_listStartAddress, so the check depends on
        /// the two lists staying the same length and in the same order.
        /// </summary>
        private bool DownloadFileInSlibCheck()
        {
            for (int i = 0; i < listFileInfo.Count; i++)
            {
                SFileInfo temFileInfo = listFileInfo[i];
                // A listed file that is missing on disk stops the whole check with a warning,
                // before any sector is mapped.
                if (string.IsNullOrEmpty(temFileInfo.FilePath) || (!File.Exists(temFileInfo.FilePath)))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Download_File"),
                                               CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                List<int> sectorIndexList = new List<int>();
                CProgramFile progFile = new CProgramFile();
                int iResult = progFile.Open(temFileInfo.FilePath, m_obBootLoader.m_ObDevice);
                if (iResult != CResult.SUCCESS)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iResult)),
                                                      CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                int elementCount = progFile.GetElementCount();
                int flashSize = m_obBootLoader.m_ObDevice.m_IFlashSize;
                // curaddress is the load address recorded when the file was added. For BIN files
                // it comes from the user's address dialog; for other formats it is the file's own
                // start address.
                uint curaddress = m_listStartAddress[i];
                uint fileStartAddress = 0;
                iResult = progFile.GetStartAddress(out fileStartAddress);
                if (iResult != CResult.SUCCESS)
                {
                    return false;
                }
                // The offset moves every element from the file's own base to the chosen load
                // address. Unsigned wraparound cancels out when it is added back, so a lower load
                // address also works. For example, with a file start of 0x08000000 and a load
                // address of 0x08004000, an element at 0x08000100 maps to 0x08004100.
                uint offsetaddress = curaddress - fileStartAddress;
                progFile.ResetElement();
                // GetElement is called elementCount times after ResetElement. Only each element's
                // start address is mapped to a sector, and null elements are skipped.
                for (int j = 0; j < elementCount; j++)
                {
                    CFiles.CImageElement progFileElement = progFile.GetElement();
                    if (progFileElement != null)
                    {
                        int isn = FlashGetSectorIndex(progFileElement.scElement.dwAddress + offsetaddress, flashSize);
                        sectorIndexList.Add(isn);
                    }
                }

                for (int j = 0; j < sectorIndexList.Count; j++)
                {
                    // Any sector of any file inside the inclusive protected range fails the check,
                    // and the message names that file's path.
                    if (sectorIndexList[j] >= m_SlibStartSector && sectorIndexList[j] <= m_SlibEndSector)
                    {
                        MessageBox.Show(temFileInfo.FilePath + " " + CInfoStringName.GetInfoString("Info_Slib_OperateSector_InSlib"),
                                                   CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
            }

            return true;
        }
        #endregion
       
        

        /// <summary>
        /// 根据扇区的地址得到扇区的序列号
        /// </summary>
        private int FlashGetSectorIndex(uint addr, int flashSize)
        {
            // Addresses from 0x08000000 up to 0x083FFFFF are divided by the device's
            // m_ISectorSize, which must be nonzero. For example, with a sector size of 0x800,
            // 0x08001000 gives sector 2.
            if (addr >= 0x8000000 && addr < 0x8400000)
            {
                return (int)((addr - 0x8000000) / (int)m_obBootLoader.m_ObDevice.m_ISectorSize);
            }
            else if (addr >= 0x8400000)//or bank3
            {
                // From 0x08400000 upward, fixed 0x1000-byte sectors are numbered from 32768 so
                // they cannot overlap the lower indexes. For example, 0x08402000 gives 32768 + 2 =
                // 32770.
                int n = (int)addr - 0x8400000;
                return 32768 + n / 0x1000;
            }
            // Addresses below 0x08000000 give -1, which is never inside a protected range made of
            // non-negative sector numbers.
            return -1;
        }

        #region 多路下载功能
        private void button_AddFile_Click(object sender, EventArgs e)
        {
            // The list holds at most ten files; an eleventh add is refused with a warning before
            // any dialog opens.
            if (listFileInfo.Count == 10)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("MultiFile_Max_Number_Info"),
                CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1, 0);
                return;
            }
            OpenFileDialog openDlg = new OpenFileDialog();
            openDlg.InitialDirectory = CConfig.GetDownloadPath();
            openDlg.Filter = "All FIles(*.*)|*.*|Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.srec,*.s19)|*.srec;*.s19";
            openDlg.RestoreDirectory = true;
            // The last chosen filter is stored in m_DownloadFilterIndex (see below), so the next
            // dialog opens with the same file type selected.
            openDlg.FilterIndex = m_DownloadFilterIndex;
            if (openDlg.ShowDialog() == DialogResult.OK)
            {
                m_DownloadFilterIndex = openDlg.FilterIndex;
                string filePath = openDlg.FileName;
                // fileName is the part after the last directory separator, extension included.
                string fileName = filePath.Substring(filePath.LastIndexOf(Path.DirectorySeparatorChar)).Substring(1);
                // The extension is checked on the upper-cased name, so "app.bin" and "APP.BIN"
                // both take the BIN path.
                string CopyFileType = fileName.ToUpper();
                SFileInfo FileInfo;
                FileInfo = new SFileInfo();
                FileInfo.FilePath = filePath;
                FileInfo.FileName = fileName;
                 uint loadaddress = 0;
                 // Only the last three characters are checked. A BIN file has no address of its
                 // own, so the user must supply one, and cancelling the address dialog abandons
                 // the add.
                 if (CopyFileType.Substring(CopyFileType.Length - 3, 3) == "BIN")
                {
                    BinFileAddressForm PathForm = new BinFileAddressForm(m_obBootLoader);
                    if (PathForm.ShowDialog() == DialogResult.OK)
                    {
                        // The dialog's address text is read as base-16. The same value goes into
                        // FileInfo.StartAddress (used by the list view) and loadaddress (saved in
                        // m_listStartAddress).
                        loadaddress = ShareParameter.StringToUInt32(PathForm.GetAddr(), 16);
                        FileInfo.StartAddress = loadaddress;
                    }
                    else
                    {
                        return;
                    }
                }
                 else
                 {
                     // Every non-BIN file is opened once just to read its start address, which
                     // becomes its load address. An open failure shows the result message and adds
                     // nothing.
                     loadaddress = 0;
                     CProgramFile progFile = new CProgramFile();
                     int iResult = progFile.Open(FileInfo.FilePath, m_obBootLoader.m_ObDevice);
                     if (iResult != CResult.SUCCESS)
                     {
                         MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iResult)),
                                                           CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                         return;
                     }
                     progFile.GetStartAddress(out loadaddress);
                 }
                // OpenDownloadFile fills FileInfo through ref. The file is only added if that
                // succeeds and MultiFileDownloadAddrCheck also accepts it.
                if (OpenDownloadFile(ref FileInfo) == true)
                {
                    if (MultiFileDownloadAddrCheck(FileInfo) == true)
                    {
                        // The three parallel lists are appended together so index i refers to the
                        // same file in each. listFileInfo must be updated before the UI rebuild,
                        // since the view is drawn from it.
                        listFileInfo.Add(FileInfo);
                        AddFileInfoToUIList(listFileInfo);
                        m_listStartAddress.Add(loadaddress);
                        m_listFilePath.Add(filePath);
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the first selected row. If nothing is selected, it deletes the last row, and
        /// with an empty list it does nothing.
        /// </summary>
        private void button_DeleteFile_Click(object sender, EventArgs e)
        {
            int deleteindex = -1;
            for (int i = 0; i < listView_MultiFileList.Items.Count; i++)
            {
                if (listView_MultiFileList.Items[i].Selected == true)
                {
                    deleteindex = i;
                    break;
                }
            }

            if (deleteindex == -1 && listView_MultiFileList.Items.Count > 0)
            {
                deleteindex = listView_MultiFileList.Items.Count-1;
            }

            if (deleteindex >= 0)
            {
                // The same index is removed from all three parallel lists. This works because the
                // view rows are built in listFileInfo order, so row i is file i.
                listFileInfo.RemoveAt(deleteindex);
                m_listStartAddress.RemoveAt(deleteindex);
                m_listFilePath.RemoveAt(deleteindex);
                AddFileInfoToUIList(listFileInfo);
            }
        }

        /// <summary>
        /// Rebuilds the view from scratch: a 1-based row number, the file name, the size, and an
        /// address text whose form depends on the file extension.
        /// </summary>
        private void AddFileInfoToUIList(List<SFileInfo> listFileInfo)
        {
            listView_MultiFileList.Items.Clear();
            // flag is shared across all files, so one file whose parts have a gap switches the
            // whole view to the wider address column.
            bool flag = false;
            for (int i = 0; i < listFileInfo.Count; i++)
            {
                SFileInfo temFileInfo = listFileInfo[i];
                ListViewItem item = new ListViewItem();
                item.UseItemStyleForSubItems = false;
                item.SubItems.Add(temFileInfo.FileName);
                int size = temFileInfo.FileSize;
                item.SubItems.Add(size.ToString());
                string CopyFileType = temFileInfo.FileName.ToUpper();
                // HEX and S19 are matched by their last three characters and SREC by its last
                // four. Any other extension except BIN gets no address column text.
                if ((CopyFileType.Substring(CopyFileType.Length - 3, 3) == "HEX") || CopyFileType.Substring(CopyFileType.Length - 3, 3) == "S19" || CopyFileType.Substring(CopyFileType.Length - 4, 4) == "SREC")
                {
                    string str = string.Empty;
                    uint startAddrs = 0;
                    uint endAddrs = 0;
                    // partInfo[0] is read first, so a HEX or S record entry must have at least one
                    // part by this point.
                    startAddrs = temFileInfo.partInfo[0].PartStartAddress;
                    for (int j = 0; j < temFileInfo.partInfo.Count; j++)
                    {
                        if ((j + 1) != temFileInfo.partInfo.Count)
                        {
                            // Adjacent parts are merged when one part's start plus size equals the
                            // next part's start; a gap ends the current range and adds a comma.
                            // For example, parts at 0x08000000 (size 0x100) and 0x08001000 (end
                            // 0x0800107F) give "08000000-080000FF,08001000-0800107F".
                            if ((temFileInfo.partInfo[j].PartStartAddress + temFileInfo.partInfo[j].PartSize) != temFileInfo.partInfo[j + 1].PartStartAddress)
                            {
                                endAddrs = temFileInfo.partInfo[j].PartEndAddress;
                                str = str + startAddrs.ToString("X8") + "-" + endAddrs.ToString("X8") + ",";
                                startAddrs = temFileInfo.partInfo[j + 1].PartStartAddress;
                                flag = true;
                            }
                        }
                        else
                        {
                            // The last part always closes the open range with its PartEndAddress
                            // and adds no trailing comma.
                            endAddrs = temFileInfo.partInfo[j].PartEndAddress;
                            str = str + startAddrs.ToString("X8") + "-" + endAddrs.ToString("X8");
                        }
                    }
                    item.SubItems.Add(str);
                }
                else if (CopyFileType.Substring(CopyFileType.Length - 3, 3) == "BIN")
                {
                    // A BIN file covers StartAddress through StartAddress + size − 1. For example,
                    // 0x08004000 with 0x200 bytes is shown as "08004000--080041FF", with a double
                    // dash.
                    uint endAddrs = temFileInfo.StartAddress + (uint)(temFileInfo.FileSize) - 1;
                    item.SubItems.Add(temFileInfo.StartAddress.ToString("X8") + "--" + endAddrs.ToString("X8"));
                }
                // The number is set from the row count before the item is added, so rows are
                // numbered 1, 2, 3 and so on.
                item.SubItems[0].Text = (listView_MultiFileList.Items.Count + 1).ToString();
                listView_MultiFileList.Items.Add(item);
            }
            if (flag)
            {
                // Widths are scaled from a 460-unit layout (40+110+70+260 here, 40+200+70+150
                // below, both 460). For example, a 920-pixel view doubles each width, giving 80,
                // 220, 140 and 520 pixels here.
                listView_MultiFileList.Columns[0].Width = (int)((listView_MultiFileList.Width * 1.0 / 460) * 40);//序号
                listView_MultiFileList.Columns[1].Width = (int)((listView_MultiFileList.Width * 1.0 / 460) * 110);//文件类型
                listView_MultiFileList.Columns[2].Width = (int)((listView_MultiFileList.Width * 1.0 / 460) * 70);//文件大小
                listView_MultiFileList.Columns[3].Width = (int)((listView_MultiFileList.Width * 1.0 / 460) * 260);//地址
            }
            else
            {
                listView_MultiFileList.Columns[0].Width = (int)((listView_MultiFileList.Width * 1.0 / 460) * 40);//序号
                listView_MultiFileList.Columns[1].Width = (int)((listView_MultiFileList.Width * 1.0 / 460) * 200);//文件类型
                listView_MultiFileList.Columns[2].Width = (int)((listView_MultiFileList.Width * 1.0 / 460) * 70);//文件大小
                listView_MultiFileList.Columns[3].Width = (int)((listView_MultiFileList.Width * 1.0 / 460) * 150);//地址
            }
        }
        #endregion
        /// <summary>
        /// When ThreadDisplay is true, every message box gets
        /// MessageBoxOptions.ServiceNotification; otherwise no options are set.
        /// </summary>
        public static bool OpenDownloadFile(ref SFileInfo tempFileinfo, bool ThreadDisplay = false)
        {
            MessageBoxOptions messageBoxOptions = 0;
            if (ThreadDisplay == true)
            {
                messageBoxOptions = MessageBoxOptions.ServiceNotification;
            }
            // FileOperation.OpenFile fills tempFileinfo through ref. Only the three listed error
            // codes return false; any other result, including unlisted codes, counts as success.
            int iResult = FileOperation.OpenFile(ref tempFileinfo);
            if (iResult == FileOperation.FILE_OPEN_NOT_EXISTS_ERROR)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Files_Empty"),
                    CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, messageBoxOptions);
                return false;
            }
            else if (iResult == FileOperation.FILE_OPEN_EMPTY_ERROR)
            {
                MessageBox.Show(tempFileinfo.FilePath + " " + CInfoStringName.GetInfoString("File_Empty_Error_Info"),
                   CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, messageBoxOptions);
                return false;
            }
            else if (iResult == FileOperation.FILE_OPEN_FORMAT_ERROR)
            {
                MessageBox.Show(tempFileinfo.FilePath + " " + CInfoStringName.GetInfoString("Info_Files_BADFORMAT"),
                                                       CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, messageBoxOptions);
                return false;
            }
            else
            {
                return true;
            }
        }
        


        /// <summary>
        /// Returns the distinct sectors touched by the file's elements once moved to
        /// uiStartAddress, in order of first appearance. Returns null if the file cannot be opened,
        /// its start address cannot be read, or the device or its mapping is missing.
        /// </summary>
        private int[] GetNecessarySectorIndex(string strFilePath,uint uiStartAddress)
        {
            List<int> sectorIndexList = new List<int>();
            int[] sectorIndex = null;
            CProgramFile progFile = new CProgramFile();
            int iResult = progFile.Open(strFilePath, m_obBootLoader.m_ObDevice);
            if (iResult != CResult.SUCCESS)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iResult)),
                    CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return sectorIndex;
            }
            uint uiOrigFileStartAddr = 0;
            iResult = progFile.GetStartAddress(out uiOrigFileStartAddr);
            if (iResult != CResult.SUCCESS)
            {
                return sectorIndex;
            }
            // As in DownloadFileInSlibCheck, the unsigned offset moves each element from the
            // file's own base to uiStartAddress, and wraparound cancels out when it is added back.
            uint uiOffset = uiStartAddress - uiOrigFileStartAddr;
            int elementCount = progFile.GetElementCount();
            if (m_obBootLoader == null || m_obBootLoader.m_ObDevice == null || m_obBootLoader.m_ObDevice.m_CMapping == null)
            {
                return null;
            }
            progFile.ResetElement();
            for (int i = 0; i < elementCount; i++)
            {
                CFiles.CImageElement progFileElement = progFile.GetElement();
                if (progFileElement != null)
                {
                    int isn = 0;
                    isn = FlashGetSectorIndex(progFileElement.scElement.dwAddress + uiOffset, m_obBootLoader.m_ObDevice.m_IFlashSize);
                    sectorIndexList.Add(isn);
                }
            }
            // Duplicates are dropped while keeping first-seen order. For example, elements in
            // sectors 0, 0, 1, 3, 1 give [0, 1, 3].
            List<int> finalSectorIndexList = new List<int>();
            foreach (int sectorIndexTemp in sectorIndexList)
            {
                if (!finalSectorIndexList.Contains(sectorIndexTemp))
                {
                    finalSectorIndexList.Add(sectorIndexTemp);
                }
            }

            sectorIndex = finalSectorIndexList.ToArray();


            return sectorIndex;
        }
    }
}
