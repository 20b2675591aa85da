/*
 * Defines this program's own integer result codes and translates two kinds of foreign return
 * values into them. Most failure codes are a group offset ORed with a small index, and every code
 * except SUCCESS carries the bits of ERROR_OFFSET (0x0F000000). Convert(int) uses those bits to
 * recognise a value that is already in this scheme. Convert(int) maps return values named by
 * ATBLLIB, and Convert(uint) maps values of the form 0x1234xxxx; both fall back to UNKNOWN_ERROR
 * for anything they do not list. GetInfoStringName switches only on this class's own codes, so a
 * value should be converted before it is looked up.
 */
using System;

namespace RenvaTix
{
    public static class CResult
    {
        /// <summary>
        /// 0 &amp; 0x0F000000 is 0, so a SUCCESS value given to Convert(int) goes through the
        /// switch rather than the pass-through branch.
        /// </summary>
        public const int    SUCCESS             = 0x00000000;

        /// <summary>
        /// Some members take their values from the int constants, so casting a Result to int
        /// compares equal to the code it names. For example, (int)RESULT_VERIFY_NOT_SAME is
        /// 0x0F004004 and (int)RESULT_CFILES_INIT_ERROR is 0x0F00800E.
        /// </summary>
        public enum Result
        {
            RESULT_OK = SUCCESS,
            /// <summary>
            /// RESULT_OK and RESULT_LIB_SUCCESS both equal 0, so they cannot be told apart as
            /// values, and turning 0 into text may yield either name.
            /// </summary>
            RESULT_LIB_SUCCESS = 0,
            /// <summary>
            /// This value has none of the ERROR_OFFSET bits, so Convert(int) would send it through
            /// its switch instead of returning it unchanged.
            /// </summary>
            RESULT_LIB_NO = 36,
            RESULT_VERIFY_NOT_SAME = PROGRAM_VERIFY_DATA_NOT_MATCHING,
            RESULT_CFILES_INIT_ERROR = FILES_NOTOPEN
        }
        /// <summary>
        /// This is ERROR_OFFSET with index 0, i.e. 0x0F000000, the smallest non-negative value that
        /// passes the pass-through test in Convert(int). Both Convert overloads return it for
        /// unlisted input. Declaring it before ERROR_OFFSET works because C# constants resolve
        /// regardless of their order in the text.
        /// </summary>
        public const int    UNKNOWN_ERROR       = ERROR_OFFSET|0x0000;
        /// <summary>
        ///  错误码偏移
        /// </summary>
        private const int   ERROR_OFFSET        = 0x0F000000;
        /// <summary>
        /// COM口相关错误偏移
        /// </summary>
        private const int   COM_ERROR_OFFSET    = 0x0F001000;

        /// <summary>
        /// The COM group starts at 0x0F001000. These five codes are 0x0F001001 to 0x0F001005, and
        /// the I2C and CAN response codes below continue the same index run up to 0x0F00100D. A new
        /// code in this group needs an index that is not already taken.
        /// </summary>
        public const int COM_NOT_OPENED         = (COM_ERROR_OFFSET|0x0001);
        public const int COM_ALREADY_OPENED     = (COM_ERROR_OFFSET|0x0002);
        public const int COM_CANT_OPEN_COM      = (COM_ERROR_OFFSET|0x0003);
        public const int COM_SEND_FAIL          = (COM_ERROR_OFFSET|0x0004);
        public const int COM_READ_FAIL          = (COM_ERROR_OFFSET|0x0005);
        //命令响应错误
        public const int I2C_UNRECOGNIZED_CMD   = (COM_ERROR_OFFSET|0x0006);
        /// <summary>
        /// The I2C response codes take indices 6 to 9 of the COM group, giving 0x0F001006 to
        /// 0x0F001009.
        /// </summary>
        public const int I2C_INVALID_DATA_PARAM = (COM_ERROR_OFFSET|0x0007);
        public const int I2C_DEVICE_BUSY        = (COM_ERROR_OFFSET|0x0008);
        public const int I2C_CMD_EXEC_ERROR     = (COM_ERROR_OFFSET|0x0009);

        //CAN命令响应错误
        public const int CAN_UNRECOGNIZED_CMD   = (COM_ERROR_OFFSET|0x000A);
        /// <summary>
        /// The CAN response codes continue the COM run at indices 0xA to 0xD, giving 0x0F00100A to
        /// 0x0F00100D.
        /// </summary>
        public const int CAN_INVALID_DATA_PARAM = (COM_ERROR_OFFSET|0x000B);
        public const int CAN_DEVICE_BUSY        = (COM_ERROR_OFFSET|0x000C);
        public const int CAN_CMD_EXEC_ERROR     = (COM_ERROR_OFFSET|0x000D);

        /// <summary>
        /// DFU通讯错误偏移
        /// </summary>
        public const int DFU_ERROR_OFFSET       = 0x0F001050;


        /// <summary>
        /// DFU错误定义
        /// </summary>
        public const int NO_DFU_AVAILABLE       = (DFU_ERROR_OFFSET | 0x0001);
        /// <summary>
        /// DFU_ERROR_OFFSET (0x0F001050) has a zero low nibble, so ORing indices 1 to 0xA behaves
        /// like addition. DFU_ALREADY_OPENED is 0x0F001052 and DFU_STATUS_STATE_DFU_ERROR is
        /// 0x0F00105A. This group shares the 0x0F001000 block with the COM and SLIB codes; their
        /// low bytes (0x01–0x0D, 0x31–0x35, 0x41–0x43, 0x51–0x5A, 0xA1–0xAF) do not overlap.
        /// </summary>
        public const int DFU_ALREADY_OPENED     = (DFU_ERROR_OFFSET | 0x0002);
        public const int CANT_OPEN_DFU          = (DFU_ERROR_OFFSET | 0x0003);
        public const int DFU_SEND_FAIL          = (DFU_ERROR_OFFSET | 0x0004);
        public const int DFU_READ_FAIL          = (DFU_ERROR_OFFSET | 0x0005);
        public const int DFU_ACCESS_PROTECT     = (DFU_ERROR_OFFSET | 0x0006);
        public const int DFU_COMMUNICATION_FAIL = (DFU_ERROR_OFFSET | 0x0007);
        public const int DFU_NOT_DFUMODE        = (DFU_ERROR_OFFSET | 0x0008);
        public const int DFU_TRANSFER_SIZE_ERROR= (DFU_ERROR_OFFSET | 0x0009);
        public const int DFU_STATUS_STATE_DFU_ERROR = (DFU_ERROR_OFFSET | 0x000A);
        /// <summary>
        /// DFS 错误条件定义偏移
        /// </summary>
        public const int DFU_STATUS_ERROR_OFFSET = 0x0F0010A0;

        /// <summary>
        /// OR only acts like addition while the index's bits miss the offset's own set bits.
        /// Indices 1 to 0xF give 0x0F0010A1 to 0x0F0010AF. An index of 0x20, however, would be
        /// absorbed (0xA0 | 0x20 is 0xA0) and would yield the offset itself.
        /// </summary>
        public const int DFU_STATUS_ERROR_TARGET = (DFU_STATUS_ERROR_OFFSET | 0x0001);
        public const int DFU_STATUS_ERROR_FILE = (DFU_STATUS_ERROR_OFFSET | 0x0002);
        public const int DFU_STATUS_ERROR_WRITE = (DFU_STATUS_ERROR_OFFSET | 0x0003);
        public const int DFU_STATUS_ERROR_ERASE = (DFU_STATUS_ERROR_OFFSET | 0x0004);
        public const int DFU_STATUS_ERROR_CHECK_ERASED = (DFU_STATUS_ERROR_OFFSET | 0x0005);
        public const int DFU_STATUS_ERROR_PROG = (DFU_STATUS_ERROR_OFFSET | 0x0006);
        public const int DFU_STATUS_ERROR_VERIFY = (DFU_STATUS_ERROR_OFFSET | 0x0007);
        public const int DFU_STATUS_ERROR_ADDRESS = (DFU_STATUS_ERROR_OFFSET | 0x0008);
        public const int DFU_STATUS_ERROR_NOTDONE = (DFU_STATUS_ERROR_OFFSET | 0x0009);
        public const int DFU_STATUS_ERROR_FIRMWARE = (DFU_STATUS_ERROR_OFFSET | 0x000A);
        public const int DFU_STATUS_ERROR_VENDOR = (DFU_STATUS_ERROR_OFFSET | 0x000B);
        public const int DFU_STATUS_ERROR_USBR = (DFU_STATUS_ERROR_OFFSET | 0x000C);
        public const int DFU_STATUS_ERROR_POR = (DFU_STATUS_ERROR_OFFSET | 0x000D);
        public const int DFU_STATUS_ERROR_UNKNOWN = (DFU_STATUS_ERROR_OFFSET | 0x000E);
        public const int DFU_STATUS_ERROR_STALLEDPKT = (DFU_STATUS_ERROR_OFFSET | 0x000F);

        /// <summary>
        /// 系统相关错误偏移
        /// </summary>
        private const int   SYS_MEM_ERROR_OFFSET= 0x0F002000;
        /// <summary>
        /// The SYS group runs from 0x0F002001 to 0x0F002006. Convert(int) maps library values only
        /// to CANT_INIT_BL, UNRECOGNIZED_DEVICE, CMD_NOT_ALLOWED and CMD_FAIL. It produces
        /// ACCESS_PROTECTION and ERASEPROGRAM_PROTECTION only by passing through a value already
        /// equal to them.
        /// </summary>
        public const int SYS_CANT_INIT_BL       = (SYS_MEM_ERROR_OFFSET | 0x0001);
        public const int SYS_UNRECOGNIZED_DEVICE = (SYS_MEM_ERROR_OFFSET | 0x0002);
        //读写报文中GetID返回0x2B    
        public const int SYS_CMD_NOT_ALLOWED = (SYS_MEM_ERROR_OFFSET | 0x0003);
        //Command命令返回状态为0x1F
        public const int SYS_CMD_FAIL = (SYS_MEM_ERROR_OFFSET | 0x0004);
        //读写报文中读状态时返回0x2D
        public const int SYS_ACCESS_PROTECTION = (SYS_MEM_ERROR_OFFSET | 0x0005);
        //读写报文中Erase、Program、Command命令返回状态为0x2A
        public const int SYS_ERASEPROGRAM_PROTECTION = (SYS_MEM_ERROR_OFFSET | 0x0006);
        /// <summary>
        /// 编程错误偏移
        /// </summary>
        private const int   PROGRAM_ERROR_OFFSET= 0x0F004000;
        /// <summary>
        /// The program codes run from 0x0F004001 to 0x0F004004. Convert(int) maps library values to
        /// the first three; VERIFY_DATA_NOT_MATCHING is reached through
        /// Result.RESULT_VERIFY_NOT_SAME or by pass-through.
        /// </summary>
        public const int   PROGRAM_INPUT_PARAMS_ERROR   = (PROGRAM_ERROR_OFFSET | 0x0001);
        public const int   PROGRAM_INPUT_PARAMS_MEMORY_ALLOCATION_ERROR     = (PROGRAM_ERROR_OFFSET | 0x0002);
        public const int   PROGRAM_LIB_LOADING_ERROR    = (PROGRAM_ERROR_OFFSET | 0x0003);
        public const int   PROGRAM_VERIFY_DATA_NOT_MATCHING = (PROGRAM_ERROR_OFFSET | 0x0004);
        /// <summary>
        /// The files group uses indices 2–6, 8, 0xA and 0xD–0x10, leaving 1, 7, 9, 0xB and 0xC
        /// unused. Convert(uint) keeps the same low digits, so 0x12346005 becomes 0x0F008005.
        /// </summary>
        private const int   FILES_ERROR_OFFSET = 0x0F008000;
        public const int FILES_BADSUFFIX= (FILES_ERROR_OFFSET | 0x0002);         
        public const int FILES_UNABLETOOPENFILE = (FILES_ERROR_OFFSET | 0x0003);     
        public const int FILES_UNABLETOOPENTEMPFILE = (FILES_ERROR_OFFSET | 0x0004);     
        public const int FILES_BADFORMAT = (FILES_ERROR_OFFSET | 0x0005);      
        public const int FILES_BADADDRESSRANGE = (FILES_ERROR_OFFSET | 0x0006);      
        public const int FILES_BADPARAMETER = (FILES_ERROR_OFFSET | 0x0008);      
        public const int FILES_UNEXPECTEDERROR = (FILES_ERROR_OFFSET | 0x000A);     
        public const int FILES_FILEGENERALERROR = (FILES_ERROR_OFFSET | 0x000D);     
        /// <summary>
        /// FILES_NOTOPEN (0x0F00800E) is also the value of Result.RESULT_CFILES_INIT_ERROR.
        /// </summary>
        public const int FILES_NOTOPEN = (FILES_ERROR_OFFSET | 0x000E);                  
        public const int FILES_SETELEMENTFULL = (FILES_ERROR_OFFSET | 0x000F);      
        /// <summary>
        /// Index 0x10 gives 0x0F008010. Convert(uint) has no case for the matching 0x12346010, so
        /// neither overload maps a foreign value here, except Convert(int) passing 0x0F008010
        /// through unchanged.
        /// </summary>
        public const int FILES_EMPTY = (FILES_ERROR_OFFSET | 0x0010);      

        /// <summary>
        /// 16位 CRC效验错误偏移
        /// </summary>
        private const int FWCRC_ERROR_OFFSET = 0x0F010000;      
        /// <summary>
        /// This is written as a literal, not built from an offset. It carries the ERROR_OFFSET
        /// bits, so Convert(int) returns it unchanged. Numerically it lies in the 0x0F008000 files
        /// block, so a files index of 0x22 would equal it and turn GetInfoStringName's switch into
        /// a compile error.
        /// </summary>
        public const int FWCRC_CHECK_FAILED = 0x0F008022;



        //ENABLE、DISABLE SLIB 错误偏移量
        public const int SLIBENABLE_ERROR_OFFSET = 0x0F001030;
        /// <summary>
        /// The SLIB enable codes, 0x0F001031 to 0x0F001035, fill the 0x31–0x35 slots of the shared
        /// 0x0F001000 block.
        /// </summary>
        public const int SLIB_HASBEEN_ENABLE_ERROR = (SLIBENABLE_ERROR_OFFSET | 0x0001);
        public const int SLIB_STARTSECTOR_ERROR = (SLIBENABLE_ERROR_OFFSET | 0x0002);
        public const int SLIB_STARTDATASECTOR_ERROR = (SLIBENABLE_ERROR_OFFSET | 0x0003);
        public const int SLIB_ENDSECTOR_ERROR = (SLIBENABLE_ERROR_OFFSET | 0x0004);
        public const int SLIB_PASSWORD_ERROR = (SLIBENABLE_ERROR_OFFSET | 0x0005);
        
        /// <summary>
        /// The SLIB disable codes are 0x0F001041 to 0x0F001043. Convert(int) maps a library value
        /// only to SLIB_DISABLE_PASSWORD_ERROR; the other two appear only when passed through as
        /// already-converted values.
        /// </summary>
        public const int SLIBDISABLE_ERROR_OFFSET = 0x0F001040;
        public const int SLIB_DISABLE_PASSWORD_ERROR = (SLIBDISABLE_ERROR_OFFSET | 0x0001);
        public const int SLIB_DOWNLOADFILE_IN_SLIBSECTOR_ERROR = (SLIBDISABLE_ERROR_OFFSET | 0x0002);
        public const int SLIB_ENABLE_NOTSETEOPB0_ERROR = (SLIBDISABLE_ERROR_OFFSET | 0x0003);
        /// <summary>
        /// Translates a return value named by ATBLLIB into this class's scheme. The result is
        /// either SUCCESS or a value that carries the ERROR_OFFSET bits, because every switch
        /// target except SUCCESS has them, the default gives UNKNOWN_ERROR, and the early return
        /// requires them.
        /// </summary>
        public static int Convert(int iRet)
        {
            // Only bits 24–27 are tested. 0x0F001003 & 0x0F000000 is 0x0F000000, so that value
            // comes back unchanged, while 5 & 0x0F000000 is 0 and goes to the switch. Any negative
            // int with those bits set, such as -1, is also returned as it is.
            if ((iRet & ERROR_OFFSET) == ERROR_OFFSET ) 
            {
                return iRet;
            }
            // Every path through the switch assigns ret, so this 0 is always overwritten.
            int ret = 0;
            // Each label is an ATBLLIB constant, so those names must be compile-time constants
            // with distinct values; two equal labels would stop this switch from compiling.
            switch(iRet)
            {
                case ATBLLIB.SUCCESS:
                    ret = SUCCESS;
                    break;
                // The names differ here: the library's NO_COM_AVAILABLE becomes COM_NOT_OPENED,
                // and no other case produces that code.
                case ATBLLIB.NO_COM_AVAILABLE:
                    ret = COM_NOT_OPENED;
                    break;
                case ATBLLIB.COM_ALREADY_OPENED:
                    ret = COM_ALREADY_OPENED;
                    break;
                case ATBLLIB.CANT_OPEN_COM:
                    ret = COM_CANT_OPEN_COM;
                    break;
                case ATBLLIB.SEND_FAIL:
                    ret = COM_SEND_FAIL;
                    break;
                case ATBLLIB.READ_FAIL:
                    ret = COM_READ_FAIL;
                    break;
                // The I2C and CAN cases keep their names and move into the COM block at 0x0F001006
                // to 0x0F00100D.
                case ATBLLIB.I2C_UNRECOGNIZED_CMD:
                    ret = I2C_UNRECOGNIZED_CMD;
                    break;
                case ATBLLIB.I2C_INVALID_DATA_PARAM:
                    ret = I2C_INVALID_DATA_PARAM;
                    break;
                case ATBLLIB.I2C_DEVICE_BUSY:
                    ret = I2C_DEVICE_BUSY;
                    break;
                case ATBLLIB.I2C_CMD_EXEC_ERROR:
                    ret = I2C_CMD_EXEC_ERROR;
                    break;

                case ATBLLIB.CAN_UNRECOGNIZED_CMD:
                    ret = CAN_UNRECOGNIZED_CMD;
                    break;
                case ATBLLIB.CAN_INVALID_DATA_PARAM:
                    ret = CAN_INVALID_DATA_PARAM;
                    break;
                case ATBLLIB.CAN_DEVICE_BUSY:
                    ret = CAN_DEVICE_BUSY;
                    break;
                case ATBLLIB.CAN_CMD_EXEC_ERROR:
                    ret = CAN_CMD_EXEC_ERROR;
                    break;

                // These two library values gain the SYS_ prefix and become 0x0F002001 and
                // 0x0F002002.
                case ATBLLIB.CANT_INIT_BL:
                    ret = SYS_CANT_INIT_BL;
                    break;
                case ATBLLIB.UNRECOGNIZED_DEVICE:
                    ret = SYS_UNRECOGNIZED_DEVICE;
                    break;

                //读写报文中GetID返回0x2B    
                case ATBLLIB.CMD_NOT_ALLOWED:
                    ret = SYS_CMD_NOT_ALLOWED;
                    break;
                 //Command命令返回状态为0x1F
                case ATBLLIB.CMD_FAIL:
                    ret = SYS_CMD_FAIL;
                    break;
                // The input-parameter, allocation and loading errors gain the PROGRAM_ prefix and
                // land on 0x0F004001 to 0x0F004003.
                case ATBLLIB.INPUT_PARAMS_ERROR:
                    ret = PROGRAM_INPUT_PARAMS_ERROR;
                    break;

                case ATBLLIB.INPUT_PARAMS_MEMORY_ALLOCATION_ERROR:
                    ret = PROGRAM_INPUT_PARAMS_MEMORY_ALLOCATION_ERROR;
                    break;
                case ATBLLIB.LIB_LOADING_ERROR:
                    ret = PROGRAM_LIB_LOADING_ERROR;
                    break;

               
                //DFU返回错误
                case ATBLLIB.NO_DFU_AVAILABLE:
                    // Each DFU case maps to the constant of the same name in this class, from
                    // 0x0F001051 to 0x0F00105A.
                    ret = NO_DFU_AVAILABLE;
                    break;
                case ATBLLIB.DFU_ALREADY_OPENED:
                    ret = DFU_ALREADY_OPENED;
                    break;
                case ATBLLIB.CANT_OPEN_DFU:
                    ret = CANT_OPEN_DFU;
                    break;
                case ATBLLIB.DFU_SEND_FAIL:
                    ret = DFU_SEND_FAIL;
                    break;
                case ATBLLIB.DFU_READ_FAIL:
                    ret = DFU_READ_FAIL;
                    break;
                case ATBLLIB.DFU_ACCESS_PROTECT:
                    ret = DFU_ACCESS_PROTECT;
                    break;
                case ATBLLIB.DFU_COMMUNICATION_FAIL:
                    ret = DFU_COMMUNICATION_FAIL;
                    break;
                case ATBLLIB.DFU_NOT_DFUMODE:
                    ret = DFU_NOT_DFUMODE;
                    break;
                case ATBLLIB.DFU_TRANSFER_SIZE_ERROR:
                    ret = DFU_TRANSFER_SIZE_ERROR;
                    break;
                case ATBLLIB.DFU_STATUS_STATE_DFU_ERROR:
                    ret = DFU_STATUS_STATE_DFU_ERROR;
                    break;
                    
                // The fifteen DFU status cases map one to one onto 0x0F0010A1 to 0x0F0010AF.
                case ATBLLIB.DFU_STATUS_ERROR_TARGET:
                    ret = DFU_STATUS_ERROR_TARGET;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_FILE:
                    ret = DFU_STATUS_ERROR_FILE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_WRITE:
                    ret = DFU_STATUS_ERROR_WRITE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_ERASE:
                    ret = DFU_STATUS_ERROR_ERASE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_CHECK_ERASED:
                    ret = DFU_STATUS_ERROR_CHECK_ERASED;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_PROG:
                    ret = DFU_STATUS_ERROR_PROG;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_VERIFY:
                    ret = DFU_STATUS_ERROR_VERIFY;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_ADDRESS:
                    ret = DFU_STATUS_ERROR_ADDRESS;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_NOTDONE:
                    ret = DFU_STATUS_ERROR_NOTDONE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_FIRMWARE:
                    ret = DFU_STATUS_ERROR_FIRMWARE;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_VENDOR:
                    ret = DFU_STATUS_ERROR_VENDOR;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_USBR:
                    ret = DFU_STATUS_ERROR_USBR;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_POR:
                    ret = DFU_STATUS_ERROR_POR;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_UNKNOWN:
                    ret = DFU_STATUS_ERROR_UNKNOWN;
                    break;
                case ATBLLIB.DFU_STATUS_ERROR_STALLEDPKT:
                    ret = DFU_STATUS_ERROR_STALLEDPKT;
                    break;
                
                //Slib library return flag
                case ATBLLIB.SLIB_HASBEEN_ENABLE_ERROR:
                     // The SLIB enable cases map one to one onto 0x0F001031 to 0x0F001035.
                     ret = SLIB_HASBEEN_ENABLE_ERROR;
                    break;
                case ATBLLIB.SLIB_STARTSECTOR_ERROR:
                     ret = SLIB_STARTSECTOR_ERROR;
                    break;  
                case ATBLLIB.SLIB_STARTDATASECTOR_ERROR:
                     ret = SLIB_STARTDATASECTOR_ERROR;
                    break;           
                case ATBLLIB.SLIB_ENDSECTOR_ERROR:
                     ret = SLIB_ENDSECTOR_ERROR;
                    break;        
                case ATBLLIB.SLIB_PASSWORD_ERROR:
                    ret = SLIB_PASSWORD_ERROR;
                    break;
                    
                // This is the only case from the SLIB disable group that the switch maps.
                case ATBLLIB.SLIB_DISABLE_PASSWORD_ERROR:
                     ret = SLIB_DISABLE_PASSWORD_ERROR;
                    break;
                default:

                    // Any unlisted value collapses to UNKNOWN_ERROR, and the original number is
                    // not kept in the result.
                    ret = UNKNOWN_ERROR;//0x0f000000;
                    break;
            }

            return ret;
        }
        /// <summary>
        /// 将USB MCU的返回值转换为PC机返回值
        /// </summary>
        /// <param name="uiRet"></param>
        /// <returns></returns>
        public static int Convert(uint uiRet)
        {
            // Overload choice follows the argument's type. A literal such as 0x12340000 fits in
            // int, so Convert(0x12340000) calls the int overload, where 0x12340000 & 0x0F000000 is
            // 0x02000000 and the value goes to that switch. Only a uint-typed argument reaches
            // this mapping.
            int ret = 0;
            // Each mapping keeps the low 12 bits and swaps the prefix: 0x1234600D becomes
            // 0x0F00800D, which is FILES_FILEGENERALERROR. There is no pass-through here, so an
            // already converted 0x0F008005 comes back as UNKNOWN_ERROR.
            switch (uiRet)
            {
                // Only this exact value yields SUCCESS; 0 itself falls to the default.
                case 0x12340000:
                    ret = SUCCESS;
                    break;

                case 0x12346002:
                    ret = FILES_BADSUFFIX;
                    break;
                case 0x12346003:
                    ret = FILES_UNABLETOOPENFILE;
                    break;
                case 0x12346004:
                    ret = FILES_UNABLETOOPENTEMPFILE;
                    break;
                case 0x12346005:
                    ret = FILES_BADFORMAT;
                    break;
                case 0x12346006:
                    ret = FILES_BADADDRESSRANGE;
                    break;

                case 0x12346008:
                    ret = FILES_BADPARAMETER;
                    break;

                case 0x1234600A:
                    ret = FILES_UNEXPECTEDERROR;
                    break;

                case 0x1234600D:
                    ret = FILES_FILEGENERALERROR;
                    break;

                case 0x1234600E:
                    ret = FILES_NOTOPEN;
                    break;

                case 0x1234600F:
                    ret = FILES_SETELEMENTFULL;
                    break;

                // Unlisted values fall here, including 0x12346010, which would match FILES_EMPTY's
                // index.
                default:
                    ret = UNKNOWN_ERROR;
                    break;
            }
            return ret;
        }

        /// <summary>
        /// Returns a fixed name string for a code of this class. It never returns null, because the
        /// default branch also assigns a value. SYS_CANT_INIT_BL, SYS_CMD_FAIL,
        /// PROGRAM_INPUT_PARAMS_MEMORY_ALLOCATION_ERROR, PROGRAM_LIB_LOADING_ERROR and the public
        /// offsets have no case, so they get Info_UnknownError.
        /// </summary>
        public static  string GetInfoStringName(int iResult )
        {
            // This null is always replaced, since every branch of the switch below assigns a
            // string.
            string InfoStringName = null;
            // Several codes share one name, so a name cannot be turned back into a single code.
            // Because every label is a constant of this class, two listed codes with equal values
            // would be a compile error here.
            switch(iResult)
            {
                case SUCCESS:
                    InfoStringName = "Info_Success";
                    break;
                case UNKNOWN_ERROR:
                    InfoStringName = "Info_UnknownError";
                    break;

                //Communication
                case COM_NOT_OPENED:
                    InfoStringName = "Info_Com_NotOpen";
                    break;
                case COM_ALREADY_OPENED:
                    InfoStringName = "Info_Com_AlreadyOpen";
                    break;
                case COM_CANT_OPEN_COM:
                    InfoStringName = "Info_Com_CantOpen";
                    break;
                case COM_SEND_FAIL:
                    InfoStringName = "Info_Com_SendFail";
                    break;
                // COM_READ_FAIL is named Info_NoResponse rather than following the Info_Com_
                // pattern of its neighbours.
                case COM_READ_FAIL:
                    InfoStringName = "Info_NoResponse";
                    break;

                //I2C_Command
                case I2C_UNRECOGNIZED_CMD:
                    // The I2C_ and CAN_ names have no Info_ prefix; use them exactly as written,
                    // since they are matched as plain strings.
                    InfoStringName = "I2C_Uncognized_Command";
                    break;
                case I2C_INVALID_DATA_PARAM:
                    InfoStringName = "I2C_Invalide_Data_Param";
                    break;
                case I2C_DEVICE_BUSY:
                    InfoStringName = "I2C_Device_Busy";
                    break;
                case I2C_CMD_EXEC_ERROR:
                    InfoStringName = "I2C_Command_Exec_Error";
                    break;

                //CAN_Command
                case CAN_UNRECOGNIZED_CMD:
                    InfoStringName = "CAN_Uncognized_Command";
                    break;
                case CAN_INVALID_DATA_PARAM:
                    InfoStringName = "CAN_Invalide_Data_Param";
                    break;
                case CAN_DEVICE_BUSY:
                    InfoStringName = "CAN_Device_Busy";
                    break;
                case CAN_CMD_EXEC_ERROR:
                    InfoStringName = "CAN_Command_Exec_Error";
                    break;

                //Device Error
                case SYS_UNRECOGNIZED_DEVICE:
                    InfoStringName = "Info_UnRecognizedDevice";
                    break;
                case SYS_ACCESS_PROTECTION:
                    InfoStringName = "Info_AccessProtection";
                    break;
                case SYS_ERASEPROGRAM_PROTECTION:
                    InfoStringName = "Info_EraseProgramProtection";
                    break;
                case SYS_CMD_NOT_ALLOWED:
                    InfoStringName = "Info_CMDNotAllowed";
                    break;

                //Programming action error
                case PROGRAM_INPUT_PARAMS_ERROR:
                    InfoStringName = "Info_Program_InputParamsError";
                    break;
                case PROGRAM_VERIFY_DATA_NOT_MATCHING:
                    InfoStringName = "Info_Program_VerifyDataNotMatching";
                    break;
                // Despite sitting among the program errors, FWCRC_CHECK_FAILED's value lies in the
                // files block; the switch matches by value, so its position here does not matter.
                case FWCRC_CHECK_FAILED:
                    InfoStringName = "Info_FWCRC_CheckFailed";
                    break;

                //Files error
                case FILES_BADSUFFIX:
                    InfoStringName = "Info_Files_BadSuffex";
                    break;
                case FILES_UNABLETOOPENTEMPFILE:
                    InfoStringName = "Info_Files_UNABLETOOPENTEMPFILE";
                    break;
                case FILES_UNABLETOOPENFILE:
                    InfoStringName = "Info_Files_UNABLETOOPENFILE";
                    break;
                case FILES_BADFORMAT:
                    InfoStringName = "Info_Files_BADFORMAT";
                    break;
                case FILES_BADADDRESSRANGE:
                    InfoStringName = "Info_Files_BADADDRESSRANGE";
                    break;
                case FILES_BADPARAMETER:
                    InfoStringName = "Info_Files_BADPARAMETER";
                    break;
                // FILES_UNEXPECTEDERROR and FILES_FILEGENERALERROR both yield the same name as
                // UNKNOWN_ERROR, so they cannot be told apart from it by name.
                case FILES_UNEXPECTEDERROR:
                    InfoStringName = "Info_UnknownError";
                    break;
                case FILES_FILEGENERALERROR:
                    InfoStringName = "Info_UnknownError";
                    break;
                case FILES_NOTOPEN:
                    InfoStringName = "Info_Files_NOTOPEN";
                    break;
                case FILES_SETELEMENTFULL:
                    InfoStringName = "Info_Files_SETELEMENTFULL";
                    break;
                case FILES_EMPTY:
                    InfoStringName = "Info_Files_Empty";
                    break;

                //DFU
                case NO_DFU_AVAILABLE:
                    InfoStringName = "Info_No_DFUDevice";
                    break;
                case DFU_ALREADY_OPENED:
                    InfoStringName = "Info_DFU_AlreadyOpen";
                    break;
                case CANT_OPEN_DFU:
                    InfoStringName = "Info_DFU_CantOpen";
                    break;
                case DFU_SEND_FAIL:
                    InfoStringName = "Info_DFU_SendFail";
                    break;
                case DFU_READ_FAIL:
                    InfoStringName = "Info_DFU_ReadFail";
                    break;
                case DFU_ACCESS_PROTECT:
                    InfoStringName = "Info_DFU_AccessProtect";
                    break;
                case DFU_COMMUNICATION_FAIL:
                    InfoStringName = "Info_DFU_CommunicationFail";
                    break;
                case DFU_NOT_DFUMODE:
                    InfoStringName = "Info_DFU_NotDFUMode";
                    break;
                case DFU_TRANSFER_SIZE_ERROR:
                    InfoStringName = "Info_DFU_TransferSizeError";
                    break;
                case DFU_STATUS_STATE_DFU_ERROR:
                    InfoStringName = "Info_DFU_StateError";
                    break;

                //DFU_STATUS
                case DFU_STATUS_ERROR_TARGET:
                    InfoStringName = "Info_DFU_StatusError_Target";
                    break;
                case DFU_STATUS_ERROR_FILE:
                    InfoStringName = "Info_DFU_StatusError_File";
                    break;
                case DFU_STATUS_ERROR_WRITE:
                    InfoStringName = "Info_DFU_StatusError_Write";
                    break;
                case DFU_STATUS_ERROR_ERASE:
                    InfoStringName = "Info_DFU_StatusError_Erase";
                    break;
                case DFU_STATUS_ERROR_CHECK_ERASED:
                    InfoStringName = "Info_DFU_StatusError_CheckErase";
                    break;
                case DFU_STATUS_ERROR_PROG:
                    InfoStringName = "Info_DFU_StatusError_Prog";
                    break;
                case DFU_STATUS_ERROR_VERIFY:
                    InfoStringName = "Info_DFU_StatusError_Verify";
                    break;
                case DFU_STATUS_ERROR_ADDRESS:
                    InfoStringName = "Info_DFU_StatusError_Address";
                    break;
                case DFU_STATUS_ERROR_NOTDONE:
                    InfoStringName = "Info_DFU_StatusError_Notdone";
                    break;
                case DFU_STATUS_ERROR_FIRMWARE:
                    InfoStringName = "Info_DFU_StatusError_Firmware";
                    break;
                case DFU_STATUS_ERROR_VENDOR:
                    InfoStringName = "Info_DFU_StatusError_Vendeor";
                    break;
                case DFU_STATUS_ERROR_USBR:
                    InfoStringName = "Info_DFU_StatusError_Usbr";
                    break;
                case DFU_STATUS_ERROR_POR:
                    InfoStringName = "Info_DFU_StatusError_Por";
                    break;
                case DFU_STATUS_ERROR_UNKNOWN:
                    InfoStringName = "Info_DFU_StatusError_Unknown";
                    break;
                case DFU_STATUS_ERROR_STALLEDPKT:
                    InfoStringName = "Info_DFU_StatusError_Stalledpkt";
                    break;

                //SLIB_DLL 
                case SLIB_HASBEEN_ENABLE_ERROR:
                    InfoStringName = "Info_SLIB_HASBEEN_ENABLE_ERROR";
                    break;
                case SLIB_STARTSECTOR_ERROR:
                    InfoStringName = "Info_SLIB_STARTSECTOR_ERROR";
                    break;
                case SLIB_STARTDATASECTOR_ERROR:
                    InfoStringName = "Info_SLIB_STARTDATASECTOR_ERROR";
                    break;
                case SLIB_ENDSECTOR_ERROR:
                    InfoStringName = "Info_SLIB_ENDSECTOR_ERROR";
                    break;
                case SLIB_PASSWORD_ERROR:
                    InfoStringName = "Info_SLIB_PASSWORD_ERROR";
                    break;
                case SLIB_DISABLE_PASSWORD_ERROR:
                    // The disable password code reuses the enable password name, so both password
                    // failures share one string.
                    InfoStringName = "Info_SLIB_PASSWORD_ERROR";
                    break;
                case SLIB_DOWNLOADFILE_IN_SLIBSECTOR_ERROR:
                    InfoStringName = "Info_Slib_DownloadFile_Sector_InSlib";
                    break;
                case SLIB_ENABLE_NOTSETEOPB0_ERROR:
                    // Like the I2C_ and CAN_ names, this one has no Info_ prefix.
                    InfoStringName = "AT403A_EOPB0_Notset_Info";
                    break;
                default:
                    // Codes without a case, the group offsets and any raw value that was not
                    // converted first all end here as Info_UnknownError.
                    InfoStringName = "Info_UnknownError";
                    break;
            }
            return InfoStringName;
        }
    }
}
