/*
 * Declares the OTP area selector and a per-file record carrying a file's path, name, checksum,
 * start address, size, storage position and its list of parsed HEX part entries.
 */
using System;
using System.Collections.Generic;
using static RenvaTix.Files;

namespace RenvaTix
{
    public enum OTPDATATYPE
    {
        OTP_DATA_AREA = 0,
        OTP_LOCK_AREA = 1,
    }

    public struct SFileInfo
    {
        public string FilePath;
        public string FileName;
        public int Filechecksum;
        public UInt32 StartAddress;
        public int FileSize;
        public int FileInMemoPos;//对应到文件的存储位置
        public List<HEXFILEPARTINFO> partInfo;
    }
}
