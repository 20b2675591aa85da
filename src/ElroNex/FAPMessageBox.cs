using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    // TODO placeholder
    public partial class FAPMessageBox : Form
    {
        public bool m_showAgainFlag = true;
        public bool m_continueFlag;
    }
}
