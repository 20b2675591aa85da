/*
 * Windows Forms page that sets up a flash operation on a connected microcontroller through the
 * boot loader held by the CCom object. The constructor reads the device's bank3 details and,
 * depending on MCU series and interface type, may remap and enable SPIM or clear bank3 support,
 * then calls Init. Init fills the option lists and shows or hides controls per series. It loads
 * saved settings from CConfig into each operation's controls, then reads the access protection
 * status, which limits which operations can be chosen. Long file paths are kept in full in fields,
 * while the text boxes show a version shortened by FilePathLengthProcess.
 */
using RenvaTix;

using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace ElroNex
{
  public partial class FormOperation : Form
  {
    private FormMain m_obMainForm;
    private CCom m_obCCom;
    private CBootLoader m_obBootLoader;
    /// <summary>
    /// The FormOperation constructors never fill these index arrays; other code sets them through
    /// the matching public properties.
    /// </summary>
    private int[] m_aEraseSectorIndexs;
    private int[] m_aEraseBlockIndexs;
    private int[] m_aEPPSectorIndexs;
    private int[] m_aUploadSectorIndexs;
    /// <summary>
    /// Starts as the device's own bank3 report, then the constructor clears it for every MCU series
    /// that this form does not treat as having bank3.
    /// </summary>
    private bool m_haveBank3;
    private uint m_Bank3Size;
    private uint m_FlashDA;
    /// <summary>
    /// Set in the constructor from the device's bank3 type: 145 when the type is 1, otherwise 144.
    /// </summary>
    private byte m_bFlashType;
    private bool m_RemapFlag;
    /// <summary>
    /// True only on the two constructor paths that call SPIMREMAP before EnableSPIM.
    /// </summary>
    private bool m_NeedRemap;
    /// <summary>
    /// Filled by GetAccessProtectionStatus in Init; when true, most operation radio buttons are
    /// disabled.
    /// </summary>
    private bool bProtectEnable;
    /// <summary>
    /// Set per MCU series in Init and read by InitDownLoad to decide whether the SLib controls are
    /// enabled.
    /// </summary>
    private bool m_HaveSlibFlag;
    /// <summary>
    /// Display length that InitDownLoad passes to FilePathLengthProcess for the user system data
    /// path box.
    /// </summary>
    private const int USERSYSTEMDATA_PATH_MAXLEN = 53;
    /// <summary>
    /// Display length that InitUpload passes to FilePathLengthProcess for the upload path box.
    /// </summary>
    private const int UPLOAD_PATH_MAXLEN = 55;
    private int m_SlibStatus;
    private int m_SlibRemainTimes;
    private int m_SlibStartSector;
    private int m_SlibStartDataSector;
    private int m_SlibEndSector;
    /// <summary>
    /// Field initializers run before either constructor body, so these filter indexes come from
    /// CConfig when the form is created.
    /// </summary>
    private int m_DownloadFilterIndex = CConfig.GetDownloadPathFilterIndex();
    private int m_UploadFilterIndex = CConfig.GetUploadPathFilterIndex();
    private int m_UserSystemDataFilterIndex = CConfig.GetDownloadUserSystemDataFilePathFilterIndex();
    /// <summary>
    /// Holds the full path; the text box shows only the shortened form, so code that needs the real
    /// path must read this field.
    /// </summary>
    private string m_UserSystemDataPathText = string.Empty;
    /// <summary>
    /// Full upload path, paired with the shortened text in textBoxUploadPath.
    /// </summary>
    private string m_UploadPathText = string.Empty;
    private int AT32F413_MAINFLASHCRC_MAX_SECTORNUM = 127;
    private bool m_FAPMessageShowFlag = true;
    private IContainer components;
    private Button buttonBack;
    private Button buttonNext;
    private Button buttonCancel;
    private Button buttonClose;
    private RadioButton radioButtonErase;
    private GroupBox groupBox1;
    private RadioButton radioButtonSelection;
    private RadioButton radioButtonAll;
    private Button buttonDlgErase;
    private RadioButton radioButtonDownload;
    private GroupBox groupBox2;
    private GroupBox groupBox3;
    private RadioButton radioButtonUpload;
    private GroupBox groupBox4;
    private RadioButton radioButtonProtection;
    private RadioButton radioButtonEditUserSystemData;
    private Button buttonDlgUserSystemData;
    private TextBox textBoxUserSystemDataPath;
    private CheckBox checkBoxVerify;
    private CheckBox checkBoxJump;
    private CheckBox checkBoxUserSystemData;
    private CheckBox checkBoxOptimize;
    private Button buttonDlgUpload;
    private TextBox textBoxUploadPath;
    private ComboBox comboBoxProtectionRW;
    private ComboBox comboBoxProtectionED;
    private Button buttonDlgProtection;
    private RadioButton radioButtonFWCRC;
    private Label label4;
    private TextBox textBoxFillData;
    private CheckBox cbox_writeSN;
    private GroupBox groupBox8;
    private TextBox textBox_SNNum;
    private Label labelcurrentsn2;
    private Label labelcurrentsn1;
    private TextBox textBox_SNStep;
    private Label labelstep2;
    private Label labelstep1;
    private TextBox textBox_SNAddr;
    private Label labeladdr2;
    private Label labeladdr1;
    private CheckBox checkBoxEnableFAP;
    private RadioButton radioButton_DisableSlib;
    private CheckBox checkBox_EnableSlib;
    private Panel panel1;
    private Button button_DeleteFile;
    private ListView listView_MultiFileList;
    private ColumnHeader columnHeader1;
    private ColumnHeader columnHeader2;
    private ColumnHeader columnHeader3;
    private ColumnHeader columnHeader4;
    private Button button_AddFile;
    private ComboBox comboBox_ProtectLevel;
    private ToolTip toolTip1;
    private ComboBox comboBox_EraseOption;
    private Label label_EraseOption;
    private RadioButton radioButton_FlashCRC;
    private ComboBox comboBox_CRC_EndSector;
    private Label label_CRC_EndSector;
    private ComboBox comboBox_CRC_StartSector;
    private Label label_CRC_StartSector;
    private GroupBox groupBox5;
    private Button buttonDLGBlockErase;
    private RadioButton radioButton_SelectBlock;
    private Label label_SLibStatus;
    private Label label_SlibStatusInfo;
    private Label label_SlibPassword1;
    private Label label_SlibPassword2;
    private Label label_StartSector;
    private ComboBox comboBox_StartSector;
    private Label label_StartDataSector;
    private ComboBox comboBox_StartDataSector;
    private TextBox textBox_SlibPassword;
    private Label label_EndSector;
    private ComboBox comboBox_EndSector;
    private Label label_SlibCount1;
    private Label label_SlibCount2;
    private GroupBox groupBox7;
    private Button button_OTP;

    /// <summary>
    /// The getter and setter pass the array reference itself, so the form and the caller share the
    /// same array and see each other's element changes. The three properties below behave the same
    /// way.
    /// </summary>
    public int[] m_AEraseSectorIndexs
    {
      get
      {
        return this.m_aEraseSectorIndexs;
      }
      set
      {
        this.m_aEraseSectorIndexs = value;
      }
    }

    public int[] m_AEraseBlockIndexs
    {
      get
      {
        return this.m_aEraseBlockIndexs;
      }
      set
      {
        this.m_aEraseBlockIndexs = value;
      }
    }

    public int[] m_AEPPSectorIndexs
    {
      get
      {
        return this.m_aEPPSectorIndexs;
      }
      set
      {
        this.m_aEPPSectorIndexs = value;
      }
    }

    public int[] m_AUploadSectorIndexs
    {
      get
      {
        return this.m_aUploadSectorIndexs;
      }
      set
      {
        this.m_aUploadSectorIndexs = value;
      }
    }

    /// <summary>
    /// Only builds the controls. No device state is read and Init is not called, so most of the
    /// form's logic is not ready after this constructor.
    /// </summary>
    public FormOperation()
    {
      this.InitializeComponent();
      this.m_UserSystemDataPathText = string.Empty;
      this.m_UploadPathText = string.Empty;
    }

    /// <summary>
    /// Reads bank3 details from the boot loader's device object, settles bank3 support and remap
    /// for the MCU series, then runs Init. Init depends on m_obBootLoader, so it has to come last.
    /// </summary>
    public FormOperation(FormMain obMainForm, CCom obCCom)
    {
      this.InitializeComponent();
      this.m_UserSystemDataPathText = string.Empty;
      this.m_UploadPathText = string.Empty;
      this.m_obMainForm = obMainForm;
      this.m_obCCom = obCCom;
      if (this.m_obCCom != null)
        this.m_obBootLoader = this.m_obCCom.m_ObBootLoader;
      // Keeps the form no taller than the main form's panel.
      int panelHeight = this.m_obMainForm.PanelHeight;
      if (this.Height > panelHeight)
        this.Height = panelHeight;
      this.bProtectEnable = false;
      this.m_haveBank3 = this.m_obBootLoader.m_ObDevice.m_haveBank3;
      this.m_Bank3Size = this.m_obBootLoader.m_ObDevice.m_Bank3Size;
      if (this.m_obBootLoader.m_ObDevice.m_Bank3Type == 1)
        this.m_bFlashType = 145;
      else
        this.m_bFlashType = 144;
      this.m_FlashDA = this.m_obBootLoader.m_ObDevice.m_Bank3FlashDA;
      this.m_RemapFlag = this.m_obBootLoader.m_ObDevice.m_Bank3RemapFlag;
      // Only a device that reports bank3 enters the series switch. Series not listed in the SPIM
      // cases lose bank3 support here even when the device reported it.
      if (this.m_haveBank3)
      {
        try
        {
          switch (this.m_obBootLoader.m_ObDevice.m_MCUSerials)
          {
            // On the AT32F403_1 and AT32F403_2 series no remap is done, and SPIM is enabled only
            // when the interface type is not 1.
            case ShareParameter.MCUSERIALS.AT32F403_1:
            case ShareParameter.MCUSERIALS.AT32F403_2:
              this.m_NeedRemap = false;
              if (this.m_obBootLoader.m_InterfaceType != 1)
                this.EnableSPIM();
              break;
            case ShareParameter.MCUSERIALS.AT32F413:
              // On AT32F413 with interface type 1, SPIM is enabled unless the part is one of the
              // three named packages. With other interfaces, those three packages skip the remap,
              // every other part remaps first, and SPIM is enabled in all cases.
              if (this.m_obBootLoader.m_InterfaceType == 1)
              {
                if (this.m_obBootLoader.m_ObDevice.m_StrName != "AT32F413KCU7-4" && this.m_obBootLoader.m_ObDevice.m_StrName != "AT32F413KBU7-4" && this.m_obBootLoader.m_ObDevice.m_StrName != "AT32F413TBU7")
                  this.EnableSPIM();
                this.m_NeedRemap = false;
              }
              else
              {
                if (this.m_obBootLoader.m_ObDevice.m_StrName == "AT32F413KCU7-4" || this.m_obBootLoader.m_ObDevice.m_StrName == "AT32F413KBU7-4" || this.m_obBootLoader.m_ObDevice.m_StrName == "AT32F413TBU7")
                  this.m_NeedRemap = false;
                else
                {
                  this.m_NeedRemap = true;
                  // SPIMREMAP runs before EnableSPIM on this path, and the same order is used in
                  // the AT32F403A branch.
                  this.SPIMREMAP();
                }
                this.EnableSPIM();
              }
              break;
            case ShareParameter.MCUSERIALS.AT32F415:
            case ShareParameter.MCUSERIALS.AT32WB415:
              this.m_NeedRemap = false;
              this.m_haveBank3 = false;
              this.m_Bank3Size = 0U;
              break;
            case ShareParameter.MCUSERIALS.AT32F421:
            case ShareParameter.MCUSERIALS.AT32F425:
            case ShareParameter.MCUSERIALS.AT32L021:
            case ShareParameter.MCUSERIALS.AT32F423:
            case ShareParameter.MCUSERIALS.AT32A423:
            case ShareParameter.MCUSERIALS.AT32F405:
            case ShareParameter.MCUSERIALS.AT32F402:
            case ShareParameter.MCUSERIALS.AT32F490:
            case ShareParameter.MCUSERIALS.AT32F455:
            case ShareParameter.MCUSERIALS.AT32F456:
            case ShareParameter.MCUSERIALS.AT32F457:
            case ShareParameter.MCUSERIALS.AT32M412:
            case ShareParameter.MCUSERIALS.AT32M416:
            case ShareParameter.MCUSERIALS.AT32G412:
            case ShareParameter.MCUSERIALS.AT32F422:
            case ShareParameter.MCUSERIALS.AT32F426:
              this.m_NeedRemap = false;
              this.m_haveBank3 = false;
              this.m_Bank3Size = 0U;
              break;
            // AT32F403A, AT32F407 and AT32A403A remap only when the interface type is not 1, and
            // always enable SPIM.
            case ShareParameter.MCUSERIALS.AT32F403A:
            case ShareParameter.MCUSERIALS.AT32F407:
            case ShareParameter.MCUSERIALS.AT32A403A:
              if (this.m_obBootLoader.m_InterfaceType == 1)
              {
                this.m_NeedRemap = false;
              }
              else
              {
                this.m_NeedRemap = true;
                this.SPIMREMAP();
              }
              this.EnableSPIM();
              break;
            case ShareParameter.MCUSERIALS.AT32F435:
            case ShareParameter.MCUSERIALS.AT32F437:
            case ShareParameter.MCUSERIALS.AT32F403E:
            case ShareParameter.MCUSERIALS.AT32F407E:
              this.m_NeedRemap = false;
              this.m_haveBank3 = false;
              this.m_Bank3Size = 0U;
              break;
            default:
              this.m_NeedRemap = false;
              this.m_haveBank3 = false;
              this.m_Bank3Size = 0U;
              break;
          }
        }
        catch
        {
          // Any exception from the SPIM calls above leaves the form treating the device as having
          // no bank3.
          this.m_NeedRemap = false;
          this.m_Bank3Size = 0U;
          this.m_haveBank3 = false;
        }
      }
      else
      {
        this.m_NeedRemap = false;
        this.m_haveBank3 = false;
        this.m_Bank3Size = 0U;
      }
      this.Init();
    }

    public void Init()
    {
      // The three erase options are added in this order so that list index 0, 1 and 2 match the
      // values that InitDownLoad reads from CConfig.GetDownloadEraseOption.
      this.comboBox_EraseOption.Items.Clear();
      this.comboBox_EraseOption.Items.Add(CInfoStringName.GetInfoString("Download_Erase_Sector_Option_Info"));
      this.comboBox_EraseOption.Items.Add(CInfoStringName.GetInfoString("Download_Erase_No_Option_Info"));
      this.comboBox_EraseOption.Items.Add(CInfoStringName.GetInfoString("Download_Erase_Global_Option_Info"));
      // The block erase controls stay hidden unless the switch below reaches the AT32F435/AT32F437
      // case.
      this.radioButton_SelectBlock.Visible = false;
      this.buttonDLGBlockErase.Visible = false;
      switch (this.m_obBootLoader.m_ObDevice.m_MCUSerials)
      {
        case ShareParameter.MCUSERIALS.AT32F403_1:
        case ShareParameter.MCUSERIALS.AT32F403_2:
          this.m_HaveSlibFlag = false;
          this.radioButton_DisableSlib.Enabled = false;
          this.comboBox_ProtectLevel.Visible = false;
          break;
        case ShareParameter.MCUSERIALS.AT32F413:
          // For AT32F413, SLib support comes from bits 4 to 6 of byte 9 of the 12-byte UID. For
          // example, a byte of 0x8F gives (0x8F >> 4) & 7 = 0, so SLib is treated as absent. If
          // GetUID returns nonzero, num is 1 and SLib is treated as present.
          byte[] pData = new byte[12];
          byte num;
          if (this.m_obBootLoader.GetUID(pData) == 0)
            num = (byte) (pData[9] >> 4 & 7);
          else
            num = 1;
          if (num == 0)
          {
            this.m_HaveSlibFlag = false;
            this.radioButton_DisableSlib.Enabled = false;
          }
          else
            this.m_HaveSlibFlag = true;
          this.comboBox_ProtectLevel.Visible = false;
          break;
        case ShareParameter.MCUSERIALS.AT32F415:
        case ShareParameter.MCUSERIALS.AT32F421:
        case ShareParameter.MCUSERIALS.AT32F423:
        case ShareParameter.MCUSERIALS.AT32F425:
        case ShareParameter.MCUSERIALS.AT32WB415:
        case ShareParameter.MCUSERIALS.AT32L021:
        case ShareParameter.MCUSERIALS.AT32F402:
        case ShareParameter.MCUSERIALS.AT32F405:
        case ShareParameter.MCUSERIALS.AT32F455:
        case ShareParameter.MCUSERIALS.AT32F456:
        case ShareParameter.MCUSERIALS.AT32F457:
        case ShareParameter.MCUSERIALS.AT32F490:
        case ShareParameter.MCUSERIALS.AT32A423:
        case ShareParameter.MCUSERIALS.AT32M412:
        case ShareParameter.MCUSERIALS.AT32M416:
        case ShareParameter.MCUSERIALS.AT32G412:
        case ShareParameter.MCUSERIALS.AT32F422:
        case ShareParameter.MCUSERIALS.AT32F426:
          this.label_SlibCount1.Visible = false;
          this.label_SlibCount2.Visible = false;
          this.comboBox_ProtectLevel.Visible = true;
          this.m_HaveSlibFlag = true;
          break;
        case ShareParameter.MCUSERIALS.AT32F403A:
        case ShareParameter.MCUSERIALS.AT32F407:
        case ShareParameter.MCUSERIALS.AT32A403A:
          this.m_HaveSlibFlag = true;
          this.radioButton_DisableSlib.Enabled = true;
          this.comboBox_ProtectLevel.Visible = false;
          break;
        case ShareParameter.MCUSERIALS.AT32F435:
        case ShareParameter.MCUSERIALS.AT32F437:
          // On AT32F435/AT32F437, the SLib count labels are hidden when the device sector size is
          // 4096 bytes.
          if (this.m_obBootLoader.m_ObDevice.m_ISectorSize == 4096U)
          {
            this.label_SlibCount1.Visible = false;
            this.label_SlibCount2.Visible = false;
          }
          else
          {
            this.label_SlibCount1.Visible = true;
            this.label_SlibCount2.Visible = true;
          }
          this.m_HaveSlibFlag = true;
          this.radioButton_DisableSlib.Enabled = true;
          this.comboBox_ProtectLevel.Visible = false;
          this.radioButton_SelectBlock.Visible = true;
          this.buttonDLGBlockErase.Visible = true;
          break;
        case ShareParameter.MCUSERIALS.AT32F403E:
        case ShareParameter.MCUSERIALS.AT32F407E:
          this.m_HaveSlibFlag = true;
          this.radioButton_DisableSlib.Enabled = true;
          this.comboBox_ProtectLevel.Visible = true;
          break;
        default:
          this.m_HaveSlibFlag = false;
          this.radioButton_DisableSlib.Enabled = false;
          this.comboBox_ProtectLevel.Visible = false;
          break;
      }
      // Two FAP levels are offered, with the second selected by default. InitDownLoad may then
      // replace the selection with the saved level.
      this.comboBox_ProtectLevel.Items.Clear();
      this.comboBox_ProtectLevel.Items.Add(CInfoStringName.GetInfoString("Info_FAP_Enable_Level1"));
      this.comboBox_ProtectLevel.Items.Add(CInfoStringName.GetInfoString("Info_FAP_Enable_Level2"));
      this.comboBox_ProtectLevel.SelectedIndex = 1;
      // These calls load saved settings into each operation's controls. InitErase, InitDownLoad
      // and InitUpload each begin with DisableAll, which clears the enabled state left by earlier
      // calls in this sequence.
      this.InitErase();
      this.InitDownLoad();
      this.InitUpload();
      this.InitProtection();
      this.InitUserSystemData();
      this.InitFWCRC();
      this.InitFlashCRC();
      this.OpenMultiFileForLoad();
      if (this.m_obBootLoader != null)
      {
        // When access protection is on, Erase, Download, Upload, user system data and Disable SLib
        // are disabled. A saved operation type other than Protection, FWCRC or FlashCRC then falls
        // back to FWCRC.
        this.m_obBootLoader.GetAccessProtectionStatus(out this.bProtectEnable);
        if (this.bProtectEnable)
        {
          this.radioButtonErase.Enabled = false;
          this.radioButtonEditUserSystemData.Enabled = false;
          this.radioButtonDownload.Enabled = false;
          this.radioButtonUpload.Enabled = false;
          this.radioButton_DisableSlib.Enabled = false;
          switch (CConfig.GetOperationType())
          {
            case "Protection":
              this.radioButtonProtection.Checked = true;
              break;
            case "FWCRC":
              this.radioButtonFWCRC.Checked = true;
              break;
            case "FlashCRC":
              this.radioButton_FlashCRC.Checked = true;
              break;
            default:
              this.radioButtonFWCRC.Checked = true;
              break;
          }
        }
        else
        {
          switch (CConfig.GetOperationType())
          {
            case "Erase":
              this.radioButtonErase.Checked = true;
              break;
            case "Download":
              this.radioButtonDownload.Checked = true;
              break;
            case "Upload":
              this.radioButtonUpload.Checked = true;
              break;
            case "Protection":
              this.radioButtonProtection.Checked = true;
              break;
            case "UserSystemData":
              this.radioButtonEditUserSystemData.Checked = true;
              break;
            case "FWCRC":
              this.radioButtonFWCRC.Checked = true;
              break;
            case "DisableSlib":
              this.radioButton_DisableSlib.Checked = true;
              break;
            case "FlashCRC":
              this.radioButton_FlashCRC.Checked = true;
              break;
            // An unknown saved operation type on an unprotected device reruns InitErase, which
            // leaves the Erase controls enabled with "All" checked.
            default:
              this.InitErase();
              break;
          }
        }
      }
      // The OTP button is shown only for the AT32M412, AT32M416, AT32G412, AT32F455, AT32F456,
      // AT32F457, AT32F422 and AT32F426 series.
      if (this.m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32M412 || this.m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32M416 || (this.m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32G412 || this.m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455) || (this.m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || this.m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457 || this.m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422) || this.m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426)
        this.button_OTP.Visible = true;
      else
        this.button_OTP.Visible = false;
    }

    /// <summary>
    /// Shortens a path for display by replacing directory segments with "..", starting next to the
    /// file name and moving toward the root. The drive segment is never replaced; once every other
    /// directory is "..", the file name itself is cut from the front. A path shorter than maxLen,
    /// or exactly maxLen long, comes back unchanged, and so does one whose file name is too short
    /// to take what is still over maxLen.
    /// </summary>
    public string FilePathLengthProcess(string filePath, int maxLen)
    {
        if (filePath.Length < maxLen)
            return filePath;
      string shortPath = filePath;
      // Segments split on the platform directory separator. For "C:\aa\bbbb\cccc\file.bin" (24
      // chars) the segments are C:, aa, bbbb, cccc and file.bin. fromEnd counts from the end, so
      // the value 2 selects the directory just before the file name.
      string[] segments = shortPath.Split(System.IO.Path.DirectorySeparatorChar);
      int fromEnd = 2;
      while (shortPath.Length > maxLen)
      {
        int excess = shortPath.Length - maxLen;
        // When fromEnd reaches the segment count, the next target would be the drive segment. The
        // file name is shortened instead: it drops excess + 2 characters and gains a ".." prefix,
        // so the path shrinks by exactly the excess. For example, "abcdefgh" with an excess of 3
        // becomes "..fgh".
        if (fromEnd == segments.Count())
        {
          if (excess + 2 > segments[segments.Count() - 1].Length)
            return filePath;
          segments[segments.Count() - 1] = segments[segments.Count() - 1].Substring(excess + 2);
          segments[segments.Count() - 1] = ".." + segments[segments.Count() - 1];
        }
        else
          segments[segments.Count() - fromEnd] = "..";
        // The path is rebuilt from all segments with a separator between them and none after the
        // last, so its length can be compared with maxLen again on the next pass.
        shortPath = string.Empty;
        for (int i = 0; i < segments.Count(); ++i)
        {
          if (i + 1 == segments.Count())
            shortPath += segments[i];
          else
            shortPath = shortPath + segments[i] + System.IO.Path.DirectorySeparatorChar;
        }
        ++fromEnd;
      }
      return shortPath;
    }

    private void InitErase()
    {
      // Disables everything, then enables only the whole-chip, sector-selection and
      // block-selection choices, with whole-chip checked.
      this.DisableAll();
      this.radioButtonAll.Enabled = true;
      this.radioButtonSelection.Enabled = true;
      this.radioButton_SelectBlock.Enabled = true;
      this.radioButtonAll.Checked = true;
    }

    /// <summary>
    /// Enables the SLib status, password and count controls, then asks the device for the current
    /// SLib state through GetSlibStatus.
    /// </summary>
    private void InitSlib()
    {
      this.DisableAll();
      this.label_SLibStatus.Enabled = true;
      this.label_SlibStatusInfo.Enabled = true;
      this.label_SlibPassword1.Enabled = true;
      this.label_SlibPassword2.Enabled = true;
      this.textBox_SlibPassword.Enabled = true;
      this.label_SlibCount1.Enabled = true;
      this.label_SlibCount2.Enabled = true;
      this.GetSlibStatus();
    }

    /// <summary>
    /// Enables the download controls and fills them from CConfig. The SLib controls are enabled
    /// only when Init set m_HaveSlibFlag; otherwise they are disabled.
    /// </summary>
    private void InitDownLoad()
    {
      this.DisableAll();
      this.button_AddFile.Enabled = true;
      this.button_DeleteFile.Enabled = true;
      this.label_EraseOption.Enabled = true;
      this.comboBox_EraseOption.Enabled = true;
      this.checkBoxJump.Enabled = true;
      this.checkBoxOptimize.Enabled = true;
      this.checkBoxVerify.Enabled = true;
      this.checkBoxUserSystemData.Enabled = true;
      this.textBoxUserSystemDataPath.Enabled = true;
      this.buttonDlgUserSystemData.Enabled = true;
      this.checkBoxEnableFAP.Enabled = true;
      if (this.m_HaveSlibFlag)
      {
        // InitSlibSector is called before GetSlibStatus, and only on devices with SLib.
        this.InitSlibSector();
        this.GetSlibStatus();
        this.label_SLibStatus.Enabled = true;
        this.label_SlibStatusInfo.Enabled = true;
        this.label_SlibCount1.Enabled = true;
        this.label_SlibCount2.Enabled = true;
        this.label_SlibPassword1.Enabled = true;
        this.label_SlibPassword2.Enabled = true;
        this.textBox_SlibPassword.Enabled = true;
        this.label_StartSector.Enabled = true;
        this.comboBox_StartSector.Enabled = true;
        this.label_StartDataSector.Enabled = true;
        this.comboBox_StartDataSector.Enabled = true;
        this.label_EndSector.Enabled = true;
        this.comboBox_EndSector.Enabled = true;
        this.checkBox_EnableSlib.Enabled = true;
        this.cbox_writeSN.Enabled = true;
        // Only the exact string "false" unchecks SLib; any other saved value, including an empty
        // one, checks it. The SN flag below follows the same rule.
        if (CConfig.GetEnableSlibFlag() == "false")
          this.checkBox_EnableSlib.Checked = false;
        else
          this.checkBox_EnableSlib.Checked = true;
      }
      else
      {
        this.label_SLibStatus.Enabled = false;
        this.label_SlibStatusInfo.Enabled = false;
        this.label_SlibCount1.Enabled = false;
        this.label_SlibCount2.Enabled = false;
        this.label_SlibPassword1.Enabled = false;
        this.label_SlibPassword2.Enabled = false;
        this.textBox_SlibPassword.Enabled = false;
        this.label_StartSector.Enabled = false;
        this.comboBox_StartSector.Enabled = false;
        this.label_StartDataSector.Enabled = false;
        this.comboBox_StartDataSector.Enabled = false;
        this.label_EndSector.Enabled = false;
        this.comboBox_EndSector.Enabled = false;
        this.checkBox_EnableSlib.Enabled = false;
      }
      // Saved erase options 0, 1 and 2 select the matching list entry, and any other value falls
      // back to entry 0.
      switch (CConfig.GetDownloadEraseOption())
      {
        case 0:
          this.comboBox_EraseOption.SelectedIndex = 0;
          break;
        case 1:
          this.comboBox_EraseOption.SelectedIndex = 1;
          break;
        case 2:
          this.comboBox_EraseOption.SelectedIndex = 2;
          break;
        default:
          this.comboBox_EraseOption.SelectedIndex = 0;
          break;
      }
      this.checkBoxOptimize.Checked = CConfig.GetDownloadOptimize();
      this.checkBoxVerify.Checked = CConfig.GetDownloadVerify();
      this.checkBoxJump.Checked = CConfig.GetDownloadJump();
      this.checkBoxUserSystemData.Checked = CConfig.GetDownloadUserSystemData();
      this.checkBoxEnableFAP.Checked = CConfig.GetDownloadEnableFAP();
      // A saved FAP level at or beyond the number of list entries clears the selection (index -1)
      // instead of selecting an entry that does not exist.
      int downloadEnableFapLevel = CConfig.GetDownloadEnableFAPLevel();
      if (downloadEnableFapLevel < this.comboBox_ProtectLevel.Items.Count)
        this.comboBox_ProtectLevel.SelectedIndex = downloadEnableFapLevel;
      else
        this.comboBox_ProtectLevel.SelectedIndex = -1;
      // The FAP level list is usable only while FAP is checked.
      if (this.checkBoxEnableFAP.Checked)
        this.comboBox_ProtectLevel.Enabled = true;
      else
        this.comboBox_ProtectLevel.Enabled = false;
      this.m_UserSystemDataPathText = CConfig.GetDownloadUserSystemDataFilePath();
      // The full path is stored before shortening, so the field keeps the real path while the box
      // shows at most 53 characters where shortening succeeds.
      this.textBoxUserSystemDataPath.Text = this.FilePathLengthProcess(this.m_UserSystemDataPathText, USERSYSTEMDATA_PATH_MAXLEN);
      // cbox_writeSN is enabled whether or not the device has SLib. The SN fields follow its saved
      // checked state through SNControlDisplay.
      this.cbox_writeSN.Enabled = true;
      if (CConfig.GetDownloadSNFlag() == "false")
      {
        this.cbox_writeSN.Checked = false;
        this.SNControlDisplay(false);
      }
      else
      {
        this.cbox_writeSN.Checked = true;
        this.SNControlDisplay(true);
      }
      // The SN text boxes are filled from CConfig even when they are disabled, so the saved values
      // reappear when SN writing is turned on.
      this.textBox_SNAddr.Text = CConfig.GetDownloadSNAddr();
      this.textBox_SNStep.Text = CConfig.GetDownloadSNStep();
      this.textBox_SNNum.Text = CConfig.GetDownloadSNLastNum();
    }

    /// <summary>
    /// Enables or disables the SN address, current number and step fields, together with their
    /// labels, as one group.
    /// </summary>
    private void SNControlDisplay(bool flag)
    {
      this.labeladdr1.Enabled = flag;
      this.labeladdr2.Enabled = flag;
      this.textBox_SNAddr.Enabled = flag;
      this.labelcurrentsn1.Enabled = flag;
      this.labelcurrentsn2.Enabled = flag;
      this.textBox_SNNum.Enabled = flag;
      this.labelstep1.Enabled = flag;
      this.labelstep2.Enabled = flag;
      this.textBox_SNStep.Enabled = flag;
    }

    private void InitUpload()
    {
      // Enables only the upload path box and its browse button. The full saved path goes to
      // m_UploadPathText, and the box shows a version shortened to 55 characters.
      this.DisableAll();
      this.buttonDlgUpload.Enabled = true;
      this.textBoxUploadPath.Enabled = true;
      this.m_UploadPathText = CConfig.GetUploadPath();
      this.textBoxUploadPath.Text = this.FilePathLengthProcess(this.m_UploadPathText, UPLOAD_PATH_MAXLEN);
    }
  }
}
