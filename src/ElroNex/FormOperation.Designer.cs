namespace ElroNex
{
    partial class FormOperation
    {
        /// <summary>
        /// InitializeComponent
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormOperation));
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonClose = new System.Windows.Forms.Button();
            this.radioButtonErase = new System.Windows.Forms.RadioButton();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.buttonDLGBlockErase = new System.Windows.Forms.Button();
            this.radioButton_SelectBlock = new System.Windows.Forms.RadioButton();
            this.buttonDlgErase = new System.Windows.Forms.Button();
            this.radioButtonSelection = new System.Windows.Forms.RadioButton();
            this.radioButtonAll = new System.Windows.Forms.RadioButton();
            this.radioButtonDownload = new System.Windows.Forms.RadioButton();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboBox_EraseOption = new System.Windows.Forms.ComboBox();
            this.label_EraseOption = new System.Windows.Forms.Label();
            this.comboBox_ProtectLevel = new System.Windows.Forms.ComboBox();
            this.button_DeleteFile = new System.Windows.Forms.Button();
            this.listView_MultiFileList = new System.Windows.Forms.ListView();
            this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader2 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader3 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.columnHeader4 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
            this.button_AddFile = new System.Windows.Forms.Button();
            this.checkBox_EnableSlib = new System.Windows.Forms.CheckBox();
            this.checkBoxEnableFAP = new System.Windows.Forms.CheckBox();
            this.cbox_writeSN = new System.Windows.Forms.CheckBox();
            this.groupBox8 = new System.Windows.Forms.GroupBox();
            this.textBox_SNNum = new System.Windows.Forms.TextBox();
            this.labelcurrentsn2 = new System.Windows.Forms.Label();
            this.labelcurrentsn1 = new System.Windows.Forms.Label();
            this.textBox_SNStep = new System.Windows.Forms.TextBox();
            this.labelstep2 = new System.Windows.Forms.Label();
            this.labelstep1 = new System.Windows.Forms.Label();
            this.textBox_SNAddr = new System.Windows.Forms.TextBox();
            this.labeladdr2 = new System.Windows.Forms.Label();
            this.labeladdr1 = new System.Windows.Forms.Label();
            this.buttonDlgUserSystemData = new System.Windows.Forms.Button();
            this.textBoxUserSystemDataPath = new System.Windows.Forms.TextBox();
            this.checkBoxVerify = new System.Windows.Forms.CheckBox();
            this.checkBoxJump = new System.Windows.Forms.CheckBox();
            this.checkBoxUserSystemData = new System.Windows.Forms.CheckBox();
            this.checkBoxOptimize = new System.Windows.Forms.CheckBox();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.buttonDlgUpload = new System.Windows.Forms.Button();
            this.textBoxUploadPath = new System.Windows.Forms.TextBox();
            this.radioButtonUpload = new System.Windows.Forms.RadioButton();
            this.groupBox4 = new System.Windows.Forms.GroupBox();
            this.comboBoxProtectionRW = new System.Windows.Forms.ComboBox();
            this.comboBoxProtectionED = new System.Windows.Forms.ComboBox();
            this.buttonDlgProtection = new System.Windows.Forms.Button();
            this.radioButtonProtection = new System.Windows.Forms.RadioButton();
            this.radioButtonEditUserSystemData = new System.Windows.Forms.RadioButton();
            this.radioButtonFWCRC = new System.Windows.Forms.RadioButton();
            this.label4 = new System.Windows.Forms.Label();
            this.textBoxFillData = new System.Windows.Forms.TextBox();
            this.radioButton_DisableSlib = new System.Windows.Forms.RadioButton();
            this.panel1 = new System.Windows.Forms.Panel();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.radioButton_FlashCRC = new System.Windows.Forms.RadioButton();
            this.comboBox_CRC_EndSector = new System.Windows.Forms.ComboBox();
            this.label_CRC_EndSector = new System.Windows.Forms.Label();
            this.comboBox_CRC_StartSector = new System.Windows.Forms.ComboBox();
            this.label_CRC_StartSector = new System.Windows.Forms.Label();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label_SLibStatus = new System.Windows.Forms.Label();
            this.label_SlibStatusInfo = new System.Windows.Forms.Label();
            this.label_SlibPassword1 = new System.Windows.Forms.Label();
            this.label_SlibPassword2 = new System.Windows.Forms.Label();
            this.label_StartSector = new System.Windows.Forms.Label();
            this.comboBox_StartSector = new System.Windows.Forms.ComboBox();
            this.label_StartDataSector = new System.Windows.Forms.Label();
            this.comboBox_StartDataSector = new System.Windows.Forms.ComboBox();
            this.textBox_SlibPassword = new System.Windows.Forms.TextBox();
            this.label_EndSector = new System.Windows.Forms.Label();
            this.comboBox_EndSector = new System.Windows.Forms.ComboBox();
            this.label_SlibCount1 = new System.Windows.Forms.Label();
            this.label_SlibCount2 = new System.Windows.Forms.Label();
            this.groupBox7 = new System.Windows.Forms.GroupBox();
            this.button_OTP = new System.Windows.Forms.Button();
            this.groupBox1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox8.SuspendLayout();
            this.groupBox3.SuspendLayout();
            this.groupBox4.SuspendLayout();
            this.groupBox5.SuspendLayout();
            this.groupBox7.SuspendLayout();
            this.SuspendLayout();
            // 
            // buttonBack
            // 
            resources.ApplyResources(this.buttonBack, "buttonBack");
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonNext
            // 
            resources.ApplyResources(this.buttonNext, "buttonNext");
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // buttonCancel
            // 
            resources.ApplyResources(this.buttonCancel, "buttonCancel");
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            // 
            // buttonClose
            // 
            resources.ApplyResources(this.buttonClose, "buttonClose");
            this.buttonClose.Name = "buttonClose";
            this.buttonClose.UseVisualStyleBackColor = true;
            this.buttonClose.Click += new System.EventHandler(this.buttonClose_Click);
            // 
            // radioButtonErase
            // 
            resources.ApplyResources(this.radioButtonErase, "radioButtonErase");
            this.radioButtonErase.Name = "radioButtonErase";
            this.radioButtonErase.TabStop = true;
            this.radioButtonErase.UseVisualStyleBackColor = true;
            this.radioButtonErase.CheckedChanged += new System.EventHandler(this.radioButtonErase_CheckedChanged);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.buttonDLGBlockErase);
            this.groupBox1.Controls.Add(this.radioButton_SelectBlock);
            this.groupBox1.Controls.Add(this.buttonDlgErase);
            this.groupBox1.Controls.Add(this.radioButtonSelection);
            this.groupBox1.Controls.Add(this.radioButtonAll);
            resources.ApplyResources(this.groupBox1, "groupBox1");
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.TabStop = false;
            // 
            // buttonDLGBlockErase
            // 
            resources.ApplyResources(this.buttonDLGBlockErase, "buttonDLGBlockErase");
            this.buttonDLGBlockErase.Name = "buttonDLGBlockErase";
            this.buttonDLGBlockErase.UseVisualStyleBackColor = true;
            this.buttonDLGBlockErase.Click += new System.EventHandler(this.buttonDLGBlockErase_Click);
            // 
            // radioButton_SelectBlock
            // 
            resources.ApplyResources(this.radioButton_SelectBlock, "radioButton_SelectBlock");
            this.radioButton_SelectBlock.Name = "radioButton_SelectBlock";
            this.radioButton_SelectBlock.TabStop = true;
            this.radioButton_SelectBlock.UseVisualStyleBackColor = true;
            this.radioButton_SelectBlock.CheckedChanged += new System.EventHandler(this.radioButton_SelectBlock_CheckedChanged);
            // 
            // buttonDlgErase
            // 
            resources.ApplyResources(this.buttonDlgErase, "buttonDlgErase");
            this.buttonDlgErase.Name = "buttonDlgErase";
            this.buttonDlgErase.UseVisualStyleBackColor = true;
            this.buttonDlgErase.Click += new System.EventHandler(this.buttonDlgErase_Click);
            // 
            // radioButtonSelection
            // 
            resources.ApplyResources(this.radioButtonSelection, "radioButtonSelection");
            this.radioButtonSelection.Name = "radioButtonSelection";
            this.radioButtonSelection.TabStop = true;
            this.radioButtonSelection.UseVisualStyleBackColor = true;
            this.radioButtonSelection.CheckedChanged += new System.EventHandler(this.radioButtonSelection_CheckedChanged);
            // 
            // radioButtonAll
            // 
            resources.ApplyResources(this.radioButtonAll, "radioButtonAll");
            this.radioButtonAll.Name = "radioButtonAll";
            this.radioButtonAll.TabStop = true;
            this.radioButtonAll.UseVisualStyleBackColor = true;
            this.radioButtonAll.CheckedChanged += new System.EventHandler(this.radioButtonAll_CheckedChanged);
            // 
            // radioButtonDownload
            // 
            resources.ApplyResources(this.radioButtonDownload, "radioButtonDownload");
            this.radioButtonDownload.Name = "radioButtonDownload";
            this.radioButtonDownload.TabStop = true;
            this.radioButtonDownload.UseVisualStyleBackColor = true;
            this.radioButtonDownload.CheckedChanged += new System.EventHandler(this.radioButtonDownload_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboBox_EraseOption);
            this.groupBox2.Controls.Add(this.label_EraseOption);
            this.groupBox2.Controls.Add(this.comboBox_ProtectLevel);
            this.groupBox2.Controls.Add(this.button_DeleteFile);
            this.groupBox2.Controls.Add(this.listView_MultiFileList);
            this.groupBox2.Controls.Add(this.button_AddFile);
            this.groupBox2.Controls.Add(this.checkBox_EnableSlib);
            this.groupBox2.Controls.Add(this.checkBoxEnableFAP);
            this.groupBox2.Controls.Add(this.cbox_writeSN);
            this.groupBox2.Controls.Add(this.groupBox8);
            this.groupBox2.Controls.Add(this.buttonDlgUserSystemData);
            this.groupBox2.Controls.Add(this.textBoxUserSystemDataPath);
            this.groupBox2.Controls.Add(this.checkBoxVerify);
            this.groupBox2.Controls.Add(this.checkBoxJump);
            this.groupBox2.Controls.Add(this.checkBoxUserSystemData);
            this.groupBox2.Controls.Add(this.checkBoxOptimize);
            resources.ApplyResources(this.groupBox2, "groupBox2");
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.TabStop = false;
            // 
            // comboBox_EraseOption
            // 
            this.comboBox_EraseOption.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox_EraseOption, "comboBox_EraseOption");
            this.comboBox_EraseOption.FormattingEnabled = true;
            this.comboBox_EraseOption.Name = "comboBox_EraseOption";
            // 
            // label_EraseOption
            // 
            resources.ApplyResources(this.label_EraseOption, "label_EraseOption");
            this.label_EraseOption.Name = "label_EraseOption";
            // 
            // comboBox_ProtectLevel
            // 
            this.comboBox_ProtectLevel.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_ProtectLevel.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_ProtectLevel, "comboBox_ProtectLevel");
            this.comboBox_ProtectLevel.Name = "comboBox_ProtectLevel";
            this.comboBox_ProtectLevel.MouseClick += new System.Windows.Forms.MouseEventHandler(this.comboBox_ProtectLevel_MouseClick);
            this.comboBox_ProtectLevel.MouseLeave += new System.EventHandler(this.comboBox_ProtectLevel_MouseLeave);
            this.comboBox_ProtectLevel.MouseHover += new System.EventHandler(this.comboBox_ProtectLevel_MouseHover);
            // 
            // button_DeleteFile
            // 
            resources.ApplyResources(this.button_DeleteFile, "button_DeleteFile");
            this.button_DeleteFile.Name = "button_DeleteFile";
            this.button_DeleteFile.UseVisualStyleBackColor = true;
            this.button_DeleteFile.Click += new System.EventHandler(this.button_DeleteFile_Click);
            // 
            // listView_MultiFileList
            // 
            this.listView_MultiFileList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1,
            this.columnHeader2,
            this.columnHeader3,
            this.columnHeader4});
            resources.ApplyResources(this.listView_MultiFileList, "listView_MultiFileList");
            this.listView_MultiFileList.FullRowSelect = true;
            this.listView_MultiFileList.GridLines = true;
            this.listView_MultiFileList.Name = "listView_MultiFileList";
            this.listView_MultiFileList.UseCompatibleStateImageBehavior = false;
            this.listView_MultiFileList.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader1
            // 
            resources.ApplyResources(this.columnHeader1, "columnHeader1");
            // 
            // columnHeader2
            // 
            resources.ApplyResources(this.columnHeader2, "columnHeader2");
            // 
            // columnHeader3
            // 
            resources.ApplyResources(this.columnHeader3, "columnHeader3");
            // 
            // columnHeader4
            // 
            resources.ApplyResources(this.columnHeader4, "columnHeader4");
            // 
            // button_AddFile
            // 
            resources.ApplyResources(this.button_AddFile, "button_AddFile");
            this.button_AddFile.Name = "button_AddFile";
            this.button_AddFile.UseVisualStyleBackColor = true;
            this.button_AddFile.Click += new System.EventHandler(this.button_AddFile_Click);
            // 
            // checkBox_EnableSlib
            // 
            resources.ApplyResources(this.checkBox_EnableSlib, "checkBox_EnableSlib");
            this.checkBox_EnableSlib.Name = "checkBox_EnableSlib";
            this.checkBox_EnableSlib.UseVisualStyleBackColor = true;
            // 
            // checkBoxEnableFAP
            // 
            resources.ApplyResources(this.checkBoxEnableFAP, "checkBoxEnableFAP");
            this.checkBoxEnableFAP.Name = "checkBoxEnableFAP";
            this.checkBoxEnableFAP.UseVisualStyleBackColor = true;
            this.checkBoxEnableFAP.CheckedChanged += new System.EventHandler(this.checkBoxEnableFAP_CheckedChanged);
            // 
            // cbox_writeSN
            // 
            resources.ApplyResources(this.cbox_writeSN, "cbox_writeSN");
            this.cbox_writeSN.Name = "cbox_writeSN";
            this.cbox_writeSN.UseVisualStyleBackColor = true;
            this.cbox_writeSN.CheckedChanged += new System.EventHandler(this.cbox_writeSN_CheckedChanged);
            // 
            // groupBox8
            // 
            this.groupBox8.Controls.Add(this.textBox_SNNum);
            this.groupBox8.Controls.Add(this.labelcurrentsn2);
            this.groupBox8.Controls.Add(this.labelcurrentsn1);
            this.groupBox8.Controls.Add(this.textBox_SNStep);
            this.groupBox8.Controls.Add(this.labelstep2);
            this.groupBox8.Controls.Add(this.labelstep1);
            this.groupBox8.Controls.Add(this.textBox_SNAddr);
            this.groupBox8.Controls.Add(this.labeladdr2);
            this.groupBox8.Controls.Add(this.labeladdr1);
            resources.ApplyResources(this.groupBox8, "groupBox8");
            this.groupBox8.Name = "groupBox8";
            this.groupBox8.TabStop = false;
            // 
            // textBox_SNNum
            // 
            resources.ApplyResources(this.textBox_SNNum, "textBox_SNNum");
            this.textBox_SNNum.Name = "textBox_SNNum";
            this.textBox_SNNum.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // labelcurrentsn2
            // 
            resources.ApplyResources(this.labelcurrentsn2, "labelcurrentsn2");
            this.labelcurrentsn2.Name = "labelcurrentsn2";
            // 
            // labelcurrentsn1
            // 
            resources.ApplyResources(this.labelcurrentsn1, "labelcurrentsn1");
            this.labelcurrentsn1.Name = "labelcurrentsn1";
            // 
            // textBox_SNStep
            // 
            resources.ApplyResources(this.textBox_SNStep, "textBox_SNStep");
            this.textBox_SNStep.Name = "textBox_SNStep";
            this.textBox_SNStep.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // labelstep2
            // 
            resources.ApplyResources(this.labelstep2, "labelstep2");
            this.labelstep2.Name = "labelstep2";
            // 
            // labelstep1
            // 
            resources.ApplyResources(this.labelstep1, "labelstep1");
            this.labelstep1.Name = "labelstep1";
            // 
            // textBox_SNAddr
            // 
            resources.ApplyResources(this.textBox_SNAddr, "textBox_SNAddr");
            this.textBox_SNAddr.Name = "textBox_SNAddr";
            this.textBox_SNAddr.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // labeladdr2
            // 
            resources.ApplyResources(this.labeladdr2, "labeladdr2");
            this.labeladdr2.Name = "labeladdr2";
            // 
            // labeladdr1
            // 
            resources.ApplyResources(this.labeladdr1, "labeladdr1");
            this.labeladdr1.Name = "labeladdr1";
            // 
            // buttonDlgUserSystemData
            // 
            resources.ApplyResources(this.buttonDlgUserSystemData, "buttonDlgUserSystemData");
            this.buttonDlgUserSystemData.Name = "buttonDlgUserSystemData";
            this.buttonDlgUserSystemData.UseVisualStyleBackColor = true;
            this.buttonDlgUserSystemData.Click += new System.EventHandler(this.buttonDlgUserSystemData_Click);
            // 
            // textBoxUserSystemDataPath
            // 
            resources.ApplyResources(this.textBoxUserSystemDataPath, "textBoxUserSystemDataPath");
            this.textBoxUserSystemDataPath.Name = "textBoxUserSystemDataPath";
            this.textBoxUserSystemDataPath.ReadOnly = true;
            this.textBoxUserSystemDataPath.MouseClick += new System.Windows.Forms.MouseEventHandler(this.textBoxUserSystemDataPath_MouseClick);
            this.textBoxUserSystemDataPath.MouseLeave += new System.EventHandler(this.textBoxUserSystemDataPath_MouseLeave);
            // 
            // checkBoxVerify
            // 
            resources.ApplyResources(this.checkBoxVerify, "checkBoxVerify");
            this.checkBoxVerify.Name = "checkBoxVerify";
            this.checkBoxVerify.UseVisualStyleBackColor = true;
            // 
            // checkBoxJump
            // 
            resources.ApplyResources(this.checkBoxJump, "checkBoxJump");
            this.checkBoxJump.Name = "checkBoxJump";
            this.checkBoxJump.UseVisualStyleBackColor = true;
            // 
            // checkBoxUserSystemData
            // 
            resources.ApplyResources(this.checkBoxUserSystemData, "checkBoxUserSystemData");
            this.checkBoxUserSystemData.Name = "checkBoxUserSystemData";
            this.checkBoxUserSystemData.UseVisualStyleBackColor = true;
            // 
            // checkBoxOptimize
            // 
            resources.ApplyResources(this.checkBoxOptimize, "checkBoxOptimize");
            this.checkBoxOptimize.Name = "checkBoxOptimize";
            this.checkBoxOptimize.UseVisualStyleBackColor = true;
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.buttonDlgUpload);
            this.groupBox3.Controls.Add(this.textBoxUploadPath);
            resources.ApplyResources(this.groupBox3, "groupBox3");
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.TabStop = false;
            // 
            // buttonDlgUpload
            // 
            resources.ApplyResources(this.buttonDlgUpload, "buttonDlgUpload");
            this.buttonDlgUpload.Name = "buttonDlgUpload";
            this.buttonDlgUpload.UseVisualStyleBackColor = true;
            this.buttonDlgUpload.Click += new System.EventHandler(this.buttonDlgUpload_Click);
            // 
            // textBoxUploadPath
            // 
            resources.ApplyResources(this.textBoxUploadPath, "textBoxUploadPath");
            this.textBoxUploadPath.Name = "textBoxUploadPath";
            this.textBoxUploadPath.ReadOnly = true;
            this.textBoxUploadPath.MouseClick += new System.Windows.Forms.MouseEventHandler(this.textBoxUploadPath_MouseClick);
            this.textBoxUploadPath.MouseLeave += new System.EventHandler(this.textBoxUploadPath_MouseLeave);
            // 
            // radioButtonUpload
            // 
            resources.ApplyResources(this.radioButtonUpload, "radioButtonUpload");
            this.radioButtonUpload.Name = "radioButtonUpload";
            this.radioButtonUpload.TabStop = true;
            this.radioButtonUpload.UseVisualStyleBackColor = true;
            this.radioButtonUpload.CheckedChanged += new System.EventHandler(this.radioButtonUpload_CheckedChanged);
            // 
            // groupBox4
            // 
            this.groupBox4.Controls.Add(this.comboBoxProtectionRW);
            this.groupBox4.Controls.Add(this.comboBoxProtectionED);
            this.groupBox4.Controls.Add(this.buttonDlgProtection);
            resources.ApplyResources(this.groupBox4, "groupBox4");
            this.groupBox4.Name = "groupBox4";
            this.groupBox4.TabStop = false;
            // 
            // comboBoxProtectionRW
            // 
            this.comboBoxProtectionRW.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProtectionRW.FormattingEnabled = true;
            this.comboBoxProtectionRW.Items.AddRange(new object[] {
            resources.GetString("comboBoxProtectionRW.Items"),
            resources.GetString("comboBoxProtectionRW.Items1")});
            resources.ApplyResources(this.comboBoxProtectionRW, "comboBoxProtectionRW");
            this.comboBoxProtectionRW.Name = "comboBoxProtectionRW";
            this.comboBoxProtectionRW.SelectionChangeCommitted += new System.EventHandler(this.comboBoxProtectionRW_SelectionChangeCommitted);
            this.comboBoxProtectionRW.MouseClick += new System.Windows.Forms.MouseEventHandler(this.comboBoxProtectionRW_MouseClick);
            this.comboBoxProtectionRW.MouseLeave += new System.EventHandler(this.comboBoxProtectionRW_MouseLeave);
            this.comboBoxProtectionRW.MouseHover += new System.EventHandler(this.comboBoxProtectionRW_MouseHover);
            // 
            // comboBoxProtectionED
            // 
            this.comboBoxProtectionED.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxProtectionED.FormattingEnabled = true;
            this.comboBoxProtectionED.Items.AddRange(new object[] {
            resources.GetString("comboBoxProtectionED.Items"),
            resources.GetString("comboBoxProtectionED.Items1")});
            resources.ApplyResources(this.comboBoxProtectionED, "comboBoxProtectionED");
            this.comboBoxProtectionED.Name = "comboBoxProtectionED";
            this.comboBoxProtectionED.SelectionChangeCommitted += new System.EventHandler(this.comboBoxProtectionED_SelectionChangeCommitted);
            // 
            // buttonDlgProtection
            // 
            resources.ApplyResources(this.buttonDlgProtection, "buttonDlgProtection");
            this.buttonDlgProtection.Name = "buttonDlgProtection";
            this.buttonDlgProtection.UseVisualStyleBackColor = true;
            this.buttonDlgProtection.Click += new System.EventHandler(this.buttonDlgProtection_Click);
            // 
            // radioButtonProtection
            // 
            resources.ApplyResources(this.radioButtonProtection, "radioButtonProtection");
            this.radioButtonProtection.Name = "radioButtonProtection";
            this.radioButtonProtection.TabStop = true;
            this.radioButtonProtection.UseVisualStyleBackColor = true;
            this.radioButtonProtection.CheckedChanged += new System.EventHandler(this.radioButtonProtection_CheckedChanged);
            // 
            // radioButtonEditUserSystemData
            // 
            resources.ApplyResources(this.radioButtonEditUserSystemData, "radioButtonEditUserSystemData");
            this.radioButtonEditUserSystemData.Name = "radioButtonEditUserSystemData";
            this.radioButtonEditUserSystemData.TabStop = true;
            this.radioButtonEditUserSystemData.UseVisualStyleBackColor = true;
            this.radioButtonEditUserSystemData.CheckedChanged += new System.EventHandler(this.radioButtonEditUserSystemData_CheckedChanged);
            // 
            // radioButtonFWCRC
            // 
            resources.ApplyResources(this.radioButtonFWCRC, "radioButtonFWCRC");
            this.radioButtonFWCRC.Name = "radioButtonFWCRC";
            this.radioButtonFWCRC.TabStop = true;
            this.radioButtonFWCRC.UseVisualStyleBackColor = true;
            this.radioButtonFWCRC.CheckedChanged += new System.EventHandler(this.radioButtonFWCRC_CheckedChanged);
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // textBoxFillData
            // 
            resources.ApplyResources(this.textBoxFillData, "textBoxFillData");
            this.textBoxFillData.Name = "textBoxFillData";
            this.textBoxFillData.ShortcutsEnabled = false;
            this.textBoxFillData.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // radioButton_DisableSlib
            // 
            resources.ApplyResources(this.radioButton_DisableSlib, "radioButton_DisableSlib");
            this.radioButton_DisableSlib.Name = "radioButton_DisableSlib";
            this.radioButton_DisableSlib.TabStop = true;
            this.radioButton_DisableSlib.UseVisualStyleBackColor = true;
            this.radioButton_DisableSlib.CheckedChanged += new System.EventHandler(this.radioButton_DisableSlib_CheckedChanged);
            // 
            // panel1
            // 
            resources.ApplyResources(this.panel1, "panel1");
            this.panel1.Name = "panel1";
            // 
            // radioButton_FlashCRC
            // 
            resources.ApplyResources(this.radioButton_FlashCRC, "radioButton_FlashCRC");
            this.radioButton_FlashCRC.Name = "radioButton_FlashCRC";
            this.radioButton_FlashCRC.TabStop = true;
            this.radioButton_FlashCRC.UseVisualStyleBackColor = true;
            this.radioButton_FlashCRC.CheckedChanged += new System.EventHandler(this.radioButton_FlashCRC_CheckedChanged);
            // 
            // comboBox_CRC_EndSector
            // 
            this.comboBox_CRC_EndSector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox_CRC_EndSector, "comboBox_CRC_EndSector");
            this.comboBox_CRC_EndSector.FormattingEnabled = true;
            this.comboBox_CRC_EndSector.Name = "comboBox_CRC_EndSector";
            // 
            // label_CRC_EndSector
            // 
            resources.ApplyResources(this.label_CRC_EndSector, "label_CRC_EndSector");
            this.label_CRC_EndSector.Name = "label_CRC_EndSector";
            // 
            // comboBox_CRC_StartSector
            // 
            this.comboBox_CRC_StartSector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.comboBox_CRC_StartSector, "comboBox_CRC_StartSector");
            this.comboBox_CRC_StartSector.FormattingEnabled = true;
            this.comboBox_CRC_StartSector.Name = "comboBox_CRC_StartSector";
            // 
            // label_CRC_StartSector
            // 
            resources.ApplyResources(this.label_CRC_StartSector, "label_CRC_StartSector");
            this.label_CRC_StartSector.Name = "label_CRC_StartSector";
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.comboBox_CRC_EndSector);
            this.groupBox5.Controls.Add(this.label_CRC_EndSector);
            this.groupBox5.Controls.Add(this.comboBox_CRC_StartSector);
            this.groupBox5.Controls.Add(this.label_CRC_StartSector);
            resources.ApplyResources(this.groupBox5, "groupBox5");
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.TabStop = false;
            // 
            // label_SLibStatus
            // 
            resources.ApplyResources(this.label_SLibStatus, "label_SLibStatus");
            this.label_SLibStatus.Name = "label_SLibStatus";
            // 
            // label_SlibStatusInfo
            // 
            resources.ApplyResources(this.label_SlibStatusInfo, "label_SlibStatusInfo");
            this.label_SlibStatusInfo.Name = "label_SlibStatusInfo";
            // 
            // label_SlibPassword1
            // 
            resources.ApplyResources(this.label_SlibPassword1, "label_SlibPassword1");
            this.label_SlibPassword1.Name = "label_SlibPassword1";
            // 
            // label_SlibPassword2
            // 
            resources.ApplyResources(this.label_SlibPassword2, "label_SlibPassword2");
            this.label_SlibPassword2.Name = "label_SlibPassword2";
            // 
            // label_StartSector
            // 
            resources.ApplyResources(this.label_StartSector, "label_StartSector");
            this.label_StartSector.Name = "label_StartSector";
            // 
            // comboBox_StartSector
            // 
            this.comboBox_StartSector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_StartSector.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_StartSector, "comboBox_StartSector");
            this.comboBox_StartSector.Name = "comboBox_StartSector";
            // 
            // label_StartDataSector
            // 
            resources.ApplyResources(this.label_StartDataSector, "label_StartDataSector");
            this.label_StartDataSector.Name = "label_StartDataSector";
            // 
            // comboBox_StartDataSector
            // 
            this.comboBox_StartDataSector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_StartDataSector.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_StartDataSector, "comboBox_StartDataSector");
            this.comboBox_StartDataSector.Name = "comboBox_StartDataSector";
            // 
            // textBox_SlibPassword
            // 
            resources.ApplyResources(this.textBox_SlibPassword, "textBox_SlibPassword");
            this.textBox_SlibPassword.Name = "textBox_SlibPassword";
            this.textBox_SlibPassword.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.textBoxFillData_KeyPress);
            // 
            // label_EndSector
            // 
            resources.ApplyResources(this.label_EndSector, "label_EndSector");
            this.label_EndSector.Name = "label_EndSector";
            // 
            // comboBox_EndSector
            // 
            this.comboBox_EndSector.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_EndSector.FormattingEnabled = true;
            resources.ApplyResources(this.comboBox_EndSector, "comboBox_EndSector");
            this.comboBox_EndSector.Name = "comboBox_EndSector";
            // 
            // label_SlibCount1
            // 
            resources.ApplyResources(this.label_SlibCount1, "label_SlibCount1");
            this.label_SlibCount1.Name = "label_SlibCount1";
            // 
            // label_SlibCount2
            // 
            resources.ApplyResources(this.label_SlibCount2, "label_SlibCount2");
            this.label_SlibCount2.Name = "label_SlibCount2";
            // 
            // groupBox7
            // 
            this.groupBox7.Controls.Add(this.label_SlibCount2);
            this.groupBox7.Controls.Add(this.label_SlibCount1);
            this.groupBox7.Controls.Add(this.comboBox_EndSector);
            this.groupBox7.Controls.Add(this.label_EndSector);
            this.groupBox7.Controls.Add(this.textBox_SlibPassword);
            this.groupBox7.Controls.Add(this.comboBox_StartDataSector);
            this.groupBox7.Controls.Add(this.label_StartDataSector);
            this.groupBox7.Controls.Add(this.comboBox_StartSector);
            this.groupBox7.Controls.Add(this.label_StartSector);
            this.groupBox7.Controls.Add(this.label_SlibPassword2);
            this.groupBox7.Controls.Add(this.label_SlibPassword1);
            this.groupBox7.Controls.Add(this.label_SlibStatusInfo);
            this.groupBox7.Controls.Add(this.label_SLibStatus);
            resources.ApplyResources(this.groupBox7, "groupBox7");
            this.groupBox7.Name = "groupBox7";
            this.groupBox7.TabStop = false;
            // 
            // button_OTP
            // 
            resources.ApplyResources(this.button_OTP, "button_OTP");
            this.button_OTP.Name = "button_OTP";
            this.button_OTP.UseVisualStyleBackColor = true;
            this.button_OTP.Click += new System.EventHandler(this.button_OTP_Click);
            // 
            // FormOperation
            // 
            this.AllowDrop = true;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ControlBox = false;
            this.Controls.Add(this.button_OTP);
            this.Controls.Add(this.radioButton_FlashCRC);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.textBoxFillData);
            this.Controls.Add(this.radioButton_DisableSlib);
            this.Controls.Add(this.radioButtonFWCRC);
            this.Controls.Add(this.radioButtonEditUserSystemData);
            this.Controls.Add(this.radioButtonProtection);
            this.Controls.Add(this.groupBox3);
            this.Controls.Add(this.radioButtonUpload);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.radioButtonDownload);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.radioButtonErase);
            this.Controls.Add(this.buttonClose);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.groupBox5);
            this.Controls.Add(this.groupBox4);
            this.Controls.Add(this.groupBox7);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FormOperation";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox8.ResumeLayout(false);
            this.groupBox8.PerformLayout();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.groupBox4.ResumeLayout(false);
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            this.groupBox7.ResumeLayout(false);
            this.groupBox7.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
