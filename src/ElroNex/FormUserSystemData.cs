using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    // TODO placeholder
    public partial class FormUserSystemData : Form
    {
        public FormUserSystemData(FormMain obMainForm, CCom obCCom)
        {
        }
    }
}
