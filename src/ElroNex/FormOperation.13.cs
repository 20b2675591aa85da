using System.Collections.Generic;
using System.Windows.Forms;
using RenvaTix;
using System.IO.Ports;


namespace ElroNex
{
    public partial class FormOperation : Form
    {

        /// <summary>
        /// Static, so one shared list lives for the whole process across every FormOperation
        /// instance.
        /// </summary>
        public static List<SFileInfo> listFileInfo = new List<SFileInfo>();
        public static List<string> m_listFilePath = new List<string>();
        /// <summary>
        /// Static, shared across every form instance, like the file list.
        /// </summary>
        public static List<uint> m_listStartAddress = new List<uint>();
    }

}
