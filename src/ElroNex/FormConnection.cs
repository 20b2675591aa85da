/*
 * Builds the connection page for an in-system programming tool: the user picks an interface type
 * (USART, USB DFU, I2C, CAN or SPI), a port or DFU device and its settings, then presses Next to
 * open the port and run the bootloader handshake. Init and InitInterface load saved settings from
 * CConfig into the controls, and SaveConfigs writes them back before each connection attempt. A
 * 2-second timer re-enumerates ports or DFU devices under lockThis. Connect(), then
 * Connect(object), opens the chosen CCom, hands it to the main form and switches to the
 * flash-status page, holding the shared m_autoEvent so a language switch cannot run at the same
 * time. In the background, two STA threads download resource XML files, compare version numbers
 * and offer to download a newer tool, reporting progress through a progress dialog.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Threading;
using RenvaTix;
using System.Drawing;

namespace ElroNex
{
    public partial class FormConnection : Form
    {
        /// <summary>
        /// Taken by buttonNext_Click and timer1_Tick around connecting and port refreshing.
        /// </summary>
        private object lockThis = new object();
        /// <summary>
        /// Owning main form; may be null with the parameterless constructor, so every use is
        /// guarded.
        /// </summary>
        private FormMain m_obMainForm;
        /// <summary>
        /// Ports from CComManager.getCom; index i matches item i of comboBoxPortName, or row i of
        /// the DFU list view.
        /// </summary>
        private List<CCom> m_lsCCom;
        /// <summary>
        /// The port picked by the last Connect call; DisConnect closes it and the success path
        /// hands it to the main form.
        /// </summary>
        private CCom m_obCCom;
        /// <summary>
        /// Static, so it is shared by every FormConnection instance. It starts signalled; each
        /// WaitOne consumes the signal and Set restores it.
        /// </summary>
        static AutoResetEvent m_autoEvent = new AutoResetEvent(true);
        /// <summary>
        /// Handles the resource-file and tool downloads, and reports progress through the two
        /// delegates registered in the constructor.
        /// </summary>
        private URLDownload m_URLDownload = new URLDownload();

        /// <summary>
        /// Progress dialog shown during a tool download; the same instance is reused for each
        /// download.
        /// </summary>
        private ProgressBarForm frm_Progress1;

        /// <summary>
        /// Only builds the controls; loading settings, the progress dialog and the version check
        /// run only in the other constructor.
        /// </summary>
        public FormConnection()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Caps the page height, loads saved settings, wires download progress to the progress
        /// dialog and starts the online version check.
        /// </summary>
        public FormConnection(FormMain obMainForm)
        {
            InitializeComponent();
            m_obMainForm = obMainForm;
            // The page may not be taller than the main form's panel, e.g. a 600-pixel form in a
            // 500-pixel panel becomes 500.
            int panelHeight = m_obMainForm.PanelHeight;

            if (this.Height > panelHeight)
            {
                this.Height = panelHeight;
            }

            // Needs m_obMainForm set first, because InitLanguage and InitComPort read it.
            Init();
            frm_Progress1 = new ProgressBarForm();

            // Progress callbacks from m_URLDownload arrive on the download thread and go straight
            // to frm_Progress1.
            m_URLDownload.SetShowProgressPercentEvent(null);
            m_URLDownload.SetShowProgressPercentEvent(new URLDownload.ShowProgressPercentDelegate(SetProgressStep1));

            m_URLDownload.SetShowProgressInformationEvent(null);
            m_URLDownload.SetShowProgressInformationEvent(new URLDownload.ShowProgressInformationDelegate(SetProgressBarInfo1));
            // Turns off the Windows Forms check that throws when a control is touched from a
            // thread other than its own, so the background threads below can set controls
            // directly.
            CheckForIllegalCrossThreadCalls = false;

            // Runs the online version check off the UI thread. The thread is STA because it shows
            // dialogs; the folder dialog it shows on the page's thread. The cultures are copied so
            // it uses the same culture as the UI thread.
            Thread ButtonDownLoadThread = new Thread(ISPToolOnlineDownload_ThreadForRun);
            ButtonDownLoadThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            ButtonDownLoadThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            ButtonDownLoadThread.SetApartmentState(ApartmentState.STA);
            ButtonDownLoadThread.Start();
        }

        delegate void dShowForm();
        delegate void dSetNewVersionVisible(bool bVisible);

        private void SetNewVersionVisible(bool bVisible)
        {
            // Set on the page's thread: a window that the check thread made would end with it.
            if (this.InvokeRequired)
            {
                BeginInvoke(new dSetNewVersionVisible(SetNewVersionVisible), bVisible);
                return;
            }

            buttonNewVersion.Visible = bVisible;
        }

        /// <summary>
        /// Run on a new thread by ShowProgressBar1; since that thread is not the page's, it posts
        /// itself back so ShowDialog runs modally on the UI thread.
        /// </summary>
        private void ShowForm1()
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new dShowForm(ShowForm1));
                return;
            }

            // Modal call; it returns only once CloseBar closes the dialog.
            frm_Progress1.ShowDialog(this);
        }

        /*
         * if mode == 0: ProgressBar Search Mode
         * if mode != 0: ProgressBar Wait Mode
         */
        public void ShowProgressBar1(int mode)
        {
            // The show request is posted asynchronously, so this method goes on to set the bar
            // mode without waiting for the dialog to appear.
            Thread Form1Thread = new Thread(new ThreadStart(ShowForm1));
            Form1Thread.Start();

            // Mode 0 calls SetAllProgress; any other mode starts a 0-of-100 bar that
            // SetProgressStep1 later advances.
            if (mode == 0)
            {
                frm_Progress1.SetAllProgress();
            }
            else
            {
                frm_Progress1.SetProgress(100, 0);
            }

            Thread.Sleep(10);
        }

        /// <summary>
        /// Registered as the download-percent callback, so it runs on the download thread with the
        /// total and current counts.
        /// </summary>
        public void SetProgressStep1(int maxNo, int currentNo)
        {
            frm_Progress1.SetProgress(maxNo, currentNo);

            Thread.Sleep(10);
        }

        public void SetProgressBarInfo1(string info)
        {
            frm_Progress1.SetOperationInfo(info);
        }

        /// <summary>
        /// Ends the ShowDialog started in ShowForm1.
        /// </summary>
        public void CloseProgressBar1()
        {
            frm_Progress1.CloseBar();

            Thread.Sleep(10);
        }

        /// <summary>
        /// Registers the string resource used by every CInfoStringName lookup, then selects the
        /// language item that matches the main form.
        /// </summary>
        private void InitLanguage()
        {
            CInfoStringName.SetResource("ElroNex.MainResource", typeof(MainResource));
            // Item order matters: index 0 means "en-US" and index 1 means "zh-CN", both here and
            // in comboBoxLanguage_SelectionChangeCommitted.
            comboBoxLanguage.Items.AddRange(new string[] { "English", "简体中文" });

            if (null == m_obMainForm)
            {
                return;
            }
            // Any language code other than the two listed falls back to item 0, English.
            switch (m_obMainForm.GetLanguage())
            {
                case "en-US":
                    comboBoxLanguage.SelectedIndex = 0;
                    break;
                case "zh-CN":
                    comboBoxLanguage.SelectedIndex = 1;
                    break;
                default:
                    comboBoxLanguage.SelectedIndex = 0;
                    break;
            }
        }

        /// <summary>
        /// Refills comboBoxPortName from a fresh port enumeration and reselects the saved port;
        /// timer1_Tick calls this every 2 seconds.
        /// </summary>
        private void InitComPort(bool bRefreshCom = false)
        {
            // 接口
            if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USART)
            {
                CComManager.SetInterfaceType((int)ISPInterfaceType.IT_USART);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_I2C)
            {
                CComManager.SetInterfaceType((int)ISPInterfaceType.IT_I2C);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_CAN)
            {
                CComManager.SetInterfaceType((int)ISPInterfaceType.IT_CAN);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_SPI)
            {
                CComManager.SetInterfaceType((int)ISPInterfaceType.IT_SPI);
            }

            // Replaces m_lsCCom on each call, so indexes held from an earlier enumeration no
            // longer apply.
            m_lsCCom = CComManager.getCom(CConfig.GetMaxPortNums());

            // Clearing the items also clears the selection, so the selection below is rebuilt from
            // the saved port name rather than kept from the user's last click;
            // comboBoxPortName_SelectionChangeCommitted saves each pick so it survives the
            // refresh.
            comboBoxPortName.Items.Clear();

            if (null == m_lsCCom)
            {
                return;
            }

            CCom obCCom;
            string PortName = CConfig.GetPortName();
            for (int i = 0; i < m_lsCCom.Count; i++)
            {
                obCCom = m_lsCCom.ElementAt(i);
                // Each enumerated port is closed before it is listed.
                if (obCCom.IsOpen())
                {
                    obCCom.Close();
                }

                // A port without a name empties m_lsCCom and returns before the list reaches the
                // main form; names added before it stay in the combo box.
                if (null == obCCom.m_StrPortName)
                {
                    m_lsCCom.Clear();
                    return;
                }

                comboBoxPortName.Items.Add(obCCom.m_StrPortName);

                // If the saved name appears more than once, the last match wins.
                if (PortName == obCCom.m_StrPortName)
                {
                    comboBoxPortName.SelectedIndex = comboBoxPortName.Items.Count - 1;
                }
            }


            // When the saved port is absent, the first port is chosen, e.g. saved "COM7" with COM3
            // and COM4 present selects COM3.
            if (comboBoxPortName.SelectedIndex < 0 && m_lsCCom.Count > 0)
            {
                comboBoxPortName.SelectedIndex = 0;
            }

            // Runs only when enumeration finished without hitting an unnamed port.
            if (null != m_obMainForm)
            {
                m_obMainForm.SetComList(m_lsCCom);
            }
        }

        /// <summary>
        /// The saved parity is used directly as a list index, so it must fall within the designer's
        /// parity items.
        /// </summary>
        private void InitParity()
        {
            comboBoxParity.SelectedIndex = CConfig.GetParity();
        }

        /// <summary>
        /// Fills the baud-rate list once from CCom.m_LsSupSpeedInBaud and selects the saved rate;
        /// later calls return early.
        /// </summary>
        private void InitBaudRate()
        {
            int Baudrate = CConfig.GetBaudRate();
            List<int> LsBaudRateList = CCom.m_LsSupSpeedInBaud;
            // Once filled, the list is never rebuilt, so the saved rate is applied only on the
            // first fill.
            if (comboBoxBaudRate.Items.Count > 0)
            {
                return;
            }

            foreach (int i in LsBaudRateList)
            {
                comboBoxBaudRate.Items.Add(i.ToString());

                // If the saved rate is not in the supported list, no item is selected.
                if (i == Baudrate)
                {
                    comboBoxBaudRate.SelectedIndex = comboBoxBaudRate.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// comboBoxSpeed is shared by CAN and SPI, so its items are cleared and rebuilt from the
        /// CAN speed strings each time CAN is chosen.
        /// </summary>
        private void InitCANSpeed()
        {
            comboBoxSpeed.Items.Clear();

            string Speed = CConfig.GetCANSpeed();
            List<string> LsSpeedList = CCom.m_LsCanSpeed;
            if (comboBoxSpeed.Items.Count > 0)
            {
                return;
            }

            foreach (string i in LsSpeedList)
            {
                comboBoxSpeed.Items.Add(i);

                if (i == Speed)
                {
                    comboBoxSpeed.SelectedIndex = comboBoxSpeed.Items.Count - 1;
                }
            }

            // Falls back to the first speed when the saved string matches none.
            if (comboBoxSpeed.SelectedIndex == -1)
            {
                comboBoxSpeed.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Rebuilds the shared speed list with SPI rates shown in kilohertz and selects the saved
        /// rate, or the first one.
        /// </summary>
        private void InitSPISpeed()
        {
            comboBoxSpeed.Items.Clear();

            uint Speed = CConfig.GetSPISpeed();
            List<uint> LsSpeedList = CCom.m_LsSPISpeed;
            if (comboBoxSpeed.Items.Count > 0)
            {
                return;
            }

            foreach (uint i in LsSpeedList)
            {
                uint Data = i;
                // Integer division, e.g. 1000000 shows as "1000k" and 1500 as "1k". SaveConfigs
                // and Connect map the selected index back to m_LsSPISpeed, so item order must
                // equal list order.
                comboBoxSpeed.Items.Add((Data / 1000).ToString() + "k");

                if (Data == Speed)
                {
                    comboBoxSpeed.SelectedIndex = comboBoxSpeed.Items.Count - 1;
                }
            }

            if (comboBoxSpeed.SelectedIndex == -1)
            {
                comboBoxSpeed.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// Fills the data-bits list once and selects the saved value; later calls return early.
        /// </summary>
        private void InitDataBits()
        {
            int DataBits = CConfig.GetDataBits();
            List<int> LsDataBitsList = CCom.m_LsSupiBit;
            if (comboBoxDataBits.Items.Count > 0)
            {
                return;
            }

            foreach (int i in LsDataBitsList)
            {
                comboBoxDataBits.Items.Add(i.ToString());

                if (DataBits == i)
                {
                    comboBoxDataBits.SelectedIndex = comboBoxDataBits.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Fills the timeout list once and selects the saved value; the values are seconds, since
        /// Connect multiplies them by 1000.
        /// </summary>
        private void InitTimeOut()
        {
            int TimeOut = CConfig.GetTimeOut();
            List<int> LsTimeOutList = CCom.m_LsSupiTimeOut;
            if (comboBoxTimeout.Items.Count > 0)
            {
                return;
            }

            foreach (int i in LsTimeOutList)
            {
                comboBoxTimeout.Items.Add(i.ToString());

                if (TimeOut == i)
                {
                    comboBoxTimeout.SelectedIndex = comboBoxTimeout.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// Shows the saved I2C address as uppercase hex without prefix, e.g. 80 becomes "50";
        /// SaveConfigs parses it back in base 16.
        /// </summary>
        private void InitI2CAddr()
        {
            int Addr = CConfig.GetI2CAddr();
            textBox_addr.Text = Addr.ToString("X");
        }

        /// <summary>
        /// Fills the I2C rate list once, shown in kilohertz, e.g. 400000 as "400k"; the index maps
        /// back into m_LsSupiI2CRate, so order must match.
        /// </summary>
        private void InitI2CRate()
        {
            ulong Rate = CConfig.GetI2CRate();
            List<uint> LsRateList = CCom.m_LsSupiI2CRate;
            if (comboBox_rate.Items.Count > 0)
            {
                return;
            }

            foreach (uint i in LsRateList)
            {
                ulong data = i;
                comboBox_rate.Items.Add((data/1000).ToString()+"k");

                if (Rate == data)
                {
                    comboBox_rate.SelectedIndex = comboBox_rate.Items.Count - 1;
                }
            }
        }

        /// <summary>
        /// The saved duty-cycle byte is used as the index into the two designer items.
        /// </summary>
        private void InitI2CDutyCycle()
        {
            byte DutyCycle = CConfig.GetI2CDutyCycle();
            comboBox_dutyCycle.SelectedIndex = DutyCycle;
        }

        /// <summary>
        /// Boot-switch index 0 disables comboBoxBootOption through its SelectedIndexChanged
        /// handler.
        /// </summary>
        private void InitBootSwitch()
        {
            comboBoxBootSwitch.SelectedIndex = CConfig.GetBootSwitch();
        }

        /// <summary>
        /// The saved value is an index into the designer's boot-option items.
        /// </summary>
        private void InitBootOption()
        {
            comboBoxBootOption.SelectedIndex = CConfig.GetBootOption();
        }

        /// <summary>
        /// Restores the saved port type, shows the matching group of controls, then loads that
        /// interface's settings.
        /// </summary>
        private void Init()
        {
            InitLanguage();

            // USART is the default when the saved type matches no item.
            comboBox_PortType.SelectedIndex = (int)ISPInterfaceType.IT_USART;
            string strPortType = CConfig.GetPortType();
            // Matched by the item's displayed text, since SaveConfigs stores
            // comboBox_PortType.Text.
            for (int i = 0; i < comboBox_PortType.Items.Count; i++)
            {
                if (strPortType == comboBox_PortType.Items[i].ToString())
                {
                    comboBox_PortType.SelectedIndex = i;
                    break;
                }
            }

            // Same control layout as comboBox_PortType_SelectionChangeCommitted; both must be
            // changed together.
            if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USART)
            {
                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_COM_DEVICE");
                SetDFUPortDisp(false);
                SetComPortDisp(true);
                SetPortNameDisp(true);
                SetI2CPortDisp(false);
                SetCANAndSPIPortDisp(false);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USBDFU)
            {
                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_DFU_DEVICE");
                SetDFUPortDisp(true);
                SetComPortDisp(false);
                SetPortNameDisp(false);
                SetI2CPortDisp(false);
                SetCANAndSPIPortDisp(false);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_I2C)
            {
                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_I2C_DEVICE");
                SetDFUPortDisp(false);
                SetComPortDisp(false);
                SetI2CPortDisp(true);
                SetPortNameDisp(true);
                SetCANAndSPIPortDisp(false);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_CAN)
            {
                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_CAN_DEVICE");
                SetDFUPortDisp(false);
                SetComPortDisp(false);
                SetI2CPortDisp(false);
                SetPortNameDisp(true);
                SetCANAndSPIPortDisp(true);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_SPI)
            {
                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_SPI_DEVICE");
                SetDFUPortDisp(false);
                SetComPortDisp(false);
                SetI2CPortDisp(false);
                SetPortNameDisp(true);
                SetCANAndSPIPortDisp(true);
            }
            // Runs after the visibility switch so the chosen interface's lists are filled.
            InitInterface();
        }

        /// <summary>
        /// Sets the interface type and loads the settings for the selected port type; for DFU it
        /// enumerates devices and rebuilds the list view.
        /// </summary>
        private void InitInterface()
        {
            if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USART)
            {
                CComManager.SetInterfaceType((int)ISPInterfaceType.IT_USART);
                InitComPort(false);
                InitParity();
                InitBaudRate();
                InitDataBits();
                InitTimeOut();
                InitBootSwitch();
                InitBootOption();
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USBDFU)
            {
                // The DFU path does not use the serial port list, so the previous enumeration is
                // dropped before the device query.
                if (null != m_lsCCom)
                {
                    m_lsCCom.Clear();
                }
                CComManager.SetInterfaceType((int)ISPInterfaceType.IT_USBDFU);
                byte count;
                // Buffers sized for at most 255 devices; the names come back as one flat array of
                // 255 rows of 255 characters.
                ushort[] vid = new ushort[255];
                ushort[] pid = new ushort[255];
                DeviceNameInfo serialNameList = new DeviceNameInfo();
                serialNameList.deviceInfo = new char[255 * 255];
                string[] serialName = new string[255];
                // A nonzero result leaves the list view and m_lsCCom as they were.
                int result = ATBLLIB.ATBL_GetATDeviceList(out count, vid, pid, out serialNameList);
                if (0 != result)
                {
                    return;
                }
                // Row m starts at index m*255 and ends at the first zero character, e.g. device 1
                // reads from index 255. A name with no characters stays null.
                for (int m = 0; m < count; m++)
                {
                    for (int n = 0; n < 255; n++)
                    {
                        if (0 == serialNameList.deviceInfo[m * 255 + n])
                        {
                            break;
                        }
                        serialName[m] += serialNameList.deviceInfo[m * 255 + n];
                    }
                }

                // Device row i in the list view lines up with m_lsCCom entry i, which Connect
                // relies on when it picks the checked row.
                AddItems(count, vid, pid, serialName);
                // Called after AddItems, so m_lsCCom is still the cleared list while AddItems
                // runs.
                m_lsCCom = CComManager.getCom(count);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_I2C)
            {
                // I2C reuses the port list and adds address, rate and duty cycle; CAN and SPI
                // below add only the shared speed list.
                CComManager.SetInterfaceType((int)ISPInterfaceType.IT_I2C);
                InitComPort(false);
                InitI2CAddr();
                InitI2CRate();
                InitI2CDutyCycle();
            }
            else if(comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_CAN)
            {
                CComManager.SetInterfaceType((int)ISPInterfaceType.IT_CAN);
                InitComPort(false);
                InitCANSpeed();
            }
            else if(comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_SPI)
            {
                CComManager.SetInterfaceType((int)ISPInterfaceType.IT_SPI);
                InitComPort(false);
                InitSPISpeed();
            }
        }
        // 展示DFU设备PID，VID及对应名称的显示处理
        public void AddItems(byte num, ushort[] vidlist, ushort[] pidlist, string[] serialname)
        {
            // Columns: 0 is the row number, 1 VID, 2 PID, 3 the device name.
            listView_DFUDevice.Items.Clear();
            // Column 0 takes a tenth of the width and the rest is split three ways, e.g. a
            // 500-pixel view gives 50 and 150, 150, 150.
            listView_DFUDevice.Columns[0].Width = (listView_DFUDevice.Width / 10);
            listView_DFUDevice.Columns[1].Width = (listView_DFUDevice.Width - listView_DFUDevice.Columns[0].Width) / 3;
            listView_DFUDevice.Columns[2].Width = (listView_DFUDevice.Width - listView_DFUDevice.Columns[0].Width) / 3;
            listView_DFUDevice.Columns[3].Width = (listView_DFUDevice.Width - listView_DFUDevice.Columns[0].Width) / 3;
            // Index 0 holds the row number and VID, PID and name follow, each VID and PID as four
            // uppercase hex digits, e.g. 0x2E3C as "2E3C".
            for (int i = 0; i < num; i++)
            {
                ListViewItem item1 = new ListViewItem();
                item1.UseItemStyleForSubItems = false;
                item1.SubItems.Add(vidlist[i].ToString("X4"));
                item1.SubItems.Add(pidlist[i].ToString("X4"));
                item1.SubItems.Add(serialname[i]);
                // Rows are numbered from 1, though the saved check item holds the zero-based
                // index.
                item1.SubItems[0].Text = (i + 1).ToString();
                listView_DFUDevice.Items.Add(item1);
            }

            // 之前已经选中的项，在重新枚举设备后，再次选中
            for (int i = 0; i < listView_DFUDevice.Items.Count; i++)
            {
                // First pass: recheck the device only if VID, PID, name and row index all match
                // what was saved. Checking a row fires listView_DFUDevice_ItemChecked, which saves
                // that row again.
                if (listView_DFUDevice.Items[i].SubItems[1].Text == CConfig.GetDFUVid()
                    && listView_DFUDevice.Items[i].SubItems[2].Text == CConfig.GetDFUPid()
                    && listView_DFUDevice.Items[i].SubItems[3].Text == CConfig.GetDFUSN()
                    && i.ToString() == CConfig.GetDFUCheckItem())
                {
                    listView_DFUDevice.Items[i].Checked = true;
                    break;
                }
            }

            // 没有勾选任何项的情况下，突然出现目标设备，则选中该目标设备
            if (listView_DFUDevice.Items.Count > 0 && listView_DFUDevice.CheckedItems.Count == 0)
            {
                // Second pass: the same device moved to another row; the index is ignored.
                for (int i = 0; i < listView_DFUDevice.Items.Count; i++)
                {
                    if (listView_DFUDevice.Items[i].SubItems[1].Text == CConfig.GetDFUVid()
                        && listView_DFUDevice.Items[i].SubItems[2].Text == CConfig.GetDFUPid()
                        && listView_DFUDevice.Items[i].SubItems[3].Text == CConfig.GetDFUSN())
                    {
                        listView_DFUDevice.Items[i].Checked = true;
                        break;
                    }
                }
            }

            // 没有勾选任何项的情况下，则选择第0项
            if (listView_DFUDevice.Items.Count > 0 && listView_DFUDevice.CheckedItems.Count == 0)
            {
                // Last resort: check the first row, which also saves it as the chosen device.
                listView_DFUDevice.Items[0].Checked = true;
            }
        }

        /// <summary>
        /// Writes the controls of the current port type into CConfig; each setter gets false and a
        /// single CConfig.Save runs at the end.
        /// </summary>
        private void SaveConfigs()
        {
            // Stored by text, which Init matches against item texts.
            CConfig.SetPortType(comboBox_PortType.Text, false);

            if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USART)
            {
                CConfig.SetPortName(comboBoxPortName.Text, false);
                CConfig.SetParity(comboBoxParity.SelectedIndex, false);
                // The numeric lists hold plain digit strings, so int.Parse reads the selected
                // item's text.
                CConfig.SetBaudRate(int.Parse(comboBoxBaudRate.Text), false);
                CConfig.SetDataBits(int.Parse(comboBoxDataBits.Text), false);
                CConfig.SetTimeOut(int.Parse(comboBoxTimeout.Text), false);
                CConfig.SetBootSwitch(comboBoxBootSwitch.SelectedIndex, false);
                CConfig.SetBootOption(comboBoxBootOption.SelectedIndex, false);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USBDFU)
            {
                // Only the first checked row is stored; with none checked nothing DFU-specific is
                // saved.
                for (int i = 0; i < listView_DFUDevice.Items.Count; i++)
                {
                    if (listView_DFUDevice.Items[i].Checked == true)
                    {
                        CConfig.SetDFUVid(listView_DFUDevice.Items[i].SubItems[1].Text, false);
                        CConfig.SetDFUPid(listView_DFUDevice.Items[i].SubItems[2].Text, false);
                        CConfig.SetDFUSN(listView_DFUDevice.Items[i].SubItems[3].Text, false);
                        CConfig.SetDFUCheckItem(i.ToString(), false);
                        break;
                    }
                }
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_I2C)
            {
                CConfig.SetPortName(comboBoxPortName.Text, false);
                CConfig.SetI2CAddr(ShareParameter.StringToInt32(textBox_addr.Text, 16), false);
                // The rate is saved as the list value, not the displayed "k" text.
                CConfig.SetI2CRate(CCom.m_LsSupiI2CRate[comboBox_rate.SelectedIndex], false);
                CConfig.SetI2CDutyCycle(Convert.ToByte(comboBox_dutyCycle.SelectedIndex), false);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_CAN)
            {
                CConfig.SetPortName(comboBoxPortName.Text, false);
                CConfig.SetCANSpeed(comboBoxSpeed.Text, false);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_SPI)
            {
                CConfig.SetPortName(comboBoxPortName.Text, false);
                // Likewise the SPI rate is looked up by index in m_LsSPISpeed.
                CConfig.SetSPISpeed(CCom.m_LsSPISpeed[comboBoxSpeed.SelectedIndex],false);
            }
            CConfig.Save();
        }

        /// <summary>
        /// Saves settings, opens and configures the chosen port or DFU device, then runs the
        /// handshake in Connect(object). Returns false only on a failure before the handshake.
        /// </summary>
        private bool Connect()
        {
            // Next stays disabled during the attempt. buttonNext_Click re-enables it when this
            // returns false, and Connect(object) re-enables it on its failures.
            EnableNextButton(false, false);
            ShowInfo("Info_Wait", false);

            // Runs before any checks, so settings are saved even if the port cannot be opened.
            SaveConfigs();

            if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USART)
            {
                int result = 0;
                // No port selected, e.g. none enumerated.
                if (comboBoxPortName.SelectedIndex == -1)
                {
                    ShowInfo("Info_Com_CantOpen", false);
                    return false;
                }

                // Relies on comboBoxPortName items and m_lsCCom sharing indexes.
                m_obCCom = m_lsCCom.ElementAt(comboBoxPortName.SelectedIndex);
                // Parity index is shifted by one, so the first parity item is passed as 1.
                result = m_obCCom.SetSettings(int.Parse(comboBoxBaudRate.Text),
                                                int.Parse(comboBoxDataBits.Text),
                                                comboBoxParity.SelectedIndex + 1);
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }
                result = m_obCCom.Open();
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }

                // The timeout list is in seconds; e.g. 3 becomes 3000.
                result = m_obCCom.SetTimeOut(int.Parse(comboBoxTimeout.Text) * 1000);
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }

                // The boot-switch index is cast to CCom.BootSwitch, so item order must follow that
                // enum.
                m_obCCom.SetBootSwitch((CCom.BootSwitch)comboBoxBootSwitch.SelectedIndex);
                m_obCCom.SetBootOptionIndex(comboBoxBootOption.SelectedIndex);
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USBDFU)
            {
                int result = 0;
                int i = 0;
                // If no row is checked, i ends equal to the row count and the count check below
                // reports no device.
                for (i = 0; i < listView_DFUDevice.Items.Count; i++)
                {
                    if (listView_DFUDevice.Items[i].Checked == true)
                    {
                        break;
                    }
                }
                if (m_lsCCom == null)
                {
                    ShowInfo("Info_NO_DFU_DEVICE", false);
                    return false;
                }
                // Also catches a list view that has rows while m_lsCCom was refreshed to fewer
                // devices.
                if (m_lsCCom.Count <= i)
                {
                    ShowInfo("Info_NO_DFU_DEVICE", false);
                    return false;
                }
                m_obCCom = m_lsCCom.ElementAt(i);
                // Closed before reopening so a device left open is opened again from a known
                // state.
                m_obCCom.Close();
                result = m_obCCom.Open();
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_I2C)
            {
                int result = 0;
                if (comboBoxPortName.SelectedIndex == -1)
                {
                    ShowInfo("Info_Com_CantOpen", false);
                    return false;
                }

                m_obCCom = m_lsCCom.ElementAt(comboBoxPortName.SelectedIndex);
                List<uint> LsRateList = CCom.m_LsSupiI2CRate;
                // The address text is parsed as base-16 and narrowed to 16 bits; the rate comes
                // from the supported list by index.
                m_obCCom.SetI2CSettings((ushort)ShareParameter.StringToUInt32(textBox_addr.Text, 16), LsRateList[comboBox_rate.SelectedIndex], (byte)comboBox_dutyCycle.SelectedIndex);
                // I2C, CAN and SPI all open with the same fixed settings 115200, 8 and 2, and a
                // fixed 2000 ms timeout.
                result = m_obCCom.SetSettings(115200, 8, 2);
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }
                result = m_obCCom.Open();
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }

                result = m_obCCom.SetTimeOut(2000);
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }
            }
            else if(comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_CAN)
            {
                int result = 0;
                if (comboBoxPortName.SelectedIndex == -1)
                {
                    ShowInfo("Info_Com_CantOpen", false);
                    return false;
                }

                m_obCCom = m_lsCCom.ElementAt(comboBoxPortName.SelectedIndex);
                // CAN passes the selected speed index, unlike SPI which passes the rate value.
                m_obCCom.SetCANSettings((uint)comboBoxSpeed.SelectedIndex);
                result = m_obCCom.SetSettings(115200, 8, 2);
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }

                result = m_obCCom.Open();
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }

                result = m_obCCom.SetTimeOut(2000);
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }
            }
            else if(comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_SPI)
            {
                int result = 0;
                if (comboBoxPortName.SelectedIndex == -1)
                {
                    ShowInfo("Info_Com_CantOpen", false);
                    return false;
                }

                m_obCCom = m_lsCCom.ElementAt(comboBoxPortName.SelectedIndex);
                List<uint> LsRateList = CCom.m_LsSPISpeed;
                // Index into the SPI rate list, matching the order InitSPISpeed built.
                m_obCCom.SetSPISettings(LsRateList[comboBoxSpeed.SelectedIndex]);
                result = m_obCCom.SetSettings(115200, 8, 2);
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }
                result = m_obCCom.Open();
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }

                result = m_obCCom.SetTimeOut(2000);
                if (0 != result)
                {
                    ShowInfo(CResult.GetInfoStringName(result), false);
                    return false;
                }
            }

            // Bundles the port and the shared event for the handshake step.
            CConnectionParameter obConnectionParameter = new CConnectionParameter(m_obCCom, m_autoEvent);

            // Called directly, so the handshake runs on the UI thread before this method returns.
            Connect(obConnectionParameter);
            return true;
        }

        /// <summary>
        /// Carries the opened port and the shared event into Connect(object).
        /// </summary>
        public class CConnectionParameter
        {
            public CCom m_obCCom;
            public AutoResetEvent m_autoEvent;
            public CConnectionParameter(CCom obCCom, AutoResetEvent autoEvent)
            {
                m_obCCom = obCCom;
                m_autoEvent = autoEvent;
            }
        }

        /// <summary>
        /// Runs the bootloader handshake on the opened port and, on success, publishes the port to
        /// the main form and switches to the flash-status page.
        /// </summary>
        private void Connect(object obj)
        {
            // Only a CConnectionParameter works here; the fields are read without a null check.
            CConnectionParameter obConnectionParameter = obj as CConnectionParameter;

            CCom obCCom = obConnectionParameter.m_obCCom;
            // m_autoEvent starts signalled and resets on each WaitOne, so this attempt and
            // comboBoxLanguage_SelectionChangeCommitted never hold it at the same time. The
            // success path and the failure paths from the handshake on call Set to release it.
            obConnectionParameter.m_autoEvent.WaitOne();
            int iRlt = 0;
            CBootLoader obBootLoader = obCCom.m_ObBootLoader;
            // A port with no bootloader object skips the handshake and goes straight to the
            // success path.
            if (null != obBootLoader)
            {
                if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USART)
                {
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        return;
                    }

                    // Each failure re-enables Next and signals m_autoEvent before returning.
                    iRlt = obBootLoader.Connect();
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                    // Reapplies the user's timeout from the combo box once the handshake has run.
                    iRlt = m_obCCom.SetTimeOut(int.Parse(comboBoxTimeout.Text) * 1000);
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                }
                else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USBDFU)
                {
                    iRlt = obBootLoader.Connect();
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                }
                else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_I2C)
                {
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        return;
                    }

                    iRlt = obBootLoader.Connect();
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                    iRlt = m_obCCom.SetTimeOut(2000);
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                }
                else if(comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_CAN)
                {
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        return;
                    }

                    iRlt = obBootLoader.Connect();
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                    iRlt = m_obCCom.SetTimeOut(2000);
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                }
                else if(comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_SPI)
                {
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        return;
                    }
                    iRlt = obBootLoader.Connect();
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                    iRlt = m_obCCom.SetTimeOut(2000);
                    if (0 != iRlt)
                    {
                        ShowInfo(CResult.GetInfoStringName(iRlt), false);
                        EnableNextButton(true, false);
                        obConnectionParameter.m_autoEvent.Set();
                        return;
                    }
                }
                else
                {
                    // A port type outside the five handled ones ends the attempt without switching
                    // pages.
                    EnableNextButton(true, false);
                    obConnectionParameter.m_autoEvent.Set();
                    return;
                }
            }

            // Success path: the main form receives the port before the page switch is queued.
            if (null != m_obMainForm)
            {
                m_obMainForm.SetSelectedCom(m_obCCom);
            }

            // Passes true so the page change is posted through BeginInvoke and runs after this
            // handler unwinds.
            SwitchForm(FormMain.ChildFormType.FLASHSTATUS, true);
            obConnectionParameter.m_autoEvent.Set();
        }

        /// <summary>
        /// Closes the last connected port only if it is open, and clears the main form's selected
        /// port in that case.
        /// </summary>
        private void DisConnect()
        {
            if (null != m_obCCom)
            {
                if (m_obCCom.IsOpen())
                {
                    m_obCCom.Close();
                    if (null != m_obMainForm)
                    {
                        m_obMainForm.SetSelectedCom(null);
                    }
                }
            }
        }

        /// <summary>
        /// Asks the main form to show another child page, either now or posted to the UI thread's
        /// message queue.
        /// </summary>
        private void SwitchForm(FormMain.ChildFormType type, bool bCrossThread)
        {
            if (bCrossThread)
            {
                Action<FormMain.ChildFormType> ShowChildForm = delegate (FormMain.ChildFormType Type)
                {
                    if (null != m_obMainForm)
                    {
                        m_obMainForm.SetChildForm(Type);
                    }
                };
                while (!IsHandleCreated) ;
                // BeginInvoke needs a window handle, so the loop above spins until one exists.
                this.BeginInvoke(ShowChildForm, type);
            }
            else
            {
                if (null != m_obMainForm)
                {
                    m_obMainForm.SetChildForm(type);
                }
            }
        }

        /// <summary>
        /// Same direct or posted pattern as SwitchForm, for the Next button.
        /// </summary>
        private void EnableNextButton(bool bEnable, bool bCrossThread)
        {
            if (bCrossThread)
            {
                Action<bool> SwitchButtonNextStatus = delegate (bool bEn)
                {
                    buttonNext.Enabled = bEn;
                };
                while (!IsHandleCreated) ;
                this.BeginInvoke(SwitchButtonNextStatus, bEnable);
            }
            else
            {
                buttonNext.Enabled = bEnable;
            }
        }

        /// <summary>
        /// Shows a localized message looked up by resource name, e.g. "Info_Wait", directly or
        /// posted to the UI thread.
        /// </summary>
        private void ShowInfo(string strName, bool bCrossThread)
        {
            if (bCrossThread)
            {
                Action<string> SwitchInfo = delegate (string StrName)
                {
                    textBoxInfo.Text = CInfoStringName.GetInfoString(StrName);
                };
                while (!IsHandleCreated) ;
                this.BeginInvoke(SwitchInfo, strName);
            }
            else
            {
                textBoxInfo.Text = CInfoStringName.GetInfoString(strName);
            }
        }

        /// <summary>
        /// Closes any earlier connection, then connects again; a false result from Connect turns
        /// Next back on.
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Shares lockThis with timer1_Tick.
            lock (lockThis)
            {
                DisConnect();
                if (!Connect())
                {
                    EnableNextButton(true, false);
                }
            }
            
        }

        /// <summary>
        /// Closing is left to the main form; without one this does nothing.
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (null != m_obMainForm)
            {
                m_obMainForm.CloseForm();
            }
        }

        /// <summary>
        /// Switches the application language and reloads the connection page, unless the chosen
        /// language is already active.
        /// </summary>
        private void comboBoxLanguage_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Any index other than 1 means English.
            string strLanguage = "en-US";
            ComboBox comboBoxLanguage = sender as ComboBox;
            int iSelectedIndex = comboBoxLanguage.SelectedIndex;
            if (iSelectedIndex == 1)
            {
                strLanguage = "zh-CN";
            }
            if (null == m_obMainForm)
            {
                return;
            }
            if (m_obMainForm.GetLanguage() == strLanguage)
            {
                return;
            }
            // Waits until any connection attempt has released the shared event, so the page is not
            // rebuilt mid-connect, and releases it afterwards.
            m_autoEvent.WaitOne();
            m_obMainForm.SetLanguage(strLanguage);
            m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
            m_autoEvent.Set();
        }

        /// <summary>
        /// Boot option applies only when boot switch is not index 0.
        /// </summary>
        private void comboBoxBootSwitch_SelectedIndexChanged(object sender, EventArgs e)
        {
            comboBoxBootOption.Enabled = ((0 == ((ComboBox)sender).SelectedIndex) ? false : true);
        }

        /// <summary>
        /// Runs every 2000 ms on the UI thread to pick up ports or DFU devices that appear or
        /// disappear.
        /// </summary>
        private void timer1_Tick(object sender, EventArgs e)
        {
            lock(lockThis)
            {
                // Port-based types refresh only the port list, keeping the other settings as they
                // are.
                if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USART || 
                    comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_I2C||
                    comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_CAN||
                    comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_SPI)
                {
                    InitComPort(false);
                }
                else
                {
                    // For DFU the whole interface setup runs, re-enumerating devices and
                    // rebuilding the list view; AddItems restores the saved check.
                    InitInterface();
                }
            }
        }

        /// <summary>
        /// Saves at once so the 2-second port refresh reselects this port instead of the old saved
        /// one.
        /// </summary>
        private void comboBoxPortName_SelectionChangeCommitted(object sender, EventArgs e)
        {
            SaveConfigs();
        }

        #region "Show the UI according to the Type"
        /// <summary>
        /// Set Com Port Display
        /// </summary>
        /// <param name="flag"></param>
        void SetComPortDisp(bool flag)
        {
            // Shows or hides every USART-only label and list, including boot switch and boot
            // option.
            label3.Visible = flag;
            label4.Visible = flag;
            label5.Visible = flag;
            label6.Visible = flag;
            label7.Visible = flag;
            label9.Visible = flag;

            comboBoxParity.Visible = flag;
            comboBoxBaudRate.Visible = flag;
            comboBoxBootSwitch.Visible = flag;
            comboBoxDataBits.Visible = flag;
            comboBoxTimeout.Visible = flag;
            comboBoxBootOption.Visible = flag;

         }

        /// <summary>
        /// Set I2C Port Disp
        /// </summary>
        /// <param name="flag"></param>
        void SetI2CPortDisp(bool flag)
        {
            // Shows or hides the I2C address, rate and duty-cycle controls.
            label_addr.Visible = flag;
            label_dutyCycle.Visible = flag;
            label_rate.Visible = flag;
            label_addr1.Visible = flag;
            textBox_addr.Visible = flag;
            comboBox_rate.Visible = flag;
            comboBox_dutyCycle.Visible = flag;

        }

        /// <summary>
        /// CAN and SPI share one speed label and list.
        /// </summary>
        void SetCANAndSPIPortDisp(bool flag)
        {
            labelSpeed.Visible = flag;
            comboBoxSpeed.Visible = flag;
        }

        /// <summary>
        /// Set DFU Port Disp
        /// </summary>
        /// <param name="flag"></param>
        void SetDFUPortDisp(bool flag)
        {
            // The DFU page consists only of the device list view.
            listView_DFUDevice.Visible = flag;
        }

        /// <summary>
        /// Set PortName Disp
        /// </summary>
        /// <param name="flag"></param>
        void SetPortNameDisp(bool flag)
        {
            // The port-name label text depends on the port type: one text for USART and another
            // for I2C, CAN and SPI.
            label2.Visible = flag;
            comboBoxPortName.Visible = flag;

            if (flag == true)
            {
                if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USART)
                {
                    label2.Text = CInfoStringName.GetInfoString("PORT_NAME_USART_INFO");
                }
                else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_I2C ||
                    comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_CAN ||
                    comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_SPI)
                {
                    label2.Text = CInfoStringName.GetInfoString("PORT_NAME_OTHER_INFO");
                }
            }
        }
        #endregion

        /// <summary>
        /// Makes the check boxes behave as a single choice and saves the checked device
        /// immediately.
        /// </summary>
        private void listView_DFUDevice_ItemChecked(object sender, ItemCheckedEventArgs e)
        {
            // Unchecking other rows fires this handler again with Checked false, which does
            // nothing.
            if (e.Item.Checked == true)
            {
                for (int i = 0; i < listView_DFUDevice.Items.Count; i++)
                {
                    if (i == e.Item.Index)
                    {
                        CConfig.SetDFUVid(listView_DFUDevice.Items[i].SubItems[1].Text, false);
                        CConfig.SetDFUPid(listView_DFUDevice.Items[i].SubItems[2].Text, false);
                        CConfig.SetDFUSN(listView_DFUDevice.Items[i].SubItems[3].Text, false);
                        CConfig.SetDFUCheckItem(i.ToString(), false);
                        CConfig.Save();
                    }
                    else
                    {
                        // Any other checked row is cleared, so at most one device stays checked.
                        listView_DFUDevice.Items[i].Checked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Switches the visible controls for the new port type, then loads that interface's
        /// settings through InitInterface.
        /// </summary>
        private void comboBox_PortType_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // 展示选择项
            if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USART)
            {
                SetComPortDisp(true);
                SetPortNameDisp(true);
                SetDFUPortDisp(false);
                SetI2CPortDisp(false);
                SetCANAndSPIPortDisp(false);

                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_COM_DEVICE");
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_USBDFU)
            {
                SetComPortDisp(false);
                SetPortNameDisp(false);
                SetDFUPortDisp(true);
                SetI2CPortDisp(false);

                SetCANAndSPIPortDisp(false);
                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_DFU_DEVICE");
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_I2C)
            {
                SetComPortDisp(false);
                SetDFUPortDisp(false);
                SetPortNameDisp(true);
                SetI2CPortDisp(true);
                SetCANAndSPIPortDisp(false);

                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_I2C_DEVICE");
                // InitInterface calls InitI2CRate again, which then returns early since the list
                // is filled.
                InitI2CRate();
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_CAN)
            {
                SetComPortDisp(false);
                SetDFUPortDisp(false);
                SetPortNameDisp(true);
                SetI2CPortDisp(false);
                SetCANAndSPIPortDisp(true);

                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_CAN_DEVICE");
                // The speed lists are rebuilt here and once more by InitInterface.
                InitCANSpeed();
            }
            else if (comboBox_PortType.SelectedIndex == (int)ISPInterfaceType.IT_SPI)
            {
                SetComPortDisp(false);
                SetDFUPortDisp(false);
                SetPortNameDisp(true);
                SetI2CPortDisp(false);
                SetCANAndSPIPortDisp(true);

                label1.Text = CInfoStringName.GetInfoString("Info_OPEN_SPI_DEVICE");
                InitSPISpeed();
            }

            // 初始化项
            InitInterface();
        }
        /// <summary>
        /// I2C Addr text Box inputing ,Check input making sence hex number.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBoxAddr_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Accepts hex digits and backspace only; setting Handled to true drops the key, e.g.
            // 'g' is dropped and 'a' is kept.
            e.Handled = "0123456789ABCDEFabcdef\b".IndexOf(char.ToUpper(e.KeyChar)) < 0;
        }

        /// <summary>
        /// Runs the version check on demand, with the same thread setup as the constructor's
        /// startup check.
        /// </summary>
        private void buttonNewVersion_Click(object sender, EventArgs e)
        {
            CheckForIllegalCrossThreadCalls = false;
            Thread buttonThread = new Thread(ISPToolOnlineDownload_ThreadForButton);
            buttonThread.CurrentCulture = Thread.CurrentThread.CurrentCulture;
            buttonThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
            buttonThread.SetApartmentState(ApartmentState.STA);
            buttonThread.Start();
        }

        /// <summary>
        /// Startup version check: quiet on network failure, shows the new-version button when a
        /// newer tool exists, and may offer the download.
        /// </summary>
        private void ISPToolOnlineDownload_ThreadForRun()
        {
            // Both resource files live in the zh-CN folder under the program directory, whatever
            // the UI language.
            string xmlFileDir = ShareParameter.strCurrentDir + "\\" + "zh-CN\\";
            string xmlFileName = ShareParameter.strCurrentDir + "\\" + "zh-CN\\" + "ArteryDownloadResource.xml";
            string xmlVersionFileName = xmlFileDir + "ResourceXmlVersion.xml";
            string errorInfo = string.Empty;

            // Failure here is silent; the button variant reports it.
            if (!OnlineResourceXMLDownload(xmlVersionFileName, xmlFileName, out errorInfo))
            {
                return;
            }

            string strISPToolVersion = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "Version");
            // Parsed as hex, so "2.0.17" becomes 0x020017; an unparsable version gives 0, which is
            // never newer.
            int OnlineVersionValue = VersionString2Int(strISPToolVersion, System.Globalization.NumberStyles.HexNumber);
            if (OnlineVersionValue > ShareParameter.ISP_TOOL_VERSION) //2.0.17=0x20017
            {
                SetNewVersionVisible(true);
                // The prompt is skipped once the user has asked not to see it again, though the
                // button stays visible.
                if (!ShareParameter.ShowVersionUpgradeBox)
                {
                    return;
                }
                VersionConfirmMessageBox vCBox = new VersionConfirmMessageBox();
                vCBox.ShowDialog(this);
                // The "show again" choice is written to the configuration file right away, before
                // the user decides whether to continue.
                ShareParameter.ShowVersionUpgradeBox = vCBox.m_showAgainFlag;

                System.Xml.XmlDocument xmldoc = OperateXML.LoadXMLFile(ShareParameter.ConfigFilePath);
                OperateXML.SetXMLNodeInnerText(xmldoc, "Configuration/ShowVersionUpgradeBox", (ShareParameter.ShowVersionUpgradeBox).ToString());
                OperateXML.SaveXMLDoc(xmldoc, ShareParameter.ConfigFilePath);

                if (!vCBox.m_continueFlag)
                {
                    return;
                }
                // Shown on the page's thread: under Mono a folder tree opened from this thread
                // waits forever for its X event.
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                if ((DialogResult)Invoke(new Func<DialogResult>(() => fbd.ShowDialog(this))) != DialogResult.OK)
                {
                    return;
                }
                string saveFileName = string.Empty;
                // A trailing separator is added so the download can append its file name.
                string saveDirName = fbd.SelectedPath + "\\";

                string DownloadURL = String.Empty;
                // English UI prefers the URLEN element and falls back to URL when it is missing or
                // empty.
                if (ShareParameter.Language.IndexOf("en-") != -1)
                {
                    DownloadURL = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "URLEN");
                    if (string.IsNullOrEmpty(DownloadURL))
                    {
                        DownloadURL = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "URL");
                    }
                }
                else
                {
                    DownloadURL = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "URL");
                }

                string strFileLength = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "Size");
                // A size of 0 means no usable size was given, so the bar runs in search mode
                // instead of showing progress.
                int OnlineFileLengthValue = ShareParameter.StringToInt32(strFileLength, 10);

                if (DownloadURL == string.Empty)
                {
                    return;
                }
                if (OnlineFileLengthValue == 0)
                {
                    ShowProgressBar1(0);
                }
                else
                {
                    ShowProgressBar1(1);
                }
                SetProgressBarInfo1(CInfoStringName.GetInfoString("MultiPort_DownLoading_Info"));

                // Blocks this thread until the download ends; progress arrives through
                // SetProgressStep1 and SetProgressBarInfo1.
                if (m_URLDownload.Download_ResumeBreakPoint(DownloadURL, saveDirName, OnlineFileLengthValue, out saveFileName))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("ISP_Download_Success_Info") + saveFileName, CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                }
                else
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("ISP_Download_Failed_Info") + saveFileName, CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                }

                // Closes the dialog after the result box is dismissed.
                CloseProgressBar1();
            }
            else
            {
                // Hides the button when the online version is not newer, including when it could
                // not be parsed.
                SetNewVersionVisible(false);
            }
        }

        /// <summary>
        /// Button-driven version check: unlike the startup variant, it reports download failure and
        /// "no new version", and asks by a plain OK/Cancel box.
        /// </summary>
        private void ISPToolOnlineDownload_ThreadForButton()
        {
            string xmlFileDir = ShareParameter.strCurrentDir + "\\" + "zh-CN\\";
            string xmlFileName = ShareParameter.strCurrentDir + "\\" + "zh-CN\\" + "ArteryDownloadResource.xml";
            string xmlVersionFileName = xmlFileDir + "ResourceXmlVersion.xml";
            string errorInfo = string.Empty;

            // Here errorInfo from the resource download is shown to the user.
            if (!OnlineResourceXMLDownload(xmlVersionFileName, xmlFileName, out errorInfo))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("ISP_Download_Failed_Info") + errorInfo, CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                return;
            }

            string strISPToolVersion = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "Version");
            int OnlineVersionValue = VersionString2Int(strISPToolVersion, System.Globalization.NumberStyles.HexNumber);
            if (OnlineVersionValue > ShareParameter.ISP_TOOL_VERSION) //2.0.17=0x20017
            {
                // Cancel ends the check; OK goes on to the folder choice.
                if (MessageBox.Show(CInfoStringName.GetInfoString("ISP_New_Version_Info"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.OKCancel, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification) == DialogResult.Cancel)
                {
                    return;
                }

                // Shown on the page's thread: under Mono a folder tree opened from this thread
                // waits forever for its X event.
                FolderBrowserDialog fbd = new FolderBrowserDialog();
                if ((DialogResult)Invoke(new Func<DialogResult>(() => fbd.ShowDialog(this))) != DialogResult.OK)
                {
                    return;
                }
                string saveFileName = string.Empty;
                string saveDirName = fbd.SelectedPath + "\\";

                string DownloadURL = String.Empty;
                if (ShareParameter.Language.IndexOf("en-") != -1)
                {
                    DownloadURL = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "URLEN");
                    if (string.IsNullOrEmpty(DownloadURL))
                    {
                        DownloadURL = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "URL");
                    }
                }
                else
                {
                    DownloadURL = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "URL");
                }

                string strFileLength = OperateXML.GetURLDownloadXMLElement(xmlFileName, "ArteryTool", "ISP Tool", "Size");
                int OnlineFileLengthValue = ShareParameter.StringToInt32(strFileLength, 10);

                if (DownloadURL == string.Empty)
                {
                    return;
                }

                if (OnlineFileLengthValue == 0)
                {
                    ShowProgressBar1(0);
                }
                else
                {
                    ShowProgressBar1(1);
                }

                SetProgressBarInfo1(CInfoStringName.GetInfoString("MultiPort_DownLoading_Info"));

                Thread.Sleep(100);
                if (m_URLDownload.Download_ResumeBreakPoint(DownloadURL, saveDirName, OnlineFileLengthValue, out saveFileName))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("ISP_Download_Success_Info") + saveFileName, CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                }
                else
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("ISP_Download_Failed_Info") + saveFileName, CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
                }

                CloseProgressBar1();
            }
            else
            {
                // Also reached when the online version string could not be parsed.
                MessageBox.Show(CInfoStringName.GetInfoString("ISP_No_New_Version_Info"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"), MessageBoxButtons.OK, MessageBoxIcon.Information, MessageBoxDefaultButton.Button1, MessageBoxOptions.ServiceNotification);
            }
        }

        /// <summary>
        /// Makes sure the resource XML is present and matches the version file, fetching the small
        /// version file every time and the resource file only when needed.
        /// </summary>
        private bool OnlineResourceXMLDownload(string XmlVersionFile, string XmlResourceFile, out string errorInfo)
        {
            string strXMLFileName = "ResourceXmlVersion.xml";
            string strResourceXMLFileName = "ArteryDownloadResource.xml";
            int iLocalVersionValue = 0;
            int iOnlineVersionValue = 0;
            string strCurrentVersion = string.Empty;
            errorInfo = string.Empty;

            // The version file is downloaded on every call; a failure stops before the resource
            // file is checked.
            if (!m_URLDownload.Download_ResourceFile(strXMLFileName, XmlVersionFile, out errorInfo))
            {
                return false;
            }

            // Version of the freshly downloaded version file.
            strCurrentVersion = OperateXML.GetXMLVersion(XmlVersionFile);
            iLocalVersionValue = VersionString2Int(strCurrentVersion, System.Globalization.NumberStyles.HexNumber);

            // With no cached resource file it is downloaded without comparing versions.
            if (!System.IO.File.Exists(XmlResourceFile))
            {
                if (!m_URLDownload.Download_ResourceFile(strResourceXMLFileName, XmlResourceFile, out errorInfo))
                {
                    return false;
                }
            }
            else
            {
                strCurrentVersion = OperateXML.GetXMLVersion(XmlResourceFile);
                iOnlineVersionValue = VersionString2Int(strCurrentVersion, System.Globalization.NumberStyles.HexNumber);
                // Any difference, older or newer, triggers a fresh download; e.g. 0x010203 against
                // 0x010204 downloads again.
                if (iLocalVersionValue != iOnlineVersionValue)
                {
                    if (!m_URLDownload.Download_ResourceFile(strResourceXMLFileName, XmlResourceFile, out errorInfo))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Turn the input version string to int 
        /// </summary>
        /// <param name="strVersion"></param>
        /// <param name="style"></param>
        /// <returns></returns>
        private int VersionString2Int(string strVersion, System.Globalization.NumberStyles style)
        {
            int iVersion = 0;
            byte[] bVersion = new byte[3];

            try
            {
                // Splits "a.b.c" at the first two dots; fewer than two dots makes Substring throw
                // and the result 0.
                string major = strVersion.Substring(0, strVersion.IndexOf("."));
                string measure = strVersion.Substring(strVersion.IndexOf(".") + 1);
                string submeasure = measure.Substring(measure.IndexOf(".") + 1);
                measure = measure.Substring(0, measure.IndexOf("."));

                // Each part must fit a byte in the given style; with hex, "FF" is the largest
                // part, and "100" throws.
                bVersion[0] = byte.Parse(major, style);
                bVersion[1] = byte.Parse(measure, style);
                bVersion[2] = byte.Parse(submeasure, style);

                // Packs the parts as three bytes, e.g. hex "2.0.17" gives (2 << 16) + (0 << 8) +
                // 0x17 = 0x020017, which is 131095.
                iVersion = (bVersion[0] << 16) + (bVersion[1] << 8) + bVersion[2];
            }
            catch
            {
                // Every parse failure, including a null string, yields 0.
                return 0;
            }
            return iVersion;
        }
    }
}
