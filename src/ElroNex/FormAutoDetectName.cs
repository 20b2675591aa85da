/*
 * Modal dialog that asks for a name and accepts it only if it is non-empty and not already in the
 * list passed through SetTempNameList. OK sets DialogResult.OK and closes, after which the caller
 * reads the text with GetName. Cancel sets DialogResult.Cancel.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormAutoDetectName : Form
    {
        // @ 用来当前已创建的工程名称，防止重名
        List<string> tempNameList;
        public FormAutoDetectName()
        {
            InitializeComponent();
        }

        public void SetTempNameList(List<string> nameList)
        {
            tempNameList = nameList;
        }

        public string GetName()
        {
            return textBoxName.Text;
        }

        private void btn_OK_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(textBoxName.Text))
            {
                MessageBox.Show(CInfoStringName.GetInfoString("Input_Null_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            // SetTempNameList must be called before OK is pressed, since iterating a null list
            // throws. Matching is exact and case-sensitive, so "Alpha" and "alpha" are treated as
            // different names.
            foreach (string name in tempNameList)
            {
                if (name.Equals(textBoxName.Text))
                {
                    MessageBox.Show(CInfoStringName.GetInfoString("SPIMName_Same_Info"), CInfoStringName.GetInfoString("Messagebox_Warning_Info"),
                        MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }             

            DialogResult = DialogResult.OK;
            Close();
        }

        private void btn_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
