/*
 * Checks that run before an operation starts; each returns false to stop it.
 * DownloadFileAndSNCheck opens each queued program file against the connected device. It makes
 * sure the file's data, and the optional 4-byte serial number, fall inside main flash from
 * 0x08000000 or Bank3 from 0x08400000, and that the serial number does not land on file data. The
 * user system data helpers read the file named by m_UserSystemDataPathText, accept it only at 48
 * to 0x1000 bytes, and FAPLevelWarning and FAPMessageContinue use its first byte and the FAP
 * settings to decide on confirmation dialogs. Most failures in the two check methods show a
 * localized warning, while the file helpers fail silently.
 */
using System;
using System.Windows.Forms;
using RenvaTix;
using System.IO;
using System.Runtime.InteropServices;

namespace ElroNex
{
    public partial class FormOperation : Form
    {
        /// <summary>
        /// Pairs listFileInfo[index] with m_listStartAddress[index], so the two lists must be in
        /// matching order, with at least as many start addresses as files. Files are checked one at
        /// a time and the first failure ends the whole check; true comes only after every file
        /// passes.
        /// </summary>
        private bool DownloadFileAndSNCheck()
        {
            // An empty list is refused with the same message used for a missing file.
            if (listFileInfo.Count == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Download_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            for (int index = 0; index < listFileInfo.Count; index++)
            {
                SFileInfo fileit = listFileInfo[index];
                if (string.IsNullOrEmpty(fileit.FilePath) || !File.Exists(fileit.FilePath))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Download_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                CProgramFile pProgFile=new CProgramFile();
                // The file is parsed for the current device, and any result other than SUCCESS is
                // turned into its localized message through CResult.GetInfoStringName.
                int iRet = pProgFile.Open(fileit.FilePath,this.m_obBootLoader.m_ObDevice);
                if (iRet != CResult.SUCCESS)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iRet)), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                int Element_Num = pProgFile.GetElementCount();//获取elements的数量

                // Both sizes are kept in KB. For example, 128 gives 131072 (0x20000) bytes, so
                // main flash ends before 0x08020000; a Bank3 size of 0 makes the Bank3 range
                // empty.
                int nowFlash_Num = (int)this.m_obBootLoader.m_ObDevice.m_IFlashSize * 1024;//获取现在chip的flash大小
                int nowBank3_Num = (int)this.m_Bank3Size * 1024;//获取Bank3的flash大小

                UInt32 DownLoadAddress = m_listStartAddress[index] ;//指定的编程地址
                UInt32 FileStartAddress = 0;
                // A failure here returns false without any message.
                iRet = pProgFile.GetStartAddress(out FileStartAddress);
                if (iRet!=CResult.SUCCESS)
                {
                    return false;
                }

                // Distance from where the file says it starts to where it will be written. A file
                // starting at 0x08000000 and sent to 0x08004000 gives 0x4000. Only the
                // serial-number overlap test below applies this shift to element addresses.
                UInt32 AddressOffset = DownLoadAddress - FileStartAddress;//编程地址相对于文件起始地址的偏移

                // BIN files are checked as one block of m_UiFileSize bytes from the download
                // address, and the download address alone picks the region. With 128 KB flash,
                // 0x10001 bytes at 0x08010000 end at 0x08020001, past 0x08020000, so the file is
                // refused; 0x10000 bytes end exactly at the limit and pass.
                if (pProgFile.m_Type == CFiles.Type.BIN)
                {
                    if (DownLoadAddress < 0x08400000)
                    {
                        if ((DownLoadAddress + pProgFile.m_UiFileSize) > (0x08000000 + nowFlash_Num))
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    else
                    {
                        // This branch reads only m_Bank3Size, not m_haveBank3; with a size of 0,
                        // any nonempty BIN file at or above 0x08400000 is refused.
                        if ((DownLoadAddress + pProgFile.m_UiFileSize) > (0x08400000 + nowBank3_Num))
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                }
                else
                {
                    // Other file types are checked element by element at the addresses recorded in
                    // the file. ResetElement is called before each GetElement pass, here and again
                    // for the serial number, and null elements are skipped.
                    pProgFile.ResetElement();
                    for (int i = 0; i < Element_Num; i++)
                    {
                        CFiles.CImageElement j = pProgFile.GetElement();
                        if (j != null)
                        {
                            // An element starting at or above 0x08400000 needs a Bank3 and must
                            // end within it; any other element must end within main flash. The end
                            // is address plus length, so an element that exactly fills its region
                            // passes.
                            if (j.scElement.dwAddress >= 0x08400000)
                            {
                                if (this.m_haveBank3 == false)
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("Not_UserBank3_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                                if ((j.scElement.dwAddress + j.scElement.dwDataLength) > (0x08400000 + nowBank3_Num))
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                            }
                            else
                            {
                                if ((j.scElement.dwAddress + j.scElement.dwDataLength) > (0x08000000 + nowFlash_Num))
                                {
                                    MessageBox.Show(CInfoStringName.GetInfoString("File_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                    return false;
                                }
                            }
                        }
                    }
                }

                // Runs inside the file loop, so the serial-number fields are checked again for
                // each file and tested against that file's elements.
                if (this.cbox_writeSN.Checked == true)
                {
                    if (this.textBox_SNAddr.Text == string.Empty || this.textBox_SNNum.Text == string.Empty || this.textBox_SNStep.Text == string.Empty)
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString("Info_SN_Null_Error"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return false;
                    }
                    // Text that is not plain hex (a 0x prefix, say) or does not fit in 32 bits is an
                    // invalid address. Values above 0x7FFFFFFF parse as negative and fail the range
                    // check below.
                    int sn_start_address;
                    if (!int.TryParse(this.textBox_SNAddr.Text, System.Globalization.NumberStyles.HexNumber, null, out sn_start_address))
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString("SN_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }

                    // The serial number takes 4 bytes: a start of 0x0801FFFC gives an end of
                    // 0x0801FFFF.
                    int sn_size = 4;
                    int sn_end_address = sn_start_address + sn_size - 1;

                    // Start and end are each checked against both regions separately. With 128 KB
                    // flash and no Bank3, a start of 0x0801FFFE passes, but its end 0x08020001 is
                    // in neither region, so it is refused.
                    if (sn_start_address < 0x08000000 || sn_start_address >= 0x08000000 + nowFlash_Num)
                    {
                        if (sn_start_address < 0x08400000 || sn_start_address >= 0x08400000 + nowBank3_Num)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("SN_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }
                    if (sn_end_address < 0x08000000 || sn_end_address >= 0x08000000 + nowFlash_Num)
                    {
                        if (sn_end_address < 0x08400000 || sn_end_address >= 0x08400000 + nowBank3_Num)
                        {
                            MessageBox.Show(CInfoStringName.GetInfoString("SN_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            return false;
                        }
                    }

                    // Refuses the serial number if its first or last byte falls inside any element
                    // moved by AddressOffset. With one element of 0x1000 bytes at 0x08000000 and
                    // an offset of 0, a start of 0x08000FFE is refused, while 0x08001000 passes.
                    pProgFile.ResetElement();
                    for (int i = 0; i < Element_Num; i++)
                    {
                        CFiles.CImageElement j = pProgFile.GetElement();
                        if (j != null)
                        {

                            if (sn_start_address >= (j.scElement.dwAddress + AddressOffset) && sn_start_address < (j.scElement.dwAddress + AddressOffset + j.scElement.dwDataLength))
                            {
                                MessageBox.Show(CInfoStringName.GetInfoString("SN_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                            if (sn_end_address >= (j.scElement.dwAddress + AddressOffset) && sn_end_address < (j.scElement.dwAddress + AddressOffset + j.scElement.dwDataLength))
                            {
                                MessageBox.Show(CInfoStringName.GetInfoString("SN_Addr_Invalid_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                           
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true at once when user system data is not used. Otherwise the file at
        /// m_UserSystemDataPathText must exist, open, yield an element and hold 48 to 0x1000 bytes,
        /// and each failure shows the same warning.
        /// </summary>
        private bool UserSystemDataFileCheck()
        {
            if (checkBoxUserSystemData.Checked == false)
            {
                return true;
            }

            if (checkBoxUserSystemData.Checked == true)
            {
                if (m_UserSystemDataPathText == "" || !File.Exists(m_UserSystemDataPathText))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_UserSystemData_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
            }

            CUserSystemDataFile pProgFile = new CUserSystemDataFile();
            // Opened with null where program files are given the device.
            int iRet = pProgFile.Open(m_UserSystemDataPathText, null);
            if (iRet != CResult.SUCCESS)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_UserSystemData_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }
            CFiles.CImageElement pElement = pProgFile.GetElement();
                    
            if (pElement==null)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_UserSystemData_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
            	return false;
            }
            // The bounds are inclusive, 48 to 4096 bytes. FAPStatusInFile and
            // GetUserSystemDataFromFile repeat the same test, so all three must change together.
            if (pElement.scElement.dwDataLength>0x1000 || pElement.scElement.dwDataLength<48)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_UserSystemData_File"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            return true;

        }

        /// <summary>
        /// Returns true only when user system data is enabled, its file passes the same checks as
        /// in UserSystemDataFileCheck and its first byte is not 0xa5. Every failure just returns
        /// false, with no message.
        /// </summary>
        private bool FAPStatusInFile()
        {
            if (checkBoxUserSystemData.Checked == false)
            {
                return false;
            }

            if (string.IsNullOrEmpty(m_UserSystemDataPathText) || !File.Exists(m_UserSystemDataPathText))
            {
                return false;
            }

            CUserSystemDataFile pProgFile = new CUserSystemDataFile();
            int iRet = pProgFile.Open(m_UserSystemDataPathText, null);
            if (iRet != CResult.SUCCESS)
            {
                return false;
            }
            CFiles.CImageElement pElement = pProgFile.GetElement();

            if (pElement == null)
            {
                return false;
            }
            if (pElement.scElement.dwDataLength > 0x1000 || pElement.scElement.dwDataLength < 48)
            {
                return false;
            }

            Byte[] Data = new Byte[pElement.scElement.dwDataLength];
            // Copies dwDataLength bytes out of the element's unmanaged buffer; the 48-byte minimum
            // checked above ensures Data[0] exists.
            Marshal.Copy(pElement.scElement.Data, Data, 0, (int)pElement.scElement.dwDataLength);

            if (Data[0] != 0xa5)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Same checks as FAPStatusInFile, but on the given path, returning a copy of the element's
        /// bytes or null on any failure. The checkbox test still applies, so null comes back
        /// whenever user system data is off, whatever the path.
        /// </summary>
        private Byte[] GetUserSystemDataFromFile(string usersystemdataPath)
        {
            if (checkBoxUserSystemData.Checked == false)
            {
                return null;
            }

            if (string.IsNullOrEmpty(usersystemdataPath) || !File.Exists(usersystemdataPath))
            {
                return null;
            }

            CUserSystemDataFile pProgFile = new CUserSystemDataFile();
            int iRet = pProgFile.Open(usersystemdataPath, null);
            if (iRet != CResult.SUCCESS)
            {
                return null;
            }
            CFiles.CImageElement pElement = pProgFile.GetElement();

            if (pElement == null)
            {
                return null;
            }
            if (pElement.scElement.dwDataLength > 0x1000 || pElement.scElement.dwDataLength < 48)
            {
                return null;
            }

            Byte[] Data = new Byte[pElement.scElement.dwDataLength];
            Marshal.Copy(pElement.scElement.Data, Data, 0, (int)pElement.scElement.dwDataLength);


            return Data;
        }

        /// <summary>
        /// Only the series listed here can be stopped; every other series returns true at once. For
        /// these series, Cancel in a HighLevelFAPMessageForm returns false, and the dialog can
        /// appear twice: once for the FAP level and once for the user system data file.
        /// </summary>
        private bool FAPLevelWarning()
        {
            ShareParameter.MCUSERIALS mcuSeries = this.m_obBootLoader.m_ObDevice.m_MCUSerials;
            switch (mcuSeries)
            {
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
                    // SelectedIndex 1 gives level 2; no selection (-1) gives 0 and shows no
                    // dialog.
                    if (checkBoxEnableFAP.Checked && (byte)(this.comboBox_ProtectLevel.SelectedIndex + 1) == 2)
                    {
                        HighLevelFAPMessageForm messageformdlg = new HighLevelFAPMessageForm();
                        if (messageformdlg.ShowDialog() == DialogResult.Cancel)
                        {
                            return false;
                        }

                    }

                    if (checkBoxUserSystemData.Checked)
                    {
                        Byte[] userdata = GetUserSystemDataFromFile(m_UserSystemDataPathText);
                        // For the series above, an unreadable or out-of-range user system data
                        // file returns false with no message.
                        if (userdata == null)
                        {
                            return false;
                        }
                        if (userdata[0] == 0xcc)
                        {
                            HighLevelFAPMessageForm messageformdlg = new HighLevelFAPMessageForm();
                            if (messageformdlg.ShowDialog() == DialogResult.Cancel)
                            {
                                return false;
                            }
                        }
                    }
                    break;
                default:
                    break;
            }
            return true;
        }

        /// <summary>
        /// Acts only when the FAP box is unticked. The show flag is then reread from CConfig on
        /// each call, and FAPMessageBox is shown when that flag is set and FAPStatusInFile returns
        /// false. The box's show-again choice is stored in m_FAPMessageShowFlag and written back to
        /// CConfig, and its continue flag becomes the result; all other paths return true.
        /// </summary>
        private bool FAPMessageContinue()
        {
            if (checkBoxEnableFAP.Checked != true)
            {
                m_FAPMessageShowFlag = CConfig.GetFAPMessageShow();

                if (m_FAPMessageShowFlag == true)
                {
                    if (FAPStatusInFile() == false)
                    {
                        FAPMessageBox fapMessageBox = new FAPMessageBox();
                        fapMessageBox.ShowDialog();
                        m_FAPMessageShowFlag = fapMessageBox.m_showAgainFlag;
                        CConfig.SetFAPMessageShow(m_FAPMessageShowFlag, true);
                        return fapMessageBox.m_continueFlag;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return true;
                }
            }
            else
            {
                return true;
            }
        }
    }
}
