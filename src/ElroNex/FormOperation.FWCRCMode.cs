/*
 * FW CRC mode keeps only the fill-data label and box and the file add and delete buttons enabled,
 * and loads the fill value saved in CConfig.
 */
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormOperation : Form
    {
        void InitFWCRC()
        {
            DisableAll();
            this.label4.Enabled = true;
            this.textBoxFillData.Enabled = true;
            this.button_AddFile.Enabled = true;
            this.button_DeleteFile.Enabled = true;
            textBoxFillData.Text = CConfig.GetFWCRCFillValue();
        }
    }
}
