/*
 * Declares the managed side of a native bootloader library: status codes, a command table
 * structure and Cdecl P/Invoke entry points into ATBLLIB.dll. SetCOMSettings is the only import
 * here that produces a connection handle, and the IntPtr it yields is what the hCOM parameter of
 * the other imports carries, with Interface_Open, Interface_Close and Interface_is_Open acting on
 * it. Most imports return a byte status that can be compared with the constants, which are built
 * from offsets into ranges that do not overlap. Buffers passed as byte[] or IntPtr are allocated
 * by the caller, and their lengths travel as separate arguments.
 */
using System;
using System.Runtime.InteropServices;

namespace RenvaTix
{
    public static class ATBLLIB
    {
        /// <summary>
        /// 255 is also the largest count that the byte num out parameter of ATBL_GetATDeviceList
        /// can report.
        /// </summary>
        public const Int32 MAX_INTERFACE_NUMS = 255;
        public const Int32 MAX_SERIALNAME_NUMS = 255;
        /// <summary>
        /// Zero means success, and every error code below is positive.
        /// </summary>
        public const Int32 SUCCESS = 0;
        public const Int32 ERROR_OFFSET = 0;
        /// <summary>
        /// Both offsets are 0, so the COM group works out to 1 (NO_COM_AVAILABLE) through 13
        /// (CAN_CMD_EXEC_ERROR).
        /// </summary>
        public const Int32 COM_ERROR_OFFSET = 0;
        public const Int32 NO_COM_AVAILABLE = (ERROR_OFFSET + COM_ERROR_OFFSET + 1);
        public const Int32 COM_ALREADY_OPENED = (ERROR_OFFSET + COM_ERROR_OFFSET + 2);
        public const Int32 CANT_OPEN_COM = (ERROR_OFFSET + COM_ERROR_OFFSET + 3);
        public const Int32 SEND_FAIL = (ERROR_OFFSET + COM_ERROR_OFFSET + 4);
        public const Int32 READ_FAIL = (ERROR_OFFSET + COM_ERROR_OFFSET + 5);
        public const Int32 I2C_UNRECOGNIZED_CMD = (ERROR_OFFSET + COM_ERROR_OFFSET + 6);
        public const Int32 I2C_INVALID_DATA_PARAM = (ERROR_OFFSET + COM_ERROR_OFFSET + 7);
        public const Int32 I2C_DEVICE_BUSY = (ERROR_OFFSET + COM_ERROR_OFFSET + 8);
        public const Int32 I2C_CMD_EXEC_ERROR = (ERROR_OFFSET + COM_ERROR_OFFSET + 9);
        public const Int32 CAN_UNRECOGNIZED_CMD = (ERROR_OFFSET + COM_ERROR_OFFSET + 10);
        public const Int32 CAN_INVALID_DATA_PARAM = (ERROR_OFFSET + COM_ERROR_OFFSET + 11);
        public const Int32 CAN_DEVICE_BUSY = (ERROR_OFFSET + COM_ERROR_OFFSET + 12);
        public const Int32 CAN_CMD_EXEC_ERROR = (ERROR_OFFSET + COM_ERROR_OFFSET + 13);
        /// <summary>
        /// DFU codes run from 81 to 90, clear of the COM range.
        /// </summary>
        public const Int32 DFU_ERROR_OFFSET = 80;
        public const Int32 NO_DFU_AVAILABLE = (ERROR_OFFSET + DFU_ERROR_OFFSET + 1);
        public const Int32 DFU_ALREADY_OPENED = (ERROR_OFFSET + DFU_ERROR_OFFSET + 2);
        public const Int32 CANT_OPEN_DFU = (ERROR_OFFSET + DFU_ERROR_OFFSET + 3);
        public const Int32 DFU_SEND_FAIL = (ERROR_OFFSET + DFU_ERROR_OFFSET + 4);
        public const Int32 DFU_READ_FAIL = (ERROR_OFFSET + DFU_ERROR_OFFSET + 5);
        public const Int32 DFU_ACCESS_PROTECT = (ERROR_OFFSET + DFU_ERROR_OFFSET + 6);
        public const Int32 DFU_COMMUNICATION_FAIL = (ERROR_OFFSET + DFU_ERROR_OFFSET + 7);
        public const Int32 DFU_NOT_DFUMODE = (ERROR_OFFSET + DFU_ERROR_OFFSET + 8);
        public const Int32 DFU_TRANSFER_SIZE_ERROR = (ERROR_OFFSET + DFU_ERROR_OFFSET + 9);
        public const Int32 DFU_STATUS_STATE_DFU_ERROR = (ERROR_OFFSET + DFU_ERROR_OFFSET + 10);
        /// <summary>
        /// Status errors run from 161 (DFU_STATUS_ERROR_TARGET) to 175. Every code in the class
        /// stays below 256, so each fits in the byte returned by most imports.
        /// </summary>
        public const Int32 DFU_STATUS_ERROR_OFFSET = 160;
        public const Int32 DFU_STATUS_ERROR_TARGET = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 1);
        public const Int32 DFU_STATUS_ERROR_FILE = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 2);
        public const Int32 DFU_STATUS_ERROR_WRITE = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 3);
        public const Int32 DFU_STATUS_ERROR_ERASE = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 4);
        public const Int32 DFU_STATUS_ERROR_CHECK_ERASED = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 5);
        public const Int32 DFU_STATUS_ERROR_PROG = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 6);
        public const Int32 DFU_STATUS_ERROR_VERIFY = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 7);
        public const Int32 DFU_STATUS_ERROR_ADDRESS = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 8);
        public const Int32 DFU_STATUS_ERROR_NOTDONE = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 9);
        public const Int32 DFU_STATUS_ERROR_FIRMWARE = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 10);
        public const Int32 DFU_STATUS_ERROR_VENDOR = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 11);
        public const Int32 DFU_STATUS_ERROR_USBR = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 12);
        public const Int32 DFU_STATUS_ERROR_POR = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 13);
        public const Int32 DFU_STATUS_ERROR_UNKNOWN = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 14);
        public const Int32 DFU_STATUS_ERROR_STALLEDPKT = (ERROR_OFFSET + DFU_STATUS_ERROR_OFFSET + 15);
        /// <summary>
        /// This group is declared after the DFU groups but is lower in value, 17 to 20. For codes
        /// to stay distinct, each group has to remain below the next offset; for example, COM codes
        /// must stay under 17.
        /// </summary>
        public const Int32 SYS_MEM_ERROR_OFFSET = 16;
        public const Int32 CANT_INIT_BL = (ERROR_OFFSET + SYS_MEM_ERROR_OFFSET + 1);
        public const Int32 UNRECOGNIZED_DEVICE = (ERROR_OFFSET + SYS_MEM_ERROR_OFFSET + 2);
        public const Int32 CMD_NOT_ALLOWED = (ERROR_OFFSET + SYS_MEM_ERROR_OFFSET + 3);
        public const Int32 CMD_FAIL = (ERROR_OFFSET + SYS_MEM_ERROR_OFFSET + 4);
        /// <summary>
        /// Program errors run from 33 to 35.
        /// </summary>
        public const Int32 PROGRAM_ERROR_OFFSET = 32;
        public const Int32 INPUT_PARAMS_ERROR = (ERROR_OFFSET + PROGRAM_ERROR_OFFSET + 1);
        public const Int32 INPUT_PARAMS_MEMORY_ALLOCATION_ERROR = (ERROR_OFFSET + PROGRAM_ERROR_OFFSET + 2);
        public const Int32 LIB_LOADING_ERROR = (ERROR_OFFSET + PROGRAM_ERROR_OFFSET + 3);
        /// <summary>
        /// Enable errors run from 49 to 53 and the single disable error is 65, which leaves 36 to
        /// 48 and 54 to 64 unused.
        /// </summary>
        public const Int32 SLIBENABLE_ERROR_OFFSET = 48;
        public const Int32 SLIB_HASBEEN_ENABLE_ERROR = (ERROR_OFFSET + SLIBENABLE_ERROR_OFFSET + 1);
        public const Int32 SLIB_STARTSECTOR_ERROR = (ERROR_OFFSET + SLIBENABLE_ERROR_OFFSET + 2);
        public const Int32 SLIB_STARTDATASECTOR_ERROR = (ERROR_OFFSET + SLIBENABLE_ERROR_OFFSET + 3);
        public const Int32 SLIB_ENDSECTOR_ERROR = (ERROR_OFFSET + SLIBENABLE_ERROR_OFFSET + 4);
        public const Int32 SLIB_PASSWORD_ERROR = (ERROR_OFFSET + SLIBENABLE_ERROR_OFFSET + 5);
        public const Int32 SLIBDISABLE_ERROR_OFFSET = 64;
        public const Int32 SLIB_DISABLE_PASSWORD_ERROR = (ERROR_OFFSET + SLIBDISABLE_ERROR_OFFSET + 1);

        /// <summary>
        /// Filled by ATBL_GET as an out parameter. The marshaler copies the 24 four-byte fields in
        /// declaration order, and int and Int32 are the same type. Reordering, adding or removing
        /// fields therefore changes the layout that the native side writes into.
        /// </summary>
        public struct Commands
        {
            public int GET_CMD;
            public Int32 GET_VER_ROPS_CMD;
            public Int32 GET_ID_CMD;
            public Int32 SET_SPEED_CMD;
            public Int32 READ_CMD;
            public Int32 GO_CMD;
            public Int32 WRITE_CMD;
            public Int32 ERASE_CMD;
            public Int32 ERASE_EXT_CMD;
            public Int32 ERASEPROGRAM_PROTECT_CMD;
            public Int32 ERASEPROGRAM_TEMP_UNPROTECT_CMD;
            public Int32 ERASEPROGRAM_PERM_UNPROTECT_CMD;
            public Int32 ACCESS_PROTECT_CMD;
            public Int32 ACCESS_TEMP_UNPROTECT_CMD;
            public Int32 ACCESS_PERM_UNPROTECT_CMD;
            public Int32 FIRMWARE_CRC_CMD;
            public Int32 ENABLE_BANK3_CMD;
            public Int32 AT32_ISP_CMD;
            public Int32 ENABLE_SLIB_CMD;
            public Int32 DISABLE_SLIB_CMD;
            public Int32 GET_SLIB_STATUS_CMD;
            public Int32 REMAP_ENABLE_CMD;
            public Int32 RESET_MCU_CMD;
            public Int32 ACCESS_LEVEL_PROTECT_CMD;
        }

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_SetComIntType(byte com_int_type);

        /// <summary>
        /// portname is marshaled as an ANSI string, the DllImport default, and phCOM receives the
        /// handle that later calls take as hCOM. Parity and bit count pass as plain integers, and
        /// the stop-bit count passes as a float.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte SetCOMSettings(out IntPtr phCOM, Int32 numPort, string portname, Int32 speedInBaud, Int32 nbBit, Int32 parity, float nbStopBit);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte Interface_Open(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte Interface_Close(IntPtr hCOM);

        /// <summary>
        /// Unlike its neighbours, this import returns an Int32 rather than a byte status.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern Int32 Interface_is_Open(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte SetTimeOut(IntPtr hCOM, UInt32 vms);

        /// <summary>
        /// The three trailing parameters default to 0, so C# callers may pass only the handle.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_Init_BL(IntPtr hCOM, UInt16 p1 = 0, UInt32 p2 = 0, byte p3 = 0);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_SetSpeed(IntPtr hCOM, UInt64 speed);

        /// <summary>
        /// Version and the full Commands table come back together through out parameters.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GET(IntPtr hCOM, out byte Version, out ATBLLIB.Commands pCmds);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GET_VER_ROPS(IntPtr hCOM, out byte Version, out byte ROPEnabled, out byte ROPDisabled);

        /// <summary>
        /// pID is a caller-allocated byte array, pinned during the call so that native writes land
        /// in it. size reports a byte count through its own out parameter, independent of the
        /// length of pID.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GET_ID(IntPtr hCOM, out byte size, Byte[] pID);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_GetFlashSize(IntPtr hCOM, UInt32 Addr, out Int32 val);

        /// <summary>
        /// NbSectors is passed separately from pSectors, so nothing on the managed side checks it
        /// against the array length.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_ERASE(IntPtr hCOM, UInt16 NbSectors, byte[] pSectors, UInt32 sectorSize);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_BLOCK_ERASE(IntPtr hCOM, UInt16 cmdNum, UInt32 Address);

        /// <summary>
        /// NbSectors is a byte here, so it can hold at most 255, whereas ATBL_ERASE takes a UInt16.
        /// bNumSubOne defaults to false and marshals as a four-byte Win32 BOOL.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_ERASEPROGRAM_PROTECT(IntPtr hCOM, byte NbSectors, byte[] pSectors, bool bNumSubOne = (false));

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_ERASEPROGRAM_PERM_UNPROTECT(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_ACCESS_PROTECT(IntPtr hCOM);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_ACCESS_PERM_UNPROTECT(IntPtr hCOM);

        /// <summary>
        /// This overload takes raw unmanaged memory that the caller owns, and that memory must stay
        /// valid for Length bytes during the call.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_UPLOAD(IntPtr hCOM, UInt32 Address, IntPtr pData, UInt32 Length);

        /// <summary>
        /// [Out] tells the marshaler the callee writes pData. The byte array is blittable and
        /// pinned, so the data read from Address arrives directly in it.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_UPLOAD(IntPtr hCOM, UInt32 Address, [Out] byte[] pData, UInt32 Length);

        /// <summary>
        /// The truncate flag is an Int32 rather than a bool, so callers pass 0 or a nonzero value.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_DNLOAD(IntPtr hCOM, UInt32 Address, IntPtr pData, UInt32 Length, Int32 bTruncateLeadFFForDnLoad);

        /// <summary>
        /// Same call taking a managed array, which is pinned for the duration of the call.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_DNLOAD(IntPtr hCOM, UInt32 Address, byte[] pData, UInt32 Length, Int32 bTruncateLeadFFForDnLoad);

        /// <summary>
        /// ATBL_VERIFY takes the same parameters as ATBL_DNLOAD, including the Int32 truncate flag,
        /// so the arguments used for a write can be reused to check it.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_VERIFY(IntPtr hCOM, UInt32 Address, IntPtr pData, UInt32 Length, Int32 bTruncateLeadFFForDnLoad);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_VERIFY(IntPtr hCOM, UInt32 Address, byte[] pData, UInt32 Length, Int32 bTruncateLeadFFForDnLoad);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GO(IntPtr hCOM, UInt32 Address);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte SetPaketSize(IntPtr hCOM, byte WORD);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_GetFAPUserSystemData(IntPtr hCOM, out byte FAP);

        /// <summary>
        /// Returns four separate bytes through out parameters instead of an array.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_GetEPPUserSystemData(IntPtr hCOM, out byte EPP0, out byte EPP1, out byte EPP2, out byte EPP3);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_SetUserSystemData(IntPtr hCOM, UInt32 Addr, byte[] UserSystemData, Int32 Length);

        /// <summary>
        /// Has the same shape as the setter: an address, a caller buffer and an Int32 length. The
        /// array is pinned, so native writes show up in UserSystemData.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte TARGET_GetUserSystemData(IntPtr hCOM, UInt32 Addr, byte[] UserSystemData, Int32 Length);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_SetRts(IntPtr hCOM, byte Val);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_SetDtr(IntPtr hCOM, byte Val);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_SetFlowControl(IntPtr hCOM, byte val);

        /// <summary>
        /// pData is a caller-allocated buffer that receives the result, and no length for it is
        /// passed.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GetFirmwareCRC(IntPtr hCOM, UInt32 Address, UInt16 SectorNum, Byte[] pData);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_EnableBank3(IntPtr hCOM, byte FlashType, UInt32 FlashSize, UInt32 FlashDA);

        /// <summary>
        /// Takes no handle. num returns a count, vidlist and oidlist are caller arrays filled in
        /// place, and seriallist comes back as a DeviceNameInfo struct copied out by value.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GetATDeviceList
            (out byte num,
            UInt16[] vidlist,
            UInt16[] oidlist, 
            out DeviceNameInfo seriallist);

        /// <summary>
        /// Takes no handle, like ATBL_GetATDeviceList.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_FreeDevicesList();

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_AT32ISP_TOOL(IntPtr hCOM);

        /// <summary>
        /// The constants SLIB_STARTSECTOR_ERROR through SLIB_PASSWORD_ERROR, 50 to 53, name one
        /// code for each argument here.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_EnableSlib(IntPtr hCOM,
            UInt32 Password,
            UInt16 StartSector,
            UInt16 StartDataSector,
            UInt16 EndSector);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_DisableSlib(IntPtr hCOM, UInt32 Password);

        /// <summary>
        /// Three 32-bit status words come back, and the _Ex variant below splits the sector status
        /// into two words.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GetSlibStatus(IntPtr hCOM, out UInt32 SlibStatus, out UInt32 SectorStatus, out UInt32 PasswordStatus);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_GetSlibStatus_Ex(IntPtr hCOM, out UInt32 SlibStatus, out UInt32 SectorStatus1, out UInt32 SectorStatus2, out UInt32 PasswordStatus);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_SPIMREMAP(IntPtr hCOM, byte Flag);

        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_ResetMCU(IntPtr hCOM);

        /// <summary>
        /// Level is an extra byte argument, whereas ATBL_ACCESS_PROTECT takes only the handle.
        /// </summary>
        [DllImport("ATBLLIB.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern byte ATBL_ACCESS_PROTECT_LEVEL(IntPtr hCOM, byte Level);
    }

    /// <summary>
    /// Returned by ATBL_GetATDeviceList. The array is marshaled inline with a fixed SizeConst
    /// element count, so the native side writes into a block of fixed size and deviceInfo always
    /// comes back with that many elements. Splitting names out of it is left to the caller.
    /// </summary>
    public struct DeviceNameInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 9801)]
        public char[] deviceInfo;
    }
}
