using System.Windows.Forms;

namespace ElroNex
{
    /// <summary>
    /// The multi-port download page. Nothing switches FormMain to MULTIPORTDOWNLOAD, so it holds
    /// only what FormMain's case compiles against.
    /// </summary>
    public class FormMultiPortDownload : Form
    {
        public FormMultiPortDownload(FormMain obMainForm)
        {
        }
    }
}
