/*
 * A page for the device's user system data, which the bootloader reads and caches in
 * m_ObUserSystemData. Every control is filled from that cache, and the page is written back into
 * the cache before any device write or file save. ShowUserSystemData builds a hex byte grid whose
 * rows depend on the MCU series, plus the SSB check boxes, a 16-per-line DATA dump and one EPP
 * item per protection group. SetUserSystemDataFromPage reverses this, using reflection on the row
 * names to reach the matching property or Set method. Apply writes the cache and then reads it
 * back, so the page shows what the device holds; loading a file only replaces the cache.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// User system data (option bytes) page: shows the bytes read from the device, lets the user
    /// change them, writes them back, and saves them to or loads them from a file.
    /// </summary>
    public partial class FormUserSystemData : Form
    {
        private FormMain m_obMainForm = null;
        private CCom m_obCCom = null;
        private CBootLoader m_obBootLoader = null;
        /// <summary>
        /// First sector of the sector group behind each EPP list item, in list order.
        /// </summary>
        private List<int> m_lsEPPSector = new List<int>();

        private IContainer components = null;

        public FormUserSystemData(FormMain obMainForm, CCom obCCom)
        {
            InitializeComponent();

            m_obMainForm = obMainForm;
            m_obCCom = obCCom;
            m_obBootLoader = m_obCCom.m_ObBootLoader;

            // On a failed read the message is shown and ShowUserSystemData is skipped, so the
            // controls keep their designer state.
            int iResult = m_obBootLoader.GetUserSystemData();
            if (0 != iResult)
            {
                MessageBox.Show(CInfoStringName.GetInfoString(CResult.GetInfoStringName(iResult)),
                    CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ShowUserSystemData();
        }

        /// <summary>
        /// The byte rows: FAP, then the bytes that only this family's layout holds.
        /// </summary>
        private List<string> GetByteNames()
        {
            // These names double as CUserSystemData property names for reflection. Each must match
            // a byte property and, outside the cases handled by name in SetUserSystemDataFromPage,
            // a Set method with the same suffix.
            List<string> lsNames = new List<string>() { "FAP" };
            string[] aBank3Key = { "BANK3KEY0", "BANK3KEY1", "BANK3KEY2", "BANK3KEY3", "BANK3KEY4", "BANK3KEY5", "BANK3KEY6", "BANK3KEY7" };
            string[] aBoot = { "BOOT_KEY1", "BOOT_KEY2", "BOOT_EN1", "BOOT_EN2" };
            // The rows follow the series recorded in the cached data, not the one in m_ObDevice.
            switch (m_obBootLoader.m_ObUserSystemData.m_MCUSerials)
            {
                case ShareParameter.MCUSERIALS.AT32F435:
                case ShareParameter.MCUSERIALS.AT32F437:
                    lsNames.Add("EOPB0");
                    lsNames.AddRange(aBank3Key);
                    break;
                case ShareParameter.MCUSERIALS.AT32F403E:
                case ShareParameter.MCUSERIALS.AT32F407E:
                    lsNames.Add("EOPB0");
                    lsNames.AddRange(aBoot);
                    break;
                case ShareParameter.MCUSERIALS.AT32F405:
                case ShareParameter.MCUSERIALS.AT32F402:
                case ShareParameter.MCUSERIALS.AT32F490:
                    lsNames.AddRange(new string[] { "BANK3KEY0", "BANK3KEY1", "BANK3KEY2", "BANK3KEY3" });
                    break;
                case ShareParameter.MCUSERIALS.AT32F455:
                case ShareParameter.MCUSERIALS.AT32F456:
                case ShareParameter.MCUSERIALS.AT32F457:
                    lsNames.AddRange(aBoot);
                    break;
                case ShareParameter.MCUSERIALS.AT32F422:
                case ShareParameter.MCUSERIALS.AT32F426:
                    lsNames.Add("SSB1");
                    lsNames.AddRange(aBoot);
                    break;
                case ShareParameter.MCUSERIALS.AT32F415:
                case ShareParameter.MCUSERIALS.AT32WB415:
                case ShareParameter.MCUSERIALS.AT32F421:
                case ShareParameter.MCUSERIALS.AT32F425:
                case ShareParameter.MCUSERIALS.AT32L021:
                case ShareParameter.MCUSERIALS.AT32F423:
                case ShareParameter.MCUSERIALS.AT32A423:
                case ShareParameter.MCUSERIALS.AT32M412:
                case ShareParameter.MCUSERIALS.AT32M416:
                case ShareParameter.MCUSERIALS.AT32G412:
                    // These series show only the FAP row.
                    break;
                // The default 24-byte layout, as in CUserSystemData.
                default:
                    lsNames.Add("EOPB0");
                    lsNames.AddRange(aBank3Key);
                    break;
            }
            return lsNames;
        }

        /// <summary>
        /// Fills the controls from the bootloader's cached user system data.
        /// </summary>
        private void ShowUserSystemData()
        {
            CUserSystemData obData = m_obBootLoader.m_ObUserSystemData;

            dataGridViewBytes.Rows.Clear();
            foreach (string strName in GetByteNames())
            {
                // GetProperty gives null for a name with no such property, and the unboxing cast
                // needs a byte, so a name added to GetByteNames needs a byte property of that
                // name.
                byte bValue = (byte)typeof(CUserSystemData).GetProperty(strName).GetValue(obData);
                // Each value shows as two upper-case hex digits; for example, 10 shows as 0A.
                dataGridViewBytes.Rows.Add(strName, bValue.ToString("X2"));
            }

            checkBoxWDT_ATO_EN.Checked = obData.m_BnWDT_ATO_EN;
            checkBoxDEPSLP_RST.Checked = obData.m_BnDEPSLP_RST;
            checkBoxSTDBY_RST.Checked = obData.m_BnSTDBY_RST;
            checkBoxBFB2.Checked = obData.m_BBFB2;
            checkBoxWDT_DEPSLP.Checked = obData.m_BnWDT_DEPSLP;
            checkBoxWDT_STDBY.Checked = obData.m_BnWDT_STDBY;
            checkBoxRAM_PRT_CHK.Checked = obData.m_BnRAM_PRT_CHK;

            // 16 bytes a line.
            string strData = "";
            for (int i = 0; i < obData.DATA.Length; i++)
            {
                // Byte i is followed by a line break when i % 16 == 15, so bytes 0..15 fill the
                // first line and byte 16 starts the second. TrimEnd drops the final space or
                // break.
                strData += obData.DATA[i].ToString("X2") + ((i % 16 == 15) ? "\r\n" : " ");
            }
            textBoxDATA.Text = strData.TrimEnd();

            // One item per EPP bit: the sectors that share it, checked when they are protected.
            Files.MAPPINGSECTOR[] aSector = m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector;
            int nSectorNums = m_obBootLoader.m_ObDevice.m_CMapping.GetSectorNums();
            // All protected sector indexes. Below, an item is ticked when its group's first sector
            // is among them.
            int[] aEPPIndex = obData.GetEPPMapSectorIndex(nSectorNums);
            checkedListBoxEPP.Items.Clear();
            // Cleared together with the list items, so index i in both always refers to the same
            // group; SetUserSystemDataFromPage relies on that pairing.
            m_lsEPPSector.Clear();
            // Walks the sectors group by group. Each item covers the group that starts at nSector,
            // and nSector then jumps to that group's last sector so the increment lands on the
            // next group's first. For example, groups of 4 over 10 sectors give items 0~3, 4~7 and
            // 8~9, with the last clamped to sector 9.
            for (int nSector = 0; nSector < nSectorNums; nSector++)
            {
                int[] aGroup = obData.GetEPPMapSectorIndex(nSector, nSectorNums);
                // A sector with an empty group gets no item, and the loop moves on to the next
                // sector.
                if (aGroup.Length == 0)
                {
                    continue;
                }
                int nLast = Math.Min(aGroup[aGroup.Length - 1], nSectorNums - 1);
                checkedListBoxEPP.Items.Add(aSector[nSector].Name + " ~ " + aSector[nLast].Name, Array.IndexOf(aEPPIndex, nSector) != -1);
                m_lsEPPSector.Add(nSector);
                nSector = nLast;
            }
        }

        /// <summary>
        /// Puts the values of the controls into the cached user system data. Returns false, with
        /// its message, when a value is not hex.
        /// </summary>
        private bool SetUserSystemDataFromPage()
        {
            CUserSystemData obData = m_obBootLoader.m_ObUserSystemData;
            try
            {
                // An empty or non-hex cell makes the conversion throw, and the catch below handles
                // it. The value column's two-character limit keeps entries within one byte.
                foreach (DataGridViewRow row in dataGridViewBytes.Rows)
                {
                    string strName = row.Cells[0].Value.ToString();
                    byte bValue = Convert.ToByte(row.Cells[1].Value.ToString(), 16);
                    switch (strName)
                    {
                        // The two boot keys are set as a pair, so each call passes the other key's
                        // current cached value.
                        case "BOOT_KEY1":
                            obData.SetBootKey(bValue, obData.BOOT_KEY2);
                            break;
                        case "BOOT_KEY2":
                            obData.SetBootKey(obData.BOOT_KEY1, bValue);
                            break;
                        // The enable bits as Set decodes them.
                        case "BOOT_EN1":
                            // For example, 0x05 passes true, false, true, false for the first four
                            // flags and false for the other three.
                            obData.SetBootPerEn1((bValue & 0x01) != 0, (bValue & 0x02) != 0, (bValue & 0x04) != 0, (bValue & 0x08) != 0,
                                (bValue & 0x20) != 0, (bValue & 0x40) != 0, (bValue & 0x80) != 0);
                            break;
                        case "BOOT_EN2":
                            obData.SetBootPerEn2((bValue & 0x01) != 0, (bValue & 0x02) != 0, (bValue & 0x04) != 0, (bValue & 0x08) != 0);
                            break;
                        case "SSB1":
                            // SSB1 splits into bit 0, bit 1 and a two-bit field taken from bits
                            // 2..3. For example, 0x0D gives true, false and 3.
                            obData.SetSSB1((bValue & 0x01) != 0, (bValue & 0x02) != 0, (byte)((bValue >> 2) & 0x03));
                            break;
                        // FAP, EOPB0 and BANK3KEYn each have their own Set method.
                        default:
                            // GetMethod gives null for a name with no such Set method. The
                            // resulting exception, like any thrown by Invoke, is caught below in
                            // the same way as a bad hex value.
                            typeof(CUserSystemData).GetMethod("Set" + strName).Invoke(obData, new object[] { bValue });
                            break;
                    }
                }

                obData.SetSSB(checkBoxWDT_ATO_EN.Checked, checkBoxDEPSLP_RST.Checked, checkBoxSTDBY_RST.Checked, checkBoxBFB2.Checked,
                    checkBoxWDT_DEPSLP.Checked, checkBoxWDT_STDBY.Checked, checkBoxRAM_PRT_CHK.Checked);

                // DATA accepts hex tokens in any layout separated by spaces, tabs or line breaks;
                // for example, "01 2\r\nFF" gives 01, 02 and FF. SetData receives exactly as many
                // bytes as were typed.
                string[] aData = textBoxDATA.Text.Split(new char[] { ' ', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                byte[] bData = new byte[aData.Length];
                for (int i = 0; i < aData.Length; i++)
                {
                    bData[i] = Convert.ToByte(aData[i], 16);
                }
                obData.SetData(bData);
            }
            catch (Exception)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_UserSystemData_Invalid"),
                    CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }

            // EPP flags are set outside the try, only after every parse has succeeded, so a bad
            // value leaves them unchanged.
            for (int i = 0; i < m_lsEPPSector.Count; i++)
            {
                // Item i's check state is applied through its group's first sector, taken from
                // m_lsEPPSector.
                obData.SetEPP(m_lsEPPSector[i], checkedListBoxEPP.GetItemChecked(i));
            }
            return true;
        }

        /// <summary>
        /// Writes the page to the device and shows what the device then holds.
        /// </summary>
        private void buttonApply_Click(object sender, EventArgs e)
        {
            // A failed parse stops here, before anything reaches the device.
            if (!SetUserSystemDataFromPage())
            {
                return;
            }
            Cursor = Cursors.WaitCursor;
            // The read-back happens only after a successful write. The page is refreshed in both
            // cases, so after a failed write it shows the cache as the page left it.
            int iResult = m_obBootLoader.SetUserSystemData();
            if (0 == iResult)
            {
                iResult = m_obBootLoader.GetUserSystemData();
            }
            Cursor = Cursors.Default;
            ShowUserSystemData();

            if (0 == iResult)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_UserSystemData_Operation_Succeed"),
                    CInfoStringName.GetInfoString("Messagebox_Confirm_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_UserSystemData_Operation_Failed") + "\r\n" + CInfoStringName.GetInfoString(CResult.GetInfoStringName(iResult)),
                    CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Saves the page, as it stands, to a file.
        /// </summary>
        private void buttonSaveFile_Click(object sender, EventArgs e)
        {
            // The page is copied into the cache before saving, and nothing is saved when a value
            // does not parse.
            if (!SetUserSystemDataFromPage())
            {
                return;
            }
            SaveFileDialog d = new SaveFileDialog();
            d.Filter = "Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.srec,*.s19)|*.srec;*.s19";
            d.RestoreDirectory = true;
            // Cancelling the dialog still leaves the page's values in the cache, without touching
            // the device.
            if (d.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            if (0 == m_obBootLoader.SaveUserSystemDatatoFile(d.FileName))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_UserSystemData_Savefile_Succeed"),
                    CInfoStringName.GetInfoString("Messagebox_Confirm_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_UserSystemData_Savefile_Failed"),
                    CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Loads a file into the page; nothing is written to the device until Apply.
        /// </summary>
        private void buttonLoadFile_Click(object sender, EventArgs e)
        {
            OpenFileDialog d = new OpenFileDialog();
            d.Filter = "All FIles(*.*)|*.*|Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex|S Files(*.srec,*.s19)|*.srec;*.s19";
            d.RestoreDirectory = true;
            if (d.ShowDialog() != DialogResult.OK)
            {
                return;
            }
            // The page is redrawn from the cache only on success; a failed load leaves the
            // controls as they were.
            int iResult = m_obBootLoader.LoadUserSystemDataFromFile(d.FileName);
            if (0 != iResult)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Info_UserSystemData_Invalid") + "\r\n" + CInfoStringName.GetInfoString(CResult.GetInfoStringName(iResult)),
                    CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            ShowUserSystemData();
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            // The null checks make these buttons do nothing when the page was built without a main
            // form.
            if (m_obMainForm != null)
            {
                m_obMainForm.SetChildForm(FormMain.ChildFormType.OPERATION);
            }
        }

        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (m_obMainForm != null)
            {
                m_obMainForm.CloseForm();
            }
        }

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
        /// Designer layout. The value column accepts at most two characters, which keeps each grid
        /// entry within one byte.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUserSystemData));
            this.groupBoxBytes = new System.Windows.Forms.GroupBox();
            this.dataGridViewBytes = new System.Windows.Forms.DataGridView();
            this.ColumnName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.groupBoxSSB = new System.Windows.Forms.GroupBox();
            this.checkBoxWDT_ATO_EN = new System.Windows.Forms.CheckBox();
            this.checkBoxDEPSLP_RST = new System.Windows.Forms.CheckBox();
            this.checkBoxSTDBY_RST = new System.Windows.Forms.CheckBox();
            this.checkBoxBFB2 = new System.Windows.Forms.CheckBox();
            this.checkBoxWDT_DEPSLP = new System.Windows.Forms.CheckBox();
            this.checkBoxWDT_STDBY = new System.Windows.Forms.CheckBox();
            this.checkBoxRAM_PRT_CHK = new System.Windows.Forms.CheckBox();
            this.groupBoxEPP = new System.Windows.Forms.GroupBox();
            this.checkedListBoxEPP = new System.Windows.Forms.CheckedListBox();
            this.groupBoxDATA = new System.Windows.Forms.GroupBox();
            this.textBoxDATA = new System.Windows.Forms.TextBox();
            this.buttonLoadFile = new System.Windows.Forms.Button();
            this.buttonSaveFile = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.groupBoxBytes.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewBytes)).BeginInit();
            this.groupBoxSSB.SuspendLayout();
            this.groupBoxEPP.SuspendLayout();
            this.groupBoxDATA.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBoxBytes
            // 
            this.groupBoxBytes.Controls.Add(this.dataGridViewBytes);
            resources.ApplyResources(this.groupBoxBytes, "groupBoxBytes");
            this.groupBoxBytes.Name = "groupBoxBytes";
            this.groupBoxBytes.TabStop = false;
            // 
            // dataGridViewBytes
            // 
            this.dataGridViewBytes.AllowUserToAddRows = false;
            this.dataGridViewBytes.AllowUserToDeleteRows = false;
            this.dataGridViewBytes.AllowUserToResizeRows = false;
            this.dataGridViewBytes.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnName,
            this.ColumnValue});
            resources.ApplyResources(this.dataGridViewBytes, "dataGridViewBytes");
            this.dataGridViewBytes.Name = "dataGridViewBytes";
            this.dataGridViewBytes.RowHeadersVisible = false;
            // 
            // ColumnName
            // 
            resources.ApplyResources(this.ColumnName, "ColumnName");
            this.ColumnName.Name = "ColumnName";
            this.ColumnName.ReadOnly = true;
            this.ColumnName.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // ColumnValue
            // 
            resources.ApplyResources(this.ColumnValue, "ColumnValue");
            this.ColumnValue.MaxInputLength = 2;
            this.ColumnValue.Name = "ColumnValue";
            this.ColumnValue.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // groupBoxSSB
            // 
            this.groupBoxSSB.Controls.Add(this.checkBoxWDT_ATO_EN);
            this.groupBoxSSB.Controls.Add(this.checkBoxDEPSLP_RST);
            this.groupBoxSSB.Controls.Add(this.checkBoxSTDBY_RST);
            this.groupBoxSSB.Controls.Add(this.checkBoxBFB2);
            this.groupBoxSSB.Controls.Add(this.checkBoxWDT_DEPSLP);
            this.groupBoxSSB.Controls.Add(this.checkBoxWDT_STDBY);
            this.groupBoxSSB.Controls.Add(this.checkBoxRAM_PRT_CHK);
            resources.ApplyResources(this.groupBoxSSB, "groupBoxSSB");
            this.groupBoxSSB.Name = "groupBoxSSB";
            this.groupBoxSSB.TabStop = false;
            // 
            // checkBoxWDT_ATO_EN
            // 
            resources.ApplyResources(this.checkBoxWDT_ATO_EN, "checkBoxWDT_ATO_EN");
            this.checkBoxWDT_ATO_EN.Name = "checkBoxWDT_ATO_EN";
            this.checkBoxWDT_ATO_EN.UseVisualStyleBackColor = true;
            // 
            // checkBoxDEPSLP_RST
            // 
            resources.ApplyResources(this.checkBoxDEPSLP_RST, "checkBoxDEPSLP_RST");
            this.checkBoxDEPSLP_RST.Name = "checkBoxDEPSLP_RST";
            this.checkBoxDEPSLP_RST.UseVisualStyleBackColor = true;
            // 
            // checkBoxSTDBY_RST
            // 
            resources.ApplyResources(this.checkBoxSTDBY_RST, "checkBoxSTDBY_RST");
            this.checkBoxSTDBY_RST.Name = "checkBoxSTDBY_RST";
            this.checkBoxSTDBY_RST.UseVisualStyleBackColor = true;
            // 
            // checkBoxBFB2
            // 
            resources.ApplyResources(this.checkBoxBFB2, "checkBoxBFB2");
            this.checkBoxBFB2.Name = "checkBoxBFB2";
            this.checkBoxBFB2.UseVisualStyleBackColor = true;
            // 
            // checkBoxWDT_DEPSLP
            // 
            resources.ApplyResources(this.checkBoxWDT_DEPSLP, "checkBoxWDT_DEPSLP");
            this.checkBoxWDT_DEPSLP.Name = "checkBoxWDT_DEPSLP";
            this.checkBoxWDT_DEPSLP.UseVisualStyleBackColor = true;
            // 
            // checkBoxWDT_STDBY
            // 
            resources.ApplyResources(this.checkBoxWDT_STDBY, "checkBoxWDT_STDBY");
            this.checkBoxWDT_STDBY.Name = "checkBoxWDT_STDBY";
            this.checkBoxWDT_STDBY.UseVisualStyleBackColor = true;
            // 
            // checkBoxRAM_PRT_CHK
            // 
            resources.ApplyResources(this.checkBoxRAM_PRT_CHK, "checkBoxRAM_PRT_CHK");
            this.checkBoxRAM_PRT_CHK.Name = "checkBoxRAM_PRT_CHK";
            this.checkBoxRAM_PRT_CHK.UseVisualStyleBackColor = true;
            // 
            // groupBoxEPP
            // 
            this.groupBoxEPP.Controls.Add(this.checkedListBoxEPP);
            resources.ApplyResources(this.groupBoxEPP, "groupBoxEPP");
            this.groupBoxEPP.Name = "groupBoxEPP";
            this.groupBoxEPP.TabStop = false;
            // 
            // checkedListBoxEPP
            // 
            this.checkedListBoxEPP.CheckOnClick = true;
            resources.ApplyResources(this.checkedListBoxEPP, "checkedListBoxEPP");
            this.checkedListBoxEPP.Name = "checkedListBoxEPP";
            // 
            // groupBoxDATA
            // 
            this.groupBoxDATA.Controls.Add(this.textBoxDATA);
            resources.ApplyResources(this.groupBoxDATA, "groupBoxDATA");
            this.groupBoxDATA.Name = "groupBoxDATA";
            this.groupBoxDATA.TabStop = false;
            // 
            // textBoxDATA
            // 
            this.textBoxDATA.Font = new System.Drawing.Font("Courier New", 9F);
            resources.ApplyResources(this.textBoxDATA, "textBoxDATA");
            this.textBoxDATA.Multiline = true;
            this.textBoxDATA.Name = "textBoxDATA";
            this.textBoxDATA.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            // 
            // buttonLoadFile
            // 
            resources.ApplyResources(this.buttonLoadFile, "buttonLoadFile");
            this.buttonLoadFile.Name = "buttonLoadFile";
            this.buttonLoadFile.UseVisualStyleBackColor = true;
            this.buttonLoadFile.Click += new System.EventHandler(this.buttonLoadFile_Click);
            // 
            // buttonSaveFile
            // 
            resources.ApplyResources(this.buttonSaveFile, "buttonSaveFile");
            this.buttonSaveFile.Name = "buttonSaveFile";
            this.buttonSaveFile.UseVisualStyleBackColor = true;
            this.buttonSaveFile.Click += new System.EventHandler(this.buttonSaveFile_Click);
            // 
            // buttonApply
            // 
            resources.ApplyResources(this.buttonApply, "buttonApply");
            this.buttonApply.Name = "buttonApply";
            this.buttonApply.UseVisualStyleBackColor = true;
            this.buttonApply.Click += new System.EventHandler(this.buttonApply_Click);
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // FormUserSystemData
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.groupBoxBytes);
            this.Controls.Add(this.groupBoxSSB);
            this.Controls.Add(this.groupBoxEPP);
            this.Controls.Add(this.groupBoxDATA);
            this.Controls.Add(this.buttonLoadFile);
            this.Controls.Add(this.buttonSaveFile);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.buttonClose);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormUserSystemData";
            this.groupBoxBytes.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewBytes)).EndInit();
            this.groupBoxSSB.ResumeLayout(false);
            this.groupBoxEPP.ResumeLayout(false);
            this.groupBoxDATA.ResumeLayout(false);
            this.groupBoxDATA.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.GroupBox groupBoxBytes;
        private System.Windows.Forms.DataGridView dataGridViewBytes;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnValue;
        private System.Windows.Forms.GroupBox groupBoxSSB;
        private System.Windows.Forms.CheckBox checkBoxWDT_ATO_EN;
        private System.Windows.Forms.CheckBox checkBoxDEPSLP_RST;
        private System.Windows.Forms.CheckBox checkBoxSTDBY_RST;
        private System.Windows.Forms.CheckBox checkBoxBFB2;
        private System.Windows.Forms.CheckBox checkBoxWDT_DEPSLP;
        private System.Windows.Forms.CheckBox checkBoxWDT_STDBY;
        private System.Windows.Forms.CheckBox checkBoxRAM_PRT_CHK;
        private System.Windows.Forms.GroupBox groupBoxEPP;
        private System.Windows.Forms.CheckedListBox checkedListBoxEPP;
        private System.Windows.Forms.GroupBox groupBoxDATA;
        private System.Windows.Forms.TextBox textBoxDATA;
        private System.Windows.Forms.Button buttonLoadFile;
        private System.Windows.Forms.Button buttonSaveFile;
        private System.Windows.Forms.Button buttonApply;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonClose;
    }
}
