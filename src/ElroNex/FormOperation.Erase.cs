/*
 * Erases flash through m_obBootLoader.EraseFlash, with a CErase.CParameters chosen by the
 * erase-scope radio buttons: the whole chip, the block indexes in m_aEraseBlockIndexs, or the
 * sector indexes in m_aEraseSectorIndexs. False means nothing was sent; true means EraseFlash was
 * called, not how it ended.
 */
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormOperation:Form
    {
        private bool Erase()
        {
            CErase.CParameters pErParam = new CErase.CParameters();

            // A missing bootloader returns false without a message.
            if (m_obBootLoader == null)
            {
                return false;
            }
            if (radioButtonAll.Checked == true)
            {
                // When m_SlibStatus is 1, a full erase asks for confirmation first, and No aborts.
                if (m_SlibStatus == 1)
                {
                    if (MessageBox.Show(CInfoStringName.GetInfoString("Info_Slib_No_Erase"), CInfoStringName.GetInfoString("Messagebox_Confirm_Info"),
                       MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                    {
                        return false;
                    }
                }

                // Both index arrays null is what the All choice passes.
                pErParam.m_iSectorIndex = null;
                pErParam.m_iBlockIndex = null;
                this.m_obBootLoader.EraseFlash(pErParam);
            }
            else if (this.radioButton_SelectBlock.Checked == true)
            {
                // Only null is refused; an empty array is passed on unchanged.
                if (m_aEraseBlockIndexs == null)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Erase_Block"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }

                pErParam.m_iBlockIndex = m_aEraseBlockIndexs;
                pErParam.m_iSectorIndex = null;
                this.m_obBootLoader.EraseFlash(pErParam);
            }
            else
            {
                // Reached whenever neither All nor block is checked, which covers
                // radioButtonSelection; only this path uses the sector indexes.
                if (m_aEraseSectorIndexs == null)
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("Info_Operation_Erase_Sector"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"), MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                pErParam.m_iSectorIndex = m_aEraseSectorIndexs;
                pErParam.m_iBlockIndex = null;
                this.m_obBootLoader.EraseFlash(pErParam);
            }
            return true;
        }
    }
}
