/*
 * User system data mode only calls DisableAll, which leaves its controls off.
 */
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    public partial class FormOperation : Form
    {
        private void InitUserSystemData()
        {
            DisableAll(); 
        }
    }
}
