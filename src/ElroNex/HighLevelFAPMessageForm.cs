/*
 * A confirmation dialog whose OK button is shown only while its check box is ticked, so OK can be
 * chosen only after that box is ticked, while Cancel is always offered.
 */
using System;
using System.Windows.Forms;

namespace ElroNex
{
    public partial class HighLevelFAPMessageForm : Form
    {
        public HighLevelFAPMessageForm()
        {
            InitializeComponent();
            // Hidden at start so the dialog cannot be confirmed until checkBox_DisableFAP is
            // ticked.
            button_OK.Visible = false;
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            Close();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Unticking the box hides OK again, leaving Cancel as the only way to close.
        /// </summary>
        private void checkBox_DisableFAP_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_DisableFAP.Checked)
            {
                button_OK.Visible = true;
            }
            else
            {
                button_OK.Visible = false;
            }
        }
    }
}
