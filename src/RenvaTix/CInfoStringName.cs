/*
 * Turns message identifiers into display text. Callers pass one of the string constants below to
 * GetInfoString, which fetches the entry of that name from a ResourceManager and returns it as a
 * string. The constants hold no text of their own: every value equals its own identifier and
 * serves only as a resource key. The manager is static state that SetResource creates, so
 * SetResource must run before the first GetInfoString call. A later SetResource call replaces the
 * manager for every lookup after it, so the text returned depends on the resource set and UI
 * culture active at the moment of each lookup.
 */
using System;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace RenvaTix
{
    /// <summary>
    /// Being static, the class has no instances, and all callers share the single manager held in
    /// m_ResourceManager.
    /// </summary>
    public static class CInfoStringName
    {
        /// <summary>
        /// Each value spells its identifier exactly, including case and spellings such as "Suffex"
        /// or "Diffrent". A resource entry must exist under that same spelling. Changing a value
        /// here without renaming the resource entry makes GetInfoString miss it. Because these are
        /// const, the compiler copies the value into every caller. Code in another assembly
        /// therefore keeps the old key until it is rebuilt.
        /// </summary>
        public const string Info_Success = "Info_Success";
        public const string Info_UnknownError = "Info_UnknownError";
        /// <summary>
        /// The Info_Com_ keys share suffixes such as AlreadyOpen, CantOpen and SendFail with the
        /// Info_DFU_ keys further down, but they are separate strings and need separate resource
        /// entries.
        /// </summary>
        public const string Info_Com_NotOpen = "Info_Com_NotOpen";
        public const string Info_Com_AlreadyOpen = "Info_Com_AlreadyOpen";
        public const string Info_Com_CantOpen = "Info_Com_CantOpen";
        public const string Info_Com_SendFail = "Info_Com_SendFail";
        public const string Info_NoResponse = "Info_NoResponse";
        public const string Info_UnRecognizedDevice = "Info_UnRecognizedDevice";
        public const string Info_AccessProtection = "Info_AccessProtection";
        public const string Info_EraseProgramProtection = "Info_EraseProgramProtection";
        public const string Info_CMDNotAllowed = "Info_CMDNotAllowed";
        public const string Info_Program_InputParamsError = "Info_Program_InputParamsError";
        public const string Info_Program_VerifyDataNotMatching = "Info_Program_VerifyDataNotMatching";
        /// <summary>
        /// The Info_Files_ keys mix a mixed-case suffix ("Empty") with all-upper-case ones
        /// ("BADFORMAT"). ResourceManager matches names case-sensitively unless IgnoreCase is set,
        /// and it is not set here. The casing in the resource file must therefore match these
        /// values letter for letter.
        /// </summary>
        public const string Info_Files_Empty = "Info_Files_Empty";
        public const string Info_Files_BadSuffex = "Info_Files_BadSuffex";
        public const string Info_Files_UNABLETOOPENTEMPFILE = "Info_Files_UNABLETOOPENTEMPFILE";
        public const string Info_Files_UNABLETOOPENFILE = "Info_Files_UNABLETOOPENFILE";
        public const string Info_Files_BADFORMAT = "Info_Files_BADFORMAT";
        public const string Info_Files_BADADDRESSRANGE = "Info_Files_BADADDRESSRANGE";
        public const string Info_Files_BADPARAMETER = "Info_Files_BADPARAMETER";
        public const string Info_Files_NOTOPEN = "Info_Files_NOTOPEN";
        public const string Info_Files_SETELEMENTFULL = "Info_Files_SETELEMENTFULL";
        public const string Info_Wait = "Info_Wait";
        /// <summary>
        /// Info_FlashStatus_FAP_Warning and Info_FlashStatus_FAP_Warning2 are two unrelated keys.
        /// The trailing 2 is part of the name, not an index the code computes, so each needs its
        /// own entry.
        /// </summary>
        public const string Info_FlashStatus_FAP_Readable = "Info_FlashStatus_FAP_Readable";
        public const string Info_FlashStatus_FAP_Warning = "Info_FlashStatus_FAP_Warning";
        public const string Info_FlashStatus_FAP_Error = "Info_FlashStatus_FAP_Error";
        public const string Info_FlashStatus_FAP_Warning2 = "Info_FlashStatus_FAP_Warning2";
        public const string Info_FlashStatus_RDUP_Success = "Info_FlashStatus_RDUP_Success";
        public const string Info_FlashStatus_RDUP_Fail = "Info_FlashStatus_RDUP_Fail";
        public const string Info_DeviceInfo_Bank3Size_error = "Info_DeviceInfo_Bank3Size_error";
        public const string Info_DeviceInfo_Bank3FLASHDA_error = "Info_DeviceInfo_Bank3FLASHDA_error";
        /// <summary>
        /// Keys that differ only in their last segment, such as _Erase_Sector and _Erase_Block, are
        /// looked up independently. Adding a new variant means adding both a constant here and a
        /// resource entry of the same name.
        /// </summary>
        public const string Info_Operation_Erase_Sector = "Info_Operation_Erase_Sector";
        public const string Info_Operation_Erase_Block = "Info_Operation_Erase_Block";
        public const string Info_Operation_Download_Addr = "Info_Operation_Download_Addr";
        public const string Info_Operation_Download_File = "Info_Operation_Download_File";
        public const string Info_Operation_UserSystemData_File = "Info_Operation_UserSystemData_File";
        public const string Info_FAP_Jump_Error = "Info_FAP_Jump_Error";
        public const string Info_FAP_Conflict_Error = "Info_FAP_Conflict_Error";
        public const string Info_Operation_Upload_File = "Info_Operation_Upload_File";
        public const string Info_Operation_EPP_Sector = "Info_Operation_EPP_Sector";
        public const string Info_Operation_FWCRC_File = "Info_Operation_FWCRC_File";
        public const string Info_FWCRC_CheckFailed = "Info_FWCRC_CheckFailed";
        public const string Info_FWCRC_CheckSucceed = "Info_FWCRC_CheckSucceed";
        public const string Info_UserSystemData_Operation_Succeed = "Info_UserSystemData_Operation_Succeed";
        public const string Info_UserSystemData_Operation_Failed = "Info_UserSystemData_Operation_Failed";
        public const string Info_UserSystemData_Save_Succeed = "Info_UserSystemData_Save_Succeed";
        public const string Info_UserSystemData_Save_Failed = "Info_UserSystemData_Save_Failed";
        /// <summary>
        /// Each operation has its own success key rather than one shared key with a parameter, so
        /// GetInfoString returns a complete string for each one without any formatting step.
        /// </summary>
        public const string Info_Progress_Operation_Success = "Info_Progress_Operation_Success";
        public const string Info_FWCRC_Operation_Success = "Info_FWCRC_Operation_Success";
        public const string Info_Erase_Operation_Success = "Info_Erase_Operation_Success";
        public const string Info_Erase_Operation_InsLib_Success = "Info_Erase_Operation_InsLib_Success";
        public const string Info_Upload_Operation_Success = "Info_Upload_Operation_Success";
        public const string Info_EnableWP_Operation_Success = "Info_EnableWP_Operation_Success";
        public const string Info_DisableWP_Operation_Success = "Info_DisableWP_Operation_Success";
        public const string Info_EnableRP_Operation_Success = "Info_EnableRP_Operation_Success";
        public const string Info_DisableRP_Operation_Success = "Info_DisableRP_Operation_Success";
        /// <summary>
        /// Cancel, Verify_Failed and Running share the Info_Progress_ prefix only by naming.
        /// Nothing in this class groups or enumerates keys by prefix.
        /// </summary>
        public const string Info_Progress_Operation_Cancel = "Info_Progress_Operation_Cancel";
        public const string Info_Progress_Verify_Failed = "Info_Progress_Verify_Failed";
        public const string Info_Progress_Running = "Info_Progress_Running";
        public const string Info_Operation_Erase = "Info_Operation_Erase";
        public const string Info_Operation_Download = "Info_Operation_Download";
        public const string Info_Operation_Verify = "Info_Operation_Verify";
        public const string Info_Operation_Upload = "Info_Operation_Upload";
        /// <summary>
        /// The _E and _D endings here, and the _E_Message and _D_Message endings below, are
        /// distinct keys. Each must be present in the resource file on its own.
        /// </summary>
        public const string Info_Operation_FAP_E = "Info_Operation_FAP_E";
        public const string Info_Operation_FAP_D = "Info_Operation_FAP_D";
        public const string Info_Operation_EPP_E = "Info_Operation_EPP_E";
        public const string Info_Operation_EPP_D = "Info_Operation_EPP_D";
        public const string Info_Operation_RP_D_Message = "Info_Operation_RP_D_Message";
        public const string Info_Operation_WP_D_Message = "Info_Operation_WP_D_Message";
        public const string Info_Operation_RP_E_Message = "Info_Operation_RP_E_Message";
        public const string Info_Operation_WP_E_Message = "Info_Operation_WP_E_Message";
        public const string Info_Operation_FWCRC = "Info_Operation_FWCRC";
        public const string Info_Operation_FlashCRC = "Info_Operation_FlashCRC";
        public const string Info_Operation_ENBANK3 = "Info_Operation_ENBANK3";
        public const string Info_Operation_WRITESN = "Info_Operation_WRITESN";
        public const string Info_Operation_WRITEUSERSYSTEMDATA = "Info_Operation_WRITEUSERSYSTEMDATA";
        public const string Info_Operation_EnableSlib = "Info_Operation_EnableSlib";
        public const string Info_Operation_DisableSlib = "Info_Operation_DisableSlib";

        /// <summary>
        /// From here on many keys drop the Info_ prefix. The prefix is only part of the string and
        /// has no meaning to the lookup, so keys with and without it resolve the same way.
        /// </summary>
        public const string Disconnect_Error_Info = "Disconnect_Error_Info";
        public const string No_Flash_Error_Info = "No_Flash_Error_Info";
        public const string Connt_OpenMapTable_Error_Info = "Connt_OpenMapTable_Error_Info";
        /// <summary>
        /// The MultiPort_ keys end in _Info, but that ending is also just part of the key.
        /// MultiPort_OperationSuccess_Info and MultiPort_OperationSuccess_FreeDown_Info are
        /// separate entries, not a base key plus an option.
        /// </summary>
        public const string MultiPort_InitDevice_Info = "MultiPort_InitDevice_Info";
        public const string MultiPort_OpenCom_Failed_Info = "MultiPort_OpenCom_Failed_Info";
        public const string MultiPort_UnknownError_Info = "MultiPort_UnknownError_Info";
        public const string MultiPort_ConnectFailed_Info = "MultiPort_ConnectFailed_Info";
        public const string MultiPort_InitDeviceFailed_Info = "MultiPort_InitDeviceFailed_Info";
        public const string MultiPort_OperationCanceled_Info = "MultiPort_OperationCanceled_Info";
        public const string MultiPort_OperationSuccess_Info = "MultiPort_OperationSuccess_Info";
        public const string MultiPort_OperationSuccess_FreeDown_Info = "MultiPort_OperationSuccess_FreeDown_Info";
        public const string MultiPort_DownLoading_Info = "MultiPort_DownLoading_Info";
        public const string MultiPort_NeedReconnect_Info = "MultiPort_NeedReconnect_Info";
        public const string MultiPort_DownLoadOptionFailed_Info = "MultiPort_DownLoadOptionFailed_Info";
        public const string MultiPort_DownLoadOptionSuccess_Info = "MultiPort_DownLoadOptionSuccess_Info";
        public const string MultiPort_DeviceListNull_Info = "MultiPort_DeviceListNull_Info";
        public const string MultiPort_DeviceListNotChoose_Info = "MultiPort_DeviceListNotChoose_Info";
        public const string MultiPort_DeviceListNotIni_Info = "MultiPort_DeviceListNotIni_Info";
        public const string MultiPort_SectorDiffrent_Info = "MultiPort_SectorDiffrent_Info";
        public const string MultiPort_DeviceNoSlib_Info = "MultiPort_DeviceNoSlib_Info";
        public const string MultiPort_SectorSizeDiffrent_Info = "MultiPort_SectorSizeDiffrent_Info";
        public const string MultiPort_DeviceDiffrent_Info = "MultiPort_DeviceDiffrent_Info";
        /// <summary>
        /// The Messagebox_ keys are ordinary resource keys like the rest. GetInfoString treats them
        /// no differently from the message keys around them.
        /// </summary>
        public const string Messagebox_Warning_Info = "Messagebox_Warning_Info";
        public const string Messagebox_Confirm_Info = "Messagebox_Confirm_Info";
        public const string Messagebox_Error_Info = "Messagebox_Error_Info";
        public const string Bank3_Size_Info = "Bank3_Size_Info";
        public const string Input_Null_Info = "Input_Null_Info";
        public const string SPIMName_Same_Info = "SPIMName_Same_Info";
        public const string SPIMType_NoChoose_Info = "SPIMType_NoChoose_Info";
        public const string SPIM_Autodetect_Failed_Info = "SPIM_Autodetect_Failed_Info";
        public const string SPIM_Cannot_Delete_Info = "SPIM_Cannot_Delete_Info";
        public const string SPIM_Autodetect_Info = "SPIM_Autodetect_Info";
        public const string Bank3_FLASHDA_Error_Info = "Bank3_FLASHDA_Error_Info";
        public const string SN_Addr_Invalid_Info = "SN_Addr_Invalid_Info";
        public const string File_Addr_Invalid_Info = "File_Addr_Invalid_Info";
        public const string Not_UserBank3_Info = "Not_UserBank3_Info";
        public const string NOSPIM_Type_Info = "NOSPIM_Type_Info";
        public const string Bank3_FlashDA_not4BytesError_Info = "Bank3_FlashDA_not4BytesError_Info";
        /// <summary>
        /// This key sits apart from the other Info_Operation_ keys, but declaration order has no
        /// effect. Only the string value is used for lookup.
        /// </summary>
        public const string Info_Operation_Upload_Sector = "Info_Operation_Upload_Sector";

        /// <summary>
        /// Info_AccessProtect and Info_EraseProgramProtect differ from Info_AccessProtection and
        /// Info_EraseProgramProtection above only by their endings. They are therefore four
        /// different resource keys.
        /// </summary>
        public const string Info_Disable = "Info_Disable";
        public const string Info_Enable = "Info_Enable";
        public const string Info_AccessProtect = "Info_AccessProtect";
        public const string Info_EraseProgramProtect = "Info_EraseProgramProtect";

        public const string Sector_fill_error = "Sector_fill_error";

        public const string Info_NO_DFU_DEVICE = "Info_NO_DFU_DEVICE";//未连接到DFU设备
        public const string Info_OPEN_DFU_DEVICE = "Info_OPEN_DFU_DEVICE";//打开DFU设备
        public const string Info_OPEN_I2C_DEVICE = "Info_OPEN_I2C_DEVICE";//打开I2C设备
        public const string Info_OPEN_CAN_DEVICE = "Info_OPEN_CAN_DEVICE";//打开CAN设备
        public const string Info_OPEN_SPI_DEVICE = "Info_OPEN_SPI_DEVICE";//打开SPI设备
        public const string Info_OPEN_COM_DEVICE = "Info_OPEN_COM_DEVICE";//打开UART设备

        /// <summary>
        /// Info_No_DFUDevice differs from Info_NO_DFU_DEVICE above in both case and underscores.
        /// Under case-sensitive lookup these are two keys, and each needs its own entry.
        /// </summary>
        public const string Info_No_DFUDevice = "Info_No_DFUDevice";
        public const string Info_DFU_AlreadyOpen = "Info_DFU_AlreadyOpen";
        public const string Info_DFU_CantOpen = "Info_DFU_CantOpen";
        public const string Info_DFU_SendFail = "Info_DFU_SendFail";
        public const string Info_DFU_ReadFail = "Info_DFU_ReadFail";
        public const string Info_DFU_AccessProtect = "Info_DFU_AccessProtect";
        public const string Info_DFU_CommunicationFail = "Info_DFU_CommunicationFail";
        public const string Info_DFU_NotDFUMode = "Info_DFU_NotDFUMode";
        public const string Info_DFU_TransferSizeError = "Info_DFU_TransferSizeError";
        public const string Info_DFU_StateError = "Info_DFU_StateError";
        /// <summary>
        /// The Info_DFU_StatusError_ family has one key per suffix. Code that maps a status to one
        /// of these constants must pick the constant itself, because this class offers no lookup
        /// from a status value to a key.
        /// </summary>
        public const string Info_DFU_StatusError_Target = "Info_DFU_StatusError_Target";
        public const string Info_DFU_StatusError_File = "Info_DFU_StatusError_File";
        public const string Info_DFU_StatusError_Write = "Info_DFU_StatusError_Write";
        public const string Info_DFU_StatusError_Erase = "Info_DFU_StatusError_Erase";
        public const string Info_DFU_StatusError_CheckErase = "Info_DFU_StatusError_CheckErase";
        public const string Info_DFU_StatusError_Prog = "Info_DFU_StatusError_Prog";
        public const string Info_DFU_StatusError_Verify = "Info_DFU_StatusError_Verify";
        public const string Info_DFU_StatusError_Address = "Info_DFU_StatusError_Address";
        public const string Info_DFU_StatusError_Notdone = "Info_DFU_StatusError_Notdone";
        public const string Info_DFU_StatusError_Firmware = "Info_DFU_StatusError_Firmware";
        public const string Info_DFU_StatusError_Vendeor = "Info_DFU_StatusError_Vendeor";
        public const string Info_DFU_StatusError_Usbr = "Info_DFU_StatusError_Usbr";
        public const string Info_DFU_StatusError_Por = "Info_DFU_StatusError_Por";
        public const string Info_DFU_StatusError_Unknown = "Info_DFU_StatusError_Unknown";
        public const string Info_DFU_StatusError_Stalledpkt = "Info_DFU_StatusError_Stalledpkt";

        /// <summary>
        /// The Info_DFU_ and Info_USART_ column-header keys are parallel entries with the same
        /// suffix. Each is fetched separately through GetInfoString.
        /// </summary>
        public const string Info_DFU_ColunmHeader2_Text = "Info_DFU_ColunmHeader2_Text";
        public const string Info_USART_ColunmHeader2_Text = "Info_USART_ColunmHeader2_Text";

        public const string Info_DFU_Buttonfree_MulutiDevice = "Info_DFU_Buttonfree_MulutiDevice";

        /// <summary>
        /// The project-related keys include both Info_Failed_OpenProject_DeviceMismatch and
        /// Info_Failed_Project_DeviceMismatch, which are separate keys with separate entries.
        /// </summary>
        public const string Info_NoDeviceMap_SaveProject = "Info_NoDeviceMap_SaveProject";
        public const string Info_Success_SaveProject = "Info_Success_SaveProject";
        public const string Info_Success_OpenProject = "Info_Success_OpenProject";   
        public const string Info_Failed_OpenProject = "Info_Failed_OpenProject";
        public const string Info_Failed_OpenProject_DeviceMismatch = "Info_Failed_OpenProject_DeviceMismatch";
        public const string Info_Failed_Project_DeviceMismatch = "Info_Failed_Project_DeviceMismatch";
        public const string Info_UserSystemData_Invalid = "Info_UserSystemData_Invalid";
        public const string Info_ProjectOperation_error = "Info_ProjectOperation_error";

        public const string Info_ProjectName_Null_error = "Info_ProjectName_Null_error";
        public const string Info_Enter_ProjectMode_Info = "Info_Enter_ProjectMode_Info";
        /// <summary>
        /// The three Info_Slib_..._Password_Null keys differ only in their middle segment and
        /// resolve to three independent resource entries.
        /// </summary>
        public const string Info_Slib_Disable_Password_Null= "Info_Slib_Disable_Password_Null";
        public const string Info_Slib_Enable_Password_Null = "Info_Slib_Enable_Password_Null";
        public const string Info_Slib_Password_Null = "Info_Slib_Password_Null";
        public const string Info_Slib_Password_InputError = "Info_Slib_Password_InputError";


        /// <summary>
        /// These upper-case Info_SLIB_ keys are distinct from the mixed-case Info_Slib_ keys around
        /// them because lookup is case-sensitive. Info_SLIB_BEGINSECTOR_MESSAGE1 through MESSAGE3
        /// are three separate entries fetched one by one.
        /// </summary>
        public const string Info_SLIB_HASBEEN_ENABLE_ERROR = "Info_SLIB_HASBEEN_ENABLE_ERROR";
        public const string Info_SLIB_STARTSECTOR_ERROR = "Info_SLIB_STARTSECTOR_ERROR";
        public const string Info_SLIB_STARTDATASECTOR_ERROR = "Info_SLIB_STARTDATASECTOR_ERROR";
        public const string Info_SLIB_ENDSECTOR_ERROR = "Info_SLIB_ENDSECTOR_ERROR";
        public const string Info_SLIB_SECTOR_ERROR = "Info_SLIB_SECTOR_ERROR";
        public const string Info_SLIB_BEGINSECTOR_MESSAGE1 = "Info_SLIB_BEGINSECTOR_MESSAGE1";
        public const string Info_SLIB_BEGINSECTOR_MESSAGE2 = "Info_SLIB_BEGINSECTOR_MESSAGE2";
        public const string Info_SLIB_BEGINSECTOR_MESSAGE3 = "Info_SLIB_BEGINSECTOR_MESSAGE3";
        public const string Info_SLIB_PASSWORD_ERROR = "Info_SLIB_PASSWORD_ERROR";


        public const string Info_Slib_Status_Null = "Info_Slib_Status_Null";
        public const string Info_Slib_Hasbeen_Disable = "Info_Slib_Hasbeen_Disable";
        public const string Info_Sector_Select_Error1 = "Info_Sector_Select_Error1";
        
        /// <summary>
        /// Info_Slib_Enable_Compare_Error1 and Error2 are two independent keys. The digits are part
        /// of each name.
        /// </summary>
        public const string Info_Slib_Enable_Compare_Error1 = "Info_Slib_Enable_Compare_Error1";
        public const string Info_Slib_Enable_Compare_Error2 = "Info_Slib_Enable_Compare_Error2";
        public const string Info_Slib_No_Erase = "Info_Slib_No_Erase";
        public const string Info_Slib_OperateSector_InSlib = "Info_Slib_OperateSector_InSlib";
        public const string Info_Slib_DownloadFile_Sector_InSlib = "Info_Slib_DownloadFile_Sector_InSlib";
        public const string Info_SN_Null_Error = "Info_SN_Null_Error";
        /// <summary>
        /// MultiFile_Address_Same_Info and MultiFile_AddressSector_Same_Info are separate keys
        /// despite the shared start.
        /// </summary>
        public const string MultiFile_Max_Number_Info = "MultiFile_Max_Number_Info";
        public const string Isnot_Empty_Info = "Isnot_Empty_Info";
        public const string Input_HEX_Error_Info = "Input_HEX_Error_Info";
        public const string MultiFile_Address_Same_Info = "MultiFile_Address_Same_Info";
        public const string MultiFile_AddressSector_Same_Info = "MultiFile_AddressSector_Same_Info";
        public const string UserSystemData_WDOG_Open_Info = "UserSystemData_WDOG_Open_Info";

        /// <summary>
        /// Info_FAP_Enable_Level1 and Level2 are separate keys alongside the plain Info_FAP_Enable.
        /// None of them is derived from another.
        /// </summary>
        public const string Info_FAP_Enable = "Info_FAP_Enable";
        public const string Info_FAP_Disable = "Info_FAP_Disable";
        public const string Info_FAP_Enable_Level1 = "Info_FAP_Enable_Level1";
        public const string Info_FAP_Enable_Level2 = "Info_FAP_Enable_Level2";
        public const string File_Empty_Error_Info = "File_Empty_Error_Info";
        public const string Download_FAPConflict_Error_Info = "Download_FAPConflict_Error_Info";
        public const string Senior_Protection_Info = "Senior_Protection_Info";
        public const string AT403A_EOPB0_Notset_Info = "AT403A_EOPB0_Notset_Info";
        /// <summary>
        /// The ISP_ keys have ISP_Multiport_ counterparts with the same endings (New_Version,
        /// Download_Success, Download_Failed). Both sets need entries, while
        /// ISP_No_New_Version_Info has no Multiport partner here.
        /// </summary>
        public const string ISP_New_Version_Info = "ISP_New_Version_Info";
        public const string ISP_Download_Success_Info = "ISP_Download_Success_Info";
        public const string ISP_Download_Failed_Info = "ISP_Download_Failed_Info";
        public const string ISP_No_New_Version_Info = "ISP_No_New_Version_Info";
        public const string ISP_Multiport_New_Version_Info = "ISP_Multiport_New_Version_Info";
        public const string ISP_Multiport_Download_Success_Info = "ISP_Multiport_Download_Success_Info";
        public const string ISP_Multiport_Download_Failed_Info = "ISP_Multiport_Download_Failed_Info";

        /// <summary>
        /// The CRC-related keys are split between an Info_FlashCRC_ prefix and a CRC_ prefix. The
        /// split is only in the names and does not affect lookup.
        /// </summary>
        public const string Info_FlashCRC_SectorSelect_Error = "Info_FlashCRC_SectorSelect_Error";
        public const string Info_FlashCRC_Flash_SPIM_Error = "Info_FlashCRC_Flash_SPIM_Error";
        public const string Info_FlashCRC_Slib_Confirm = "Info_FlashCRC_Slib_Confirm";
        public const string CRC_inSlibOrOtherArea_MixedError_Info = "CRC_inSlibOrOtherArea_MixedError_Info";
        public const string CRC_F413MainFlash_MaxLeng_Warning_Info = "CRC_F413MainFlash_MaxLeng_Warning_Info";

        public const string OTP2_Key_SPIM_Name_Info = "OTP2_Key_SPIM_Name_Info";
        public const string OTP2_Key_QSPI_Name_Info = "OTP2_Key_QSPI_Name_Info";
        /// <summary>
        /// The four Download_Erase_..._Option_Info keys differ only in their middle word. Each is a
        /// standalone entry.
        /// </summary>
        public const string Download_Erase_Sector_Option_Info = "Download_Erase_Sector_Option_Info";
        public const string Download_Erase_Block_Option_Info = "Download_Erase_Block_Option_Info";
        public const string Download_Erase_No_Option_Info = "Download_Erase_No_Option_Info";
        public const string Download_Erase_Global_Option_Info = "Download_Erase_Global_Option_Info";

        public const string Info_Operation_SRP_E_Warning_Message = "Info_Operation_SRP_E_Warning_Message";
        public const string Protection_Selection_Error_Info = "Protection_Selection_Error_Info";

        /// <summary>
        /// The OTP_ read and write keys come in matching Data and Lock pairs, such as
        /// OTP_Read_Data_Failed_Info and OTP_Read_Lock_Failed_Info. Each side of a pair is its own
        /// entry.
        /// </summary>
        public const string OTP_Write_Data_No_Selected_Info  = "OTP_Write_Data_No_Selected_Info";
        public const string OTP_Read_Data_Failed_Info = "OTP_Read_Data_Failed_Info";
        public const string OTP_Read_Lock_Failed_Info = "OTP_Read_Lock_Failed_Info";
        public const string OTP_Read_Success_Info = "OTP_Read_Success_Info";
        public const string OTP_Write_Data_Failed_Info = "OTP_Write_Data_Failed_Info";
        public const string OTP_Write_Lock_Failed_Info = "OTP_Write_Lock_Failed_Info";
        public const string OTP_Write_Success_Info = "OTP_Write_Success_Info";
        public const string OTP_Save_Data_To_File_Success_Info = "OTP_Save_Data_To_File_Success_Info";
        public const string OTP_Save_Data_To_File_Failed_Info = "OTP_Save_Data_To_File_Failed_Info";
        public const string OTP_Save_Lock_To_File_Failed_Info = "OTP_Save_Lock_To_File_Failed_Info";
        public const string Debug_Get_WriteData_Error_Info = "Debug_Get_WriteData_Error_Info";
        public const string File_Format_Error_Info = "File_Format_Error_Info";
        public const string File_Path_Empty_Info = "File_Path_Empty_Info";

        /// <summary>
        /// The I2C_ keys and the CAN_ keys below use the same four endings. A resource file has to
        /// carry both sets, since a CAN_ lookup never falls back to an I2C_ entry.
        /// </summary>
        public const string I2C_Uncognized_Command = "I2C_Uncognized_Command";
        public const string I2C_Invalide_Data_Param = "I2C_Invalide_Data_Param";
        public const string I2C_Device_Busy = "I2C_Device_Busy";
        public const string I2C_Command_Exec_Error = "I2C_Command_Exec_Error";

        public const string CAN_Uncognized_Command = "CAN_Uncognized_Command";
        public const string CAN_Invalide_Data_Param = "CAN_Invalide_Data_Param";
        public const string CAN_Device_Busy = "CAN_Device_Busy";
        public const string CAN_Command_Exec_Error = "CAN_Command_Exec_Error";

        /// <summary>
        /// PORT_NAME_USART_INFO and PORT_NAME_OTHER_INFO are all upper case. Their resource names
        /// must be upper case too.
        /// </summary>
        public const string PORT_NAME_USART_INFO = "PORT_NAME_USART_INFO";
        public const string PORT_NAME_OTHER_INFO = "PORT_NAME_OTHER_INFO";

        /// <summary>
        /// Each Info_SSB_ key keeps the exact mixed casing of its identifier, including the
        /// lower-case leading n in names like Info_SSB_nBOOT1, and its resource entry must match
        /// that casing.
        /// </summary>
        public const string Info_SSB_nWDT_ATO_EN = "Info_SSB_nWDT_ATO_EN";
        public const string Info_SSB_nDEPSLP_RST = "Info_SSB_nDEPSLP_RST";
        public const string Info_SSB_nSTDBY_RST = "Info_SSB_nSTDBY_RST";
        public const string Info_SSB_BTOPT = "Info_SSB_BTOPT";
        public const string Info_SSB_nBOOT1 = "Info_SSB_nBOOT1";
        public const string Info_SSB_nDEPSLP_WDT = "Info_SSB_nDEPSLP_WDT";
        public const string Info_SSB_nSTDBY_WDT = "Info_SSB_nSTDBY_WDT";
        public const string Info_SSB_nRAM_PRT_CHK = "Info_SSB_nRAM_PRT_CHK";


        //OTP
        public const string OTP_No_Support_Info = "OTP_No_Support_Info";
        /// <summary>
        /// Info_UserSystemData_Savefile_Succeed and _Failed here are different keys from
        /// Info_UserSystemData_Save_Succeed and _Failed declared earlier.
        /// </summary>
        public const string Info_OTPData_Loadfile_Path_Error = "Info_OTPData_Loadfile_Path_Error";
        public const string Info_OTPData_Loadfile_Failed = "Info_OTPData_Loadfile_Failed";
        public const string Info_Clear_OTP_TABLE = "Info_Clear_OTP_TABLE";
        public const string Info_UserSystemData_Savefile_Succeed = "Info_UserSystemData_Savefile_Succeed";
        public const string Info_UserSystemData_Savefile_Failed = "Info_UserSystemData_Savefile_Failed";


        //Debug-D, Debug-W
        public const string Open_Failed_Info = "Open_Failed_Info";
        public const string Open_Success_Info = "Open_Success_Info";
        public const string File_Info = "File_Info";
        public const string File_Size_Info = "File_Size_Info";
        public const string Bytes_Info = "Bytes_Info";

        /// <summary>
        /// Debug_Read_ and Debug_Write_ use the same four endings (Address, Length, Success,
        /// Failed), so eight separate entries are expected.
        /// </summary>
        public const string Debug_Read_Address_Info = "Debug_Read_Address_Info";
        public const string Debug_Read_Length_Info = "Debug_Read_Length_Info";
        public const string Debug_Read_Success_Info = "Debug_Read_Success_Info";
        public const string Debug_Read_Failed_Info = "Debug_Read_Failed_Info";
        public const string Debug_Write_Address_Info = "Debug_Write_Address_Info";
        public const string Debug_Write_Length_Info = "Debug_Write_Length_Info";
        public const string Debug_Write_Success_Info = "Debug_Write_Success_Info";
        public const string Debug_Write_Failed_Info = "Debug_Write_Failed_Info";

        //reset input and output
        public const string Info_Reset_Input_OutPut = "Info_Reset_Input_OutPut";
        /// <summary>
        /// Info_Reset_Input is a separate key, not a shortened form that falls back to
        /// Info_Reset_Input_OutPut.
        /// </summary>
        public const string Info_Reset_Input = "Info_Reset_Input";
        public const string Info_GPIO = "Info_GPIO";

        /// <summary>
        /// Info_BOOT_Key_Valid and Info_BOOT_Key_Invalid are two plain keys. There is no shared key
        /// with a flag.
        /// </summary>
        public const string Info_BOOT_Key_Valid = "Info_BOOT_Key_Valid";
        public const string Info_BOOT_Key_Invalid = "Info_BOOT_Key_Invalid";

        /// <summary>
        /// The only mutable state in the class. It stays null until SetResource runs, and every
        /// GetInfoString call reads it.
        /// </summary>
        private static ResourceManager m_ResourceManager;
        /// <summary>
        /// strBaseName is the root name of the resources, without culture or extension. type only
        /// chooses which assembly holds them. Calling this again discards the previous manager,
        /// which changes the resource set used by every later GetInfoString call.
        /// </summary>
        public static void SetResource(string strBaseName, Type type)
        {
            // Assembly.GetAssembly returns the assembly that defines type. The ResourceManager
            // looks for the neutral resources in that assembly and for culture-specific satellite
            // assemblies relative to it. The manager is created here but does no loading until the
            // first lookup.
            m_ResourceManager = new ResourceManager(strBaseName, Assembly.GetAssembly(type));
        }
        /// <summary>
        /// Takes a key, normally one of the constants above, and returns the resource text for the
        /// current UI culture. For example, passing Info_Success looks up the entry named
        /// "Info_Success".
        /// </summary>
        public static string GetInfoString(string strName)
        {
            // GetObject uses CultureInfo.CurrentUICulture and walks from that culture through its
            // parents to the neutral resources. It returns null if no level has the key, and
            // ToString on that null throws NullReferenceException. The same exception comes from
            // m_ResourceManager itself if SetResource has not run yet. For string resources
            // ToString returns the string unchanged, while a non-string resource yields whatever
            // its own ToString gives.
            return m_ResourceManager.GetObject(strName).ToString();
        }
    }
}
