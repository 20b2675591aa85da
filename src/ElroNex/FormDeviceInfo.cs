/*
 * A page in the main form that shows the connected device's version, BID, PID and target, lets the
 * user turn on and configure an external SPIM flash bank ("bank 3"), and then moves the main form
 * on to the next page. The constructor that takes FormMain and CCom runs Init. Init fills the
 * device fields, decides from the MCU series and interface type which bank-3 and remap controls
 * are enabled or visible, and builds the flash mapping list. Bank-3 settings are read from
 * CConfig, written back to it, and copied into the bootloader's device object, which each handler
 * reaches again through m_obCCom. Navigation goes through FormMain.SetChildForm. The SPIM type is
 * picked in a modal FormSPIMChoose dialog that reports back through ShowSPIMTypeEvent.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    /// <summary>
    /// Device Info Form
    /// </summary>
    public class FormDeviceInfo : Form
    {
        /// <summary>
        /// Host of this page. It stays null with the parameterless constructor, so the handlers
        /// check it before they navigate or show messages.
        /// </summary>
        private FormMain m_obMainForm = null;
        /// <summary>
        /// Connection whose m_ObBootLoader supplies the device data. Handlers that need the
        /// bootloader return or skip their work when this is null.
        /// </summary>
        private CCom m_obCCom = null;

        /// <summary>
        /// Designer container, released in Dispose.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Only builds the controls. It does not run Init, so no device data, bank-3 state or
        /// mapping list is filled in.
        /// </summary>
        public FormDeviceInfo()
        {
            InitializeComponent();

        }

        /// <summary>
        /// Set Main Form
        /// </summary>
        /// <param name="obMainForm">FormMain instance</param>
        public FormDeviceInfo(FormMain obMainForm, CCom obCCom)
        {
            InitializeComponent();

            // Both fields must be set before Init runs, because Init and UseSPIMSetting read them.
            m_obMainForm = obMainForm;
            m_obCCom = obCCom;
            // The form is never taller than the main form's PanelHeight.
            int panelHeight = m_obMainForm.PanelHeight;
            if(this.Height > panelHeight)  this.Height = panelHeight;

            Init();
        }

        /// <summary>
        /// Fills the device fields, then sets the bank-3 checkbox and remap radios by MCU series,
        /// and builds the mapping list last. Example: an AT32F413 named "AT32F413TBU7" on UART gets
        /// bank 3 disabled and the remap radios hidden. Another AT32F413 name on UART gets
        /// UseSPIMSetting but still has the remap radios hidden.
        /// </summary>
        private void Init()
        {
            CBootLoader ObBootLoader = null;
            if(m_obCCom != null)
            {
                ObBootLoader = m_obCCom.m_ObBootLoader;
            }
            
            InitDeviceInfo(ObBootLoader);

            // For these two series, UART disables bank 3 and any other interface restores the SPIM
            // settings. The remap radios are hidden in both cases.
            if ((ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403_1) ||
                (ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403_2)
                ) //at32f403 & at32f403a support spim
            {
                if (ObBootLoader.m_InterfaceType == (byte)ShareParameter.INTERFACE_TYPE.UART)
                {
                    checkBoxBank3.Enabled = false;
                }
                else
                {
                    UseSPIMSetting();
                }
                radioButton_Remap0.Visible = false;
                radioButton_Remap1.Visible = false;
            }
            else if (ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F413) // at32f413 support spim
            {
                 if (ObBootLoader.m_InterfaceType == (byte)ShareParameter.INTERFACE_TYPE.UART)
                 {
                    // On UART these three part names get bank 3 disabled. Every other AT32F413
                    // name gets the SPIM settings.
                    if ((ObBootLoader.m_ObDevice.m_StrName == "AT32F413KCU7-4") || (ObBootLoader.m_ObDevice.m_StrName == "AT32F413KBU7-4") || (ObBootLoader.m_ObDevice.m_StrName == "AT32F413TBU7"))
                    {
                        checkBoxBank3.Enabled = false;
                    }
                    else
                    {
                        UseSPIMSetting();
                    }
                    radioButton_Remap0.Visible = false;
                    radioButton_Remap1.Visible = false;
                 }
                 else
                 {
                    // On a non-UART interface these three names only decide whether the remap
                    // radios show. UseSPIMSetting runs for every AT32F413 here.
                    if ((ObBootLoader.m_ObDevice.m_StrName == "AT32F413KCU7-4") || (ObBootLoader.m_ObDevice.m_StrName == "AT32F413KBU7-4") || (ObBootLoader.m_ObDevice.m_StrName == "AT32F413TBU7"))
                    {
                        radioButton_Remap0.Visible = false;
                        radioButton_Remap1.Visible = false;
                    }
                    else
                    {
                        radioButton_Remap0.Visible = true;
                        radioButton_Remap1.Visible = true;
                    }
                     UseSPIMSetting();
                 }
            }
            else if (ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F415 ||
                     ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32WB415) //at32415 don't support spim
            {
                checkBoxBank3.Enabled = false;
                radioButton_Remap0.Visible = false;
                radioButton_Remap1.Visible = false;
            }
            else if (ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403A ||
                     ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407 ||
                     ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32A403A) // at32f403a & at32f407 & at32a403a support spim
            {
                // The remap radios show only when the interface is not UART. The SPIM settings are
                // restored for either interface.
                if (ObBootLoader.m_InterfaceType == (byte)ShareParameter.INTERFACE_TYPE.UART)
                {
                    radioButton_Remap0.Visible = false;
                    radioButton_Remap1.Visible = false;
                }
                else
                {
                    radioButton_Remap0.Visible = true;
                    radioButton_Remap1.Visible = true;
                }
                UseSPIMSetting();
            }
            else if(ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F421 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F425 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32L021 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F423 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32A423 ||
                    //通用 - 不支持SPIM - Start
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F405 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F402 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F490 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32M412 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32M416 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32G412 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 ||
                    ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426
                    
                //通用 - 不支持SPIM - End
                    ) 
            {
                // Each of these series ends with bank 3 disabled and both remap radios hidden. The
                // next two branches and the final else give the same result.
                checkBoxBank3.Enabled = false;
                radioButton_Remap0.Visible = false;
                radioButton_Remap1.Visible = false;
            }
            else if (ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 ||
                     ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437)
            {
                checkBoxBank3.Enabled = false;
                radioButton_Remap0.Visible = false;
                radioButton_Remap1.Visible = false;
            }
            else if (ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E ||
                     ObBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) 
            {
                checkBoxBank3.Enabled = false;
                radioButton_Remap0.Visible = false;
                radioButton_Remap1.Visible = false;
            }
            else
            {
                // Series not listed above fall here and are handled the same way as the no-SPIM
                // series.
                checkBoxBank3.Enabled = false;
                radioButton_Remap0.Visible = false;
                radioButton_Remap1.Visible= false;
            }

            // Runs after the branches so that the bank-3 size given to the list reflects the
            // checkbox state UseSPIMSetting may have just set.
            InitFlashMappingList(ObBootLoader);
        }

        /// <summary>
        /// Enables the bank-3 checkbox and restores the saved bank-3 settings from CConfig. While
        /// FormMain.firstOpenFlag is true, the checkbox is forced off and the flag is cleared, so a
        /// saved "true" only takes effect on later openings.
        /// </summary>
        private void UseSPIMSetting()
        {
            checkBoxBank3.Enabled = true;

            if (m_obMainForm.firstOpenFlag == true)
            {
                // Changing Checked raises checkBoxBank3_CheckedChanged, which may rebuild the
                // mapping list or send the main form to the connection page.
                this.checkBoxBank3.Checked = false;
                m_obMainForm.firstOpenFlag = false;
            }
            else if (CConfig.GetExtBank3Flag() == "true")
            {
                this.checkBoxBank3.Checked = true;
            }
            else
            {
                this.checkBoxBank3.Checked = false;
            }

            // The checkbox is set before this line, so textBoxBank3Size_TextChanged sees its
            // state. When checked, that handler rebuilds the mapping list with this size and
            // clamps the address.
            this.textBoxBank3Size.Text = CConfig.GetEnBank3FlashSize();

            this.textBoxBank3Type.Text = CConfig.GetEnBank3FlashTypeName();

            // Assigning here raises textBoxBank3FLASHDA_TextChanged. It turns empty text into "0",
            // saves the value, and clamps it against the size restored just above.
            this.textBoxBank3FLASHDA.Text = CConfig.GetEnBank3FlashDA();
            if (m_obCCom != null)
            {
                // The saved type string is parsed as base 16. For the only stored values, 1 and 2,
                // this gives the same number as decimal.
                m_obCCom.m_ObBootLoader.m_ObDevice.m_Bank3Type = ShareParameter.StringToInt32(CConfig.GetEnBank3FlashType(), 16);
            }

            // A saved remap flag of exactly "true" selects Remap1. Any other value selects Remap0.
            if (CConfig.GetSPIMRemapFlag() == "true")
            {
                this.radioButton_Remap0.Checked = false;
                this.radioButton_Remap1.Checked = true;
            }
            else
            {
                this.radioButton_Remap0.Checked = true;
                this.radioButton_Remap1.Checked = false;
            }
        }

        /// <summary>
        /// GetVersion supplies both the version and the BID. When the BID comes back as "NA",
        /// GetBID is asked again and its result replaces it. With a null bootloader every field
        /// stays empty.
        /// </summary>
        private void InitDeviceInfo(CBootLoader obBootLoader)
        {
            CDevice obDevice = null;
            if (obBootLoader != null)
            {
                obDevice = obBootLoader.m_ObDevice;

                string version;
                string bid;
                obBootLoader.GetVersion(out version, out bid);
                textBoxVersion.Text = version;
                textBoxBID.Text = bid;
                if (bid == "NA")
                {
                    obBootLoader.GetBID(out bid);
                    textBoxBID.Text = bid;
                }
            }

            if (obDevice != null)
            {
                // The target list gets a single entry, so index 0 is valid right after the Add.
                comboBoxTarget.Items.Add(obDevice.m_StrTarget);
                comboBoxTarget.SelectedIndex = 0;
                textBoxPID.Text = obDevice.m_StrPID;
            }
        }


        /// <summary>
        /// Gives the mapping list a bank-3 size in KB, then fills it from the bootloader. Example:
        /// checked with "16MB" gives 16 * 1024 = 16384. Unchecked or empty size text gives 0.
        /// </summary>
        private void InitFlashMappingList(CBootLoader obBootLoader)
        {
            if(checkBoxBank3.Checked && 
               !String.IsNullOrEmpty(textBoxBank3Size.Text))
            {
                mapingListFlash.SetBank3Size(GetExtFlashSize());
            }
            else
            {
                mapingListFlash.SetBank3Size(0);
            }

            mapingListFlash.AddItems(obBootLoader);
        }

        /// <summary>
        /// Handle button back
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            // Back goes to the FLASHSTATUS page.
            if (m_obMainForm != null)
            {
                m_obMainForm.SetChildForm(FormMain.ChildFormType.FLASHSTATUS);
            }
        }

        /// <summary>
        /// Handle button close
        /// </summary>
        private void buttonClose_Click(object sender, EventArgs e)
        {
            if (m_obMainForm != null)
            {
                // Closing is left to the main form.
                m_obMainForm.CloseForm();
            }
        }

        /// <summary>
        /// Handle button next
        /// </summary>
        private void buttonNext_Click(object sender, EventArgs e)//点击确定
        {
            // Runs its checks in order and stops at the first failure. An empty mapping list shows
            // an error and goes back to the CONNECTION page.
            if (mapingListFlash.GetItemsNum() <= 0)
            {
                if (m_obMainForm != null)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("No_Flash_Error_Info"),
                        CInfoStringName.GetInfoString("Messagebox_Error_Info"),
                        MessageBoxButtons.OK, MessageBoxIcon.Error);

                    m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                }
                return;
            }

            // Without a connection nothing can be stored in the device, so the user is warned and
            // sent to the connection page.
            CBootLoader ObBootLoader = null;
            if (m_obCCom != null)
            {
                ObBootLoader = m_obCCom.m_ObBootLoader;
            }
            else
            {
                if (m_obMainForm != null)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"),
                        CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                }
                return;
            }
            // When checked, both a type and a size are required. The flag and m_haveBank3 are
            // saved before the address check, so an address that is then rejected still leaves
            // them stored.
            if (checkBoxBank3.Checked)
            {
                if (String.IsNullOrEmpty(textBoxBank3Type.Text) ||
                String.IsNullOrEmpty(textBoxBank3Size.Text))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("NOSPIM_Type_Info"),
                        CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                CConfig.SetExtBank3Flag("true");
                ObBootLoader.m_ObDevice.m_haveBank3 = true;

                // The hex address must be a multiple of 4. Example: "1002" is 4098, which leaves
                // remainder 2 and is rejected. "1004" is 4100 and passes.
                if (ShareParameter.StringToUInt32(textBoxBank3FLASHDA.Text, 16) % 4 != 0)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Bank3_FlashDA_not4BytesError_Info"),
                    CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
                // The watchdog warning is only informational; the method goes on afterwards.
                if ((ObBootLoader.m_ObUserSystemData != null))
                {
                    if(!ObBootLoader.m_ObUserSystemData.m_BnWDT_ATO_EN)
                    {
                        MessageBox.Show(CInfoStringName.GetInfoString("UserSystemData_WDOG_Open_Info"),
                        CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                }
            }
            else
            {
                CConfig.SetExtBank3Flag("false");
                ObBootLoader.m_ObDevice.m_haveBank3 = false;
            }
            // Size, type name, address and remap are saved whether or not bank 3 is checked.
            CConfig.SetEnBank3FlashSize(textBoxBank3Size.Text);
            if (textBoxBank3Size.Text != String.Empty)
            {
                // Takes the digits before "MB" as base 10 and multiplies by 1024. "16MB" gives
                // 16384, the same KB unit that GetExtFlashSize returns.
                ObBootLoader.m_ObDevice.m_Bank3Size = ShareParameter.StringToUInt32(
                    textBoxBank3Size.Text.Substring(0, textBoxBank3Size.Text.IndexOf("MB")), 10) * 1024;
            }
            else
            {
                ObBootLoader.m_ObDevice.m_Bank3Size = 0;
            }

            CConfig.SetEnBank3FlashTypeName(textBoxBank3Type.Text);
            CConfig.SetEnBank3FlashDA(textBoxBank3FLASHDA.Text);
            // The address text is hex, so "100000" becomes 1048576.
            ObBootLoader.m_ObDevice.m_Bank3FlashDA = ShareParameter.StringToUInt32(textBoxBank3FLASHDA.Text, 16);

            // The remap radio choice goes both into CConfig and into the device object.
            if (this.radioButton_Remap1.Checked)
            {
                CConfig.SetSPIMRemapFlag("true");
                ObBootLoader.m_ObDevice.m_Bank3RemapFlag = true;
            }
            else
            {
                CConfig.SetSPIMRemapFlag("false");
                ObBootLoader.m_ObDevice.m_Bank3RemapFlag = false;
            }

            // If the bootloader reports that a reconnect is needed, the user is warned and sent to
            // CONNECTION. Otherwise the main form moves on to the OPERATION page.
            if (ObBootLoader.IsNeedReconnect())
            {
                if (m_obMainForm != null)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"),
                        CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);

                    m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                }
            }
            else
            {             
                if (m_obMainForm != null)
                {
                    m_obMainForm.SetChildForm(FormMain.ChildFormType.OPERATION);
                }
            }
        }

        /// <summary>
        /// If no reconnect is needed, enables or disables every bank-3 control to match the
        /// checkbox. It then rebuilds the mapping list, so bank 3 appears with its size or drops
        /// back to 0.
        /// </summary>
        private void checkBoxBank3_CheckedChanged(object sender, EventArgs e)
        {
            CBootLoader ObBootLoader = null;

            if (m_obCCom != null)
            {
                ObBootLoader = m_obCCom.m_ObBootLoader;
            }
            else
            {
                // Without a connection the controls keep their current enabled state and the list
                // is not rebuilt.
                return;
            }
            if (ObBootLoader.IsNeedReconnect() && m_obMainForm != null)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"),
                    CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
            }
            else
            {
                if (checkBoxBank3.Checked)
                {
                    textBoxBank3Size.Enabled = true;
                    labelBank3Type.Enabled = true;
                    textBoxBank3Type.Enabled = true;
                    button_SPIMTypeChoose.Enabled = true;
                    labelBank3FLASHDA.Enabled = true;
                    label11.Enabled = true;
                    textBoxBank3FLASHDA.Enabled = true;
                    radioButton_Remap0.Enabled = true;
                    radioButton_Remap1.Enabled = true;
                }
                else
                {
                    textBoxBank3Size.Enabled = false;
                    labelBank3Type.Enabled = false;
                    textBoxBank3Type.Enabled = false;
                    button_SPIMTypeChoose.Enabled = false;
                    labelBank3FLASHDA.Enabled = false;
                    label11.Enabled = false;
                    textBoxBank3FLASHDA.Enabled = false;
                    radioButton_Remap0.Enabled = false;
                    radioButton_Remap1.Enabled = false;
                }
                InitFlashMappingList(ObBootLoader);
            }
        }

        //限制user输入数字
        private void textBoxBank3Size_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Lets through only digits and backspace. ToUpper has no effect on these characters.
            // The box is ReadOnly, so its text is mostly set from code, for example by
            // ShowSPIMTypeEvent.
            e.Handled = !("0123456789\b".IndexOf(char.ToUpper(e.KeyChar))>=0);
        }

        /// <summary>
        /// Acts only while bank 3 is checked and the size is not empty. It rebuilds the mapping
        /// list with the new size, then caps the hex address at the size in bytes. Example: "1MB"
        /// gives 1024 KB, so the limit is 1048576 = 0x100000, and an address of "200000" becomes
        /// "100000".
        /// </summary>
        private void textBoxBank3Size_TextChanged(object sender, EventArgs e)
        {
            if(checkBoxBank3.Checked)
            {
                if (textBoxBank3Size.Text == String.Empty)
                {
                    return;
                }

                CBootLoader ObBootLoader = null;
                if (m_obCCom != null)
                {
                    ObBootLoader = m_obCCom.m_ObBootLoader;
                }
                mapingListFlash.SetBank3Size(GetExtFlashSize());
                mapingListFlash.AddItems(ObBootLoader);

                int temp = Int32.Parse(textBoxBank3FLASHDA.Text, System.Globalization.NumberStyles.HexNumber);
                if (temp > GetExtFlashSize() * 1024)//limit
                {
                    temp = GetExtFlashSize() * 1024;
                    // This assignment raises textBoxBank3FLASHDA_TextChanged again. The new value
                    // equals the limit, so it is not clamped a second time.
                    textBoxBank3FLASHDA.Text = temp.ToString("X");
                    CConfig.SetEnBank3FlashDA(temp.ToString("X"),false);
                }
            }
        }

        /// <summary>
        /// Returns the bank-3 size in KB, which callers multiply by 1024 again to get bytes.
        /// Example: "8MB" gives 8192. Empty text gives 0. Text without "MB" makes Substring throw,
        /// and the catch turns that, or any other parse failure, into 0.
        /// </summary>
        private int GetExtFlashSize()
        {
            if (String.IsNullOrEmpty(textBoxBank3Size.Text))
            {
                return 0;
            }

            int intExtFlashSize = 0;

            try
            {
                intExtFlashSize = Convert.ToInt32(textBoxBank3Size.Text.Substring(0, textBoxBank3Size.Text.IndexOf("MB")), 10) * 1024;
            }
            catch
            {
                intExtFlashSize = 0;
            }
            
            return intExtFlashSize;
        }

        /// <summary>
        /// Saves the current remap choice to CConfig and the device before opening the dialog.
        /// FormSPIMChoose then opens modally with the current type name, and its selection comes
        /// back through ShowSPIMTypeEvent. After the dialog closes, its default selection is reset
        /// and it is disposed.
        /// </summary>
        private void button_SPIMTypeChoose_Click(object sender, EventArgs e)
        {
            CBootLoader ObBootLoader = null;
            if (m_obCCom != null)
            {
                ObBootLoader = m_obCCom.m_ObBootLoader;
            }
            else
            {
                return;
            }
            // A pending reconnect stops the dialog from opening and sends the main form to the
            // connection page.
            if (ObBootLoader.IsNeedReconnect() && m_obMainForm != null)
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Disconnect_Error_Info"),
                    CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);

                m_obMainForm.SetChildForm(FormMain.ChildFormType.CONNECTION);
                return;
            }
            if (this.radioButton_Remap1.Checked)
            {
                CConfig.SetSPIMRemapFlag("true");
                ObBootLoader.m_ObDevice.m_Bank3RemapFlag = true;
            }
            else
            {
                CConfig.SetSPIMRemapFlag("false");
                ObBootLoader.m_ObDevice.m_Bank3RemapFlag = false;
            }

            FormSPIMChoose frmSPIMTypeChoose = new FormSPIMChoose(m_obCCom, this.textBoxBank3Type.Text);
            frmSPIMTypeChoose.ShowSPIMTypeEvent += new FormSPIMChoose.ShowSPIMTypeDelegate(ShowSPIMTypeEvent);
            frmSPIMTypeChoose.ShowDialog();

            frmSPIMTypeChoose.SetDefaultChecked(null);
            frmSPIMTypeChoose.Dispose();
        }

        /// <summary>
        /// Called by FormSPIMChoose. A typeValue outside 1..2, such as 0, clears the type and size
        /// text, the device type and the three config entries. Otherwise the name, value and size
        /// are shown and saved. Setting the size text raises textBoxBank3Size_TextChanged, which
        /// rebuilds the mapping list while bank 3 is checked.
        /// </summary>
        public void ShowSPIMTypeEvent(String typeName, int typeValue, String size)
        {
            if ((typeValue < 1)|| (typeValue >2))
            {
                this.textBoxBank3Type.Text = String.Empty;
                this.textBoxBank3Size.Text = String.Empty;
                CConfig.SetEnBank3FlashType(String.Empty);

                if(m_obCCom != null)
                {
                    m_obCCom.m_ObBootLoader.m_ObDevice.m_Bank3Type = 0;
                }

                CConfig.SetEnBank3FlashTypeName(String.Empty);
                CConfig.SetEnBank3FlashSize(String.Empty);
                return;
            }
            this.textBoxBank3Type.Text = typeName;
            this.textBoxBank3Size.Text = size;
            // Saved as a decimal string. UseSPIMSetting reads it back as base 16, which gives the
            // same number for 1 and 2.
            CConfig.SetEnBank3FlashType(typeValue.ToString());
            if (m_obCCom != null)
            {
                m_obCCom.m_ObBootLoader.m_ObDevice.m_Bank3Type = typeValue;
            }
            CConfig.SetEnBank3FlashTypeName(typeName);
            CConfig.SetEnBank3FlashSize(size);
        }

        /// <summary>
        /// Lets through only hex digits and backspace. Lowercase letters are listed too, so ToUpper
        /// changes nothing here.
        /// </summary>
        private void textBoxBank3FLASHDA_KeyPress(object sender, KeyPressEventArgs e)
        {
            e.Handled = !("0123456789ABCDEFabcdef\b".IndexOf(char.ToUpper(e.KeyChar)) >= 0);
        }

        /// <summary>
        /// Empty text is replaced with "0", which raises this handler once more with non-empty
        /// text. The address is saved before the limit check. If it is too large, a warning is
        /// shown and the limit is written back. Example: with no size, GetExtFlashSize returns 0,
        /// so any nonzero address is reset to "0".
        /// </summary>
        private void textBoxBank3FLASHDA_TextChanged(object sender, EventArgs e)
        {
            if (String.IsNullOrEmpty(textBoxBank3FLASHDA.Text))
            {
                textBoxBank3FLASHDA.Text = "0";
            }
            CConfig.SetEnBank3FlashDA(textBoxBank3FLASHDA.Text,false);
            // Parses the box text as hex. The key filter and the empty check above keep it to hex
            // digits.
            int temp = Int32.Parse(textBoxBank3FLASHDA.Text, System.Globalization.NumberStyles.HexNumber);
            if(temp > GetExtFlashSize() * 1024)//limit
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Bank3_FLASHDA_Error_Info"),
                            CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);

                temp = GetExtFlashSize() * 1024;
                textBoxBank3FLASHDA.Text = temp.ToString("X");
                CConfig.SetEnBank3FlashDA(temp.ToString("X"),false);
            }
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components exists only for designer-created parts. The base class disposes the child
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormDeviceInfo));
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.comboBoxTarget = new System.Windows.Forms.ComboBox();
            this.textBoxPID = new System.Windows.Forms.TextBox();
            this.textBoxBID = new System.Windows.Forms.TextBox();
            this.textBoxVersion = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label9 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.checkBoxBank3 = new System.Windows.Forms.CheckBox();
            this.textBoxBank3Size = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.radioButton_Remap1 = new System.Windows.Forms.RadioButton();
            this.radioButton_Remap0 = new System.Windows.Forms.RadioButton();
            this.button_SPIMTypeChoose = new System.Windows.Forms.Button();
            this.label11 = new System.Windows.Forms.Label();
            this.textBoxBank3FLASHDA = new System.Windows.Forms.TextBox();
            this.labelBank3FLASHDA = new System.Windows.Forms.Label();
            this.textBoxBank3Type = new System.Windows.Forms.TextBox();
            this.labelBank3Type = new System.Windows.Forms.Label();
            this.panel1 = new System.Windows.Forms.Panel();
            this.mapingListFlash = new ElroNex.MapingList();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // label2
            // 
            resources.ApplyResources(this.label2, "label2");
            this.label2.Name = "label2";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label5
            // 
            resources.ApplyResources(this.label5, "label5");
            this.label5.Name = "label5";
            // 
            // comboBoxTarget
            // 
            this.comboBoxTarget.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxTarget.FormattingEnabled = true;
            resources.ApplyResources(this.comboBoxTarget, "comboBoxTarget");
            this.comboBoxTarget.Name = "comboBoxTarget";
            // 
            // textBoxPID
            // 
            resources.ApplyResources(this.textBoxPID, "textBoxPID");
            this.textBoxPID.Name = "textBoxPID";
            this.textBoxPID.ReadOnly = true;
            // 
            // textBoxBID
            // 
            resources.ApplyResources(this.textBoxBID, "textBoxBID");
            this.textBoxBID.Name = "textBoxBID";
            this.textBoxBID.ReadOnly = true;
            // 
            // textBoxVersion
            // 
            resources.ApplyResources(this.textBoxVersion, "textBoxVersion");
            this.textBoxVersion.Name = "textBoxVersion";
            this.textBoxVersion.ReadOnly = true;
            // 
            // label6
            // 
            resources.ApplyResources(this.label6, "label6");
            this.label6.Name = "label6";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label9
            // 
            resources.ApplyResources(this.label9, "label9");
            this.label9.Name = "label9";
            // 
            // label7
            // 
            resources.ApplyResources(this.label7, "label7");
            this.label7.Name = "label7";
            // 
            // label10
            // 
            resources.ApplyResources(this.label10, "label10");
            this.label10.Name = "label10";
            // 
            // checkBoxBank3
            // 
            resources.ApplyResources(this.checkBoxBank3, "checkBoxBank3");
            this.checkBoxBank3.Name = "checkBoxBank3";
            this.checkBoxBank3.UseVisualStyleBackColor = true;
            this.checkBoxBank3.CheckedChanged += new System.EventHandler(this.checkBoxBank3_CheckedChanged);
            // 
            // textBoxBank3Size
            // 
            resources.ApplyResources(this.textBoxBank3Size, "textBoxBank3Size");
            this.textBoxBank3Size.Name = "textBoxBank3Size";
            this.textBoxBank3Size.ReadOnly = true;
            this.textBoxBank3Size.TextChanged += new System.EventHandler(this.textBoxBank3Size_TextChanged);
            this.textBoxBank3Size.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxBank3Size_KeyPress);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.radioButton_Remap1);
            this.groupBox1.Controls.Add(this.radioButton_Remap0);
            this.groupBox1.Controls.Add(this.button_SPIMTypeChoose);
            this.groupBox1.Controls.Add(this.label11);
            this.groupBox1.Controls.Add(this.textBoxBank3FLASHDA);
            this.groupBox1.Controls.Add(this.labelBank3FLASHDA);
            this.groupBox1.Controls.Add(this.textBoxBank3Type);
            this.groupBox1.Controls.Add(this.labelBank3Type);
            this.groupBox1.Controls.Add(this.textBoxBank3Size);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // radioButton_Remap1
            // 
            resources.ApplyResources(this.radioButton_Remap1, "radioButton_Remap1");
            this.radioButton_Remap1.Name = "radioButton_Remap1";
            this.radioButton_Remap1.UseVisualStyleBackColor = true;
            // 
            // radioButton_Remap0
            // 
            resources.ApplyResources(this.radioButton_Remap0, "radioButton_Remap0");
            this.radioButton_Remap0.Checked = true;
            this.radioButton_Remap0.Name = "radioButton_Remap0";
            this.radioButton_Remap0.TabStop = true;
            this.radioButton_Remap0.UseVisualStyleBackColor = true;
            // 
            // button_SPIMTypeChoose
            // 
            resources.ApplyResources(this.button_SPIMTypeChoose, "button_SPIMTypeChoose");
            this.button_SPIMTypeChoose.Name = "button_SPIMTypeChoose";
            this.button_SPIMTypeChoose.UseVisualStyleBackColor = true;
            this.button_SPIMTypeChoose.Click += new System.EventHandler(this.button_SPIMTypeChoose_Click);
            // 
            // label11
            // 
            resources.ApplyResources(this.label11, "label11");
            this.label11.Name = "label11";
            // 
            // textBoxBank3FLASHDA
            // 
            resources.ApplyResources(this.textBoxBank3FLASHDA, "textBoxBank3FLASHDA");
            this.textBoxBank3FLASHDA.Name = "textBoxBank3FLASHDA";
            this.textBoxBank3FLASHDA.TextChanged += new System.EventHandler(this.textBoxBank3FLASHDA_TextChanged);
            this.textBoxBank3FLASHDA.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxBank3FLASHDA_KeyPress);
            // 
            // labelBank3FLASHDA
            // 
            resources.ApplyResources(this.labelBank3FLASHDA, "labelBank3FLASHDA");
            this.labelBank3FLASHDA.Name = "labelBank3FLASHDA";
            // 
            // textBoxBank3Type
            // 
            resources.ApplyResources(this.textBoxBank3Type, "textBoxBank3Type");
            this.textBoxBank3Type.Name = "textBoxBank3Type";
            this.textBoxBank3Type.ReadOnly = true;
            // 
            // labelBank3Type
            // 
            resources.ApplyResources(this.labelBank3Type, "labelBank3Type");
            this.labelBank3Type.Name = "labelBank3Type";
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // mapingListFlash
            // 
            this.mapingListFlash.CheckBoxes = false;
            resources.ApplyResources(this.mapingListFlash, "mapingListFlash");
            this.mapingListFlash.Name = "mapingListFlash";
            // 
            // FormDeviceInfo
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.checkBoxBank3);
            this.Controls.Add(this.label10);
            this.Controls.Add(this.label7);
            this.Controls.Add(this.mapingListFlash);
            this.Controls.Add(this.label9);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label6);
            this.Controls.Add(this.textBoxVersion);
            this.Controls.Add(this.textBoxBID);
            this.Controls.Add(this.textBoxPID);
            this.Controls.Add(this.comboBoxTarget);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonBack);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormDeviceInfo";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonClose;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.ComboBox comboBoxTarget;
        private System.Windows.Forms.TextBox textBoxPID;
        private System.Windows.Forms.TextBox textBoxBID;
        private System.Windows.Forms.TextBox textBoxVersion;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label10;
        /// <summary>
        /// Flash map shown on this page. Its bank-3 size must be set before AddItems, as
        /// InitFlashMappingList and textBoxBank3Size_TextChanged do.
        /// </summary>
        private MapingList mapingListFlash;

        /// <summary>
        /// Its Checked state decides whether bank 3 is included in the mapping list and saved as
        /// enabled when Next is clicked.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxBank3;
        private System.Windows.Forms.TextBox textBoxBank3Size;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Button button_SPIMTypeChoose;
        private System.Windows.Forms.Label label11;
        /// <summary>
        /// Hex start address inside bank 3. It is kept at or below the size in bytes and must be a
        /// multiple of 4 when Next is clicked.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxBank3FLASHDA;
        private System.Windows.Forms.Label labelBank3FLASHDA;
        private System.Windows.Forms.TextBox textBoxBank3Type;
        private System.Windows.Forms.Label labelBank3Type;
        private System.Windows.Forms.RadioButton radioButton_Remap1;
        private System.Windows.Forms.RadioButton radioButton_Remap0;
    }
}
