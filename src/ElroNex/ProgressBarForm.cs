using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    // TODO placeholder
    public partial class ProgressBarForm : Form
    {
        public void SetAllProgress() { }
        public void SetProgress(int max, int cur) { }
        public void SetOprationInfo(string info) { }
        public void CloseBar() { }
    }
}
