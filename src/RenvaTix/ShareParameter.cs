/*
 * Holds settings and helpers that the rest of the program shares: download base addresses, the
 * project-file header layout, chip address windows, MCU series codes, lenient string-to-number
 * parsers, character-class checks, path shortening and a check for clashing download addresses. At
 * its centre is ProjectFileHeader. FileHeadStructToBytes writes it into a 42402-byte big-endian
 * buffer, and BytesToFileHeadStruct reads it back. Both walk the fields in the same order with a
 * running index, so adding, removing or resizing a field means changing both methods together and
 * keeping PROJECTFILE_HEADER_LENGTH large enough. The static fields, such as ConfigFilePath,
 * Language and the OTP addresses, hold one value for the whole process. The parsing helpers return
 * 0 instead of throwing on empty or bad input.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text.RegularExpressions;

namespace RenvaTix
{
    /// <summary>
    /// Every member is const, static or a nested type, so callers use the class without creating an
    /// instance.
    /// </summary>
    public class ShareParameter
    {
        /// <summary>
        /// The two base addresses differ only in host name. Each ends in a slash, so a file name
        /// can be appended to it directly.
        /// </summary>
        public const string URL_BASE_ADDR_SE = "https://www.download-cn.example/download/";
        public const string URL_BASE_ADDR_SE_EN = "https://www.download-en.example/download/";

        public const string URL_XMLVERSION_FILENAME = "ResourceXmlVersion.xml";
        public const string URL_XMLRESOURCE_FILENAME = "WeldefenDownloadResource.xml";

        /// <summary>
        /// Packs three numbers into one int, one byte each, starting at bit 16. For example, 2, 0
        /// and 23 give 0x020017, which is 131095.
        /// </summary>
        public const int ISP_TOOL_VERSION = ((2 << 16) | (0 << 8) | (23));              //aabb  发布版本格式 a主版本号  b次版本号  c私有版本

        /// <summary>
        /// A fixed-size record of one project file's header. Each array is allocated at exactly the
        /// size the serialisation methods walk. Swapping in a shorter array makes them throw
        /// IndexOutOfRangeException, and a longer array has its extra entries ignored.
        /// </summary>
        public class ProjectFileHeader
        {
            public uint file_version = 0;
            public byte mcu_serial = 0;
            public uint mcu_Pid = 0;
            /// <summary>
            /// Holds raw bytes, not a string. All 64 bytes are always written whatever text they
            /// hold, and the array starts zero-filled, so a shorter name is padded with zeros.
            /// </summary>
            public byte[] mcu_target_name = new byte[PROJECTFILE_MCU_NAME_LENGTH];
            public byte[] project_descriptor_name = new byte[PROJECTFILE_NAME_MAX_SIZE];
            /// <summary>
            /// The number of code files in use. The serialisation methods neither write nor read
            /// per-file slots at or beyond this count, so after a round trip those slots come back
            /// as zero. A value above PROJECTFILE_MAX_FILE_NUM still only fills ten slots.
            /// </summary>
            public uint code_number = 0;
            public uint[] code_begin_addr = new uint[PROJECTFILE_MAX_FILE_NUM];
            public int[] code_length = new int[PROJECTFILE_MAX_FILE_NUM];
            public int[] code_name_length = new int[PROJECTFILE_MAX_FILE_NUM];
            public int[] code_part_number = new int[PROJECTFILE_MAX_FILE_NUM];
            /// <summary>
            /// Rows are files and columns are parts, so each of up to ten files can describe at
            /// most 512 parts. A used row is written in full, all 512 entries, whatever
            /// code_part_number holds.
            /// </summary>
            public uint[,] code_part_begin_addr = new uint[PROJECTFILE_MAX_FILE_NUM, 512];
            public int[,] code_part_length = new int[PROJECTFILE_MAX_FILE_NUM, 512];
            public byte opt_data_flag = 0;
            public int opt_name_length = 0;
            public int opt_data_length = 0;
            public byte erase_option = 0;
            public byte verify_option = 0;
            public byte FAP_Disable = 0;
            public byte FAP_Enable = 0;
            public byte reset_and_run_option = 0;
            public int BaudRate = 0;
            public int BootSwitch = 0;
            public int BootOption = 0;
            public byte spim_flag = 0;
            public byte[] spim_descriptor_name = new byte[PROJECTFILE_SPIMNAME_MAX_SIZE];
            public byte spim_remap = 0;
            public uint spim_da = 0;
            public uint spim_size = 0;
            /// <summary>
            /// In the serialised header each flag takes one byte, each password four bytes, and
            /// each ushort sector number two bytes.
            /// </summary>
            public byte slib_disable_flag = 0, slib_enable_flag = 0;
            public uint slib_disable_password = 0, slib_enable_password = 0;
            public ushort slib_startsector = 0, slib_startdatasector = 0, slib_endsector = 0;
            //预留1k扩展为
            public byte[] extend_bytes = new byte[PROJECTFILE_HEADER_EXTEND_LENGTH];
            //预留1k扩展为
        }

        /// <summary>
        /// Shared by the whole process and null until something assigns them.
        /// </summary>
        public static string ConfigFilePath;
        public static string strCurrentDir;
        public static string Language;

        /// <summary>
        /// The upper bound on code files per project. It sizes every per-file array in
        /// ProjectFileHeader and bounds the serialisation loops.
        /// </summary>
        public const int PROJECTFILE_MAX_FILE_NUM = 10;
        public const int PROJECTFILE_ONECODE_MAX_SIZE = 32;
        public const int PROJECTFILE_NAME_MAX_SIZE = 64;
        public const int PROJECTFILE_SPIMNAME_MAX_SIZE = 64;
        public const int PROJECTFILE_OPT_DATA_LENGTH = 48;
        public const int PROJECTFILE_MCU_NAME_LENGTH = 64;
        public const int PROJECTFILE_HEADER_EXTEND_LENGTH = 1024;
        /// <summary>
        /// The fields before extend_bytes actually occupy 41377 bytes. With the 1024 extension
        /// bytes, the writer fills 42401 bytes of the buffer.
        /// </summary>
        public const int PROJECTFILE_HEADER_VALID_LENGTH = 41378;
        /// <summary>
        /// Equals 42402: the size FileHeadStructToBytes allocates, and the only input length
        /// BytesToFileHeadStruct accepts.
        /// </summary>
        public const int PROJECTFILE_HEADER_LENGTH = (PROJECTFILE_HEADER_EXTEND_LENGTH + PROJECTFILE_HEADER_VALID_LENGTH);
        public const int PROJECTFILE_KEY_LENGTH = 24;
        public const int PROJECTFILE_CHECKSUM_LENGTH = 4;
        public const int USERSYSTEMDATA_LENGTH_403 = 48;
        public const int USERSYSTEMDATA_LENGTH_413 = 48;
        public const int USERSYSTEMDATA_LENGTH_415 = 32;
        /// <summary>
        /// These OTP values start at zero and, being static, hold one value for every caller in the
        /// process.
        /// </summary>
        public static UInt32 OTP_Data_Address = 0;
        public static int OTP_Data_Length = 0;
        public static UInt32 OTP_Lock_Address = 0;
        public static int OTP_Lock_Length = 0;

        /// <summary>
        /// The flash window runs from 0x08000000 to 0x080FFFFF, which is 1 MiB.
        /// </summary>
        public const uint ATCHIP_FLASH_BASE_ADDRESS = 0x8000000;
        public const uint ATCHIP_FLASH_MAX_SIZE = 0x100000;

        /// <summary>
        /// The SPIM window runs from 0x08400000 to 0x093FFFFF, which is 16 MiB and lies above the
        /// flash window.
        /// </summary>
        public const uint ATCHIP_SPIM_BASE_ADDRESS = 0x8400000;
        public const uint ATCHIP_SPIM_MAX_SIZE = 0x1000000;

        /// <summary>
        /// Every value fits in one byte, matching the single-byte ProjectFileHeader.mcu_serial.
        /// Both 0xFF and 0 are error values, so an all-ones or all-zero byte maps to an error
        /// series.
        /// </summary>
        public enum MCUSERIALS
        {
            AT32ErrorMCU1 = 0XFF,
            AT32ErrorMCU2 = 0,
            AT32F403_1 = 1,
            AT32F403_2 = 2,
            AT32F413 = 4,
            AT32F415 = 5,
            AT32F403A = 7,
            AT32F407 = 8,
            AT32F421 = 9,
            AT32F435 = 13,
            AT32F437 = 14,
            AT32F425 = 15,
            AT32L021 = 16,
            AT32WB415 = 17,
            AT32F423 = 18,
            AT32F405 = 19,
            AT32F402 = 20,
            AT32F455 = 21,
            AT32F456 = 22,
            AT32F457 = 23,
            AT32A403A = 24,
            AT32M412 = 25,
            AT32M416 = 26,
            AT32G412 = 28,
            AT32A423 = 29,
            AT32F490 = 30,
            AT32F422 = 33,
            AT32F426 = 34,
            AT32F403E = 35,
            AT32F407E = 36
        };

        public enum OTPDATATYPE
        {
            OTP_DATA_AREA,
            OTP_LOCK_AREA
        };

        public enum INTERFACE_TYPE
        {
            UART,
            DFU,
            I2C,
            CAN
        };

        public static bool ShowVersionUpgradeBox = true;


        /// <summary>
        /// Converts value in the given base; Convert.ToInt32 accepts base 2, 8, 10 or 16. Any
        /// failure (an unsupported base, a bad digit or overflow) returns 0, which callers cannot
        /// tell apart from a real "0". In base 16 a "0x" prefix is accepted and eight digits wrap
        /// as two's complement: "1A" gives 26, and "FFFFFFFF" gives -1.
        /// </summary>
        public static int StringToInt32(string value, int fromBase)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            try
            {
                return System.Convert.ToInt32(value, fromBase);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Follows the same lenient rules, unsigned. "FFFFFFFF" in base 16 gives 4294967295, while
        /// "-1" in base 10 overflows and returns 0.
        /// </summary>
        public static uint StringToUInt32(string value, int fromBase)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            try
            {
                return System.Convert.ToUInt32(value, fromBase);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Parses with the caller's NumberStyles under the current culture. With
        /// NumberStyles.HexNumber, "1A" gives 26, but "0x1A" fails and returns 0 because that style
        /// takes no prefix. Overflow, a bad format and an invalid style all return 0.
        /// </summary>
        public static int IntParse(string value, System.Globalization.NumberStyles style)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            try
            {
                return int.Parse(value, style);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Parses decimal with the default integer style, which allows surrounding white space and
        /// a leading sign. Input such as "12.5" or "1e3" fails and returns 0.
        /// </summary>
        public static int IntParse(string value)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            try
            {
                return int.Parse(value);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// Shortens a backslash-separated path to at most maxLen characters. It first replaces
        /// directories with "..", working from the one just above the file back toward the root,
        /// and then cuts the front of the file name. Paths shorter than maxLen come back unchanged;
        /// a path that stays too long once the whole file name is cut comes back in that form.
        /// </summary>
        public static string FilePathLengthProcess(string filePath, int maxLen)
        {
            if (string.IsNullOrEmpty(filePath))
                return string.Empty;
            // A path exactly maxLen long passes this test, but the loop condition below is false
            // at once, so it also comes back unchanged.
            if (filePath.Length < maxLen)
                return filePath;

            string dirPath = filePath;
            // Splits on backslash only. A path written with forward slashes becomes one segment,
            // so the loop below never runs and the path comes back whole even when too long.
            string[] tempDirNames = dirPath.Split('\\');
            // Counts segments from the end. The value 2 selects the directory just above the file
            // name, and each pass moves one step toward the root. Index 0, such as a drive "C:",
            // is never replaced, because when omitWords reaches the segment count the file-name
            // branch runs instead.
            int omitWords = 2;
            // Stops as soon as the rebuilt path fits, or after the file-name pass, whichever comes
            // first.
            while (dirPath.Length > maxLen && omitWords <= tempDirNames.Count())
            {
                // Recomputed each pass from the path rebuilt in the previous pass.
                int cutLen = dirPath.Length - maxLen;
                // Once every directory before the first segment has been replaced, the file name
                // itself is cut. cutLen + 2 characters are dropped to leave room for the ".."
                // prefix, or the whole name when it is shorter. For "C:\aa\bb\f.bin" with maxLen
                // 12, two passes give "C:\..\..\f.bin", and the third gives "C:\..\..\..n".
                if (omitWords == tempDirNames.Count())
                {
                    tempDirNames[tempDirNames.Count() - 1] = tempDirNames[tempDirNames.Count() - 1].Substring(Math.Min(cutLen + 2, tempDirNames[tempDirNames.Count() - 1].Length));
                    tempDirNames[tempDirNames.Count() - 1] = ".." + tempDirNames[tempDirNames.Count() - 1];
                }
                else
                {
                    // A directory becomes ".." whatever its length, so each pass saves that
                    // segment's length minus two.
                    tempDirNames[tempDirNames.Count() - omitWords] = "..";
                }

                // Rejoins all segments with a backslash between each pair and none at the end.
                dirPath = string.Empty;
                for (int loop = 0; loop < tempDirNames.Count(); loop++)
                {
                    if (loop + 1 == tempDirNames.Count())
                    {
                        dirPath += tempDirNames[loop];
                    }
                    else
                    {
                        dirPath += tempDirNames[loop] + "\\";
                    }
                }
                omitWords++;
            }
            return dirPath;
        }

        /// <summary>
        /// Cuts the trimmed string into consecutive pieces of the given length, with the last piece
        /// holding what remains: "ABCDE" with length 2 gives "AB", "CD" and "E". Leading and
        /// trailing white space is dropped first, so an all-space string gives an empty list, while
        /// inner spaces are kept. A null source throws NullReferenceException. The pieces come back
        /// as strings in a non-generic ArrayList.
        /// </summary>
        public static System.Collections.ArrayList SplitLength(string sourceString, int length)
        {
            System.Collections.ArrayList array = new System.Collections.ArrayList();
            for (int i = 0; i < sourceString.Trim().Length; i = i + length)
            {
                // Takes a full piece while at least length characters remain from i; otherwise it
                // takes the tail.
                if (((sourceString.Trim().Length - i) >= length))
                {
                    array.Add(sourceString.Trim().Substring(i, length));
                }
                else
                {
                    array.Add(sourceString.Trim().Substring(i, sourceString.Trim().Length - i));
                }
            }

            return array;
        }

        /// <summary>
        /// Because of the "*", the empty string passes, so "" returns true. A null argument makes
        /// Regex.IsMatch throw ArgumentNullException. "$" also matches just before one final
        /// newline, so "AB\n" passes.
        /// </summary>
        public static bool IsHexadecimal(string str)
        {
            string strRegex = "^[a-fA-F0-9]*$";
            return Regex.IsMatch(str, strRegex);
        }

        /// <summary>
        /// Follows the same rules as IsHexadecimal but accepts any ASCII letter or digit.
        /// </summary>
        public static bool IsLettersAndNumbers(string str)
        {
            string strRegex = "^[a-zA-Z0-9]*$";
            return Regex.IsMatch(str, strRegex);
        }

        /// <summary>
        /// Accepts ASCII digits only, with no sign or separator: "-1" fails, and "" passes.
        /// </summary>
        public static bool IsNumbers(string str)
        {
            string strRegex = "^[0-9]*$";
            return Regex.IsMatch(str, strRegex);
        }

        /// <summary>
        /// Uses the same pattern as IsLettersAndNumbers, so it gives the same result for every
        /// input.
        /// </summary>
        public static bool StrIsLettersOrNumbers(string value)
        {
            string pattern = @"^[a-zA-Z0-9]*$";
            if (Regex.IsMatch(value, pattern))
            {
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true when no part of newFileInfo overlaps any part of the other files in the
        /// list. On the first overlap it returns false and sets fileName to that file's
        /// FileName. A null list counts as no clash.
        /// </summary>
        public static bool MultiFileDownloadAddrClashCheck(SFileInfo newFileInfo, List<SFileInfo> listFileInfo, out string fileName, int currentIndex = -1)
        {
            // Set up front so that fileName is empty on every path that returns true.
            fileName = string.Empty;
            UInt32 oldStartAddr = 0, oldEndAddr = 0;
            UInt32 newStartAddr = 0, newEndAddr = 0;
            if (listFileInfo == null)
                return true;

            // Compares every part of newFileInfo with every part of every other entry, so the work
            // grows with the product of the part counts. An empty list returns true.
            for (int loopOld = 0; loopOld < listFileInfo.Count; ++loopOld)
            {
                // Skips the list entry at currentIndex, so a file that is already in the list can
                // be checked without clashing with itself. The default -1 matches no index.
                if (loopOld == currentIndex)
                    continue;

                SFileInfo oldFileInfo = listFileInfo[loopOld];
                for (int oldPartIndex = 0; oldPartIndex < oldFileInfo.partInfo.Count; oldPartIndex++)
                {
                    oldStartAddr = oldFileInfo.partInfo[oldPartIndex].PartStartAddress;
                    oldEndAddr = oldFileInfo.partInfo[oldPartIndex].PartEndAddress;
                    for (int newPartIndex = 0; newPartIndex < newFileInfo.partInfo.Count; newPartIndex++)
                    {
                        newStartAddr = newFileInfo.partInfo[newPartIndex].PartStartAddress;
                        newEndAddr = newFileInfo.partInfo[newPartIndex].PartEndAddress;
                        // The comparisons count PartEndAddress as inside the range. With an old
                        // part at 0x08000000–0x08000FFF, a new part starting at 0x08000FFF
                        // clashes, but one starting at 0x08001000 does not.
                        if ((newStartAddr >= oldStartAddr) && (newStartAddr <= oldEndAddr))
                        {
                            fileName = oldFileInfo.FileName;
                            return false;
                        }
                        if ((newEndAddr >= oldStartAddr) && (newEndAddr <= oldEndAddr))
                        {
                            fileName = oldFileInfo.FileName;
                            return false;
                        }
                        // Catches a new part that fully surrounds an old one, where neither new
                        // endpoint falls inside the old range.
                        if ((oldStartAddr >= newStartAddr) && (oldStartAddr <= newEndAddr))
                        {
                            fileName = oldFileInfo.FileName;
                            return false;
                        }
                        if ((oldEndAddr >= newStartAddr) && (oldEndAddr <= newEndAddr))
                        {
                            fileName = oldFileInfo.FileName;
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Serialises the header big-endian, most significant byte first, into a zero-filled buffer
        /// of PROJECTFILE_HEADER_LENGTH bytes. Field order here must match BytesToFileHeadStruct
        /// exactly.
        /// </summary>
        public static byte[] FileHeadStructToBytes(ProjectFileHeader structObj)
        {
            int index = 0;
            // Allocated zero-filled, so every skipped slot and the final byte at index 42401 are
            // zero in the output.
            byte[] configValue = new byte[ShareParameter.PROJECTFILE_HEADER_LENGTH];
            // Each multi-byte value goes out most significant byte first, and the (byte) cast
            // keeps only the low eight bits of each shift: 0x12345678 becomes 12 34 56 78.
            configValue[index++] = (byte)(structObj.file_version >> 24);
            configValue[index++] = (byte)(structObj.file_version >> 16);
            configValue[index++] = (byte)(structObj.file_version >> 8);
            configValue[index++] = (byte)(structObj.file_version);

            configValue[index++] = structObj.mcu_serial;

            configValue[index++] = (byte)(structObj.mcu_Pid >> 24);
            configValue[index++] = (byte)(structObj.mcu_Pid >> 16);
            configValue[index++] = (byte)(structObj.mcu_Pid >> 8);
            configValue[index++] = (byte)(structObj.mcu_Pid);

            // Name arrays are copied byte for byte at their full fixed length, with no length
            // prefix or terminator.
            for (int loop = 0; loop < ShareParameter.PROJECTFILE_MCU_NAME_LENGTH; ++loop)
                configValue[index++] = structObj.mcu_target_name[loop];

            for (int loop = 0; loop < ShareParameter.PROJECTFILE_NAME_MAX_SIZE; ++loop)
                configValue[index++] = structObj.project_descriptor_name[loop];

            configValue[index++] = (byte)(structObj.code_number >> 24);
            configValue[index++] = (byte)(structObj.code_number >> 16);
            configValue[index++] = (byte)(structObj.code_number >> 8);
            configValue[index++] = (byte)(structObj.code_number);

            // Each per-file array takes a fixed ten slots of four bytes. Slots at or beyond
            // code_number are stepped over with index += 4, so later offsets never depend on the
            // file count. With code_number 3, slots 3 to 9 stay zero.
            for (int loop = 0; loop < PROJECTFILE_MAX_FILE_NUM; ++loop)
            {
                if (loop < structObj.code_number)
                {
                    configValue[index++] = (byte)(structObj.code_begin_addr[loop] >> 24);
                    configValue[index++] = (byte)(structObj.code_begin_addr[loop] >> 16);
                    configValue[index++] = (byte)(structObj.code_begin_addr[loop] >> 8);
                    configValue[index++] = (byte)(structObj.code_begin_addr[loop]);
                }
                else
                {
                    index += 4;
                }
            }

            for (int loop = 0; loop < PROJECTFILE_MAX_FILE_NUM; ++loop)
            {
                if (loop < structObj.code_number)
                {
                    configValue[index++] = (byte)(structObj.code_length[loop] >> 24);
                    configValue[index++] = (byte)(structObj.code_length[loop] >> 16);
                    configValue[index++] = (byte)(structObj.code_length[loop] >> 8);
                    configValue[index++] = (byte)(structObj.code_length[loop]);
                }
                else
                {
                    index += 4;
                }
            }
            for (int loop = 0; loop < PROJECTFILE_MAX_FILE_NUM; ++loop)
            {
                if (loop < structObj.code_number)
                {
                    configValue[index++] = (byte)(structObj.code_name_length[loop] >> 24);
                    configValue[index++] = (byte)(structObj.code_name_length[loop] >> 16);
                    configValue[index++] = (byte)(structObj.code_name_length[loop] >> 8);
                    configValue[index++] = (byte)(structObj.code_name_length[loop]);
                }
                else
                {
                    index += 4;
                }
            }
            for (int loop = 0; loop < PROJECTFILE_MAX_FILE_NUM; ++loop)
            {
                if (loop < structObj.code_number)
                {
                    configValue[index++] = (byte)(structObj.code_part_number[loop] >> 24);
                    configValue[index++] = (byte)(structObj.code_part_number[loop] >> 16);
                    configValue[index++] = (byte)(structObj.code_part_number[loop] >> 8);
                    configValue[index++] = (byte)(structObj.code_part_number[loop]);
                }
                else
                {
                    index += 4;
                }
            }

            // A used file writes all 512 part addresses, which is 2048 bytes, and an unused one
            // skips those 2048 bytes. Each of the two part tables therefore always spans 20480
            // bytes.
            for (int loopArray = 0; loopArray < PROJECTFILE_MAX_FILE_NUM; loopArray++)
            {
                if (loopArray < structObj.code_number)
                {
                    for (int cntNum = 0; cntNum < 512; ++cntNum)
                    {
                        configValue[index++] = (byte)(structObj.code_part_begin_addr[loopArray, cntNum] >> 24);
                        configValue[index++] = (byte)(structObj.code_part_begin_addr[loopArray, cntNum] >> 16);
                        configValue[index++] = (byte)(structObj.code_part_begin_addr[loopArray, cntNum] >> 8);
                        configValue[index++] = (byte)(structObj.code_part_begin_addr[loopArray, cntNum]);
                    }
                }
                else
                {
                    index += 4 * 512;
                }
            }
            for (int loopArray = 0; loopArray < PROJECTFILE_MAX_FILE_NUM; loopArray++)
            {
                if (loopArray < structObj.code_number)
                {
                    for (int cntNum = 0; cntNum < 512; ++cntNum)
                    {
                        configValue[index++] = (byte)(structObj.code_part_length[loopArray, cntNum] >> 24);
                        configValue[index++] = (byte)(structObj.code_part_length[loopArray, cntNum] >> 16);
                        configValue[index++] = (byte)(structObj.code_part_length[loopArray, cntNum] >> 8);
                        configValue[index++] = (byte)(structObj.code_part_length[loopArray, cntNum]);
                    }
                }
                else
                {
                    index += 4 * 512;
                }

            }

            // Every field from here on has a fixed offset. The option block starts at byte 41261:
            // 141 bytes of leading fields, 160 bytes of per-file slots and 40960 bytes of part
            // tables.
            configValue[index++] = structObj.opt_data_flag;
            configValue[index++] = (byte)(structObj.opt_name_length >> 24);
            configValue[index++] = (byte)(structObj.opt_name_length >> 16);
            configValue[index++] = (byte)(structObj.opt_name_length >> 8);
            configValue[index++] = (byte)(structObj.opt_name_length);
            configValue[index++] = (byte)(structObj.opt_data_length >> 24);
            configValue[index++] = (byte)(structObj.opt_data_length >> 16);
            configValue[index++] = (byte)(structObj.opt_data_length >> 8);
            configValue[index++] = (byte)(structObj.opt_data_length);

            configValue[index++] = structObj.erase_option;
            configValue[index++] = structObj.verify_option;
            configValue[index++] = structObj.FAP_Disable;
            configValue[index++] = structObj.FAP_Enable;
            configValue[index++] = structObj.reset_and_run_option;

            // BaudRate, BootSwitch and BootOption are signed. A negative value is written as its
            // two's-complement bytes, and BytesToFileHeadStruct rebuilds the same value.
            configValue[index++] = (byte)(structObj.BaudRate >> 24);
            configValue[index++] = (byte)(structObj.BaudRate >> 16);
            configValue[index++] = (byte)(structObj.BaudRate >> 8);
            configValue[index++] = (byte)(structObj.BaudRate);

            configValue[index++] = (byte)(structObj.BootSwitch >> 24);
            configValue[index++] = (byte)(structObj.BootSwitch >> 16);
            configValue[index++] = (byte)(structObj.BootSwitch >> 8);
            configValue[index++] = (byte)(structObj.BootSwitch);

            configValue[index++] = (byte)(structObj.BootOption >> 24);
            configValue[index++] = (byte)(structObj.BootOption >> 16);
            configValue[index++] = (byte)(structObj.BootOption >> 8);
            configValue[index++] = (byte)(structObj.BootOption);

            configValue[index++] = structObj.spim_flag;
            for (int loop = 0; loop < ShareParameter.PROJECTFILE_SPIMNAME_MAX_SIZE; ++loop)
                configValue[index++] = structObj.spim_descriptor_name[loop];
            configValue[index++] = structObj.spim_remap;
            configValue[index++] = (byte)(structObj.spim_da >> 24);
            configValue[index++] = (byte)(structObj.spim_da >> 16);
            configValue[index++] = (byte)(structObj.spim_da >> 8);
            configValue[index++] = (byte)(structObj.spim_da);
            configValue[index++] = (byte)(structObj.spim_size >> 24);
            configValue[index++] = (byte)(structObj.spim_size >> 16);
            configValue[index++] = (byte)(structObj.spim_size >> 8);
            configValue[index++] = (byte)(structObj.spim_size);

            configValue[index++] = structObj.slib_disable_flag;
            configValue[index++] = (byte)(structObj.slib_disable_password >> 24);
            configValue[index++] = (byte)(structObj.slib_disable_password >> 16);
            configValue[index++] = (byte)(structObj.slib_disable_password >> 8);
            configValue[index++] = (byte)(structObj.slib_disable_password);
            configValue[index++] = structObj.slib_enable_flag;
            configValue[index++] = (byte)(structObj.slib_enable_password >> 24);
            configValue[index++] = (byte)(structObj.slib_enable_password >> 16);
            configValue[index++] = (byte)(structObj.slib_enable_password >> 8);
            configValue[index++] = (byte)(structObj.slib_enable_password);
            // The three sector numbers are ushort, so each takes two bytes.
            configValue[index++] = (byte)(structObj.slib_startsector >> 8);
            configValue[index++] = (byte)(structObj.slib_startsector);
            configValue[index++] = (byte)(structObj.slib_startdatasector >> 8);
            configValue[index++] = (byte)(structObj.slib_startdatasector);
            configValue[index++] = (byte)(structObj.slib_endsector >> 8);
            configValue[index++] = (byte)(structObj.slib_endsector);

            // Fills bytes 41377 to 42400, leaving the last buffer byte unwritten.
            for (int cntNum = 0; cntNum < PROJECTFILE_HEADER_EXTEND_LENGTH; ++cntNum)
                configValue[index++] = structObj.extend_bytes[cntNum];

            return configValue;
        }

        /// <summary>
        /// Reverses FileHeadStructToBytes, reading each field at the offset the writer used. Only
        /// the buffer length is checked: any length other than 42402 returns null, and a null array
        /// throws NullReferenceException on Length. The contents are not checked, so a stored
        /// code_number above ten simply fills all ten slots.
        /// </summary>
        public static ProjectFileHeader BytesToFileHeadStruct(byte[] configValue)
        {
            if (configValue.Length != ShareParameter.PROJECTFILE_HEADER_LENGTH)
                return null;

            int index = 0;
            ProjectFileHeader structObj = new ProjectFileHeader();
            // The fields of a new header start at zero, so adding the shifted bytes builds the
            // value: bytes 00 00 01 02 give 258.
            structObj.file_version += (UInt32)(configValue[index++] << 24);
            structObj.file_version += (UInt32)(configValue[index++] << 16);
            structObj.file_version += (UInt32)(configValue[index++] << 8);
            structObj.file_version += (configValue[index++]);

            structObj.mcu_serial = configValue[index++];

            structObj.mcu_Pid += (UInt32)(configValue[index++] << 24);
            structObj.mcu_Pid += (UInt32)(configValue[index++] << 16);
            structObj.mcu_Pid += (UInt32)(configValue[index++] << 8);
            structObj.mcu_Pid += (configValue[index++]);

            for (int loop = 0; loop < ShareParameter.PROJECTFILE_MCU_NAME_LENGTH; ++loop)
                structObj.mcu_target_name[loop] = (configValue[index++]);

            for (int loop = 0; loop < ShareParameter.PROJECTFILE_NAME_MAX_SIZE; ++loop)
                structObj.project_descriptor_name[loop] = configValue[index++];

            structObj.code_number += (UInt32)(configValue[index++] << 24);
            structObj.code_number += (UInt32)(configValue[index++] << 16);
            structObj.code_number += (UInt32)(configValue[index++] << 8);
            structObj.code_number += (configValue[index++]);

            // Slots at or beyond the code_number just read are stepped over and stay zero,
            // whatever bytes the buffer holds there.
            for (int loop = 0; loop < PROJECTFILE_MAX_FILE_NUM; ++loop)
            {
                if (loop < structObj.code_number)
                {
                    structObj.code_begin_addr[loop] += (UInt32)(configValue[index++] << 24);
                    structObj.code_begin_addr[loop] += (UInt32)(configValue[index++] << 16);
                    structObj.code_begin_addr[loop] += (UInt32)(configValue[index++] << 8);
                    structObj.code_begin_addr[loop] += (configValue[index++]);
                }
                else
                {
                    index += 4;
                }
            }

            for (int loop = 0; loop < PROJECTFILE_MAX_FILE_NUM; ++loop)
            {
                if (loop < structObj.code_number)
                {
                    // code_length is an int. A top byte of 0x80 or more makes the shift by 24
                    // negative, and the sum is the same two's-complement value the writer split
                    // up.
                    structObj.code_length[loop] += (configValue[index++] << 24);
                    structObj.code_length[loop] += (configValue[index++] << 16);
                    structObj.code_length[loop] += (configValue[index++] << 8);
                    structObj.code_length[loop] += (configValue[index++]);
                }
                else
                {
                    index += 4;
                }
            }

            for (int loop = 0; loop < PROJECTFILE_MAX_FILE_NUM; ++loop)
            {
                if (loop < structObj.code_number)
                {
                    structObj.code_name_length[loop] += (configValue[index++] << 24);
                    structObj.code_name_length[loop] += (configValue[index++] << 16);
                    structObj.code_name_length[loop] += (configValue[index++] << 8);
                    structObj.code_name_length[loop] += (configValue[index++]);
                }
                else
                {
                    index += 4;
                }
            }

            for (int loop = 0; loop < PROJECTFILE_MAX_FILE_NUM; ++loop)
            {
                if (loop < structObj.code_number)
                {
                    structObj.code_part_number[loop] += (configValue[index++] << 24);
                    structObj.code_part_number[loop] += (configValue[index++] << 16);
                    structObj.code_part_number[loop] += (configValue[index++] << 8);
                    structObj.code_part_number[loop] += (configValue[index++]);
                }
                else
                {
                    index += 4;
                }
            }

            // Reads the part tables for used files only. Unused rows skip 2048 bytes each and stay
            // zero, matching the writer's fixed 20480-byte tables.
            for (int loopArray = 0; loopArray < PROJECTFILE_MAX_FILE_NUM; loopArray++)
            {
                if (loopArray < structObj.code_number)
                {
                    for (int cntNum = 0; cntNum < 512; ++cntNum)
                    {
                        structObj.code_part_begin_addr[loopArray, cntNum] += (UInt32)(configValue[index++] << 24);
                        structObj.code_part_begin_addr[loopArray, cntNum] += (UInt32)(configValue[index++] << 16);
                        structObj.code_part_begin_addr[loopArray, cntNum] += (UInt32)(configValue[index++] << 8);
                        structObj.code_part_begin_addr[loopArray, cntNum] += (configValue[index++]);
                    }
                }
                else
                {
                    index += 4 * 512;
                }
            }
            for (int loopArray = 0; loopArray < PROJECTFILE_MAX_FILE_NUM; loopArray++)
            {
                if (loopArray < structObj.code_number)
                {
                    for (int cntNum = 0; cntNum < 512; ++cntNum)
                    {
                        structObj.code_part_length[loopArray, cntNum] += (configValue[index++] << 24);
                        structObj.code_part_length[loopArray, cntNum] += (configValue[index++] << 16);
                        structObj.code_part_length[loopArray, cntNum] += (configValue[index++] << 8);
                        structObj.code_part_length[loopArray, cntNum] += (configValue[index++]);
                    }
                }
                else
                {
                    index += 4 * 512;
                }

            }

            // The option block starts here, at byte 41261, as in the writer.
            structObj.opt_data_flag = (configValue[index++]);
            structObj.opt_name_length += (configValue[index++] << 24);
            structObj.opt_name_length += (configValue[index++] << 16);
            structObj.opt_name_length += (configValue[index++] << 8);
            structObj.opt_name_length += (configValue[index++]);
            structObj.opt_data_length += (configValue[index++] << 24);
            structObj.opt_data_length += (configValue[index++] << 16);
            structObj.opt_data_length += (configValue[index++] << 8);
            structObj.opt_data_length += (configValue[index++]);

            structObj.erase_option = (configValue[index++]);
            structObj.verify_option = (configValue[index++]);
            structObj.FAP_Disable = (configValue[index++]);
            structObj.FAP_Enable = (configValue[index++]);
            structObj.reset_and_run_option = (configValue[index++]);

            structObj.BaudRate += (configValue[index++] << 24);
            structObj.BaudRate += (configValue[index++] << 16);
            structObj.BaudRate += (configValue[index++] << 8);
            structObj.BaudRate += (configValue[index++]);

            structObj.BootSwitch += (configValue[index++] << 24);
            structObj.BootSwitch += (configValue[index++] << 16);
            structObj.BootSwitch += (configValue[index++] << 8);
            structObj.BootSwitch += (configValue[index++]);

            structObj.BootOption += (configValue[index++] << 24);
            structObj.BootOption += (configValue[index++] << 16);
            structObj.BootOption += (configValue[index++] << 8);
            structObj.BootOption += (configValue[index++]);

            structObj.spim_flag = configValue[index++];
            for (int loop = 0; loop < ShareParameter.PROJECTFILE_SPIMNAME_MAX_SIZE; ++loop)
                structObj.spim_descriptor_name[loop] = configValue[index++];
            structObj.spim_remap = configValue[index++];
            structObj.spim_da += (UInt32)(configValue[index++] << 24);
            structObj.spim_da += (UInt32)(configValue[index++] << 16);
            structObj.spim_da += (UInt32)(configValue[index++] << 8);
            structObj.spim_da += (configValue[index++]);
            structObj.spim_size += (UInt32)(configValue[index++] << 24);
            structObj.spim_size += (UInt32)(configValue[index++] << 16);
            structObj.spim_size += (UInt32)(configValue[index++] << 8);
            structObj.spim_size += (configValue[index++]);

            structObj.slib_disable_flag = configValue[index++];
            structObj.slib_disable_password += (UInt32)(configValue[index++] << 24);
            structObj.slib_disable_password += (UInt32)(configValue[index++] << 16);
            structObj.slib_disable_password += (UInt32)(configValue[index++] << 8);
            structObj.slib_disable_password += (configValue[index++]);
            structObj.slib_enable_flag = configValue[index++];
            structObj.slib_enable_password += (UInt32)(configValue[index++] << 24);
            structObj.slib_enable_password += (UInt32)(configValue[index++] << 16);
            structObj.slib_enable_password += (UInt32)(configValue[index++] << 8);
            structObj.slib_enable_password += (configValue[index++]);
            // The high byte shifted by 8 fits in a ushort, and adding the low byte completes the
            // sector number.
            structObj.slib_startsector += (ushort)(configValue[index++] << 8);
            structObj.slib_startsector += (configValue[index++]);
            structObj.slib_startdatasector += (ushort)(configValue[index++] << 8);
            structObj.slib_startdatasector += (configValue[index++]);
            structObj.slib_endsector += (ushort)(configValue[index++] << 8);
            structObj.slib_endsector += (configValue[index++]);

            // Reads up to byte 42400 and does not read the buffer's last byte.
            for (int cntNum = 0; cntNum < PROJECTFILE_HEADER_EXTEND_LENGTH; ++cntNum)
                structObj.extend_bytes[cntNum] = (configValue[index++]);

            return structObj;
        }
    }
}
