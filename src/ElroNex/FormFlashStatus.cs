using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    // TODO placeholder
    public partial class FormFlashStatus : Form
    {
        public FormFlashStatus(FormMain obMainForm, CCom obCCom)
        {
        }
    }
}
