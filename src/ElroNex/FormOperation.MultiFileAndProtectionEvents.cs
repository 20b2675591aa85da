/*
 * Manages the multi-file download list and the flash-protection controls of the main form. Saved
 * file paths and hex start addresses are read back and each file is accepted only if it opens and
 * does not clash with the files accepted before it. Accepted files go into three static lists that
 * are filled and cleared together. The protection handlers switch on the connected device series
 * to set the read/write protection choices and decide when the advanced protection dialog button
 * is enabled. Tooltips, the Flash CRC option, the OTP dialog and disposal are also handled here.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;
using RenvaTix;
using System.Security.Cryptography;
using System.Drawing;

namespace ElroNex
{
    public partial class FormOperation : Form
    {
        /// <summary>
        /// Static, so the list is shared by every instance of the form. It holds the files accepted
        /// for multi-file download, and new files are checked for clashes against it.
        /// </summary>
        public static List<SFileInfo> listFileInfo = new List<SFileInfo>();
        /// <summary>
        /// Kept in step with listFileInfo, with one entry per accepted file in the same order.
        /// OpenMultiFileForLoad clears and fills the three lists together.
        /// </summary>
        public static List<string> m_listFilePath = new List<string>();
        /// <summary>
        /// Holds the parsed start address of each accepted file, at the same index as its entry in
        /// listFileInfo and m_listFilePath.
        /// </summary>
        public static List<uint> m_listStartAddress = new List<uint>();

        /// <summary>
        /// Runs two checks in order against the accepted files and returns true only if both pass.
        /// The first compares start addresses and the second compares sectors. A clash in either
        /// shows a warning naming the existing file and the new file.
        /// </summary>
        private bool MultiFileDownloadAddrCheck(SFileInfo newFileInfo)
        {
            // Filled by whichever check finds a clash, and used in the warning text.
            string fileName = string.Empty;
            //Check if the download addresses are clashing
            if (ShareParameter.MultiFileDownloadAddrClashCheck(newFileInfo,
                FormOperation.listFileInfo, out fileName) == false)
            {
                // The warning reads "<existing file> / <new file>" after the localized message, so
                // the user can see both files in the clash.
                MessageBox.Show(CInfoStringName.GetInfoString("MultiFile_Address_Same_Info")
                    + fileName + " / " + newFileInfo.FileName,
                    CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                // The sector check is skipped once an address clash has been found.
                return false;
            }

            //Check if the address sectors are clashing
            int returnValue = MultiFileDownloadAddrSectorClashCheck(newFileInfo, FormOperation.listFileInfo, out fileName);
            if (returnValue == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("MultiFile_AddressSector_Same_Info")
                    + fileName + " / " + newFileInfo.FileName,
                    CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                    MessageBoxButtons.OK,
                    MessageBoxIcon.Warning);
                // An existing file shares a sector with the new one, so the new file is rejected
                // after the warning.
                return false;
            }
            else if (returnValue == -1)
            {
                // A read failure rejects the file with no message from this method.
                return false;
            }
            // Reached only when the address check passed and the sector check returned 1.
            return true;
        }
        /// <summary>
        /// Check address sector conflict
        /// </summary>
        /// <param name="newFileInfo">File information to be downloaded in the new mode</param>
        /// <param name="listFileInfo">All file information to be downloaded in multi-file mode</param>
        /// <param name="fileName">The name of the file to be downloaded in hex format</param>
        /// <param name="currentIndex">The location where the file is added (-1 is added to the end)</param>
        public int MultiFileDownloadAddrSectorClashCheck(SFileInfo newFileInfo,
            List<SFileInfo> listFileInfo, out string fileName, int currentIndex = -1)
        {
            // Stays empty unless a sector clash is found.
            fileName = string.Empty;
            // Computed once for the new file and compared against each existing file in the loop
            // below.
            int[] necessarySectorIndex = GetNecessarySectorIndex(newFileInfo.FilePath, newFileInfo.StartAddress);

            //File reading problem
            if(necessarySectorIndex == null)
            {
                // -1 means "could not check", which is different from 0, "clash found".
                return -1;
            }
            // If the list is empty the loop does not run and the method returns 1. If several
            // files clash, only the first one in list order is reported.
            for (int i = 0; i < listFileInfo.Count; i++)
            {
                //Except for the conflict between itself and itself
                if (i != currentIndex)
                {
                    // The sectors of each existing file are worked out again on every call rather
                    // than cached.
                    int[] nonNecessarySectorIndex = GetNecessarySectorIndex(
                        listFileInfo[i].FilePath, listFileInfo[i].StartAddress);
                    //File reading problem
                    if (nonNecessarySectorIndex == null)
                    {
                        // A read failure on any existing file stops the check with -1, even if a
                        // clash could have been found in a later file.
                        return -1;
                    }
                    // Compares every pair of sector indexes. For example, new sectors {3, 4} and
                    // existing sectors {4, 5} match on 4, so the method returns 0.
                    for (int j = 0; j < nonNecessarySectorIndex.Length; j++)
                    {
                        for (int k = 0; k < necessarySectorIndex.Length; k++)
                        {
                            if (nonNecessarySectorIndex[j] == necessarySectorIndex[k])
                            {
                                string path = listFileInfo[i].FilePath;
                                // The slice keeps the leading separator and the next line drops
                                // it. For example, "C:\fw\app.hex" gives "\app.hex" and then
                                // "app.hex".
                                string file = path.Substring(path.LastIndexOf(Path.DirectorySeparatorChar));
                                // Drops the leading separator left by the slice above.
                                fileName = file.Substring(1);
                                // fileName names the existing file, not the new one, so the caller
                                // can show both.
                                return 0;
                            }
                        }
                    }
                }
            }
            // No existing file shares a sector with the new file.
            return 1;
        }
        /// <summary>
        /// Rebuilds the multi-file list from the saved configuration. Each file is checked only
        /// against the files accepted earlier in the same loop, so when two saved files clash the
        /// earlier one is kept and the later one is dropped with a warning.
        /// </summary>
        public void OpenMultiFileForLoad()
        {
            List<string> listMultiFilePath = new List<string>();
            List<string> listMultiStartAddress = new List<string>();
            // Fills the two lists in matching order. The address at index i is the hex start
            // address for the path at index i.
            OperateXML.GetMultiFileInfo(ref listMultiFilePath, ref listMultiStartAddress);
            if (listMultiFilePath.Count == 0)
            {
                // With no saved files, the three static lists keep whatever they held before.
                return;
            }
            // All three lists are cleared together so that their indexes stay aligned.
            listFileInfo.Clear();
            m_listFilePath.Clear();
            m_listStartAddress.Clear();
            for (int i = 0; i < listMultiFilePath.Count; i++)
            {
                string path = listMultiFilePath[i];
                // Takes the name after the last directory separator. For example, "D:\fw\boot.bin"
                // gives "boot.bin".
                string file = path.Substring(path.LastIndexOf(Path.DirectorySeparatorChar)).Substring(1);
                // Upper-cased only for the extension test, so "app.hex" and "APP.HEX" are both
                // accepted.
                string upperStr = file.ToUpper();
                SFileInfo addFile = new SFileInfo();
                addFile.FilePath = path;
                addFile.FileName = file;
                // The saved address is parsed as base 16, so "8000000" becomes 0x08000000.
                addFile.StartAddress = ShareParameter.StringToUInt32(listMultiStartAddress[i], 16);

                // Only names ending in HEX, BIN, S19 or SREC are loaded. Any other saved file is
                // skipped without a message.
                if (upperStr.Substring(upperStr.Length - 3, 3) == "HEX"
                    || upperStr.Substring(upperStr.Length - 3, 3) == "BIN"
                    || upperStr.Substring(upperStr.Length - 3, 3) == "S19"
                    || upperStr.Substring(upperStr.Length - 4, 4) == "SREC")
                {
    
                    // The && means the clash check runs only if the file opened. It compares the
                    // file against listFileInfo, which at this point holds only the files accepted
                    // so far.
                    if (OpenDownloadFile(ref addFile, false) == true && MultiFileDownloadAddrCheck(addFile))
                    {
                        listFileInfo.Add(addFile);//List to store multi-file information
                        m_listFilePath.Add(path);//List stores the multi-file path (for synchronizing with the interface, used to SaveConfigs)
                        m_listStartAddress.Add(ShareParameter.StringToUInt32(listMultiStartAddress[i], 16));//List stores multi-file start address (for synchronizing with the interface, used to SaveConfigs)
                        // Refreshes the UI list after each added file, passing the whole list each
                        // time.
                        AddFileInfoToUIList(listFileInfo);
                    }
                }
          
            }
        }
        /// <summary>
        /// Define the behavior after changing the Protect State level and Target Status Flash protection level parameter.
        /// </summary>
        private void comboBoxProtectionED_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // The device series decides how the protection choices are built and which RW index
            // turns on the advanced protection button. The RW handler below uses the same enabling
            // rules and must be kept in step with this one.
            switch (m_obBootLoader.m_ObDevice.m_MCUSerials)
            {
                //AT32F403_1/AT32F403_2/AT32F413/AT32F403A/AT32F407/AT32F435/AT32F437/AT32A403A series select of Protection state supports Advanced Protection level
                case ShareParameter.MCUSERIALS.AT32F403_1:
                case ShareParameter.MCUSERIALS.AT32F403_2:
                case ShareParameter.MCUSERIALS.AT32F413:
                case ShareParameter.MCUSERIALS.AT32F403A:
                case ShareParameter.MCUSERIALS.AT32F407:
                case ShareParameter.MCUSERIALS.AT32F435:
                case ShareParameter.MCUSERIALS.AT32F437:
                case ShareParameter.MCUSERIALS.AT32A403A:
                    // For these series the button is enabled only when index 1 is selected in both
                    // combo boxes.
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;
                //AT32F402/AT32F405/AT32F415/AT32F421 AT32F425/AT32L021/AT32WB415/AT32F423/AT32F455/AT32F456/AT32F457/AT32M412/AT32M416 /AT32F422/AT32F426 series select of Protection state supports Levels 1 and 2
                case ShareParameter.MCUSERIALS.AT32F415:
                case ShareParameter.MCUSERIALS.AT32F421:
                case ShareParameter.MCUSERIALS.AT32F425:
                case ShareParameter.MCUSERIALS.AT32L021:
                case ShareParameter.MCUSERIALS.AT32WB415:
                case ShareParameter.MCUSERIALS.AT32F423:
                case ShareParameter.MCUSERIALS.AT32F405:
                case ShareParameter.MCUSERIALS.AT32F402:
                case ShareParameter.MCUSERIALS.AT32F455:
                case ShareParameter.MCUSERIALS.AT32F456:
                case ShareParameter.MCUSERIALS.AT32F457:
                case ShareParameter.MCUSERIALS.AT32M412:
                case ShareParameter.MCUSERIALS.AT32M416:
                case ShareParameter.MCUSERIALS.AT32G412:
                case ShareParameter.MCUSERIALS.AT32A423:
                case ShareParameter.MCUSERIALS.AT32F490:
                case ShareParameter.MCUSERIALS.AT32F422:
                case ShareParameter.MCUSERIALS.AT32F426:
                case ShareParameter.MCUSERIALS.AT32F403E:
                case ShareParameter.MCUSERIALS.AT32F407E:                  
                    // For this group the RW choices are rebuilt whenever the ED selection changes.
                    // ED index 0 gives two items (access protect and erase/program protect). Any
                    // other ED index gives three (level 1, level 2 and erase/program protect).
                    comboBoxProtectionRW.Items.Clear();
                    if (comboBoxProtectionED.SelectedIndex == 0)
                    {
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_AccessProtect"));
                    }
                    else
                    {
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_FAP_Enable_Level1"));
                        comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_FAP_Enable_Level2"));
                    }
                    comboBoxProtectionRW.Items.Add(CInfoStringName.GetInfoString("Info_EraseProgramProtect"));
                    // Restores the saved RW index only if it fits the new list. For example, a
                    // saved 2 with ED index 0 gives a two-item list, so the selection is cleared
                    // to -1.
                    if (CConfig.GetProtectionReadWrite() < comboBoxProtectionRW.Items.Count)
                    {
                        comboBoxProtectionRW.SelectedIndex = CConfig.GetProtectionReadWrite();
                    }
                    else
                    {
                        comboBoxProtectionRW.SelectedIndex = -1;
                    }
                    // Here the button needs RW index 2, which in the three-item list is the
                    // erase/program protect entry, and not index 1 as in the other cases.
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 2)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;
                // Series not listed above use the same rule as the first group: both combo boxes
                // at index 1.
                default:
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;
            }
        }
        /// <summary>
        /// Define the behavior after changing the Target RW state and Target Status Flash protection level parameter.
        /// </summary>
        private void comboBoxProtectionRW_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Same per-series rules as the ED handler, but the RW list is not rebuilt here,
            // because it depends only on the ED selection.
            switch (m_obBootLoader.m_ObDevice.m_MCUSerials)
            {
                //AT32F403_1/AT32F403_2/AT32F413/AT32F403A/AT32F407/AT32F435/AT32F437/AT32A403A series select of Target RW state supports Advanced Protection level
                case ShareParameter.MCUSERIALS.AT32F403_1:
                case ShareParameter.MCUSERIALS.AT32F403_2:
                case ShareParameter.MCUSERIALS.AT32F413:
                case ShareParameter.MCUSERIALS.AT32F403A:
                case ShareParameter.MCUSERIALS.AT32F407:
                case ShareParameter.MCUSERIALS.AT32F435:
                case ShareParameter.MCUSERIALS.AT32F437:
                case ShareParameter.MCUSERIALS.AT32A403A:
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;
                //AT32F402/AT32F405/AT32F415/AT32F421 AT32F425/AT32L021/AT32WB415/AT32F423/AT32F455/AT32F456/AT32F457/AT32M412/AT32F490 series select of Target RW state supports Levels 1 and 2
                case ShareParameter.MCUSERIALS.AT32F415:
                case ShareParameter.MCUSERIALS.AT32F421:
                case ShareParameter.MCUSERIALS.AT32F425:
                case ShareParameter.MCUSERIALS.AT32L021:
                case ShareParameter.MCUSERIALS.AT32WB415:
                case ShareParameter.MCUSERIALS.AT32F423:
                case ShareParameter.MCUSERIALS.AT32F405:
                case ShareParameter.MCUSERIALS.AT32F402:
                case ShareParameter.MCUSERIALS.AT32F455:
                case ShareParameter.MCUSERIALS.AT32F456:
                case ShareParameter.MCUSERIALS.AT32F457:
                case ShareParameter.MCUSERIALS.AT32M412:
                case ShareParameter.MCUSERIALS.AT32M416:
                case ShareParameter.MCUSERIALS.AT32G412:
                case ShareParameter.MCUSERIALS.AT32A423:
                case ShareParameter.MCUSERIALS.AT32F490:
                case ShareParameter.MCUSERIALS.AT32F422:
                case ShareParameter.MCUSERIALS.AT32F426:
                case ShareParameter.MCUSERIALS.AT32F403E:
                case ShareParameter.MCUSERIALS.AT32F407E:
                    // Matches the second-group rule in the ED handler: ED index 1 with RW index 2.
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 2)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;
                // Series not listed above use the same both-at-index-1 rule as the ED handler's
                // default case.
                default:
                    if (comboBoxProtectionED.SelectedIndex == 1 && comboBoxProtectionRW.SelectedIndex == 1)
                    {
                        buttonDlgProtection.Enabled = true;
                    }
                    else
                    {
                        buttonDlgProtection.Enabled = false;
                    }
                    break;
            }
        }
        /// <summary>
        /// Define the behavior of Enable the Flash advanced protection level parameter
        /// </summary>
        private void checkBoxEnableFAP_CheckedChanged(object sender, EventArgs e)
        {
            // The protect level combo box is enabled exactly when the advanced protection check
            // box is checked.
            if (checkBoxEnableFAP.Checked)
            {
                comboBox_ProtectLevel.Enabled = true;
            }
            else
            {
                comboBox_ProtectLevel.Enabled = false;
            }
        }

        #region Pop-up operation
        private void comboBoxProtectionRW_MouseHover(object sender, EventArgs e)
        {
            // Converts the screen cursor position into the combo box's client coordinates, so the
            // tooltip appears at the cursor relative to the control.
            Point point = this.comboBoxProtectionRW.PointToClient(Control.MousePosition);
            // A three-item RW list with ED index 1 is the list the ED handler builds for the
            // second group, and its index 1 is the level 2 entry. The tooltip shows only for that
            // choice.
            if (comboBoxProtectionRW.SelectedIndex == 1 && comboBoxProtectionRW.Items.Count == 3
                && comboBoxProtectionED.SelectedIndex == 1)//Level three protection interface
            {
                this.toolTip1.Show(CInfoStringName.GetInfoString("Senior_Protection_Info"), this.comboBoxProtectionRW, new Point(point.X, point.Y));
                // Set after Show so that later hover calls can show the tooltip again.
                this.toolTip1.Active = true;
            }
        }

        private void comboBoxProtectionRW_MouseLeave(object sender, EventArgs e)
        {
            // Leaving or clicking the control hides the tooltip, so it does not stay over an open
            // drop-down.
            this.toolTip1.Hide(this.comboBoxProtectionRW);
        }

        private void comboBoxProtectionRW_MouseClick(object sender, MouseEventArgs e)
        {
            // Clicking to open the list hides the tooltip in the same way as leaving does.
            this.toolTip1.Hide(this.comboBoxProtectionRW);
        }

        private void comboBox_ProtectLevel_MouseHover(object sender, EventArgs e)
        {
            // Same placement as the RW tooltip, but relative to the protect level combo box.
            Point point = this.comboBox_ProtectLevel.PointToClient(Control.MousePosition);
            // Shows the same advanced protection warning when the second protect level is
            // selected.
            if (comboBox_ProtectLevel.SelectedIndex == 1)//Level 2 protection interface
            {
                this.toolTip1.Show(CInfoStringName.GetInfoString("Senior_Protection_Info"), this.comboBox_ProtectLevel, new Point(point.X, point.Y));
                this.toolTip1.Active = true;
            }
        }

        private void comboBox_ProtectLevel_MouseLeave(object sender, EventArgs e)
        {
            // Hides the tooltip when the cursor leaves the protect level combo box.
            this.toolTip1.Hide(this.comboBox_ProtectLevel);
        }

        private void comboBox_ProtectLevel_MouseClick(object sender, MouseEventArgs e)
        {
            // Hides the tooltip when the protect level combo box is clicked.
            this.toolTip1.Hide(this.comboBox_ProtectLevel);
        }
        #endregion

        #region Logic for RadioButton
        /// <summary>
        /// CheckedChanged fires when the button becomes checked and when it becomes unchecked, so
        /// the settings are saved both times.
        /// </summary>
        private void radioButton_FlashCRC_CheckedChanged(object sender, EventArgs e)
        {
            // Settings are saved before InitFlashCRC runs, on both check and uncheck.
            SaveConfigs();
            if (this.radioButton_FlashCRC.Checked)
            {
                // The CRC setup runs only when this option becomes selected, not when another
                // option takes its place.
                InitFlashCRC();
            }
        }
        #endregion

        #region OTpbit programming
        private void button_OTP_Click(object sender, EventArgs e)
        {
            // Passes the form's communication object to the dialog, so the OTP dialog uses the
            // same connection as the main form.
            FormOTPProgramme dlgFormOTP = new FormOTPProgramme(m_obCCom);
            // Modal: this handler does not return until the dialog closes.
            dlgFormOTP.ShowDialog(this);
        }
        #endregion

        /// <summary>
        /// The designer components are disposed only on an explicit Dispose (disposing true). The
        /// base class is always called so the form releases its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
