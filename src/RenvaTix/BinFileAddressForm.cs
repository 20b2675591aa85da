/*
 * Shows a dialog where the user picks a start address for a binary file from a fixed list. The
 * constructor fills the drop-down with the start address of each mapping sector of the boot
 * loader's device. When the device reports a third bank, it also adds addresses spaced 4 KiB
 * apart. The OK handler checks the chosen text and stores it in beginAddr, which callers read
 * through GetAddr once the dialog has returned OK.
 */
using System;
using System.Windows.Forms;

namespace RenvaTix
{
    public partial class BinFileAddressForm : Form
    {
        /// <summary>
        /// Stays null until OK passes both checks, so a caller reading it after a cancelled dialog
        /// gets null.
        /// </summary>
        public string beginAddr = null;
        private CBootLoader m_obBootLoader = null;

        private bool m_haveBank3;
        private int m_Bank3Size;

        public BinFileAddressForm(CBootLoader obBootLoader)
        {
            InitializeComponent();
            m_obBootLoader = obBootLoader;

            if (m_obBootLoader.m_ObDevice.m_haveBank3)
            {
                try
                {
                    // The cast sits in a try so that any failure while reading the bank size
                    // leaves the form with no bank-3 entries instead of throwing.
                    m_Bank3Size = (int)(m_obBootLoader.m_ObDevice.m_Bank3Size);
                    m_haveBank3 = true;
                }
                catch
                {
                    m_Bank3Size = 0;
                    m_haveBank3 = false;
                }
            }
            else
            {
                m_haveBank3 = false;
                m_Bank3Size = 0;
            }

            if ((m_obBootLoader != null) && (m_obBootLoader.m_ObDevice != null) && (m_obBootLoader.m_ObDevice.m_CMapping != null))
            {
                if (comboBoxAddress.Items.Count == 0)
                {
                    
                    foreach (Files.MAPPINGSECTOR m in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
                    {
                        // Each entry is the sector start as eight upper-case hex digits; for
                        // example, 0x0800C000 is listed as 0800C000.
                        comboBoxAddress.Items.Add(m.dwStartAddress.ToString("X8"));

                        if (comboBoxAddress.Items.Count > 0)
                        {
                            comboBoxAddress.SelectedIndex = 0;
                        }
                    }

                    if (m_haveBank3)
                    {
                        // The bank size divided by 4 gives the entry count; for example,
                        // m_Bank3Size 16 yields 4 entries: 08400000, 08401000, 08402000 and
                        // 08403000.
                        int Bank3SectorNum = m_Bank3Size / 4;
                        int Address = 0;
                        for (int i=0;i< Bank3SectorNum;i++)
                        {
                            Address = 0x08400000 + i * 4 * 1024;
                            comboBoxAddress.Items.Add(Address.ToString("X8"));
                            if (comboBoxAddress.Items.Count > 0)
                            {
                                comboBoxAddress.SelectedIndex = 0;
                            }
                        }
                    }
                }
            }

        }
        
        public string GetAddr()
        {
            return beginAddr;
        }

        private void btn_OK_Click(object sender, EventArgs e)
        {
            // The list is DropDownList style, yet its text is still checked for empty (nothing
            // selected) and for hex before it is accepted.
            if (string.IsNullOrEmpty(this.comboBoxAddress.Text))
            {
                MessageBox.Show(this.label1.Text + CInfoStringName.GetInfoString("Isnot_Empty_Info"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            if (!ShareParameter.IsHexadecimal(this.comboBoxAddress.Text))
            {
                MessageBox.Show(this.label1.Text + " " + CInfoStringName.GetInfoString("Input_HEX_Error_Info"), CInfoStringName.GetInfoString("Messagebox_Error_Info"), MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }

            this.beginAddr = this.comboBoxAddress.Text;
            
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

    }
}
