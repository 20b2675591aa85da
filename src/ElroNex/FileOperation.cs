/*
 * Loads firmware images in Intel HEX, Motorola S-record or raw binary form into an SFileInfo,
 * cutting the data into address-contiguous parts of at most 65536 bytes each, held in partInfo.
 * OpenFile picks a loader from the path's last three or four characters. Each loader checks
 * existence and suffix again, so it can also be called directly. All three loaders follow the same
 * pattern. Bytes of the current part gather in a 64 KiB buffer with a running byte sum. When a
 * part ends, its start, size, end, data and checksum go into the last partInfo entry, and its sum
 * is added to the file checksum.
 */
using System;
using System.Collections;
using System.IO;
using System.Text.RegularExpressions;
using RenvaTix;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ElroNex
{
    /// <summary>
    /// Holds only constants and static methods, so each call keeps its working state in the
    /// loader's own locals.
    /// </summary>
    class FileOperation
    {
        /// <summary>
        /// Return codes used by all four Open methods; the XML comments on each method list the
        /// same numbers.
        /// </summary>
        public const int FILE_OPERATION_SUCCESS = 0;

        /// <summary>
        /// Nonzero codes mean failure; the caller tells them apart by value.
        /// </summary>
        public const int FILE_OPEN_NOT_EXISTS_ERROR = 1;
        /// <summary>
        /// Returned when the file has no lines or bytes, or when parsing ends with no part created.
        /// </summary>
        public const int FILE_OPEN_EMPTY_ERROR = 2;
        /// <summary>
        /// Returned for an unknown suffix and for any exception caught inside a loader, so an index
        /// or parse failure anywhere in the content also lands here.
        /// </summary>
        public const int FILE_OPEN_FORMAT_ERROR = 3;

        /// <summary>
        /// 打开文件
        /// </summary>
        /// <param name="tempFileinfo">输入文件参数</param>
        /// <returns>0成功、1文件不存在、2文件为空、3文件格式错误</returns>
        public static int OpenFile(ref SFileInfo tempFileinfo)
        {
            // out_result only carries the chosen loader's code; an unknown suffix returns
            // directly.
            int out_result = 0;
            // Dispatch compares the raw last three or four characters of the path, uppercased,
            // with no dot required, so a path ending "xhex" also goes to the HEX loader. A path
            // shorter than four characters can make Substring throw here, where no catch applies.
            string check_ender = tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 3, 3).ToUpper();
            if (check_ender == "HEX" ||
                tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 4, 4).ToUpper() == "HENC")
            {
                // HEX and HENC share one loader, and the content is parsed the same way whatever
                // the suffix.
                out_result = OpenFile_Hex(ref tempFileinfo);
            }
            else if (tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 4, 4).ToUpper() == "SREC" ||
                tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 3, 3).ToUpper() == "S19" ||
                tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 4, 4).ToUpper() == "SENC")
            {
                // SREC, S19 and SENC go to the S-record loader.
                out_result = OpenFile_MotorolaS(ref tempFileinfo);
            }
            else if (tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 3, 3).ToUpper() == "BIN"||
                tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 4, 4).ToUpper() == "BENC")
            {
                // BIN and BENC are read as raw bytes.
                out_result = OpenFile_Bin(ref tempFileinfo);
            }
            else
            {
                return FILE_OPEN_FORMAT_ERROR;
            }
            return out_result;
        }


        /// <summary>
        /// 打开HEX文件
        /// </summary>
        /// <param name="tempFileinfo">输入文件参数</param>
        /// <returns>0成功、1文件不存在、2文件为空、3文件格式错误</returns>
        public static int OpenFile_Hex(ref SFileInfo tempFileinfo)
        {
            // Existence is checked before the try block, so a missing file yields code 1 rather
            // than 3.
            if (!File.Exists(tempFileinfo.FilePath))
            {
                return FILE_OPEN_NOT_EXISTS_ERROR; //文件不存在
            }
            // Repeats the suffix test from OpenFile so that direct callers get the same rejection.
            if (tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 3, 3).ToUpper() != "HEX" &&
                tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 4, 4).ToUpper() != "HENC") //文档格式错误
            {
                return FILE_OPEN_FORMAT_ERROR;
            }
            try
            {
                // arrayListData is reused for each data record's byte strings. curAddress holds
                // the current part's start as eight hex digits and stays empty until the first
                // part is opened.
                ArrayList arrayListData = new ArrayList();
                string curAddress = "";
                // tempCheck sums the data bytes of the open part; wholeCheck collects the sum of
                // every closed part for Filechecksum.
                int tempCheck = 0;
                int wholeCheck = 0;
                // Any earlier result is cleared here. Because tempFileinfo is passed by ref, a
                // later failure leaves the caller holding this cleared or partly built list.
                if (tempFileinfo.partInfo == null)
                {
                    tempFileinfo.partInfo = new List<HEXFILEPARTINFO>();
                }
                else
                {
                    tempFileinfo.partInfo.Clear();
                }
                // Holds the bytes of the part being built; tempNums counts them and is also the
                // next write index. A part that grew past 65536 bytes would index out of range,
                // and the catch would report it as a format error.
                byte[] tempDatas = new byte[65536];
                int tempNums = 0;
                // Each non-empty line is read in Intel HEX layout ':LLAAAATT…CC': characters 1-2
                // are the byte count, 3-6 the 16-bit offset and 7-8 the record type.
                string[] allLines = File.ReadAllLines(tempFileinfo.FilePath);
                // ReadAllLines gives an empty array for a zero-length file.
                if (allLines == null || allLines.Length == 0)
                {
                    return FILE_OPEN_EMPTY_ERROR;
                }
                // totalAddress is the upper 16 address bits from the latest 04 record, shifted
                // left by 16. totalCount is a data record's 16-bit offset. sectionLength counts
                // the open part's bytes for its end address.
                int totalCount = 0;
                uint totalAddress = 0;
                int sectionLength = 0;
                uint nextAddress = 0;

                //检查第一行必须为04记录
                if (allLines[0].Substring(7, 2) != "04")
                {
                    // An empty or short first line makes Substring throw before this test, and it
                    // also ends as a format error through the catch.
                    return FILE_OPEN_FORMAT_ERROR;
                }

                // Blank lines are skipped. Record types other than 00, 01 and 04 match no branch
                // and are ignored.
                for (int allLinesIndex = 0; allLinesIndex < allLines.Length; allLinesIndex++)
                {
                    if (!string.IsNullOrEmpty(allLines[allLinesIndex]))
                    {
                        if (allLines[allLinesIndex].Substring(7, 2) == "04")
                        {
                            // Characters 9-12 are the two data bytes of the 04 record. For
                            // example, ':020000040800F2' gives 0x0800 * 65536 = 0x08000000.
                            totalAddress = Convert.ToUInt32(ShareParameter.StringToInt32(allLines[allLinesIndex].Substring(9, 4), 16) * Math.Pow(2, 16));

                            // Looks ahead for the first data record after this 04 record and takes
                            // its offset. The new part then starts at that record's address, so
                            // the gap test on that record passes instead of opening a second part.
                            // Another 04 record reached before any data record makes the file
                            // invalid. If no data record follows, totalCount keeps its previous
                            // value.
                            for (int lineOffset = 1; lineOffset < allLines.Length - allLinesIndex; lineOffset++)
                            {
                                if (!string.IsNullOrEmpty(allLines[allLinesIndex + lineOffset]))
                                {
                                    if (allLines[allLinesIndex + lineOffset].Substring(7, 2) == "00")
                                    {
                                        totalCount = ShareParameter.StringToInt32(allLines[allLinesIndex + lineOffset].Substring(3, 4), 16);
                                        break;
                                    }
                                    else if (allLines[allLinesIndex + lineOffset].Substring(7, 2) == "04")
                                    {
                                        return FILE_OPEN_FORMAT_ERROR;
                                    }
                                }
                            }

                            // Closes the part that was open before this 04 record. The start is
                            // re-parsed from curAddress, the size is tempNums, the buffer is
                            // copied into the entry's pData, and the end is start plus
                            // sectionLength minus one, e.g. start 0x08000000 with 0x100 bytes ends
                            // at 0x080000FF. The part's sum then moves into wholeCheck and both
                            // counters reset. The same closing steps recur at 01 records, at
                            // address gaps and after a data record on the last line.
                            if (tempFileinfo.partInfo.Count > 0)
                            {
                                if (curAddress == string.Empty)
                                {
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = 0;
                                }
                                else
                                {
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                                }
                                tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartSize = tempNums;
                                Array.Copy(tempDatas, tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].pData, tempNums);
                                tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartEndAddress = (uint)(tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress + sectionLength - 1);
                                tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartChecksum = tempCheck;

                                // wholeCheck is the plain int sum of all data bytes in the file,
                                // with no reduction to a byte; bytes 0x01 and 0xFF together add
                                // 256.
                                wholeCheck += tempCheck;
                                tempCheck = 0;
                                tempNums = 0;
                            }

                            // nextAddress is the absolute address the next data byte must have to
                            // continue this part, and the gap check on data records compares
                            // against it.
                            nextAddress = (uint)(totalCount + totalAddress);
                            // The start is kept as eight hex digits in curAddress and parsed back
                            // with ShareParameter.IntParse whenever the part is closed.
                            curAddress = (totalCount + totalAddress).ToString("X8");
                            // The new entry holds only its start; size, end, data and checksum are
                            // filled in when the part is closed.
                            HEXFILEPARTINFO FileInfo = new HEXFILEPARTINFO();
                            FileInfo.PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                            FileInfo.PartEndAddress = 0;
                            FileInfo.PartSize = 0;
                            tempFileinfo.partInfo.Add(FileInfo);
                            sectionLength = 0;
                        }
                        else if (allLines[allLinesIndex].Substring(7, 2) == "01")
                        {
                            // An end-of-file record closes the open part without opening another.
                            if (tempFileinfo.partInfo.Count > 0)
                            {
                                if (curAddress == string.Empty)
                                {
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = 0;
                                }
                                else
                                {
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                                }
                                tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartSize = tempNums;
                                Array.Copy(tempDatas, tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].pData, tempNums);
                                tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartEndAddress = (uint)(tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress + sectionLength - 1);
                                tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartChecksum = tempCheck;

                                wholeCheck += tempCheck;
                                tempCheck = 0;
                                tempNums = 0;
                            }
                        }
                        else if (allLines[allLinesIndex].Substring(7, 2) == "00")   //00数据记录
                        {
                            // Splitting on ':' leaves the record body in tempLine[1]; a line
                            // without a colon throws here and ends as a format error.
                            string[] tempLine = Regex.Split(allLines[allLinesIndex], ":");
                            string temp = tempLine[1];
                            string lenString = temp.Substring(0, 2);
                            // Drops the 8 characters of count, offset and type and the last 2
                            // characters of record checksum, leaving only the data hex. For a
                            // 16-byte record the body is 2+4+2+32+2 = 42 characters, and 42-2-8 =
                            // 32 remain.
                            string tempDatalines = temp.Substring(8, temp.Length - 2 - 8);

                            int lineLength = ShareParameter.IntParse(lenString, System.Globalization.NumberStyles.HexNumber);
                            // Each element is one two-character hex byte, and their number must
                            // equal the record's byte count checked below.
                            arrayListData = ShareParameter.SplitLength(tempDatalines, 2);    //按字节拆分

                            totalCount = ShareParameter.StringToInt32(allLines[allLinesIndex].Substring(3, 4), 16);
                            // A record that does not start where the previous data ended closes
                            // the current part and opens a new one at its own address. For
                            // example, 16 bytes at 0x08000000 leave nextAddress at 0x08000010, so a
                            // record at 0x08000020 starts a new part.
                            if ((totalCount + totalAddress) != nextAddress)
                            {
                                if (tempFileinfo.partInfo.Count > 0)
                                {
                                    if (curAddress == string.Empty)
                                    {
                                        tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = 0;
                                    }
                                    else
                                    {
                                        tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                                    }
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartSize = tempNums;
                                    Array.Copy(tempDatas, tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].pData, tempNums);
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartEndAddress = (uint)(tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress + sectionLength - 1);
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartChecksum = tempCheck;

                                    wholeCheck += tempCheck;
                                    tempCheck = 0;
                                    tempNums = 0;
                                }
                                // The new part starts at this record's own address, so nextAddress
                                // and curAddress both take totalAddress plus this offset.
                                nextAddress = (uint)(totalCount + totalAddress);
                                curAddress = (totalCount + totalAddress).ToString("X8");
                                HEXFILEPARTINFO FileInfo = new HEXFILEPARTINFO();
                                FileInfo.PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                                FileInfo.PartEndAddress = 0;
                                FileInfo.PartSize = 0;
                                tempFileinfo.partInfo.Add(FileInfo);
                                sectionLength = 0;
                            }

                            // A record whose data length disagrees with its byte-count field
                            // rejects the whole file. A new part may already have been opened for
                            // it at this point.
                            if (arrayListData.Count != lineLength)
                            {
                                return FILE_OPEN_FORMAT_ERROR;
                            }
                            // sectionLength, not tempNums, sets PartEndAddress; in this loader the
                            // two grow together.
                            sectionLength += lineLength;
                            for (int dataNums = 0; dataNums < arrayListData.Count; dataNums++)
                            {
                                // The part checksum adds byte values 0-255. nextAddress advances
                                // once per byte, so it ends on the address just after this record.
                                tempCheck += ShareParameter.StringToInt32(arrayListData[dataNums].ToString(), 16);
                                tempDatas[tempNums] = Convert.ToByte(arrayListData[dataNums].ToString(), 16);
                                tempNums++;
                                nextAddress++;
                            }

                            // If the file ends on a data record with no 01 record, the open part
                            // is closed here so that its data is still stored.
                            if (allLinesIndex + 1 == allLines.Length)
                            {
                                if (tempFileinfo.partInfo.Count > 0)
                                {
                                    if (curAddress == string.Empty)
                                    {
                                        tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = 0;
                                    }
                                    else
                                    {
                                        tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                                    }
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartSize = tempNums;
                                    Array.Copy(tempDatas, tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].pData, tempNums);
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartEndAddress = (uint)(tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress + sectionLength - 1);
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartChecksum = tempCheck;

                                    wholeCheck += tempCheck;
                                    tempCheck = 0;
                                    tempNums = 0;
                                }                                
                            }
                        }
                    }
                }
                string fileName;
                // FileName is the whole file name after the last directory separator,
                // extension included.
                string fileTypeTemp = tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.LastIndexOf(Path.DirectorySeparatorChar)); //最后一个\所在位置
                // A path without a directory separator makes LastIndexOf return -1, so Substring
                // throws and the catch reports a format error even after a good parse.
                fileName = fileTypeTemp.Substring(1);
                tempFileinfo.FileName = fileName;
                int filesize = 0;
                // FileSize counts only bytes carried in data records, not the size on disk; gaps
                // between parts add nothing.
                for (int i = 0; i < tempFileinfo.partInfo.Count; i++)      //统计文件大小
                {
                    filesize += tempFileinfo.partInfo[i].PartSize;
                }
                tempFileinfo.FileSize = filesize;
                tempFileinfo.Filechecksum = wholeCheck;
                //文件开始地址
                if (tempFileinfo.partInfo.Count > 0)
                {
                    // StartAddress is the start of the first part in file order, which need not be
                    // the lowest address.
                    tempFileinfo.StartAddress = tempFileinfo.partInfo[0].PartStartAddress;
                }
                else
                {
                    tempFileinfo.StartAddress = 0;
                }
                if (tempFileinfo.partInfo == null)
                {
                    return FILE_OPEN_EMPTY_ERROR;
                }
                if (tempFileinfo.partInfo.Count == 0)
                {
                    return FILE_OPEN_EMPTY_ERROR;
                }
            }
            catch
            {
                // Every exception in the try block is reported as a format error, whether it comes
                // from a Substring range, hex parsing, a buffer overrun or reading the file.
                return FILE_OPEN_FORMAT_ERROR;
            }

            return FILE_OPERATION_SUCCESS;
        }

        /// <summary>
        /// 打开Motorola S文件
        /// </summary>
        /// <param name="tempFileinfo">输入文件参数</param>
        /// <returns>0成功、1文件不存在、2文件为空、3文件格式错误</returns>
        public static int OpenFile_MotorolaS(ref SFileInfo tempFileinfo)
        {
            // Existence is checked outside the try, as in the HEX loader.
            if (!File.Exists(tempFileinfo.FilePath))
            {
                return FILE_OPEN_NOT_EXISTS_ERROR; //文件不存在
            }
            // Accepts only the SREC, S19 and SENC suffixes.
            if (tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 4, 4).ToUpper() != "SREC" &&
                tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 3, 3).ToUpper() != "S19"&&
                tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 4, 4).ToUpper() != "SENC") //文档格式错误
            {
                return FILE_OPEN_FORMAT_ERROR;
            }
            try
            {
                ArrayList arrayListData = new ArrayList();
                string curAddress = "";
                int tempCheck = 0;
                int wholeCheck = 0;
                // Clears any earlier result; as in the HEX loader, a failure leaves the caller
                // with a partial list.
                if (tempFileinfo.partInfo == null)
                {
                    tempFileinfo.partInfo = new List<HEXFILEPARTINFO>();
                }
                else
                {
                    tempFileinfo.partInfo.Clear();
                }
                // The size split on data records keeps each part within these 65536 bytes.
                byte[] tempDatas = new byte[65536];
                int tempNums = 0;
                string[] allLines = File.ReadAllLines(tempFileinfo.FilePath);
                if (allLines == null || allLines.Length == 0)
                {
                    return FILE_OPEN_EMPTY_ERROR;
                }
                // tempAddress is the address the next byte must have to continue the current part.
                // curLineAddress is this record's address, and currentAddress is the start of the
                // current part.
                int sectionLength = 0;              
                uint currentAddress = 0;
                uint tempAddress = 0;
                uint curLineAddress = 0;
                for (int allLinesIndex = 0; allLinesIndex < allLines.Length; allLinesIndex++)
                {
                    if (!string.IsNullOrEmpty(allLines[allLinesIndex]))
                    {
                        string thisLine = allLines[allLinesIndex];
                        // Lines shorter than four characters cannot hold a type and a count, and
                        // they make the whole file invalid.
                        if (thisLine.Length < 4)
                        {
                            return FILE_OPEN_FORMAT_ERROR;
                        }

                        // Record types are compared after ToUpper, so "s1" also counts as a data
                        // record.
                        if (thisLine.Substring(0, 2).ToUpper() == "S3" ||
                            thisLine.Substring(0, 2).ToUpper() == "S2" ||
                            thisLine.Substring(0, 2).ToUpper() == "S1")  //数据记录
                        {
                            //确认当前行地址
                            int lineAddressCharCount=0;
                            curLineAddress = 0;
                            // Address width depends on the type: S1 uses 4 hex characters (16
                            // bits), S2 uses 6 (24 bits) and S3 uses 8 (32 bits), starting right
                            // after the type and count.
                            if (thisLine.Substring(0, 2).ToUpper() == "S1")
                            {
                                lineAddressCharCount = 4;
                            }
                            else if (thisLine.Substring(0, 2).ToUpper() == "S2")
                            {
                                lineAddressCharCount = 6;
                            }
                            else
                            {
                                lineAddressCharCount = 8;
                            }
                            curLineAddress = ShareParameter.StringToUInt32(thisLine.Substring(4, lineAddressCharCount), 16);
                            // The count field covers address, data and checksum bytes, so the data
                            // length is the count minus the address bytes minus one. For 'S113…',
                            // 0x13 = 19 gives 19 - 2 - 1 = 16 data bytes.
                            int curLineDataLength = ShareParameter.StringToInt32(thisLine.Substring(2, 2), 16);
                            int realLength = curLineDataLength - lineAddressCharCount / 2 - 1;
                            // The line needs type and count (4 characters) plus count*2 more, e.g.
                            // 42 characters for count 0x13. Extra trailing characters pass this
                            // test.
                            if (thisLine.Length < 4 + curLineDataLength * 2)
                            {
                                return FILE_OPEN_FORMAT_ERROR;
                            }

                            //地址不连续或段已满时划分新段
                            if ((curLineAddress - tempAddress) != 0 ||(sectionLength + realLength > 65536) || tempFileinfo.partInfo.Count == 0)
                            {
                                // Closes the previous part the same way as the HEX loader: start
                                // from curAddress, size tempNums, copy into pData, end = start +
                                // sectionLength - 1, and its sum added to wholeCheck.
                                if (tempFileinfo.partInfo.Count > 0)
                                {
                                    if (curAddress == string.Empty)
                                    {
                                        tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = 0;
                                    }
                                    else
                                    {
                                        tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                                    }
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartSize = tempNums;
                                    Array.Copy(tempDatas, tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].pData, tempNums);
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartEndAddress = (uint)(tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress + sectionLength - 1);
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartChecksum = tempCheck;

                                    wholeCheck += tempCheck;
                                    tempCheck = 0;
                                    tempNums = 0;
                                }

                                // After a size split the new part starts at this record's own
                                // address, so neighbouring parts stay contiguous.
                                currentAddress = curLineAddress;
                                curAddress = currentAddress.ToString("X8");
                                HEXFILEPARTINFO FileInfo = new HEXFILEPARTINFO();
                                FileInfo.PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                                FileInfo.PartEndAddress = 0;
                                FileInfo.PartSize = 0;
                                tempFileinfo.partInfo.Add(FileInfo);
                                sectionLength = 0;
                                tempCheck = 0;
                                tempNums = 0;
                            }

                            sectionLength += realLength;
                            // tempAddress is set to this record's start and then advanced once per
                            // data byte, leaving it on the address the next record must have to
                            // continue the part.
                            tempAddress = curLineAddress;      

                            //截取
                            arrayListData = ShareParameter.SplitLength(thisLine.Substring(4 + lineAddressCharCount, realLength * 2), 2);    //按字节拆分

                            for (int dataNums = 0; dataNums < arrayListData.Count; dataNums++)
                            {
                                // Same plain byte sum as the HEX loader.
                                tempCheck += ShareParameter.StringToInt32(arrayListData[dataNums].ToString(), 16);
                                tempDatas[tempNums] = Convert.ToByte(arrayListData[dataNums].ToString(), 16);
                                tempNums++;
                                tempAddress++;
                            }

                            // A file ending on a data record with no termination record still gets
                            // its last part closed here.
                            if (allLinesIndex + 1 == allLines.Length)
                            {
                                if (tempFileinfo.partInfo.Count > 0)
                                {
                                    if (curAddress == string.Empty)
                                    {
                                        tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = 0;
                                    }
                                    else
                                    {
                                        tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                                    }
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartSize = tempNums;
                                    Array.Copy(tempDatas, tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].pData, tempNums);
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartEndAddress = (uint)(tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress + sectionLength - 1);
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartChecksum = tempCheck;

                                    wholeCheck += tempCheck;
                                    tempCheck = 0;
                                    tempNums = 0;
                                }
                            }
                        }
                        else if (thisLine.Substring(0, 2).ToUpper() == "S7" ||
                            thisLine.Substring(0, 2).ToUpper() == "S8" ||
                            thisLine.Substring(0, 2).ToUpper() == "S9")
                        {
                            if (tempFileinfo.partInfo.Count > 0)
                            {
                                if (curAddress == string.Empty)
                                {
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = 0;
                                }
                                else
                                {
                                    tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress = (uint)ShareParameter.IntParse(curAddress, System.Globalization.NumberStyles.HexNumber);
                                }
                                tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartSize = tempNums;
                                Array.Copy(tempDatas, tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].pData, tempNums);
                                tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartEndAddress = (uint)(tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartStartAddress + sectionLength - 1);
                                tempFileinfo.partInfo[tempFileinfo.partInfo.Count - 1].PartChecksum = tempCheck;
                                wholeCheck += tempCheck;
                                tempCheck = 0;
                                tempNums = 0;
                            }
                        }
                        else if (thisLine.Substring(0, 2).ToUpper() == "S0" ||
                            thisLine.Substring(0, 2).ToUpper() == "S5")
                        {
                            
                        }
                        else
                        {
                            // Any other record type, including S4 and S6, rejects the file.
                            return FILE_OPEN_FORMAT_ERROR;
                        }
                    }
                }
                string fileName;
                // Same file-name rule as the HEX loader: a path with no directory separator throws
                // and becomes a format error.
                string fileTypeTemp = tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.LastIndexOf(Path.DirectorySeparatorChar)); //最后一个\所在位置
                fileName = fileTypeTemp.Substring(1);
                tempFileinfo.FileName = fileName;
                int filesize = 0;
                for (int i = 0; i < tempFileinfo.partInfo.Count; i++)      //统计文件大小
                {
                    filesize += tempFileinfo.partInfo[i].PartSize;
                }
                tempFileinfo.FileSize = filesize;
                tempFileinfo.Filechecksum = wholeCheck;
                //文件开始地址
                if (tempFileinfo.partInfo.Count > 0)
                {
                    tempFileinfo.StartAddress = tempFileinfo.partInfo[0].PartStartAddress;
                }
                else
                {
                    tempFileinfo.StartAddress = 0;
                }
                if (tempFileinfo.partInfo == null)
                {
                    return FILE_OPEN_EMPTY_ERROR;
                }
                // Count is zero only if no S1, S2 or S3 record was found. FileName and the other
                // fields have already been written by then.
                if (tempFileinfo.partInfo.Count == 0)
                {
                    return FILE_OPEN_EMPTY_ERROR;
                }
            }
            catch
            {
                // Any exception during parsing or reading becomes a format error.
                return FILE_OPEN_FORMAT_ERROR;
            }

            return FILE_OPERATION_SUCCESS;
        }


        /// <summary>
        /// 打开BIN文件
        /// </summary>
        /// <param name="tempFileinfo">输入文件参数</param>
        /// <returns>0成功、1文件不存在、2文件为空、3文件格式错误</returns>
        public static int OpenFile_Bin(ref SFileInfo tempFileinfo)
        {
            // Existence is checked outside the try, so a missing file gives code 1.
            if (!File.Exists(tempFileinfo.FilePath))
            {
                return FILE_OPEN_NOT_EXISTS_ERROR; //文件不存在
            }
            // Accepts only the BIN and BENC suffixes.
            if (tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 3, 3).ToUpper() != "BIN" &&
                tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.Length - 4, 4).ToUpper() != "BENC") //文档格式错误
            {
                return FILE_OPEN_FORMAT_ERROR;
            }
            // Declared outside the try so that the catch can close the stream.
            FileStream fileStream = null;
            try
            {
                int tempCheck = 0;
                int wholeCheck = 0;
                if (tempFileinfo.partInfo == null)
                {
                    tempFileinfo.partInfo = new List<HEXFILEPARTINFO>();
                }
                else
                {
                    tempFileinfo.partInfo.Clear();
                }
                byte[] tempDatas = new byte[65536];
                int tempNums = 0;
                //将BIN文件读出并赋值到tempFileinfo中
                fileStream = new FileStream(tempFileinfo.FilePath, FileMode.Open, FileAccess.Read);
                BinaryReader br;
                br = new BinaryReader(fileStream);
                // totalLength becomes FileSize, and dataNums bounds the read loop; both use the
                // stream length cast to int.
                int totalLength = (int)fileStream.Length;
                int dataNums = (int)fileStream.Length;
                // A zero-length file is closed and reported as empty.
                if (dataNums == 0)
                {
                    fileStream.Close();
                    return FILE_OPEN_EMPTY_ERROR;
                }
                byte bData = 0;
                // Reads the file one byte at a time into the buffer. Every 65536 bytes, and again
                // after the last byte, the buffer becomes one part.
                for (int i = 0; i < dataNums; i++)
                {
                    bData = br.ReadByte();
                    tempCheck += bData;
                    tempDatas[tempNums] = bData;
                    tempNums++;

                    if (tempNums == 65536 || (i + 1) == dataNums)
                    {
                        HEXFILEPARTINFO tempHFPinfo = new HEXFILEPARTINFO();
                        // Part addresses come from the StartAddress already in tempFileinfo, which
                        // this method never changes, so the caller sets the load address first.
                        // For example, StartAddress 0x08000000 with 150000 bytes gives two
                        // 65536-byte parts at 0x08000000 and 0x08010000. A third part of 18928
                        // bytes starts at 0x08020000 and ends at 0x080249EF.
                        uint tempAddress = tempFileinfo.StartAddress;
                        tempHFPinfo.PartStartAddress = (uint)(tempAddress + tempFileinfo.partInfo.Count * 65536);
                        tempHFPinfo.PartSize = tempNums;
                        tempHFPinfo.PartEndAddress = (uint)(tempHFPinfo.PartStartAddress + tempHFPinfo.PartSize - 1);
                        // Only tempNums bytes are copied, so the last part's pData holds just its
                        // real length of data.
                        Array.Copy(tempDatas, tempHFPinfo.pData, tempNums);
                        tempHFPinfo.PartChecksum = tempCheck;
                        wholeCheck += tempCheck;
                        tempCheck = 0;
                        tempFileinfo.partInfo.Add(tempHFPinfo);
                        tempNums = 0;
                    }
                }
                // The stream is closed on the success path before the name is worked out.
                fileStream.Close();
                br.Close();

                string fileName;
                string fileTypeTemp = tempFileinfo.FilePath.Substring(tempFileinfo.FilePath.LastIndexOf(Path.DirectorySeparatorChar)); //最后一个\所在位置
                // The name after the separator must contain a dot, or indexing the split result
                // with [1] throws and the catch reports a format error.
                string fileTypeTemp1 = fileTypeTemp.Substring(1).Split(new Char[] { '.' })[1];//获得后缀.bin
                fileName = fileTypeTemp.Substring(1);
                tempFileinfo.FileName = fileName;
                // Here FileSize is the byte length on disk, which equals the sum of the part
                // sizes, and Filechecksum is the plain sum of every byte.
                tempFileinfo.FileSize = totalLength;
                tempFileinfo.Filechecksum = wholeCheck;  
                if (tempFileinfo.partInfo == null)
                {
                    return FILE_OPEN_EMPTY_ERROR;
                }
                if (tempFileinfo.partInfo.Count == 0)
                {
                    return FILE_OPEN_EMPTY_ERROR;
                }
            }
            catch
            {
                // fileStream is null if the constructor failed, so it is closed only when it was
                // opened.
                if (fileStream != null)
                {
                    fileStream.Close();
                }
                return FILE_OPEN_FORMAT_ERROR;
            }
            return FILE_OPERATION_SUCCESS;
        }

    }
}
