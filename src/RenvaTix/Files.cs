/*
 * Declares the managed side of the native Files.dll interface: status-code constants,
 * sequential-layout structs and P/Invoke entry points for building and inspecting images and
 * memory mappings. Each import returns a uint status that callers compare against the constants
 * below. Handles come back as IntPtr through out parameters and are passed unchanged to later
 * calls. An image handle from FILES_CreateImage, FILES_CreateImageFromMapping or
 * FILES_ImageFromFile is read or edited by element rank, then released through FILES_DestroyImage.
 * Every import uses Cdecl, so the caller cleans the stack.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
namespace RenvaTix
{
    public  static class Files
    {
        /// <summary>
        /// Each family's error codes are a base offset plus a small index, e.g. FILES_BADSUFFIX is
        /// 0x12346000 + 0x2 = 0x12346002.
        /// </summary>
        public const uint FILES_ERROR_OFFSET = 0x12346000;
        /// <summary>
        /// FILES_NOERROR equals STPRT_NOERROR (0x12340000), so a single success comparison covers
        /// results from either family.
        /// </summary>
        public const uint FILES_NOERROR = 0x12340000;
        public const uint FILES_BADSUFFIX = (FILES_ERROR_OFFSET + 0x2);
        public const uint FILES_UNABLETOOPENFILE = (FILES_ERROR_OFFSET + 0x3);
        public const uint FILES_UNABLETOOPENTEMPFILE = (FILES_ERROR_OFFSET + 0x4);
        public const uint FILES_BADFORMAT = (FILES_ERROR_OFFSET + 0x5);
        public const uint FILES_BADADDRESSRANGE = (FILES_ERROR_OFFSET + 0x6);
        public const uint FILES_BADPARAMETER = (FILES_ERROR_OFFSET + 0x8);
        public const uint FILES_UNEXPECTEDERROR = (FILES_ERROR_OFFSET + 0xA);
        public const uint FILES_FILEGENERALERROR = (FILES_ERROR_OFFSET + 0xD);
        public const uint FILES_NOTOPEN = (FILES_ERROR_OFFSET + 0xE);
        public const uint FILES_SETELEMENTFULL = (FILES_ERROR_OFFSET + 0xF);

        /// <summary>
        /// The STPRT base sits 0x1000 below the FILES base, so the two families' error values
        /// cannot collide while indexes stay under 0x1000.
        /// </summary>
        public const uint STPRT_ERROR_OFFSET = 0x12345000;
        public const uint STPRT_NOERROR = 0x12340000;
        public const uint STPRT_UNABLETOLAUNCHTHREAD = (STPRT_ERROR_OFFSET + 0x1);
        public const uint STPRT_ALREADYRUNNING = (STPRT_ERROR_OFFSET + 0x7);
        public const uint STPRT_BADPARAMETER = (STPRT_ERROR_OFFSET + 0x8);
        public const uint STPRT_BADFIRMWARESTATEMACHINE = (STPRT_ERROR_OFFSET + 0x9);
        public const uint STPRT_UNEXPECTEDERROR = (STPRT_ERROR_OFFSET + 0xA);
        public const uint STPRT_ERROR = (STPRT_ERROR_OFFSET + 0xB);
        public const uint STPRT_RETRYERROR = (STPRT_ERROR_OFFSET + 0xC);
        public const uint STPRT_UNSUPPORTEDFEATURE = (STPRT_ERROR_OFFSET + 0xD);


        /// <summary>
        /// Values of the uint Operation argument of FILES_FilterImageForOperation.
        /// </summary>
        public const uint OPERATION_DETACH = 0x00000000;
        public const uint OPERATION_RETURN = 0x00000001;
        public const uint OPERATION_UPLOAD = 0x00000002;
        public const uint OPERATION_ERASE = 0x00000003;
        public const uint OPERATION_DNLOAD = 0x00000004;
        
        /// <summary>
        /// Sizes the inline Name buffers of MAPPINGSECTOR and MAPPING.
        /// </summary>
        public const int MAX_PATH = 260;
        /// <summary>
        /// Sequential layout keeps the fields in declaration order, so the managed struct matches
        /// the native one field by field.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct IMAGEELEMENT
        {
            public uint dwAddress;
            public uint dwDataLength;
            /// <summary>
            /// Kept as a raw IntPtr, so managed code must copy the bytes out with Marshal.Copy to
            /// read them.
            /// </summary>
            public IntPtr Data;
        };
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MAPPINGSECTOR
        {
            /// <summary>
            /// ByValTStr embeds a fixed inline buffer of MAX_PATH ANSI characters instead of a
            /// pointer; with the terminator, at most 259 characters survive and longer names are
            /// truncated.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string Name;
            public uint dwStartAddress;
            public uint dwAliasedAddress;
            public uint dwSectorIndex;
            public uint dwSectorSize;
            public byte bSectorType;
            public int UseForOperation;
            public int UseForErase;
            public int UseForUpload;//使用上传选项
            public int UseForEraseProgramProtect;//使用解除编程保护选项
        };
        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
        public struct MAPPING
        {
            public byte nAlternate;
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = MAX_PATH)]
            public string Name;
            public uint NbSectors;
            /// <summary>
            /// Kept as IntPtr, so the marshaller copies no sector data; NbSectors is the count
            /// carried alongside it.
            /// </summary>
            public IntPtr pSectors;
        };

        //读取HEX文件成分
        [DllImport(@"Files.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_ImageFromFile(string pPathFile, out IntPtr pImage, byte nAlternate);
        //将成分存储HEX文件
        [DllImport(@"Files.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_ImageToFile(string pPathFile, IntPtr Image);
        [DllImport(@"Files.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_CreateImage(out IntPtr pHandle, byte nAlternate);

        /// <summary>
        /// pMapping is a raw pointer, so a managed MAPPING must first be placed in unmanaged
        /// memory, e.g. with Marshal.StructureToPtr, before this call.
        /// </summary>
        [DllImport(@"Files.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_CreateImageFromMapping(out IntPtr pHandle, IntPtr pMapping, int ExtFlashSize);

        [DllImport(@"Files.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_FilterImageForOperation(IntPtr Handle, IntPtr pMapping, uint Operation, int bTruncateLeadFFForUpgrade);
        /// <summary>
        /// 销毁成分元素。
        /// 此函数为成分之成分元素的销毁函数。调用的成分的元素之后该元素将不存在，
        /// 此元素中的数据会核实清除并且释放占用的内存空间。除非此元素是最后存在的
        /// 元素，否则该元素之后的元素将自动向前移动一位。 
        /// + Handle      [In] 指定成分。 
        /// + dwRank      [In] 要销毁对应的元素在成分中的排序。 
        /// </summary>
        [DllImport(@"Files.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_DestroyImageElement(IntPtr Handle, uint dwRank);

        /// <summary>
        /// The handle is passed by ref, so the native side can write back to the caller's own
        /// handle variable.
        /// </summary>
        [DllImport(@"Files.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_DestroyImage(ref IntPtr pHandle);

        /// <summary>
        /// With CharSet.Ansi the managed Name string is marshalled as a narrow char pointer.
        /// </summary>
        [DllImport(@"Files.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_SetImageName(IntPtr Handle, string Name);
        /// <summary>
        /// No CharSet is needed because no strings cross this boundary.
        /// </summary>
        [DllImport(@"Files.dll",  CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_GetImageNbElement(IntPtr Handle, out uint pNbElements);
        /// <summary>
        /// Element is passed by value, so the native side receives a copy of address, length and
        /// pointer; the marshaller does not copy the bytes behind Data.
        /// </summary>
        [DllImport(@"Files.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_SetImageElement(IntPtr Handle, uint dwRank, int bInsert, IMAGEELEMENT Element);

        /// <summary>
        /// The element arrives through out, so it needs no initialisation; its Data field is copied
        /// as a plain pointer value into unmanaged memory.
        /// </summary>
        [DllImport(@"Files.dll", CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_GetImageElement(IntPtr Handle, uint dwRank, out IMAGEELEMENT pElement);

        /// <summary>
        /// 获取映射表。
        /// 此函数提供解析指定内存映射文件的能力。
        /// + pPathFile      [In] 内存映射文件全路径。 
        /// + Size           [In] 描述内存映射文件大小。 
        /// + MapName        [In] 写入的映射名字。 
        /// + PacketSize     [In] 下载的时候使用的filter体大小。
        /// + pMapping       [In] pMapping为空。返回成功后Size为需要的大小。
        ///                       不为空，返回成功后pMapping指向由函数分配的一块内存起始地址。（用户不需要理会内存持有）
        /// </summary>
        [DllImport(@"Files.dll", CharSet = CharSet.Ansi, CallingConvention = CallingConvention.Cdecl)]
        public static extern uint FILES_GetMemoryMapping(string pPathFile, out short Size,
            StringBuilder MapName, out short PacketSize, IntPtr pMapping, out byte SectorsPerSector);
    }
}
