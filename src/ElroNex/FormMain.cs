/*
 * Hosts one embedded child page at a time inside panel1 and owns the application's startup and
 * shutdown. The constructor loads or creates config.xml, caps the window to the screen's working
 * area and calls Init. Init exits when CConfig finds no configuration, applies a language and
 * opens the connection page. Child pages receive this form, and all except the connection and
 * multi-port pages also receive the port stored by SetSelectedCom, so that port must be set before
 * switching to them. The system menu gains an About entry, which WndProc answers with a dialog.
 */
using System;
using RenvaTix;
using System.Windows.Forms;
using System.Threading;
using System.Xml;
using System.Globalization;
using System.IO;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace ElroNex
{
    public partial class FormMain : Form
    {
        /// <summary>
        /// Page kinds for SetChildForm. NONE (0) is the start state; passing it closes the current
        /// page without opening a new one.
        /// </summary>
        public enum ChildFormType { NONE = 0, CONNECTION, FLASHSTATUS, DEVICEINFO, OPERATION, PROGRESS, USERSYSTEMDATA,MULTIPORTDOWNLOAD};

        #region Add menu
        /// <summary>
        /// Command ID given to the appended About item; WndProc matches WM_SYSCOMMAND's WParam
        /// against it.
        /// </summary>
        private int SYSMENU_ABOUT_ID = 0x1;
        private const int WM_SYSCOMMAND = 0x112;   //WM_SYSCOMMAND的十六进制表示
        private const int MF_STRING = 0x0;         //MF_STRING的十六进制表示
        private const int MF_SEPARATOR = 0x800;     //MF_SEPARATOR的十六进制表示
        private const int MF_BYPOSITION = 0x400;     //MF_BYPOSITION的十六进制表示

        private FormMain.ChildFormType m_ChildFormType = ChildFormType.NONE;
        /// <summary>
        /// The page currently embedded in panel1, or null; SetChildForm closes it before creating
        /// the next.
        /// </summary>
        private Form m_obChildForm = null;
        private List<CCom> m_lsCCom = null;
        /// <summary>
        /// Port handed to every page except the connection and multi-port pages, and closed by
        /// CloseForm if it is still open.
        /// </summary>
        private CCom m_obSelectedCCom = null;

        public bool firstOpenFlag { get; internal set; }    // used for Form check

        /// <summary>
        /// Height of panel1, taken once in the constructor; it does not follow later resizes.
        /// </summary>
        public int PanelHeight { get; private set; }

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern IntPtr GetSystemMenu(IntPtr hWnd, bool bRevert);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool AppendMenu(IntPtr hMenu, int uFlags, int uIDNewItem, string lpNewItem);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool InsertMenu(IntPtr hMenu, int uPosition, int uFlags, int uIDNewItem, string lpNewItem);

        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        private static extern bool RemoveMenu(IntPtr hMenu, int uPosition, int uFlags);

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);

            // With bRevert false the call returns the window's own editable copy of the system
            // menu instead of resetting it.
            IntPtr hMenu = GetSystemMenu(this.Handle, false);   //获得控制菜单的Handle

            // Removal is by position, and each removal shifts the later items up, so these three
            // calls drop the items originally at positions 0, 2 and 4.
            RemoveMenu(hMenu, 0, MF_BYPOSITION);
            RemoveMenu(hMenu, 1, MF_BYPOSITION);
            RemoveMenu(hMenu, 2, MF_BYPOSITION);
            // The separator and the About item go to the end of what remains.
            AppendMenu(hMenu, MF_SEPARATOR, 0, string.Empty);
            AppendMenu(hMenu, MF_STRING, SYSMENU_ABOUT_ID, "About");
        }

        protected override void WndProc(ref Message m)
        {
            // Default processing runs first, so the About dialog opens only after Windows has
            // handled the message.
            base.WndProc(ref m);

            if ((m.Msg == WM_SYSCOMMAND) && ((int)m.WParam == SYSMENU_ABOUT_ID))   //如果单击的是About菜单项
            {
                VersionAboutBox about = new VersionAboutBox();
                // Modal, so the main window is blocked until the box is closed.
                about.ShowDialog();
            }
        }
        #endregion
        public FormMain()
        {
            InitializeComponent();
            ShareParameter.strCurrentDir = Environment.CurrentDirectory;
            // The path is built from the working directory rather than the executable's folder, so
            // starting the program from elsewhere reads or creates a different config.xml.
            ShareParameter.ConfigFilePath = ShareParameter.strCurrentDir + "\\config.xml";

            if (File.Exists(ShareParameter.ConfigFilePath) == false)
            {
                //configuration file does not exist
                OperateXML.CreateXMLFile();

                // A newly created file gets its external flash entries before it is loaded, so
                // they are present when LoadValue reads it.
                OperateXML.AddEXTFlashInfo();

                XmlDocument xmlDoc = OperateXML.LoadXMLFile(ShareParameter.ConfigFilePath);
                XmlElement root = xmlDoc.DocumentElement;

                OperateXML.LoadValue(xmlDoc);
            }
            else
            {
                XmlDocument xmlDoc = OperateXML.LoadXMLFile(ShareParameter.ConfigFilePath);
                XmlElement root = xmlDoc.DocumentElement;

                OperateXML.LoadValue(xmlDoc);
            }
            int deskheight = Screen.PrimaryScreen.WorkingArea.Height;
            // Keeps the window no taller than the primary screen's working area. PanelHeight is
            // taken after this cap.
            if (this.Height > deskheight)
            {
                this.Height = deskheight; this.Width += 12;
            }

            PanelHeight = panel1.Height;

            this.firstOpenFlag = true;
            Init();
        }

        void Init()
        {
            // Without a configuration the program shows an error and exits with code 0 from inside
            // the constructor, so the form is never shown.
            if(CConfig.hasFile() == false)
            {
                MessageBox.Show("No configuration file.", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Environment.Exit(0);
            }
            String strLanguage;
            strLanguage = CConfig.GetLanguage();
            if (String.IsNullOrEmpty(strLanguage))
            {
                // With no stored language the thread culture name is used instead. For example,
                // "zh-TW" is mapped to zh-CN by SetLanguage.
                strLanguage = Thread.CurrentThread.CurrentCulture.Name;
            }
            SetLanguage(strLanguage);

            SetChildForm(ChildFormType.CONNECTION);
        }

        /// <summary>
        /// Reduces any culture name to one of two: the input is lower-cased and searched for a
        /// prefix, so "EN-GB" becomes en-US, "zh-HK" becomes zh-CN, and anything else, such as
        /// "fr-FR" or a bare "en", becomes en-US. The result goes to ShareParameter, becomes the UI
        /// culture of the calling thread only, and is written back through CConfig. The method
        /// always returns true, and a null argument throws at ToLower.
        /// </summary>
        public bool SetLanguage(string strLanguage)
        {
            strLanguage = strLanguage.ToLower();
            if (strLanguage.IndexOf("en-") != -1)
            {
                strLanguage = "en-US";
            }
            else if (strLanguage.IndexOf("zh-") != -1)
            {
                strLanguage = "zh-CN";
            }
            else
            {
                strLanguage = "en-US";
            }

            ShareParameter.Language = strLanguage;

            // Only resources loaded after this call use the new culture; forms already created
            // keep their text.
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(strLanguage);

            CConfig.SetLanguage(strLanguage);

            return true;
        }

        public string GetLanguage()
        {
            return CConfig.GetLanguage();
        }

        /// <summary>
        /// Swaps the embedded page. The old page is closed first, then a new instance of the
        /// requested kind is created, made non-top-level and parented to panel1. NONE and unlisted
        /// kinds leave the panel empty.
        /// </summary>
        public void SetChildForm(ChildFormType type)
        {
            if (m_ChildFormType != ChildFormType.NONE && m_obChildForm != null)
            {
                m_obChildForm.Close();
                m_obChildForm = null;
            }

            m_ChildFormType = type;

            switch (type)
            {
                case ChildFormType.CONNECTION:
                    m_obChildForm = new FormConnection(this);
                    break;
                case ChildFormType.FLASHSTATUS:
                    m_obChildForm = new FormFlashStatus(this, m_obSelectedCCom);
                    break;
                case ChildFormType.DEVICEINFO:
                    m_obChildForm = new FormDeviceInfo(this, m_obSelectedCCom);
                    break;
                case ChildFormType.OPERATION:
                    m_obChildForm = new FormOperation(this, m_obSelectedCCom);
                    break;
                case ChildFormType.PROGRESS:
                    m_obChildForm = new FormProgress(this, m_obSelectedCCom);
                    break;
                case ChildFormType.USERSYSTEMDATA:
                    m_obChildForm = new FormUserSystemData(this, m_obSelectedCCom);
                    break;
                case ChildFormType.MULTIPORTDOWNLOAD:
                    m_obChildForm = new FormMultiPortDownload(this);
                    break;
                default:
                    break;
            }
            if (m_obChildForm != null)
            {
                // A Form must stop being top-level before it can be given a parent control;
                // setting Parent first throws.
                m_obChildForm.TopLevel = false;
                m_obChildForm.Parent = this.panel1;
                m_obChildForm.Show();
            }

        }

        public void SetComList(List<CCom> lsCCom)
        {
            m_lsCCom = lsCCom;
        }

        public void SetSelectedCom(CCom obCCom)
        {
            m_obSelectedCCom = obCCom;
        }

        /// <summary>
        /// Closes the selected port, if it is open, before closing the window, because the
        /// FormClosing handler ends the process and nothing here runs after that.
        /// </summary>
        public void CloseForm()
        {
            if ((m_obSelectedCCom != null) && (m_obSelectedCCom.IsOpen()))
            {
                m_obSelectedCCom.Close();
            }

            this.Close();
        }

        private void FormMain_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Closing always ends the process and is never cancelled. It first removes two files
            // from the zh-CN folder and resets the FAP message flag, saving the settings (the
            // language chosen on the connection page among them).
            String strEndingDir = ShareParameter.strCurrentDir + "\\zh-CN\\";
            String strResourceXmlVersionPath = strEndingDir + "ResourceXmlVersion.xml";
            String strLanreLioPath = strEndingDir + "LanreLio.xml";
            if (File.Exists(strResourceXmlVersionPath) == true)
            {
                File.Delete(strResourceXmlVersionPath);
            }
            if (File.Exists(strLanreLioPath) == true)
            {
                File.Delete(strLanreLioPath);
            }
            CConfig.SetFAPMessageShow(true, true);
            System.Environment.Exit(0);
        }
    }
}
