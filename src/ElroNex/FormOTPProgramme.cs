/*
 * Reads, edits, saves and programs a device's OTP data area and its lock bytes through the
 * bootloader library. The constructor sizes two byte buffers from the device series, then reads
 * both areas from the device and shows the data as a grid of 32-byte rows: eight 32-bit words per
 * row, plus LOCK and WRITE check boxes. DataUpdateGridView renders the buffers into a DataTable,
 * and GetWriteBuffFromDataTable parses the grid back into the buffers and into a list of rows to
 * write. Apply writes the marked rows and then the whole lock area; the file buttons load the
 * buffers from files or save them as binary or Intel HEX. Area addresses and lengths live in
 * shared static ShareParameter fields that this form sets.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public class FormOTPProgramme : Form
    {
        #region 对象、变量 
        /// <summary>
        /// Connection object passed to the constructor; only used to reach its bootloader.
        /// </summary>
        private CCom m_obCCom = null;
        /// <summary>
        /// Bootloader whose device series picks the OTP layout and whose handle is passed to every
        /// ATBLLIB upload and download call.
        /// </summary>
        private CBootLoader m_obBootLoader = null;
        /// <summary>
        /// Text editing control of the cell being edited, kept so the hex-only key filter can be
        /// attached to it.
        /// </summary>
        private DataGridViewTextBoxEditingControl m_DGVTxt;
        /// <summary>
        /// Image of the OTP data area, one byte per device byte; a 32-bit word's low byte is at the
        /// lowest index.
        /// </summary>
        private byte[] m_pOTPData = null;
        /// <summary>
        /// Image of the lock area, one byte per 32-byte grid row; 0xFF shows as unlocked, and any
        /// other value shows as locked.
        /// </summary>
        private byte[] m_pLOCKData = null;
        /// <summary>
        /// Set by LoadFile when the chosen file name ends in BENC, HENC or SENC.
        /// </summary>
        private bool m_bEncryptionFile = false;
        /// <summary>
        /// Cells selected in the grid, refreshed on selection changes and content clicks;
        /// CellValueChanged does nothing while it is null.
        /// </summary>
        private DataGridViewSelectedCellCollection selectedCellCollection;
        /// <summary>
        /// Table bound to the grid; rebuilt in place by DataUpdateGridView so the binding keeps the
        /// same object.
        /// </summary>
        private DataTable dt = null;
        /// <summary>
        /// Column names of the DataTable, matching the DataPropertyName of each designer column.
        /// Index 0 is the address, 1 to 8 are word offsets within a row, 9 is LOCK and 10 is WRITE;
        /// the handlers use these indices directly.
        /// </summary>
        private string[] header = new string[]
        {
            "Address",
            "0",
            "4",
            "8",
            "C",
            "10",
            "14", 
            "18",
            "1C",
            "LOCK",
            "WRITE"
        };
        /// <summary>
        /// Rows marked for writing, rebuilt by each GetWriteBuffFromDataTable call and consumed by
        /// the Apply handler.
        /// </summary>
        private List<WRITE_DATA_INFO> listWriteData = new List<WRITE_DATA_INFO>();
        #endregion

        #region Designer 变量 
        private System.ComponentModel.IContainer components;
        private Button button_loadfile;
        private Button buttonSaveFile;
        private Button buttonApply;
        private Button buttonLoad;
        private DataGridView dataGridView_OTP;
        private GroupBox groupBox1;
        private Label label_Info;
        private CheckBox checkBoxAllWrite;
        private CheckBox checkBoxAllLock;
        private DataGridViewTextBoxColumn Address;
        private DataGridViewTextBoxColumn DATA0;
        private DataGridViewTextBoxColumn DATA1;
        private DataGridViewTextBoxColumn DATA2;
        private DataGridViewTextBoxColumn DATA3;
        private DataGridViewTextBoxColumn DATA4;
        private DataGridViewTextBoxColumn DATA5;
        private DataGridViewTextBoxColumn DATA6;
        private DataGridViewTextBoxColumn DATA7;
        private DataGridViewCheckBoxColumn LOCK;
        private DataGridViewCheckBoxColumn WRITE;

        #endregion 

        #region construct and Destruct Function

        /// <summary>
        /// The order matters: InitOTPAndLOCKInfo must size the buffers before the device is read,
        /// and the grid is only filled when both reads succeed. Otherwise the grid stays empty
        /// until Load is pressed.
        /// </summary>
        public FormOTPProgramme(CCom obCCom)
        {
            InitializeComponent();

            m_obCCom = obCCom;
            if (null != m_obCCom)
            {
                m_obBootLoader = m_obCCom.m_ObBootLoader;
            }
            
            // With automatic columns off, the designer columns are bound to the DataTable by
            // DataPropertyName instead of being generated from it.
            this.dataGridView_OTP.AutoGenerateColumns = false;
            this.dataGridView_OTP.ReadOnly = false;
            this.dataGridView_OTP.Font = new Font("Arial", 8);

            InitOTPAndLOCKInfo();
            if (ReadOTPDataAndLOCKData())
            {
                this.DataUpdateGridView();
                this.SetDataTable();
            }
        }

        /// <summary>
        /// 初始化配置OTP 和 LOCK 信息
        /// </summary>
        private void InitOTPAndLOCKInfo()
        {
            // The OTP layout depends on the device series. Any series not listed gets zero
            // addresses and lengths, which leaves both buffers null and makes
            // ReadOTPDataAndLOCKData return false.
            switch (m_obBootLoader.m_ObDevice.m_MCUSerials)
            {
                case (ShareParameter.MCUSERIALS.AT32F455):
                case (ShareParameter.MCUSERIALS.AT32F456):
                case (ShareParameter.MCUSERIALS.AT32F457):
                    // 0x1000 data bytes give 0x1000 / 32 = 128 grid rows, matching the 0x80 lock
                    // bytes at one byte per row.
                    ShareParameter.OTP_Data_Address = 0x1FFFE400;
                    ShareParameter.OTP_Data_Length = 0x1000;
                    ShareParameter.OTP_Lock_Address = 0x1FFFF500;
                    ShareParameter.OTP_Lock_Length = 0x80;
                    break;
                default:
                    ShareParameter.OTP_Data_Address = 0x00000000;
                    ShareParameter.OTP_Data_Length = 0x00000000;
                    ShareParameter.OTP_Lock_Address = 0x00000000;
                    ShareParameter.OTP_Lock_Length = 0x00000000;             
                    break;
            }
            

            // Both buffers start at 0xFF, so before any read every word shows as FFFFFFFF and
            // every row as unlocked.
            if (ShareParameter.OTP_Data_Length > 0 && ShareParameter.OTP_Lock_Length > 0)
            {
                m_pOTPData = new byte[ShareParameter.OTP_Data_Length];
                for (int i = 0; i < ShareParameter.OTP_Data_Length; i++)
                {
                    m_pOTPData[i] = 0xff;
                }
                m_pLOCKData = new byte[ShareParameter.OTP_Lock_Length];
                for (int i = 0; i < ShareParameter.OTP_Lock_Length; i++)
                {
                    m_pLOCKData[i] = 0xff;
                }
            }
        }
        #endregion 

        #region DataGridView function and method

        //!< 编辑控件显示函数
        private void dataGridView_OTP_EditingControlShowing(object sender, DataGridViewEditingControlShowingEventArgs e)
        {
            // Only text cells host an editing control; check box cells don't raise this event, so
            // the cast is not reached for the LOCK and WRITE columns.
            m_DGVTxt = (DataGridViewTextBoxEditingControl)e.Control;
            m_DGVTxt.SelectAll();
            // The grid reuses one editing control, so the handler is attached only once.
            m_DGVTxt.KeyPress -= new KeyPressEventHandler(textBoxAddr_Read_KeyPress);
            m_DGVTxt.KeyPress += new KeyPressEventHandler(textBoxAddr_Read_KeyPress);
            
        }

        /// <summary>
        /// Lets only hex digits and backspace through. Together with MaxInputLength 8 on the data
        /// columns, a cell can hold at most one 32-bit hex word.
        /// </summary>
        private void textBoxAddr_Read_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lower-case letters are upper-cased first, so the lower-case entries in the string
            // are never what matches.
            e.Handled = "0123456789ABCDEFabcdef\b".IndexOf(Char.ToUpper(e.KeyChar)) < 0;
        }

        /// <summary>
        /// Binds the rebuilt table, then makes the data cells of each row that is locked on the
        /// device read-only and red. When there is no table and more than one row, it clears the
        /// bound table and unbinds it.
        /// </summary>
        private void SetDataTable()
        {
            if (null != dt)
            {
                this.dataGridView_OTP.DataSource = dt;
                for (int i = 0; i < this.dataGridView_OTP.Rows.Count; i++)
                {
                    // Column 9 is LOCK. Only data columns 1 to 8 are frozen here, so WRITE stays
                    // editable.
                    if (Convert.ToBoolean(this.dataGridView_OTP.Rows[i].Cells[9].Value))
                    {
                        for (int j = 1; j <= 8; j++)
                        {
                            this.dataGridView_OTP.Rows[i].Cells[j].ReadOnly = true;
                            this.dataGridView_OTP.Rows[i].Cells[j].Style.BackColor = Color.Red;
                        }
                    }
                }
                
            }
            else
            {
                if (this.dataGridView_OTP.Rows.Count > 1)
                {
                    dt = (DataTable)this.dataGridView_OTP.DataSource;
                    dt.Rows.Clear();
                    dt.Columns.Clear();
                    dt = null;
                    this.dataGridView_OTP.DataSource = dt;
                }
            }
        }

        #endregion 

        #region OTP functiuon and method
        //!< 数据转换 buff_4x(高低位顺序: 地址低-->地址高) buff_1x(高低位顺序: 地址低-->地址高)
        private void DataTrans_4xTo1x(byte[] buff_4x, byte[] buff_1x)
        {
            // Leaves buff_1x untouched unless both buffers exist, have equal length and that
            // length is a multiple of 4.
            if (buff_1x == null || buff_4x == null)
            {
                return;
            }
            if (buff_4x.Length != buff_1x.Length)
            {
                return;
            }
            if (buff_4x.Length % 4 != 0)
            {
                return;
            }

            // Reverses each group of four bytes, e.g. 11 22 33 44 becomes 44 33 22 11.
            for (int i = 0; i < buff_4x.Length; i += 4)
            {
                buff_1x[i + 3] = buff_4x[i + 0];
                buff_1x[i + 2] = buff_4x[i + 1];
                buff_1x[i + 1] = buff_4x[i + 2];
                buff_1x[i + 0] = buff_4x[i + 3];
            }
        }

        /// <summary>
        /// Parses every grid row back into m_pOTPData at offset row × 32, whether or not the row is
        /// marked. It also collects the WRITE-marked rows into listWriteData with their device
        /// addresses. It returns false, with a message, at the first cell that is not exactly eight
        /// hex digits; by then earlier rows have already been copied into the buffer.
        /// </summary>
        private bool GetWriteBuffFromDataTable()
        {
            this.listWriteData.Clear();
            WRITE_DATA_INFO writeData = new WRITE_DATA_INFO();
            byte[] tempBuff = new byte[4];
            // Reused for every row. Each row fills all 32 bytes (8 words × 4), so nothing carries
            // over from the previous row.
            byte[] everyRowData = new byte[32];
            for (int rowIndex = 0; rowIndex < this.dataGridView_OTP.Rows.Count; rowIndex++)
            {
                int tempIndex = 0;
                // The address cell holds text such as "0x1FFFE400", as written by
                // DataUpdateGridView; the two-character prefix is cut off before parsing.
                string tempAddr = this.dataGridView_OTP.Rows[rowIndex].Cells[0].Value.ToString();
                for (int columnIndex = 1; columnIndex <= 8; columnIndex++)
                {
                    string temp = this.dataGridView_OTP.Rows[rowIndex].Cells[columnIndex].Value.ToString();

                    if(temp.Length != 8 || !uint.TryParse(temp, System.Globalization.NumberStyles.AllowHexSpecifier, null, out _))
                    {
                        label_Info.Text = CInfoStringName.GetInfoString("Debug_Get_WriteData_Error_Info");
                        label_Info.ForeColor = Color.Red;
                        MessageBox.Show(CInfoStringName.GetInfoString("Debug_Get_WriteData_Error_Info"),
                                        CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error);
                        return false;
                    }

                    // The first pair is the word's highest byte, as the grid shows it, so
                    // "12345678" gives tempBuff = 78 56 34 12 at offsets 0..3.
                    tempBuff[3] = Convert.ToByte(temp.Substring(0, 2), 16);
                    tempBuff[2] = Convert.ToByte(temp.Substring(2, 2), 16);
                    tempBuff[1] = Convert.ToByte(temp.Substring(4, 2), 16);
                    tempBuff[0] = Convert.ToByte(temp.Substring(6, 2), 16);

                    Array.Copy(tempBuff, 0, everyRowData, tempIndex, tempBuff.Length);
                    tempIndex += tempBuff.Length;
                }
                // The row index sets the buffer offset, e.g. row 3 goes to bytes 96 to 127. This
                // matches the row layout of DataUpdateGridView.
                Array.Copy(everyRowData, 0, m_pOTPData, rowIndex * 32, everyRowData.Length);

                if (Convert.ToBoolean(this.dataGridView_OTP.Rows[rowIndex].Cells[10].Value))
                {
                    writeData = new WRITE_DATA_INFO();
                    writeData.PartStartAddress = uint.Parse(tempAddr.Substring(2, (tempAddr.Length - 2)), 
                        System.Globalization.NumberStyles.AllowHexSpecifier);
                    writeData.PartSize = 32;
                    // Each entry gets its own copy of the row bytes, since everyRowData is
                    // overwritten by the next row.
                    writeData.pData = new byte[32];
                    Array.Copy(everyRowData, 0, writeData.pData, 0, everyRowData.Length);

                    listWriteData.Add(writeData);
                }
            }

            // A lock byte is cleared to 0x00 only for rows marked both WRITE and LOCK. Rows with
            // LOCK alone keep whatever byte the buffer already holds.
            for (int rowIndex = 0; rowIndex < this.dataGridView_OTP.Rows.Count; rowIndex++)
            {
                if (Convert.ToBoolean(this.dataGridView_OTP.Rows[rowIndex].Cells[10].Value))
                {
                    if (Convert.ToBoolean(this.dataGridView_OTP.Rows[rowIndex].Cells[9].Value))
                    {
                        m_pLOCKData[rowIndex] = 0x00;
                    }
                }
            }
            return true;
        }

        //!< 数据更新至 DataGridView
        private void DataUpdateGridView()
        {
            // Clears and refills the existing table instead of replacing it, so a table already
            // bound to the grid updates in place.
            if (null != dt)
            {
                dt.Rows.Clear();
                dt.Columns.Clear();
            }
            else
            {
                dt = new DataTable();
            }

            for (int i = 0; i < header.Length; i++)
            {
                dt.Columns.Add(header[i], i < 9 ? typeof(string) : typeof(bool));
            }

            uint addressOffset;    //!< 记录页面地址偏移
            uint Startaddress = ShareParameter.OTP_Data_Address;
            int readPageLength = ShareParameter.OTP_Data_Length;
            int rowCount = 0;
            // Rounds the row count up: 0x1000 bytes give 128 rows, and 40 bytes would give 2.
            if (readPageLength % 32 == 0)
            {
                rowCount = readPageLength / 32;
            }
            else
            {
                rowCount = (readPageLength / 32) + 1;
            }
            DataRow dr = null;

            for (addressOffset = 0; addressOffset < rowCount; addressOffset++)
            {
                int columnIndex = 0;
                dr = dt.NewRow(); //创建行
                // Row addresses step by 32 from the area start, e.g. row 2 of 0x1FFFE400 is
                // 0x1FFFE440.
                uint TempAddr = Startaddress + addressOffset * 32;
                dr[columnIndex++] = "0x" + TempAddr.ToString("X8");  //OTP ADDRESS

                for (int m = 0; m < 32; m += 4)
                {
                    // Bytes are written from highest to lowest index, so buffer bytes 78 56 34 12
                    // show as "12345678", the word's value read little-endian.
                    dr[columnIndex++] = m_pOTPData[addressOffset * 32 + m + 3].ToString("X2")    //!< DATA
                                     + m_pOTPData[addressOffset * 32 + m + 2].ToString("X2")
                                     + m_pOTPData[addressOffset * 32 + m + 1].ToString("X2")
                                     + m_pOTPData[addressOffset * 32 + m + 0].ToString("X2");
                }
                // The row's lock byte is indexed by row number; any value other than 0xFF checks
                // the LOCK box.
                bool lockState = (m_pLOCKData[addressOffset] == 0xff) ? false : true;
                
                dr[columnIndex++] = lockState;   //!< LOCK
                dr[columnIndex++] = false;       //!< WRITE

                dt.Rows.Add(dr);
            }
        }

        //!< 读取 OTP 数据及 OTP Lock 
        private bool ReadOTPDataAndLOCKData()
        {
            // Returns false without touching the device when the series has no OTP layout.
            if (ShareParameter.OTP_Data_Length <= 0 || null == m_pOTPData)
            {
                return false;
            }

            // The lock area is read first, and a failure stops before the data area is read. A
            // status other than zero counts as failure in both calls.
            byte ReadState = ATBLLIB.ATBL_UPLOAD(m_obBootLoader.m_hHandle, ShareParameter.OTP_Lock_Address, m_pLOCKData, (uint)ShareParameter.OTP_Lock_Length);
            if (ReadState != 0)
            {
                label_Info.Text = CInfoStringName.GetInfoString("OTP_Read_Lock_Failed_Info");
                label_Info.ForeColor = Color.Red;
                MessageBox.Show(CInfoStringName.GetInfoString("OTP_Read_Lock_Failed_Info"), 
                                CInfoStringName.GetInfoString("Messagebox_Error_Info"), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Error);
                return false;
            }

            label_Info.Text = CInfoStringName.GetInfoString("Debug_Read_Success_Info");
            label_Info.ForeColor = Color.Green;

            ReadState = ATBLLIB.ATBL_UPLOAD(m_obBootLoader.m_hHandle, ShareParameter.OTP_Data_Address, m_pOTPData, (uint)ShareParameter.OTP_Data_Length);
            if (ReadState != 0)
            {
                label_Info.Text = CInfoStringName.GetInfoString("OTP_Read_Data_Failed_Info");
                label_Info.ForeColor = Color.Red;
                MessageBox.Show(CInfoStringName.GetInfoString("OTP_Read_Data_Failed_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return false;
            }

            label_Info.Text = CInfoStringName.GetInfoString("OTP_Read_Success_Info");
            label_Info.ForeColor = Color.Green;
            return true;
        }

        /// <summary>
        /// Asks for a file, parses it through OpenDownloadFile and copies its parts one after
        /// another from index 0 into the data buffer or the lock buffer. Part addresses are not
        /// used for placement, only their order and sizes. Returns false when the dialog is
        /// cancelled or the file can't be parsed.
        /// </summary>
        private bool LoadFile(ShareParameter.OTPDATATYPE OTPDataType)
        {
            string FileName = string.Empty;
            OpenFileDialog OpenFile = new OpenFileDialog();
            OpenFile.Filter = "All FIles(*.*)|*.*|Bin Files(*.bin,*.benc)|*.bin;*.benc|Hex Files(*.hex,*.henc)|*.hex;*.henc";
            OpenFile.Title = "打开文件";
            if (OpenFile.ShowDialog(this) == DialogResult.OK)
            {
                FileName = OpenFile.FileName;
            }
            else
            {
                return false;
            }

            // The dialog returns a full path. The name after the last directory separator is taken
            // and the separator itself dropped.
            string TempFile = FileName.Substring(FileName.LastIndexOf(Path.DirectorySeparatorChar));
            TempFile = TempFile.Substring(1);
            // The upper-cased name is used only for the case-insensitive extension check below.
            string FileName2 = TempFile.ToUpper();

            SFileInfo tempFileinfo = new SFileInfo();
            tempFileinfo.FilePath = FileName;
            tempFileinfo.FileName = TempFile;
            tempFileinfo.StartAddress = ShareParameter.OTP_Data_Address;

            if (FileName2.EndsWith("BENC")
                || FileName2.EndsWith("HENC")
                || FileName2.EndsWith("SENC"))
            {
                m_bEncryptionFile = true;
            }
            else
            {
                m_bEncryptionFile = false;
            }

            if (OpenDownloadFile(ref tempFileinfo, true))
            {
                // A buffer that is still null is created at the configured length before parts are
                // copied in.
                if (OTPDataType == ShareParameter.OTPDATATYPE.OTP_DATA_AREA)
                {
                    //!< 将数据拷贝到OTP 缓存
                    if (null == m_pOTPData)
                    {
                        m_pOTPData = new byte[ShareParameter.OTP_Data_Length];
                    }
                    int realIndex = 0;
                    for (int partIndex = 0; partIndex < tempFileinfo.partInfo.Count; partIndex++)
                    {
                        HEXFILEPARTINFO tempPartInfo = tempFileinfo.partInfo[partIndex];
                        Array.Copy(tempPartInfo.pData, 0, m_pOTPData, realIndex, tempPartInfo.PartSize);
                        realIndex += tempPartInfo.PartSize;
                    }
                }
                else if (OTPDataType == ShareParameter.OTPDATATYPE.OTP_LOCK_AREA)
                {
                    //!< 将数据拷贝到LOCK 缓存
                    if (null == m_pLOCKData)
                    {
                        m_pLOCKData = new byte[ShareParameter.OTP_Lock_Length];
                    }
                    int realIndex = 0;
                    for (int partIndex = 0; partIndex < tempFileinfo.partInfo.Count; partIndex++)
                    {
                        HEXFILEPARTINFO tempPartInfo = tempFileinfo.partInfo[partIndex];
                        Array.Copy(tempPartInfo.pData, 0, m_pLOCKData, realIndex, tempPartInfo.PartSize);
                        realIndex += tempPartInfo.PartSize;
                    }
                }

                return true;
            }
            return false;
        }

        /// <summary>
        /// 保存 OTP 数据至本地文件
        /// </summary>
        /// <param name="filePath">存放路径</param>
        /// <param name="tempOTPData"> 数据内容 </param>
        /// <returns></returns>
        public static bool SaveOTPDataToFile(string filePath, byte[] tempOTPData)
        {
            if (string.IsNullOrEmpty(filePath))
            {
                return false;
            }
            if (null == tempOTPData)
            {
                return false;
            }

            byte sum = 0;
            string StrTxt = string.Empty;
            string Str = string.Empty;

            if (filePath.Substring(filePath.Length - 3, 3).ToUpper() == "HEX")
            {
                // Starts with extended linear and extended segment address records, both zero, so
                // the 16-byte data records below are addressed from zero, not from the OTP base
                // address.
                FileStream fs = new FileStream(filePath, FileMode.Create);
                StreamWriter sw = new StreamWriter(fs);

                //高地址
                StrTxt += ":020000040000FA\r\n";
                //段地址
                StrTxt += ":020000020000FC\r\n";

                //低16位地址
                UInt16 address = 0;
                for (int i = 0; i < tempOTPData.Length; i++)
                {
                    // Each 16-byte chunk becomes one record, ":10", a four-digit address, type
                    // "00", 32 hex digits and a checksum. The running byte sum starts with the
                    // length and both address bytes.
                    if ((i % 16) == 0)
                    {
                        sum = 0;
                        Str = ":10" + (address.ToString("X4")) + "00";
                        // The length byte 0x10 joins the checksum sum, as the Intel HEX format
                        // requires.
                        sum += 16;
                        sum += (byte)(address & 0xFF);
                        sum += (byte)((address >> 8) & 0xFF);
                    }
                    Str += tempOTPData[i].ToString("X2");
                    sum += tempOTPData[i];
                    // Records are closed and appended only after each 16th byte. For the 0x1000
                    // data bytes and 0x80 lock bytes set up here that gives 256 and 8 full
                    // records.
                    if (((i + 1) % 16) == 0)
                    {
                        // The checksum is the two's complement of the byte sum, e.g. sum 0x10
                        // gives 0x100 − 0x10 = 0xF0 and sum 0 gives 0x100, whose last two hex
                        // digits are "00".
                        Str += (0X100 - sum).ToString("X8").Substring(6, 2);
                        Str += "\r\n";
                        StrTxt += Str;
                        // The 16-bit address wraps after 0xFFF0, which a 0x1000-byte area never
                        // reaches.
                        address += 16;
                    }
                }
                // End-of-file record; it gets no trailing line break.
                StrTxt += ":00000001FF";
                sw.Write(StrTxt);
                sw.Flush();
                sw.Close();
                fs.Close();
            }
            else
            {
                FileStream fs1 = new FileStream(filePath, FileMode.Create); ;
                BinaryWriter w = new BinaryWriter(fs1);
                for (int i = 0; i < tempOTPData.Length; i++)
                {
                    // Formatting to hex and parsing back yields the same byte, so the binary file
                    // is the buffer byte for byte.
                    w.Write(Convert.ToByte(tempOTPData[i].ToString("X2"), 16));
                }
                w.Close();
                fs1.Close();
            }
            return true;
        }

        #endregion

        #region 下载文件相关函数

        /// <summary>
        /// Parses the file through FileOperation.OpenFile, filling tempFileinfo, and shows an error
        /// for result codes 1 (empty path) and 2 or 3 (format error). Any other code returns true.
        /// </summary>
        public static bool OpenDownloadFile(ref SFileInfo tempFileinfo, bool ThreadDisplay = false)
        {
            MessageBoxOptions MsgBoxOption = (MessageBoxOptions)0;
            if (ThreadDisplay)
            {
                // The caller can ask for service-notification message boxes instead of ones with
                // no options set.
                MsgBoxOption = MessageBoxOptions.ServiceNotification;
            }

            int ReadErrorInfo = FileOperation.OpenFile(ref tempFileinfo);
            if (ReadErrorInfo == 1)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("File_Path_Empty_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Error_Info"), 
                                MessageBoxButtons.OK, 
                                MessageBoxIcon.Error, 
                                MessageBoxDefaultButton.Button1,
                                MsgBoxOption);
                return false;
            }
            else if (ReadErrorInfo == 2)
            {
                MessageBox.Show(tempFileinfo.FilePath + " " + CInfoStringName.GetInfoString("File_Format_Error_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error,
                                MessageBoxDefaultButton.Button1,
                                MsgBoxOption);
                return false;
            }
            else if (ReadErrorInfo == 3)
            {
                MessageBox.Show(tempFileinfo.FilePath + " " + CInfoStringName.GetInfoString("File_Format_Error_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error,
                                MessageBoxDefaultButton.Button1,
                                MsgBoxOption);
                return false;
            }

            

            return true;
        }
        #endregion

        #region 控件点击事件
        /// <summary>
        /// Rereads both areas from the device and rebuilds the grid; on a read failure the grid
        /// keeps its previous contents.
        /// </summary>
        private void buttonLoad_Click(object sender, EventArgs e)
        {
            if (!ReadOTPDataAndLOCKData())
            {
                return;
            }
            this.DataUpdateGridView();
            this.SetDataTable();
        }

        /// <summary>
        /// Programs the device from the grid: it parses the grid, requires at least one
        /// WRITE-marked row, writes each marked 32-byte row at its address, then writes the whole
        /// lock buffer in one call. It stops at the first failure.
        /// </summary>
        private void buttonApply_Click(object sender, EventArgs e)
        {
            if (!GetWriteBuffFromDataTable())
            {
                return;
            }
            if (this.listWriteData.Count == 0)
            {
                label_Info.Text = CInfoStringName.GetInfoString("OTP_Write_Data_No_Selected_Info");
                label_Info.ForeColor = Color.Red;
                MessageBox.Show(CInfoStringName.GetInfoString("OTP_Write_Data_No_Selected_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }
            
            byte writeState = 0;

            // The rows are written before the lock bytes, which would refuse them afterwards.
            for (int i = 0; i < this.listWriteData.Count; i++)
            {
                // A status other than zero from the download call counts as failure, and any rows
                // after it are not written.
                writeState = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, listWriteData[i].PartStartAddress, listWriteData[i].pData, (uint)listWriteData[i].PartSize, 0);
                if (writeState != 0)
                {
                    label_Info.Text = CInfoStringName.GetInfoString("OTP_Write_Data_Failed_Info");
                    label_Info.ForeColor = Color.Red;
                    MessageBox.Show(CInfoStringName.GetInfoString("OTP_Write_Data_Failed_Info"),
                                    CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                                    MessageBoxButtons.OK,
                                    MessageBoxIcon.Error);
                    return;
                }
            }

            // The full lock area, 0x80 bytes for the listed series, is written, including bytes of
            // rows that were not marked.
            writeState = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, ShareParameter.OTP_Lock_Address, m_pLOCKData, (uint)ShareParameter.OTP_Lock_Length, 0);
            if (writeState != 0)
            {
                label_Info.Text = CInfoStringName.GetInfoString("OTP_Write_Lock_Failed_Info");
                label_Info.ForeColor = Color.Red;
                MessageBox.Show(CInfoStringName.GetInfoString("OTP_Write_Lock_Failed_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
                return;
            }
            label_Info.Text = CInfoStringName.GetInfoString("OTP_Write_Success_Info");
            label_Info.ForeColor = Color.Green;
        }

        /// <summary>
        /// The data file is chosen first and then the lock file. If the second dialog is cancelled
        /// or fails, the data buffer has already changed but the grid is not rebuilt.
        /// </summary>
        private void button_loadfile_Click(object sender, EventArgs e)
        {
            if (!LoadFile(ShareParameter.OTPDATATYPE.OTP_DATA_AREA))
            {
                return;
            }

            if (!LoadFile(ShareParameter.OTPDATATYPE.OTP_LOCK_AREA))
            {
                return;
            }
            this.DataUpdateGridView();
            this.SetDataTable();
        }

        private void buttonSaveFile_Click(object sender, EventArgs e)
        {
            this.label_Info.Text = "";
            // Refreshes both buffers from the grid first, so edits, and lock bytes of rows marked
            // WRITE and LOCK, reach the files.
            if (!GetWriteBuffFromDataTable())
            {
                return;
            }

            string FileName = string.Empty;
            SaveFileDialog SaveFile = new SaveFileDialog();
            SaveFile.Filter = "Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex";
            SaveFile.DefaultExt = "hex | bin";
            SaveFile.RestoreDirectory = true;
            SaveFile.FileName = ("OTP data");

            if (SaveFile.ShowDialog(this) == DialogResult.OK)
            {
                FileName = SaveFile.FileName;
            }
            else
            {
                return;
            }

            // The extension chosen in the dialog decides between HEX and binary output inside
            // SaveOTPDataToFile.
            if (SaveOTPDataToFile(FileName, m_pOTPData))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("OTP_Save_Data_To_File_Success_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Confirm_Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(CInfoStringName.GetInfoString("OTP_Save_Data_To_File_Failed_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }

            // A second dialog saves the lock buffer. Cancelling it leaves the data file already
            // written.
            string FileName1 = string.Empty;
            SaveFileDialog SaveFile1 = new SaveFileDialog();
            SaveFile1.Filter = "Bin Files(*.bin)|*.bin|Hex Files(*.hex)|*.hex";
            SaveFile1.DefaultExt = "hex | bin";
            SaveFile1.RestoreDirectory = true;
            SaveFile1.FileName = ("OTP lock");

            if (SaveFile1.ShowDialog(this) == DialogResult.OK)
            {
                FileName1 = SaveFile1.FileName;
            }
            else
            {
                return;
            }

            if (SaveOTPDataToFile(FileName1, m_pLOCKData))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("OTP_Save_Data_To_File_Success_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Confirm_Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
            }
            else
            {
                MessageBox.Show(CInfoStringName.GetInfoString("OTP_Save_Lock_To_File_Failed_Info"),
                                CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Checks or clears WRITE in every row. A null cell is also set to false when clearing.
        /// </summary>
        private void checkBoxAllWrite_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxAllWrite.Checked)
            {
                for (int i = 0; i < this.dataGridView_OTP.Rows.Count; i++)
                {
                    if (!Convert.ToBoolean(this.dataGridView_OTP.Rows[i].Cells[10].Value))
                    {
                        this.dataGridView_OTP.Rows[i].Cells[10].Value = true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < this.dataGridView_OTP.Rows.Count; i++)
                {
                    if (null == this.dataGridView_OTP.Rows[i].Cells[10].Value
                        || Convert.ToBoolean(this.dataGridView_OTP.Rows[i].Cells[10].Value))
                    {
                        this.dataGridView_OTP.Rows[i].Cells[10].Value = false;
                    }
                }
            }
            // Makes a cell currently in edit mode show the new value.
            this.dataGridView_OTP.RefreshEdit();
        }

        /// <summary>
        /// Checks or clears LOCK in every row. These are programmatic value changes, which raise
        /// CellValueChanged for each row.
        /// </summary>
        private void checkBoxAllLock_CheckedChanged(object sender, EventArgs e)
        {
            if (this.checkBoxAllLock.Checked)
            {
                for (int i = 0; i < this.dataGridView_OTP.Rows.Count; i++)
                {
                    if (!Convert.ToBoolean(this.dataGridView_OTP.Rows[i].Cells[9].Value))
                    {
                        this.dataGridView_OTP.Rows[i].Cells[9].Value = true;
                    }
                }
            }
            else
            {
                for (int i = 0; i < this.dataGridView_OTP.Rows.Count; i++)
                {
                    if (null == this.dataGridView_OTP.Rows[i].Cells[9].Value
                        || Convert.ToBoolean(this.dataGridView_OTP.Rows[i].Cells[9].Value))
                    {
                        this.dataGridView_OTP.Rows[i].Cells[9].Value = false;
                    }
                }
            }
        }

        /// <summary>
        /// Once a row shows LOCK checked, its data cells and the LOCK box itself can't be edited,
        /// so a lock can't be unchecked in the grid. WRITE (column 10) stays editable.
        /// </summary>
        private void dataGridView_OTP_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (Convert.ToBoolean(((DataGridView)sender).Rows[e.RowIndex].Cells[9].Value))
            {
                if ((e.ColumnIndex > 0 && e.ColumnIndex < 10))
                {
                    e.Cancel = true;
                }
            }
        }

        /// <summary>
        /// When a LOCK box turns true, that row's data and LOCK cells become read-only and
        /// orange-red, unlike the red used for locks read from the device. It needs a selection to
        /// have been recorded first.
        /// </summary>
        private void dataGridView_OTP_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (null == selectedCellCollection)
            {
                return;
            }

            int Count = selectedCellCollection.Count;
            if (dataGridView_OTP.Columns[e.ColumnIndex].Name.Equals("LOCK"))
            {
                for (int i = 0; i < Count; i++)
                {
                    // The inner work touches only the changed row, so repeating it once per
                    // selected cell gives the same result as doing it once.
                    if ((dataGridView_OTP.Rows[e.RowIndex].Cells[e.ColumnIndex] as DataGridViewCheckBoxCell).Value.ToString() == "True")
                    {
                        for (int j = 1; j < 10; j++)
                        {
                            dataGridView_OTP.Rows[e.RowIndex].Cells[j].ReadOnly = true;
                            dataGridView_OTP.Rows[e.RowIndex].Cells[j].Style.BackColor = Color.OrangeRed;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Commits a check box click at once, so CellValueChanged runs immediately instead of when
        /// the current cell changes.
        /// </summary>
        private void dataGridView_OTP_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            if (dataGridView_OTP.IsCurrentCellDirty)
            {
                dataGridView_OTP.CommitEdit(DataGridViewDataErrorContexts.Commit);
            }
        }

        private void dataGridView_OTP_SelectionChanged(object sender, EventArgs e)
        {
            selectedCellCollection = this.dataGridView_OTP.SelectedCells;
        }

        /// <summary>
        /// With several cells selected, all in the same check box column (LOCK or WRITE), a click
        /// while Shift or Ctrl is held copies the clicked cell's current value to every selected
        /// row. A mixed selection, or one that includes any other column, returns unchanged.
        /// </summary>
        private void dataGridView_OTP_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            selectedCellCollection = this.dataGridView_OTP.SelectedCells;
            int Index = 0;
            for (int i = 0; i < selectedCellCollection.Count; i++)
            {
                if (selectedCellCollection[i].ColumnIndex != 9 && selectedCellCollection[i].ColumnIndex != 10)
                {
                    return;
                }
                if (i == 0)
                {
                    Index = selectedCellCollection[i].ColumnIndex;
                }
                else
                {
                    if (Index != selectedCellCollection[i].ColumnIndex)
                    {
                        return;
                    }
                }
            }

            if (selectedCellCollection.Count > 1)
            {
                if ((ModifierKeys & Keys.Shift) == Keys.Shift
                    || (ModifierKeys & Keys.Control) == Keys.Control)
                {
                    for (int i = 0; i < selectedCellCollection.Count; i++)
                    {
                        this.dataGridView_OTP.Rows[selectedCellCollection[i].RowIndex].Cells[e.ColumnIndex].Value = this.dataGridView_OTP[e.ColumnIndex, e.RowIndex].Value;
                    }
                }
            }
        }
        #endregion

        #region Class

        /// <summary>
        /// One row to program: PartStartAddress is the row's device address, PartSize is 32 and
        /// pData holds a private copy of the row bytes.
        /// </summary>
        public class WRITE_DATA_INFO
        {
            public uint PartStartAddress = 0;
            public uint PartEndAddress = 0;
            public int PartSize = 0;
            public byte[] pData = null;
        }
        #endregion

        #region Designer Function 

        /// <summary>
        /// Disposes the designer component container along with the form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the buttons, the grid and its eleven columns in the order that the header indices
        /// assume, and attaches all event handlers. The grid disallows adding rows, so Rows.Count
        /// equals the number of data rows in every loop above.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOTPProgramme));
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            this.button_loadfile = new System.Windows.Forms.Button();
            this.buttonSaveFile = new System.Windows.Forms.Button();
            this.buttonApply = new System.Windows.Forms.Button();
            this.buttonLoad = new System.Windows.Forms.Button();
            this.dataGridView_OTP = new System.Windows.Forms.DataGridView();
            this.Address = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DATA0 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DATA1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DATA2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DATA3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DATA4 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DATA5 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DATA6 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.DATA7 = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.LOCK = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.WRITE = new System.Windows.Forms.DataGridViewCheckBoxColumn();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.checkBoxAllWrite = new System.Windows.Forms.CheckBox();
            this.label_Info = new System.Windows.Forms.Label();
            this.checkBoxAllLock = new System.Windows.Forms.CheckBox();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_OTP)).BeginInit();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // button_loadfile
            // 
            resources.ApplyResources(this.button_loadfile, "button_loadfile");
            this.button_loadfile.Name = "button_loadfile";
            this.button_loadfile.UseVisualStyleBackColor = true;
            this.button_loadfile.Click += new System.EventHandler(this.button_loadfile_Click);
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
            // buttonLoad
            // 
            resources.ApplyResources(this.buttonLoad, "buttonLoad");
            this.buttonLoad.Name = "buttonLoad";
            this.buttonLoad.UseVisualStyleBackColor = true;
            this.buttonLoad.Click += new System.EventHandler(this.buttonLoad_Click);
            // 
            // dataGridView_OTP
            // 
            this.dataGridView_OTP.AllowUserToAddRows = false;
            this.dataGridView_OTP.AllowUserToDeleteRows = false;
            this.dataGridView_OTP.AllowUserToResizeColumns = false;
            this.dataGridView_OTP.AllowUserToResizeRows = false;
            resources.ApplyResources(this.dataGridView_OTP, "dataGridView_OTP");
            this.dataGridView_OTP.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.SandyBrown;
            dataGridViewCellStyle1.Font = new System.Drawing.Font("Arial", 9F);
            dataGridViewCellStyle1.ForeColor = System.Drawing.SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = System.Drawing.SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = System.Drawing.SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = System.Windows.Forms.DataGridViewTriState.True;
            this.dataGridView_OTP.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridView_OTP.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView_OTP.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.Address,
            this.DATA0,
            this.DATA1,
            this.DATA2,
            this.DATA3,
            this.DATA4,
            this.DATA5,
            this.DATA6,
            this.DATA7,
            this.LOCK,
            this.WRITE});
            this.dataGridView_OTP.Cursor = System.Windows.Forms.Cursors.Arrow;
            this.dataGridView_OTP.EnableHeadersVisualStyles = false;
            this.dataGridView_OTP.Name = "dataGridView_OTP";
            this.dataGridView_OTP.RowHeadersVisible = false;
            this.dataGridView_OTP.RowTemplate.Height = 23;
            this.dataGridView_OTP.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridView_OTP.VirtualMode = true;
            this.dataGridView_OTP.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dataGridView_OTP_CellBeginEdit);
            this.dataGridView_OTP.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_OTP_CellContentClick);
            this.dataGridView_OTP.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView_OTP_CellValueChanged);
            this.dataGridView_OTP.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridView_OTP_CurrentCellDirtyStateChanged);
            this.dataGridView_OTP.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dataGridView_OTP_EditingControlShowing);
            this.dataGridView_OTP.SelectionChanged += new System.EventHandler(this.dataGridView_OTP_SelectionChanged);
            // 
            // Address
            // 
            this.Address.DataPropertyName = "Address";
            dataGridViewCellStyle3.BackColor = System.Drawing.Color.SandyBrown;
            this.Address.DefaultCellStyle = dataGridViewCellStyle3;
            this.Address.Frozen = true;
            resources.ApplyResources(this.Address, "Address");
            this.Address.Name = "Address";
            this.Address.ReadOnly = true;
            this.Address.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DATA0
            // 
            this.DATA0.DataPropertyName = "0";
            resources.ApplyResources(this.DATA0, "DATA0");
            this.DATA0.MaxInputLength = 8;
            this.DATA0.Name = "DATA0";
            this.DATA0.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DATA1
            // 
            this.DATA1.DataPropertyName = "4";
            resources.ApplyResources(this.DATA1, "DATA1");
            this.DATA1.MaxInputLength = 8;
            this.DATA1.Name = "DATA1";
            this.DATA1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DATA2
            // 
            this.DATA2.DataPropertyName = "8";
            resources.ApplyResources(this.DATA2, "DATA2");
            this.DATA2.MaxInputLength = 8;
            this.DATA2.Name = "DATA2";
            this.DATA2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DATA3
            // 
            this.DATA3.DataPropertyName = "C";
            resources.ApplyResources(this.DATA3, "DATA3");
            this.DATA3.MaxInputLength = 8;
            this.DATA3.Name = "DATA3";
            this.DATA3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DATA4
            // 
            this.DATA4.DataPropertyName = "10";
            resources.ApplyResources(this.DATA4, "DATA4");
            this.DATA4.MaxInputLength = 8;
            this.DATA4.Name = "DATA4";
            this.DATA4.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DATA5
            // 
            this.DATA5.DataPropertyName = "14";
            resources.ApplyResources(this.DATA5, "DATA5");
            this.DATA5.MaxInputLength = 8;
            this.DATA5.Name = "DATA5";
            this.DATA5.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DATA6
            // 
            this.DATA6.DataPropertyName = "18";
            resources.ApplyResources(this.DATA6, "DATA6");
            this.DATA6.MaxInputLength = 8;
            this.DATA6.Name = "DATA6";
            this.DATA6.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // DATA7
            // 
            this.DATA7.DataPropertyName = "1C";
            resources.ApplyResources(this.DATA7, "DATA7");
            this.DATA7.MaxInputLength = 8;
            this.DATA7.Name = "DATA7";
            this.DATA7.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // LOCK
            // 
            this.LOCK.DataPropertyName = "LOCK";
            this.LOCK.FalseValue = "False";
            resources.ApplyResources(this.LOCK, "LOCK");
            this.LOCK.Name = "LOCK";
            this.LOCK.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.LOCK.TrueValue = "True";
            // 
            // WRITE
            // 
            this.WRITE.DataPropertyName = "WRITE";
            this.WRITE.FalseValue = "False";
            resources.ApplyResources(this.WRITE, "WRITE");
            this.WRITE.Name = "WRITE";
            this.WRITE.Resizable = System.Windows.Forms.DataGridViewTriState.True;
            this.WRITE.TrueValue = "True";
            // 
            // groupBox1
            // 
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Controls.Add(this.checkBoxAllWrite);
            this.groupBox1.Controls.Add(this.label_Info);
            this.groupBox1.Controls.Add(this.checkBoxAllLock);
            this.groupBox1.Controls.Add(this.dataGridView_OTP);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // checkBoxAllWrite
            // 
            resources.ApplyResources(this.checkBoxAllWrite, "checkBoxAllWrite");
            this.checkBoxAllWrite.Name = "checkBoxAllWrite";
            this.checkBoxAllWrite.UseVisualStyleBackColor = true;
            this.checkBoxAllWrite.CheckedChanged += new System.EventHandler(this.checkBoxAllWrite_CheckedChanged);
            // 
            // label_Info
            // 
            resources.ApplyResources(this.label_Info, "label_Info");
            this.label_Info.Name = "label_Info";
            // 
            // checkBoxAllLock
            // 
            resources.ApplyResources(this.checkBoxAllLock, "checkBoxAllLock");
            this.checkBoxAllLock.Name = "checkBoxAllLock";
            this.checkBoxAllLock.UseVisualStyleBackColor = true;
            this.checkBoxAllLock.CheckedChanged += new System.EventHandler(this.checkBoxAllLock_CheckedChanged);
            // 
            // FormOTPProgramme
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.button_loadfile);
            this.Controls.Add(this.buttonSaveFile);
            this.Controls.Add(this.buttonApply);
            this.Controls.Add(this.buttonLoad);
            this.MaximizeBox = false;
            this.Name = "FormOTPProgramme";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView_OTP)).EndInit();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion 
    }
}
