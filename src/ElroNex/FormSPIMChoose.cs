/*
 * Lets the user pick, add, resize or delete an external flash type for bank 3 from a checkable
 * list, and report the choice back through ShowSPIMTypeEvent. The names, values and sizes are
 * loaded from XML into three parallel lists, and AddItems builds one list row per entry in the
 * same order, so a row's index is also its index in those lists. Checking a row syncs the size
 * combo box. Auto-detect drives the boot loader to find a working type by writing and verifying a
 * test block. Every add, delete or size change is also written back to the XML store.
 */
using RenvaTix;
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace ElroNex
{
    public partial class FormSPIMChoose : Form
    {
        /// <summary>
        /// Supplies the boot loader; when it is null, the boot loader stays null and the hardware
        /// steps report failure.
        /// </summary>
        private CCom m_obCCom;
        private CBootLoader m_obBootLoader;
        delegate void SetSelectedItemCallback(int n, bool flag);

        /// <summary>
        /// Checks or unchecks row n, re-entering itself through Invoke on the UI thread when called
        /// from another thread; an index of Count or more is ignored.
        /// </summary>
        private void SetSelectedItem(int n, bool flag)
        {
            if (listView_SPIMType.InvokeRequired)
            {
                SetSelectedItemCallback d = new SetSelectedItemCallback(SetSelectedItem);
                Invoke(d, new object[] { n, flag });
            }
            else
            {
                if (n < listView_SPIMType.Items.Count)
                    listView_SPIMType.Items[n].Checked = flag;
            }
        }

        /// <summary>
        /// TypeName, TypeValue and TypeSize are parallel: entry i of each describes the same flash
        /// type. Any insert or removal must touch all three, or lookups by index will pair the
        /// wrong name, value and size.
        /// </summary>
        private List<string> TypeName = new List<string>();
        private List<int> TypeValue = new List<int>();
        private List<string> TypeSize = new List<string>();
        /// <summary>
        /// Name of the most recently checked type, used to restore the check after the list is
        /// rebuilt.
        /// </summary>
        private string m_lastName = string.Empty;
        /// <summary>
        /// Type name handed in by the caller, treated as the currently configured bank 3 type.
        /// </summary>
        private string m_Bank3SelectName = string.Empty;

        public delegate void ShowSPIMTypeDelegate(string typeName, int typeValue, string size);
        public event ShowSPIMTypeDelegate ShowSPIMTypeEvent;

        public FormSPIMChoose(CCom obCCom, string SelectName)
        {
            InitializeComponent();
            // Shrinks the form to the primary screen's working-area height if the designer size is
            // taller.
            int height = Screen.PrimaryScreen.WorkingArea.Height;
            if (this.Height > height)
            {
                this.Height = height;
            }
            m_Bank3SelectName = SelectName;
            m_obCCom = obCCom;
            if (m_obCCom != null)
                m_obBootLoader = m_obCCom.m_ObBootLoader;
            // The lists must be filled before AddItems runs, since AddItems builds the rows from
            // them.
            OperateXML.GetFlashTypeFromXml(ref TypeName, ref TypeValue, ref TypeSize);
            AddItems();
            m_lastName = SelectName;
        }

        #region 操作列表
        public void AddItems()
        {
            // Splits the list width one quarter, one half, one quarter; a 400 pixel list gives
            // columns of 100, 200 and 100.
            listView_SPIMType.Columns[0].Width = listView_SPIMType.Width / 4;
            listView_SPIMType.Columns[1].Width = listView_SPIMType.Width / 2;
            listView_SPIMType.Columns[2].Width = listView_SPIMType.Width / 4;
            for (int i = 0; i < TypeName.Count; i++)
            {
                ListViewItem item1 = new ListViewItem();
                item1.UseItemStyleForSubItems = false;
                item1.SubItems.Add(TypeName[i]);
                item1.SubItems.Add(TypeSize[i]);
                // The first column shows a 1-based row number, so entry 0 is shown as "1"; the
                // name and size land in sub-items 1 and 2, which the handlers read by those
                // positions.
                item1.SubItems[0].Text = (i + 1).ToString();
                listView_SPIMType.Items.Add(item1);
            }
            // Checks the first row whose name equals the caller's configured type; if none
            // matches, nothing is checked.
            for (int i = 0; i < listView_SPIMType.Items.Count; i++)
            {
                if (listView_SPIMType.Items[i].SubItems[1].Text == m_Bank3SelectName)
                {
                    SetSelectedItem(i, true);
                    m_lastName = m_Bank3SelectName;
                    break;
                }
            }
            listView_SPIMType.EndUpdate();
        }

        /// <summary>
        /// A null or empty argument falls back to the caller's configured type name. Only the first
        /// matching row is checked, and an unknown name leaves the checks unchanged.
        /// </summary>
        public void SetDefaultChecked(string typename = null)
        {
            string strSelectName = string.Empty;
            if (string.IsNullOrEmpty(typename))
            {
                strSelectName = m_Bank3SelectName;
            }
            else
            {
                strSelectName = typename;
            }
            for (int i = 0; i < listView_SPIMType.Items.Count; i++)
            {
                if (listView_SPIMType.Items[i].SubItems[1].Text == strSelectName)
                {
                    SetSelectedItem(i, true);
                    m_lastName = strSelectName;
                    break;
                }
            }
        }

        #endregion

        /// <summary>
        /// Runs before a row's check state changes and unchecks every other row, so the list acts
        /// like a single-choice list even though it shows check boxes.
        /// </summary>
        private void listView_SPIMType_ItemCheck(object sender, ItemCheckEventArgs e)
        {
            int i = 0;
            for ( i = 0; i < listView_SPIMType.Items.Count; i++)
            {
                if (i != e.Index)
                {
                    SetSelectedItem(i, false);
                }
            }
        }

        /// <summary>
        /// Only a row becoming checked does anything here; unchecking leaves the combo box and
        /// m_lastName as they are.
        /// </summary>
        private void listView_SPIMType_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            if (e.Item.Checked)
            {
                for (int i = 0; i < listView_SPIMType.Items.Count; i++)
                {
                    if (i == e.Item.Index)
                    {
                        int j = 0;
                        // Selects the combo entry whose text equals the row's size column. If the
                        // row holds "16MB" and that is combo entry 2, SelectedIndex becomes 2. If
                        // no entry matches, j ends equal to Count and the selection is cleared.
                        // One case is an auto-detected row stored with an empty size, when the
                        // combo has no empty entry.
                        for (j = 0; j < comboBox_Bank3Size.Items.Count; j++)
                        {
                            if (comboBox_Bank3Size.Items[j].ToString() == e.Item.SubItems[2].Text)
                            {
                                comboBox_Bank3Size.SelectedIndex = j;
                                break;
                            }
                        }
                        if (j == comboBox_Bank3Size.Items.Count)
                        {
                            comboBox_Bank3Size.SelectedIndex = -1;
                        }
                        string typeName = e.Item.SubItems[1].Text;
                        // For the fixed built-in type names listed here, the size cannot be
                        // changed; any other type leaves the combo box editable.
                        switch (typeName)
                        {
                            case "GD25Q127C":
                            case "GD25Q16C":
                            case "GD25Q64C":
                            case "GD25Q80C":
                            case "GD25Q32C":
                            case "W25Q128V":
                            case "EN25QH128A":
                                comboBox_Bank3Size.Enabled = false;
                                break;
                            default:
                                comboBox_Bank3Size.Enabled = true;
                                break;
                        }
                        m_lastName = e.Item.SubItems[1].Text;
                        break;
                    }
                }
            }
        }

        #region 执行动作

        private void button_delete_Click(object sender, EventArgs e)
        {
            // Deletion needs a checked row; only the first checked row is used.
            if (listView_SPIMType.CheckedItems.Count == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("SPIMType_NoChoose_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            string stringToDelete = string.Empty;
            foreach (ListViewItem item in listView_SPIMType.CheckedItems)
            {
                stringToDelete = item.SubItems[1].Text;
                break;
            }
            // Built-in names are refused before anything is removed from the XML store.
            if (!DeleteItemCheck(stringToDelete))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("SPIM_Cannot_Delete_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // The in-memory lists and the rows are changed only if the XML delete reports success.
            if (OperateXML.DeleteOneEXTFlashInfo(stringToDelete))
            {
                for (int i = 0; i < TypeName.Count; i++)
                {
                    if (stringToDelete == TypeName[i])
                    {
                        TypeName.Remove(stringToDelete);
                        TypeValue.RemoveAt(i);
                        TypeSize.RemoveAt(i);
                    }
                }
                // Rebuilds the rows from the shortened lists. Checking row 0 then fires
                // ItemChecked, which updates the size combo box and m_lastName.
                listView_SPIMType.Items.Clear();
                AddItems();
                if (listView_SPIMType.Items.Count != 0)
                    listView_SPIMType.Items[0].Checked = true;
                // If the deleted type was the configured bank 3 type, the configuration falls back
                // to the built-in type with value "1" and size "16MB", and listeners are told
                // through the event.
                if (m_Bank3SelectName.Equals(stringToDelete))
                {
                    CConfig.SetEnBank3FlashType("1", true);
                    CConfig.SetEnBank3FlashTypeName("GD25Q127C", true);
                    ShowSPIMTypeEvent("GD25Q127C", 1, "16MB");
                }
                SetDefaultChecked(m_lastName);
            }
        }

        /// <summary>
        /// Returns false for the two common types and the built-in system types, which must stay in
        /// the list, and true for any other name, including an empty one.
        /// </summary>
        private bool DeleteItemCheck(string str)
        {
            bool result = false;
            switch (str)
            {
                //default
                case "Common Type1":
                case "Common Type2":
                //SYSTEM
                case "GD25Q127C":
                case "GD25Q16C":
                case "GD25Q64C":
                case "GD25Q80C":
                case "GD25Q32C":
                case "W25Q128V":
                case "EN25QH128A":
                    result = false;
                    break;
                default:
                    result = true;
                    break;
            }
            return result;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // OK needs both a checked row and a chosen size; either missing shows a warning and
            // keeps the dialog open.
            if (listView_SPIMType.CheckedItems.Count == 0)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("SPIMType_NoChoose_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            if (-1 == comboBox_Bank3Size.SelectedIndex)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Bank3_Size_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            foreach (ListViewItem item in listView_SPIMType.CheckedItems)
            {
                string typeName = item.SubItems[1].Text;
                int typeTemp = 0;
                // Finds the type's value by name in the parallel lists; a name that is not found
                // reports value 0.
                for (int i = 0; i < TypeName.Count; i++)
                {
                    if (typeName == TypeName[i])
                    {
                        typeTemp = TypeValue[i];
                        break;
                    }
                }
                // The size sent is the combo box text, not the row's stored size. The loop breaks
                // after the first checked row, so one event is raised at most.
                ShowSPIMTypeEvent(typeName, typeTemp, comboBox_Bank3Size.Text);
                DialogResult = DialogResult.OK;
                Close();
                break;
            }
        }
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        #region REMAP SPI FLASH
        /// <summary>
        /// Sends the device's bank 3 remap flag as 1 or 0; any nonzero return from the library
        /// counts as failure.
        /// </summary>
        private bool SPIMREMAP()
        {
            if (m_obBootLoader == null)
            {
                return false;
            }
            Byte remapFlag = 0;
            if (m_obBootLoader.m_ObDevice.m_Bank3RemapFlag)
            {
                remapFlag = 1;
            }
            else
            {
                remapFlag = 0;
            }
            if (ATBLLIB.ATBL_SPIMREMAP(m_obBootLoader.m_hHandle, remapFlag) != 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region EnableSPIM
        /// <summary>
        /// Type 1 is sent to the library as 145 and any other type as 144, enabling a 1024-byte
        /// region from address 0.
        /// </summary>
        private bool EnableSPIM(byte typeN)
        {
            if (m_obBootLoader == null)
            {
                return false;
            }
            Byte TypeNumber = typeN;
            if (1 == TypeNumber)
            {
                TypeNumber = 145;
            }
            else
            {
                TypeNumber = 144;
            }
            uint startAddr = 0;
            uint size = 1 * 1024;
            if (ATBLLIB.ATBL_EnableBank3(m_obBootLoader.m_hHandle, TypeNumber, size, startAddr) != 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region EraseBank3OneSector
        /// <summary>
        /// Erases with a two-byte argument buffer and a count of 2; unlike the other steps it does
        /// not check for a null boot loader, so callers must check first.
        /// </summary>
        private bool EraseBank3OneSector()
        {
            Byte[] data = new Byte[2];
            data[0] = 0x00;
            data[1] = 0x80;

            if (ATBLLIB.ATBL_ERASE(m_obBootLoader.m_hHandle, 2, data, 0) != 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region DownLoadTo
        /// <summary>
        /// Copies the managed bytes into an unmanaged buffer for the native call and frees it
        /// before the result is checked. length must not exceed sendData.Length, or Marshal.Copy
        /// throws. A null array returns false.
        /// </summary>
        private bool DownloadToBank3(byte[] sendData, uint length)
        {
            if (sendData != null)
            {
                IntPtr pDataBuffer = Marshal.AllocHGlobal((int)length);
                Marshal.Copy(sendData, 0, pDataBuffer, (int)length);
                Byte res = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, 0x08400000, pDataBuffer, length, 0);
                Marshal.FreeHGlobal(pDataBuffer);
                if (res != 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion
        
        #region VerifyFrom
        /// <summary>
        /// Same buffer handling as DownloadToBank3, but the library compares device memory at the
        /// same address with the data instead of writing it.
        /// </summary>
        private bool VerifyFromBank3(byte[] sendData, uint length)
        {
            if (sendData != null)
            {
                IntPtr pDataBuffer = Marshal.AllocHGlobal((int)length);
                Marshal.Copy(sendData, 0, pDataBuffer, (int)length);
                Byte res = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle, 0x08400000, pDataBuffer, length, 0);
                Marshal.FreeHGlobal(pDataBuffer);
                if (res != 0)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Tries type 1 and then type 2. The first type whose write-then-verify of the test block
        /// succeeds is returned in bank3type. It returns false, with bank3type 0, when neither type
        /// passes or there is no boot loader.
        /// </summary>
        private bool AutoDetectOperation(out int bank3type)
        {
            bank3type = 0;
            if (m_obBootLoader == null)
            {
                return false;
            }
            // Over a UART port some device series need a remap before bank 3 is used: one series
            // unless the device is one of three named parts, and three other series in all cases.
            // A failed remap ends detection.
            ShareParameter.MCUSERIALS mcuSerials = m_obBootLoader.m_ObDevice.m_MCUSerials;
            //perform serials remap
            if (("UART" == CConfig.GetPortType()) && (mcuSerials == ShareParameter.MCUSERIALS.AT32F413))
            {
                if ((!m_obBootLoader.m_ObDevice.m_StrName.Equals("AT32F413KCU7-4")) && (!m_obBootLoader.m_ObDevice.m_StrName.Equals("AT32F413TBU7"))
                    && (!m_obBootLoader.m_ObDevice.m_StrName.Equals("AT32F413KBU7-4")))
                {
                    if (!SPIMREMAP())
                    {
                        return false;
                    }
                }
            }
            else if (("UART" == CConfig.GetPortType()))
            {
                if ((mcuSerials == ShareParameter.MCUSERIALS.AT32F403A) || (mcuSerials == ShareParameter.MCUSERIALS.AT32F407)
                    || (mcuSerials == ShareParameter.MCUSERIALS.AT32A403A))
                {
                    if (!SPIMREMAP())
                    {
                        return false;
                    }
                }
            }
            // Tries types 1 and 2. A failure to enable a type stops detection at once rather than
            // moving on to the next type.
            for (byte j = 1; j < 3; j++)
            {
                if (EnableSPIM(j))
                {
                    // The sector is erased before the test write. It is erased again afterwards,
                    // pass or fail, so no test data is left behind; a failed erase aborts
                    // detection.
                    if (!EraseBank3OneSector())
                    {
                        return false;
                    }
                    Byte[] data = new Byte[1024];
                    for (int index = 0; index < 1024; index++)
                    {
                        // The test block repeats bytes 0 to 255, so byte 300 holds 44.
                        data[index] = (byte)(index % 256);
                    }
                    if (DownloadToBank3(data, 1024) && VerifyFromBank3(data, 1024))
                    {
                        bank3type = j;
                        if (!EraseBank3OneSector())
                        {
                            return false;
                        }
                        return true;
                    }
                    else
                    {
                        if (!EraseBank3OneSector())
                        {
                            return false;
                        }
                    }
                }
                else
                {
                    return false;
                }
            }
            return false;
        }
        #endregion

        private void button_AutoDetect_Click(object sender, EventArgs e)
        {
            bool Fap = false;
            // The reconnect and access-protection checks run only when a boot loader exists;
            // without one, detection still asks for confirmation and then fails.
            if (m_obBootLoader != null)
            {
                if (m_obBootLoader.IsNeedReconnect())
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                m_obBootLoader.GetAccessProtectionStatus(out Fap);
                if (Fap)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_FlashStatus_FAP_Warning2"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            if ((MessageBox.Show(CInfoStringName.GetInfoString("SPIM_Autodetect_Info"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.YesNo, MessageBoxIcon.Question)) != DialogResult.Yes)
            {
                return;
            }
            int type = 0;
            if (AutoDetectOperation(out type))
            {
                FormAutoDetectName autoName = new FormAutoDetectName();
                // The naming dialog gets the existing names, which it can use to tell a new name
                // apart from existing ones.
                autoName.SetTempNameList(TypeName);
                if (autoName.ShowDialog() == DialogResult.OK)
                {
                    // The new type is appended to all three parallel lists with an empty size and
                    // saved to the XML store. The rows are then rebuilt and the previous check
                    // restored.
                    TypeName.Add(autoName.GetName());
                    TypeValue.Add(type);
                    TypeSize.Add("");
                    OperateXML.AddOneEXTFlashInfo(autoName.GetName(), type, "");
                    listView_SPIMType.Items.Clear();
                    AddItems();
                    SetDefaultChecked(m_lastName);
                }
            }
            else
            {
                MessageBox.Show(CInfoStringName.GetInfoString("SPIM_Autodetect_Failed_Info"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Writes the chosen size into the checked row, into TypeSize at that row's index, and into
        /// the XML store by type name; with no checked row, nothing changes.
        /// </summary>
        private void comboBox_Bank3Size_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (listView_SPIMType.CheckedItems.Count == 0)
            {
                return;
            }
            foreach (ListViewItem item in listView_SPIMType.CheckedItems)
            {
                item.SubItems[2].Text = comboBox_Bank3Size.SelectedItem.ToString();
                TypeSize[item.Index] = item.SubItems[2].Text;
                OperateXML.ModifyOneEXTFlashInfo(item.SubItems[1].Text, item.SubItems[2].Text);
                break;
            }
        }
    }
}
