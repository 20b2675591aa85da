/*
 * Implements the operation-form actions that run against a connected device: download, upload,
 * firmware CRC, flash CRC, SPIM remap and enable, and read/write protection. It also saves the
 * form's settings and handles the Back and Close buttons. Each action checks m_obBootLoader, then
 * validates the UI controls and shared form fields such as m_listFilePath, m_listStartAddress,
 * m_SlibStatus and the bank3 fields, stopping with false at the first failed check. When every
 * check passes, it builds a fresh parameter object and hands it to one m_obBootLoader call.
 * SaveConfigs copies the current control state into CConfig and persists it; both button handlers
 * call it before leaving the form.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using RenvaTix;

namespace ElroNex
{
    public partial class FormOperation : Form
    {
        /// <summary>
        /// Runs the pre-download checks in a fixed order and returns false at the first one that
        /// fails, so later checks never see a state an earlier check rejected. It then translates
        /// the form's controls into a CDownload.CParameters object and passes it to
        /// m_obBootLoader.DownloadToDevice. A true result means validation passed and the call was
        /// issued; no result from that call is read here.
        /// </summary>
        private bool DownloadToDevice()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            if (!DownloadFileAndSNCheck())
            {
                return false;
            }

            if (!UserSystemDataFileCheck())
            {
                return false;
            }

            if (!FAPMessageContinue())
            {
                return false;
            }

            // Jump after download is refused whenever FAP will be applied, whether FAP is set
            // inside the file or requested by the checkbox; this test comes before the conflict
            // test, so FAP plus Jump reports the jump error first.
            if ((FAPStatusInFile() || this.checkBoxEnableFAP.Checked) && (this.checkBoxJump.Checked == true)) 
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_FAP_Jump_Error"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // FAP may come from only one source: asking for it through the checkbox while the file
            // already carries it is rejected.
            if (FAPStatusInFile() && this.checkBoxEnableFAP.Checked)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_FAP_Conflict_Error"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            if (!FAPLevelWarning())
            {
                return false;
            }

            // SLIB parameters are validated only when the user asked to enable SLIB; otherwise the
            // SLIB text fields are not checked here, though later code still reads them only under
            // the same checkbox.
            if (this.checkBox_EnableSlib.Checked == true && !EnableSlibParameterCheck())
            {
                return false;
            }

            // The SLIB checks run only when m_SlibStatus is 1; any other status skips them. The
            // checks on file and SN placement inside SLIB come before the EOPB0 checks in the next
            // block.
            if (m_SlibStatus == 1) // SLIB-unloaded
            {
                if (!DownloadFileInSlibCheck())
                {
                    return false;
                }

                if (!SNAddressInSlibCheck())
                {
                    return false;
                }
            }

            if (m_SlibStatus == 1) // SLIB-unloaded
            {
                if (!ISWriteEOPB0_F403A())
                {
                    return false;
                }

                if (!ISWriteEOPB0_F435F437())
                {
                    return false;
                }
            }

            // Download
            CDownload.CParameters obDownloadParameters = new CDownload.CParameters(); // rebuild the Parameter-struct everytime when needed

            // The path list is passed alongside m_listStartAddress, which is indexed in parallel,
            // so the two lists are expected to have matching counts and order.
            obDownloadParameters.m_strDownPathFile = m_listFilePath;

            // Erase combo index 0 maps to NECESSARY, 1 to NONE and 2 to GLOBAL; any other index,
            // including -1 for no selection, falls back to NECESSARY.
            if (comboBox_EraseOption.SelectedIndex == 0)
            {
                obDownloadParameters.m_enEraseMode = CDownload.CParameters.EraseMode.NECESSARY;
            }
            else if (comboBox_EraseOption.SelectedIndex == 1)
            {
                obDownloadParameters.m_enEraseMode = CDownload.CParameters.EraseMode.NONE;
            }
            else if (comboBox_EraseOption.SelectedIndex == 2)
            {
                obDownloadParameters.m_enEraseMode = CDownload.CParameters.EraseMode.GLOBAL;
            }
            else
            {
                obDownloadParameters.m_enEraseMode = CDownload.CParameters.EraseMode.NECESSARY;
            }

            obDownloadParameters.m_uiStartAddress = m_listStartAddress;

            obDownloadParameters.m_bOptimize = checkBoxOptimize.Checked;
            obDownloadParameters.m_bJump = checkBoxJump.Checked;
            obDownloadParameters.m_bVerify = checkBoxVerify.Checked;

            // When user system data is not requested, the array is set to null explicitly so the
            // parameter object never carries data from an unchecked option.
            if (checkBoxUserSystemData.Checked)
            {
                obDownloadParameters.m_UserSystemDataArray = GetUserSystemDataFromFile(m_UserSystemDataPathText);
            }
            else
            {
                obDownloadParameters.m_UserSystemDataArray = null;
            }

            obDownloadParameters.m_bWriteSN = this.cbox_writeSN.Checked;
            // SN address, starting number and step are parsed as hexadecimal with no prefix, so
            // "1000" means 0x1000; uint.Parse throws on empty or non-hex text, and nothing in this
            // method catches it.
            obDownloadParameters.m_uiSNAddress = uint.Parse(this.textBox_SNAddr.Text, NumberStyles.HexNumber);
            obDownloadParameters.m_uiSNNumber = uint.Parse(this.textBox_SNNum.Text, NumberStyles.HexNumber);
            obDownloadParameters.m_uiSNStep = uint.Parse(this.textBox_SNStep.Text, NumberStyles.HexNumber);

            obDownloadParameters.m_bEnableSlib = this.checkBox_EnableSlib.Checked;

            if (obDownloadParameters.m_bEnableSlib == true) // Enable Slib 
            {
                // Offset added to every SLIB sector combo index to turn it into a device sector
                // number; it stays 0 for serials not in the list below.
                uint ISectorAddCount = 0;

                ShareParameter.MCUSERIALS OperationDeviceSerial = m_obBootLoader.m_ObDevice.m_MCUSerials;

                if ((OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F403_1) ||
                    (OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F403_2) ||
                    (OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F403A) ||
                    (OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F407) ||
                    (OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32A403A) ||
                    (OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F413) ||
                    (OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F415) ||
                    (OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32WB415))
                {
                    // For the listed serials, m_ISectorSize of 1024 shifts indexes by 4 and any
                    // other size shifts them by 2; for example, combo index 3 becomes sector 7
                    // with 1024 and sector 5 otherwise.
                    if (m_obBootLoader.m_ObDevice.m_ISectorSize == 1024)
                    {
                        ISectorAddCount = 4; // the index increment=0x4, TO update index Slib start sector index
                    }
                    else
                    {
                        ISectorAddCount = 2; // the index increment=0x2,
                    }
                }
                else // AT32F40X/AT32F423
                {
                    ISectorAddCount = 0;
                }

                // The SLIB password is read as hex; like the SN fields, invalid text makes
                // uint.Parse throw.
                obDownloadParameters.m_uiPassword = uint.Parse(this.textBox_SlibPassword.Text, NumberStyles.HexNumber);
                obDownloadParameters.m_usStartSector = ((ushort)(this.comboBox_StartSector.SelectedIndex + ISectorAddCount));

                // The last entry of the start-data-sector combo is special: it maps to 0xffff on
                // AT32F435/AT32F437 and to 2047 on every other serial, instead of index plus
                // offset.
                if (comboBox_StartDataSector.SelectedIndex == comboBox_StartDataSector.Items.Count - 1)
                {
                    if (OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F435 ||
                        OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F437)
                    {
                        obDownloadParameters.m_usStartDataSector = 0xffff;
                    }
                    else
                    {
                        obDownloadParameters.m_usStartDataSector = 2047;
                    }
                }
                else
                {
                    // Ordinary start-data-sector entries use the same offset as the start and end
                    // sectors, so index 10 on a 1024 sector-size F403A gives sector 14.
                    obDownloadParameters.m_usStartDataSector = ((ushort)(this.comboBox_StartDataSector.SelectedIndex + ISectorAddCount));
                }

                obDownloadParameters.m_usEndSector = ((ushort)(this.comboBox_EndSector.SelectedIndex + ISectorAddCount));
            }
            else
            {
                // With SLIB off, all SLIB fields are zeroed so the parameter object holds no stale
                // password or sector values.
                obDownloadParameters.m_uiPassword = 0;
                obDownloadParameters.m_usStartSector = 0;
                obDownloadParameters.m_usStartDataSector = 0;
                obDownloadParameters.m_usEndSector = 0;
            }

            // Bank3 settings are forwarded only when the device reported bank3; otherwise they are
            // zeroed and the remap flags cleared, even if m_Bank3Size holds a value.
            if (m_haveBank3)
            {
                obDownloadParameters.m_bEnBank3 = true;
                obDownloadParameters.m_uiFlashSize = m_Bank3Size;
                obDownloadParameters.m_bFlashType = m_bFlashType;
                obDownloadParameters.m_uiFlashDA = m_FlashDA;
                obDownloadParameters.m_bNeedRemap = m_NeedRemap;
                obDownloadParameters.m_bRemapFlag = m_RemapFlag;
            }
            else
            {
                obDownloadParameters.m_bEnBank3 = false;
                obDownloadParameters.m_uiFlashSize = 0;
                obDownloadParameters.m_bFlashType = 0;
                obDownloadParameters.m_uiFlashDA = 0;
                obDownloadParameters.m_bNeedRemap = false;
                obDownloadParameters.m_bRemapFlag = false;
            }

            obDownloadParameters.m_bFAP = this.checkBoxEnableFAP.Checked;
            // The protection-level combo is zero-based while the level sent is one-based: index 0
            // gives level 1, index 1 gives level 2; a hidden combo always gives level 1.
            if (comboBox_ProtectLevel.Visible == true)
            {
                obDownloadParameters.m_bFAPLevel = (byte)(comboBox_ProtectLevel.SelectedIndex + 1);
            }
            else
            {
                obDownloadParameters.m_bFAPLevel = 1;
            }
            
            // Every field of obDownloadParameters must be set before this call, since the object
            // is built fresh each time and nothing else fills it.
            m_obBootLoader.DownloadToDevice(obDownloadParameters);

            return true;
        }

        /// <summary>
        /// Checks that an output path and a sector selection exist, then passes them to
        /// m_obBootLoader.UploadFromDevice; returns false when m_obBootLoader is null or either
        /// input is missing.
        /// </summary>
        private bool Upload()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            if (m_UploadPathText == "")
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Upload_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // A null sector array means no sectors were chosen; the array's contents are not
            // checked here.
            if (m_aUploadSectorIndexs == null)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Upload_Sector"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // Upload
            CUpload.CParameters obUploadParameters = new CUpload.CParameters(); // rebuild the Parameter-struct everytime when needed

            obUploadParameters.m_strUploadPathFile = m_UploadPathText;
            obUploadParameters.m_aSectorIndexs = m_aUploadSectorIndexs;
            // m_Bank3Size is passed whether or not the device has bank3, unlike in
            // DownloadToDevice.
            obUploadParameters.m_bank3Size=(int)m_Bank3Size;

            m_obBootLoader.UploadFromDevice(obUploadParameters);

            return true;
        }

        /// <summary>
        /// Validates every listed firmware file against the device's flash ranges and the fill
        /// byte, then starts m_obBootLoader.FirmwareCRCCheck over all files. The first invalid file
        /// stops the whole check with false.
        /// </summary>
        private bool FWCRCCheck()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            if (listFileInfo.Count == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_FWCRC_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // listFileInfo and m_listStartAddress are read with the same index i, so the
            // start-address list must have at least as many entries as the file list.
            for (int i = 0; i < listFileInfo.Count; i++)
            {
                SFileInfo sFileInfo = listFileInfo[i];
                if (String.IsNullOrEmpty(sFileInfo.FilePath) || (File.Exists(sFileInfo.FilePath) == false))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_FWCRC_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // make suer programfile and address is correct!
                CProgramFile obProgramFile = new CProgramFile();
                // The file is opened against the connected device description; any non-success
                // code is shown using its info string and aborts the check.
                int ISResult = obProgramFile.Open(sFileInfo.FilePath, m_obBootLoader.m_ObDevice);
                if (ISResult != CResult.SUCCESS)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(ISResult)), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                int iElementCount = obProgramFile.GetElementCount();
                // Flash sizes are multiplied by 1024 to get byte counts for the end-address
                // checks; a device without bank3 is expected to have m_Bank3Size of 0, making any
                // bank3 range empty.
                int iUserMainFlashSizeByte = m_obBootLoader.m_ObDevice.m_IFlashSize * 1024;
                int iUserBank3FlashSizeByte = (int)m_Bank3Size * 1024;
                uint UiStartAddress = m_listStartAddress[i];
                uint StartAddress = 0;
                ISResult = obProgramFile.GetStartAddress(out StartAddress);
                if (ISResult != CResult.SUCCESS)
                {
                    return false;
                }

                // BIN files carry no addresses, so the user's start address decides the region:
                // below 0x08400000 the end must not pass 0x08000000 plus main flash size. With a
                // 256 KB main flash the limit is 0x08040000, so a 0x1000-byte file at 0x0803F800
                // ends at 0x08040800 and is rejected.
                if (obProgramFile.m_Type == CFiles.Type.BIN)
                {
                    if (UiStartAddress < 0x08400000)
                    {
                        if ((UiStartAddress + obProgramFile.m_UiFileSize) > 0x08000000 + iUserMainFlashSizeByte)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                    }
                    else
                    {
                        // At or above 0x08400000 the file must end within 0x08400000 plus the
                        // bank3 byte size; unlike the element path below, m_haveBank3 is not
                        // consulted here.
                        if ((UiStartAddress + obProgramFile.m_UiFileSize) > 0x08400000 + iUserBank3FlashSizeByte)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                    }
                }
                else
                {
                    // The element cursor is rewound before walking, so GetElement returns elements
                    // from the first one for iElementCount iterations.
                    obProgramFile.ResetElement();
                    for (int ElementIndex = 0; ElementIndex < iElementCount; ElementIndex++)
                    {
                        CFiles.CImageElement element = obProgramFile.GetElement();
                        // Null elements are skipped and do not count as errors.
                        if (element != null)
                        {
                            // An element at or above 0x08400000 needs bank3 and must end inside
                            // it; any lower element must end inside main flash. An element is
                            // judged by its start address only, so one starting below 0x08400000
                            // is checked against the main-flash limit alone.
                            if (element.scElement.dwAddress >= 0x08400000)
                            {
                                if(m_haveBank3==false)
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("Not_UserBank3_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                    return false;
                                }
                                else
                                {
                                    if ((element.scElement.dwAddress + element.scElement.dwDataLength) > 0x08400000 + iUserBank3FlashSizeByte)
                                    {
                                        MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                        return false;
                                    }
                                }
                            }
                            else if ((element.scElement.dwAddress + element.scElement.dwDataLength) > 0x08000000 + iUserMainFlashSizeByte)
                            {
                                MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                                return false;
                            }
                        }
                    }
                }
            }
            
            // An empty fill field is rejected here because the later hex conversion needs at least
            // one digit.
            if (textBoxFillData.Text.ToCharArray().Count() == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Sector_fill_error"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }
            
            // FWCRCCheck
            CFWCRC.CParameters obFWCRCParameters = new CFWCRC.CParameters(); // rebuild the Parameter-struct everytime when needed

            obFWCRCParameters.m_strDownPathFile = m_listFilePath;
            obFWCRCParameters.m_uiStartAddress = m_listStartAddress;
            // The fill value is one byte in hex: "FF" gives 0xFF; text over two hex digits or with
            // non-hex characters makes Convert.ToByte throw.
            obFWCRCParameters.m_fillData = Convert.ToByte(textBoxFillData.Text, 16);

            m_obBootLoader.FirmwareCRCCheck(obFWCRCParameters);

            return true;
        }

        /// <summary>
        /// Reads the begin and end sectors from the two sector combos, checks the range against the
        /// SPIM split, the AT32F413 limit and the SLIB area, then starts
        /// m_obBootLoader.FlashCRCCheck. The start address comes only from the begin-sector text.
        /// </summary>
        private bool FlashCRCCheck()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            // Both combos need a selection, since their display text is parsed below.
            if (comboBox_CRC_StartSector.SelectedIndex == -1 || comboBox_CRC_EndSector.SelectedIndex == -1)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_FlashCRC_SectorSelect_Error"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Combo text is expected to look like "Sector5--0x08002800": group 1 holds the decimal
            // sector number and group 2 the hex address.
            string pattern = @"Sector(\d*)--0x(\w*)";
            string StartSectorText, EndSectorText;
            UInt32 uiBeginSector = 0, uiEndSector = 0, StartAddress = 0;
            StartSectorText = comboBox_CRC_StartSector.Text;
            EndSectorText = comboBox_CRC_EndSector.Text;

            // Only the first match is used; if the text does not match, the begin sector and start
            // address stay 0.
            MatchCollection mc1 = Regex.Matches(StartSectorText, pattern, RegexOptions.Singleline);
            foreach (Match ma1 in mc1)
            {
                uiBeginSector = ShareParameter.StringToUInt32(ma1.Groups[1].Value, 10);
                StartAddress = ShareParameter.StringToUInt32(ma1.Groups[2].Value, 16);
                break;
            }
            // Only the sector number is taken from the end text; its address part is ignored.
            MatchCollection mc2 = Regex.Matches(EndSectorText, pattern, RegexOptions.Singleline);
            foreach (Match ma2 in mc2)
            {
                uiEndSector = ShareParameter.StringToUInt32(ma2.Groups[1].Value, 10);
                break;
            }

            // A reversed range is rejected before the sector count is computed, so the unsigned
            // subtraction further down cannot wrap.
            if (uiBeginSector > uiEndSector)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Sector_Select_Error1"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // Mainflash not support SPIM-Flash-Crc
            if ((uiBeginSector < 32768) && (uiEndSector >= 32768))
            {
                // Sector numbers below 32768 and those from 32768 up may not be mixed in one CRC
                // run; a range that stays on one side passes this check.
                MessageBox.Show(CInfoStringName.GetInfoString("Info_FlashCRC_Flash_SPIM_Error"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // On AT32F413 a main-flash range (end below 32768) is limited to
            // AT32F413_MAINFLASHCRC_MAX_SECTORNUM sectors; SPIM ranges are not limited by this
            // check.
            if ((m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F413)
                && (uiEndSector < 32768) && (uiEndSector - uiBeginSector + 1 > AT32F413_MAINFLASHCRC_MAX_SECTORNUM))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("CRC_F413MainFlash_MaxLeng_Warning_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            // While SLIB is unloaded the range must lie wholly inside or wholly outside the SLIB
            // sectors; while it is loaded the user only has to confirm. Other status values add no
            // check.
            if (m_HaveSlibFlag)
            {
                if (m_SlibStatus == 1) //SLIB-unloaded
                {
                    if (IsSlibSectorAndOtherSectorMixed((int)uiBeginSector, (int)uiEndSector, m_SlibStartSector, m_SlibEndSector))
                    {
                        string tempString = string.Empty;
                        tempString = "Sector" + m_SlibStartSector.ToString() + "--" + "Sector" + m_SlibEndSector.ToString();
                        MessageBox.Show(CInfoStringName.GetInfoString("CRC_inSlibOrOtherArea_MixedError_Info") + tempString, CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                }
                else if (m_SlibStatus == 2) //SLIB-loaded
                {
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_FlashCRC_Slib_Confirm"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OKCancel, MessageBoxIcon.Warning) == DialogResult.Cancel)
                    {
                        return false;
                    }
                }
            }

            // FlashCRCCheck
            CFlashCRC.CParameters obFlashCRCParameters = new CFlashCRC.CParameters(); // rebuild the Parameter-struct everytime when needed

            obFlashCRCParameters.m_uiBeginSectorNum = uiBeginSector;
            obFlashCRCParameters.m_uiStartAddress = StartAddress;
            // The count is inclusive of both ends: sectors 5 through 9 give 5.
            obFlashCRCParameters.m_uiSectorNumbers = uiEndSector - uiBeginSector + 1;

            m_obBootLoader.FlashCRCCheck(obFlashCRCParameters);

            return true;
        }

        /// <summary>
        /// Returns true when the CRC range [CRCSP, CRCEP] partly overlaps the SLIB range [SlibSP,
        /// SlibEP], and false when it is entirely before, entirely inside or entirely after it.
        /// With SLIB 10..20: 12..15 and 21..30 give false, while 8..12 and 5..25 give true. It
        /// assumes CRCSP is not greater than CRCEP, which FlashCRCCheck ensures.
        /// </summary>
        private bool IsSlibSectorAndOtherSectorMixed(int CRCSP, int CRCEP, int SlibSP, int SlibEP)
        {
            if (CRCSP < SlibSP && CRCEP < SlibSP)
            {
                return false;
            }

            if ((CRCSP >= SlibSP && CRCSP <= SlibEP && CRCEP >= SlibSP && CRCEP <= SlibEP))
            {
                return false;
            }

            if (CRCSP > SlibEP && CRCEP > SlibEP)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Sends the bank3 remap setting held in m_RemapFlag to the device as 0x01 or 0x00 through
        /// the native library, using the bootloader's handle.
        /// </summary>
        private bool SPIMREMAP()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            // Set bank3 remap flag
            byte bBank3RemapFlag = 0;
            if (m_RemapFlag)
            {
                bBank3RemapFlag = 0x01;
            }
            else
            {
                bBank3RemapFlag = 0x00;
            }

            // The native call reports success as 0; any other return value is turned into false,
            // and the code is not kept.
            if (ATBLLIB.ATBL_SPIMREMAP(m_obBootLoader.m_hHandle, bBank3RemapFlag) != 0)
            {
                return false;
            }

            return true;
        }
        
        /// <summary>
        /// Enables bank3 on the device with the stored flash type, size and m_FlashDA; the size is
        /// converted to bytes by multiplying m_Bank3Size by 1024.
        /// </summary>
        private bool EnableSPIM() 
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            // As with the remap call, a nonzero native return value means failure.
            if (ATBLLIB.ATBL_EnableBank3(m_obBootLoader.m_hHandle, m_bFlashType, m_Bank3Size * 1024, m_FlashDA) != 0)
            {
                return false;
            }

            return true;
        }
       
        /// <summary>
        /// Chooses one protection action from the enable/disable combo and the read/write combo,
        /// asks for confirmation, and then issues the matching m_obBootLoader call. Declining any
        /// prompt returns false without touching the device.
        /// </summary>
        private bool Protection()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }

            // Both combos must have a selection before any branch runs.
            if (comboBoxProtectionED.SelectedIndex < 0 || comboBoxProtectionRW.SelectedIndex < 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Protection_Selection_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return false;
            }

            // Enable/disable index 0 leads to the unprotect actions: read index 0 removes readout
            // protection and read index 1 removes write protection.
            if (comboBoxProtectionED.SelectedIndex == 0)
            {
                if (comboBoxProtectionRW.SelectedIndex == 0)
                {
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_RP_D_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }
                    // While SLIB is unloaded, removing readout protection needs a second
                    // confirmation before the call.
                    if(m_SlibStatus==1)
                    {
                        if(MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_No_Erase"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return false;
                        }
                    }
                    m_obBootLoader.ReadoutUnProtect();
                }
                else if (comboBoxProtectionRW.SelectedIndex == 1)
                {
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_WP_D_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }
                    m_obBootLoader.WriteUnProtect();
                }
            }
            else
            {
                if (comboBoxProtectionRW.SelectedIndex == 0)
                {
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_RP_E_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }
                    // Enabling with read index 0 always requests access protection level 1.
                    m_obBootLoader.AccessProtect(1);
                }
                else if (comboBoxProtectionRW.SelectedIndex == 1)
                {
                    // With three read/write entries, index 1 means access protection level 2 and
                    // index 2 means erase/program protection; with fewer entries, index 1 already
                    // means erase/program protection.
                    if (comboBoxProtectionRW.Items.Count == 3)
                    {
                        ShareParameter.MCUSERIALS OperationDeviceSerial = m_obBootLoader.m_ObDevice.m_MCUSerials;
                        // For the listed serials, level 2 is confirmed through the dedicated
                        // high-level dialog; every other serial gets the ordinary yes/no prompt.
                        if (OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F425 || OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32L021 ||
                            OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F423 || OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32A423 ||
                            OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F405 || OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F402 ||
                            OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F490 || OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F455 ||
                            OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F456 || OperationDeviceSerial == ShareParameter.MCUSERIALS.AT32F457)
                        {
                            // The dialog is disposed by the using block whichever button closes
                            // it; only Cancel aborts.
                            using (HighLevelFAPMessageForm formFAPMessage = new HighLevelFAPMessageForm())
                            {
                                if (formFAPMessage.ShowDialog() == DialogResult.Cancel)
                                {
                                    return false;
                                }
                            }
                        }
                        else if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_RP_E_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return false;
                        }
                        m_obBootLoader.AccessProtect(2);
                    }
                    else
                    {
                        if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_WP_E_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                        {
                            return false;
                        }

                        // Erase/program protection needs a sector selection; the confirmation
                        // prompt comes first, so a user can confirm and then hit this error.
                        if (m_aEPPSectorIndexs == null)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_EPP_Sector"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                            return false;
                        }
                        m_obBootLoader.EraseProgramProtect(m_aEPPSectorIndexs);
                    }
                }
                else
                {
                    // The last enable branch repeats the erase/program protection path for any
                    // other read/write index.
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_WP_E_Message"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }

                    if (m_aEPPSectorIndexs == null)
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_EPP_Sector"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                        return false;
                    }
                    m_obBootLoader.EraseProgramProtect(m_aEPPSectorIndexs);
                }
            }
            return true;
        }
        /// <summary>
        /// /Save userOperations
        /// </summary>
        private void SaveConfigs()
        {
            //filePath
            OperateXML.AddMultiFileInfo(listFileInfo);

            //OperationType
            if(radioButtonErase.Checked)
            {
                // The radio buttons are tested in this order and the first checked one wins; when
                // none is checked, SetOperationType is not called.
                CConfig.SetOperationType("Erase");
            }
            else if (radioButton_DisableSlib.Checked)
            {
                CConfig.SetOperationType("DisableSlib");
            }
            else if (radioButtonDownload.Checked)
            {
                CConfig.SetOperationType("Download");
            }
            else if (radioButtonUpload.Checked)
            {
                CConfig.SetOperationType("Upload");
            }
            else if (radioButtonProtection.Checked)
            {
                CConfig.SetOperationType("Protection");
            }
            else if (radioButtonEditUserSystemData.Checked)
            {
                CConfig.SetOperationType("UserSystemData");
            }
            else if (radioButtonFWCRC.Checked)
            {
                CConfig.SetOperationType("FWCRC");
            }
            else if (radioButton_FlashCRC.Checked)
            {
                CConfig.SetOperationType("FlashCRC");
            }

            // Download

            CConfig.SetDownloadPathFilterIndex(m_DownloadFilterIndex);

            // Same mapping as the download erase option: indexes 0, 1 and 2 are stored as they
            // are, and any other index, including -1, is stored as 0.
            int DownloadEraseOption;
            if (comboBox_EraseOption.SelectedIndex == 0)
            {
                DownloadEraseOption = 0;
            }
            else if (comboBox_EraseOption.SelectedIndex == 1)
            {
                DownloadEraseOption = 1;
            }
            else if (comboBox_EraseOption.SelectedIndex == 2)
            {
                DownloadEraseOption = 2;
            }
            else
            {
                DownloadEraseOption = 0;
            }
            CConfig.SetDownloadEraseOption(DownloadEraseOption);

            CConfig.SetDownloadOptimize(checkBoxOptimize.Checked);

            CConfig.SetDownloadVerify(checkBoxVerify.Checked);

            CConfig.SetDownloadJump(checkBoxJump.Checked);

            CConfig.SetDownloadUserSystemData(checkBoxUserSystemData.Checked);

            CConfig.SetDownloadEnableFAP(checkBoxEnableFAP.Checked);

            // The raw combo index is stored here, unlike DownloadToDevice, which sends index plus
            // one as the level.
            CConfig.SetDownloadEnableFAPLevel(comboBox_ProtectLevel.SelectedIndex);

            //MenuBar Path

            CConfig.SetDownloadUserSystemDataFilePath(m_UserSystemDataPathText);

            CConfig.SetDownloadUserSystemDataFilePathFilterIndex(m_UserSystemDataFilterIndex);

            // SN
            CConfig.SetDownloadSNFlag(this.cbox_writeSN.Checked.ToString().ToLower());
            // SN fields are saved as their raw text, so text that would fail the hex parse in
            // DownloadToDevice is still written to the config.
            CConfig.SetDownloadSNAddr(this.textBox_SNAddr.Text);
            CConfig.SetDownloadSNStep(this.textBox_SNStep.Text);
            CConfig.SetDownloadSNLastNum(this.textBox_SNNum.Text);


            // Slib
            CConfig.SetEnableSlibFlag(this.checkBox_EnableSlib.Checked.ToString().ToLower());
            // Slib Password is not saved.
            // Slib Sector Combox List is not saved.


            // Upload

            CConfig.SetUploadPath(m_UploadPathText);

            // The upload path and its dialog filter index are saved as a pair, like the download
            // and user-system-data paths.
            CConfig.SetUploadPathFilterIndex(m_UploadFilterIndex);


            // Protection

            CConfig.SetProtectionEnableDisable(comboBoxProtectionED.SelectedIndex);

            // Protection combos are stored as indexes, so -1 is saved when nothing is selected.
            CConfig.SetProtectionReadWrite(comboBoxProtectionRW.SelectedIndex);


            // FirmwareCRC

            CConfig.SetFWCRCFillValue(textBoxFillData.Text); // Fill Value 

            // FlashCRC
            CConfig.SetFlashCRCBeginSectorIndex(comboBox_CRC_StartSector.SelectedIndex);
            CConfig.SetFlashCRCEndSectorIndex(comboBox_CRC_EndSector.SelectedIndex);
            
            // All setters above only stage values; this call persists them, so it must stay last.
            CConfig.Save();
           
        }
        
        /// <summary>
        /// Saves settings before leaving, then goes back to the connection screen when the
        /// bootloader needs a reconnect, or to the device-info screen otherwise.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            SaveConfigs();

            // The reconnect check is made after saving, so settings are kept on both paths.
            if (m_obBootLoader.IsNeedReconnect()) // if reconnect-device, disconnect.
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                if (m_obMainForm != null)
                {
                    m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                }
            }
            else
            {
                if (m_obMainForm != null)
                {
                    m_obMainForm.SetChildForm(FormMain.ChildFormType.DEVICEINFO);
                }
            }
        }
        /// <summary>
        /// Saves the form settings first, then asks the main form to close when one is attached.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            SaveConfigs();

            if (m_obMainForm != null)
            {
                m_obMainForm.CloseForm();
            }
        }
    }
}
