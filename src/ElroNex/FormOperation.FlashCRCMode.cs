/*
 * Sets up flash CRC mode: only the CRC start and end sector combos are enabled, InitFlashCRCSector
 * fills them, and the saved indexes from CConfig are then applied. Each list holds the device's
 * mapping sectors, followed by 4 KB Bank3 sectors when m_haveBank3 is set, each shown as
 * Sector<number>--0x<address>. A list is filled only while it is empty, so later calls keep the
 * items built the first time.
 */
using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormOperation : Form
    {
        void InitFlashCRC()
        {
            DisableAll();
            this.label_CRC_StartSector.Enabled = true;
            this.comboBox_CRC_StartSector.Enabled = true;
            this.label_CRC_EndSector.Enabled = true;
            this.comboBox_CRC_EndSector.Enabled = true;
            InitFlashCRCSector();

            // A saved index is used only if it is below the item count; otherwise the current
            // selection stays, which is 0 on a freshly filled list.
            int iRet = CConfig.GetFlashCRCBeginSectorIndex();
            if (iRet < this.comboBox_CRC_StartSector.Items.Count)
            {
                this.comboBox_CRC_StartSector.SelectedIndex = iRet;
            }

            iRet = CConfig.GetFlashCRCEndSectorIndex();
            if (iRet < this.comboBox_CRC_EndSector.Items.Count)
            {
                this.comboBox_CRC_EndSector.SelectedIndex = iRet;
            }
        }

        void InitFlashCRCSector()
        {
            // Without a device mapping the lists are left as they are, possibly empty, and the
            // saved indexes then fail the count test.
            if (m_obBootLoader == null || m_obBootLoader.m_ObDevice == null || m_obBootLoader.m_ObDevice.m_CMapping == null)
            {
                return;
            }

            int index = 0;
            if (comboBox_CRC_StartSector.Items.Count == 0)
            {
                foreach (var mapping_sector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
                {
                    this.comboBox_CRC_StartSector.Items.Add("Sector" + index.ToString() + "--0x" + mapping_sector.dwStartAddress.ToString("X"));
                    index += 1;
                }

                if (m_haveBank3)
                {
                    // Bank3 sectors are numbered from 32768, so their label number differs from
                    // their position: with 64 mapping sectors, Sector32768 sits at combo index 64.
                    index = 32768;

                    // m_Bank3Size is in KB and each Bank3 sector is 4 KB. For example, 16 gives 4
                    // sectors at 0x08400000, 0x08401000, 0x08402000 and 0x08403000.
                    int Bank3_Section_Num = (int)m_Bank3Size / 4;
                    UInt32 Bank3_Address = 0;

                    for (int i = 0; i < Bank3_Section_Num; i++)
                    {
                        Bank3_Address = 0x08400000 + (UInt32)i * 4096;

                        this.comboBox_CRC_StartSector.Items.Add("Sector" + index.ToString() + "--0x" + Bank3_Address.ToString("X"));
                        index += 1;
                    }
                }

                if (this.comboBox_CRC_StartSector.Items.Count > 0)
                {
                    this.comboBox_CRC_StartSector.SelectedIndex = 0;
                }
            }

            index = 0;
            // The end list is built the same way but separately, so each list is filled only if it
            // is itself empty.
            if (this.comboBox_CRC_EndSector.Items.Count == 0)
            {
                foreach (var mapping_sector in m_obBootLoader.m_ObDevice.m_CMapping.m_AMappingSector)
                {
                    this.comboBox_CRC_EndSector.Items.Add("Sector" + index.ToString() + "--0x" + mapping_sector.dwStartAddress.ToString("X"));
                    index += 1;
                }

                if (m_haveBank3)
                {
                    index = 32768;
                    int Bank3_Section_Num = (int)m_Bank3Size / 4;
                    UInt32 Bank3_Address = 0;
                    for (int i = 0; i < Bank3_Section_Num; i++)
                    {
                        Bank3_Address = 0x08400000 + (UInt32)i * 4096;

                        this.comboBox_CRC_EndSector.Items.Add("Sector" + index.ToString() + "--0x" + Bank3_Address.ToString("X"));
                        index += 1;
                    }
                }


                if (this.comboBox_CRC_EndSector.Items.Count > 0)
                {
                    this.comboBox_CRC_EndSector.SelectedIndex = 0;
                }
            }
        }
    }

}
