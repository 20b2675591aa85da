/*
 * Runs each bootloader operation end to end and checks the device's memory or state afterwards,
 * comparing Start's result with 0 or with an expected CResult error. Read and ATBL_DNLOAD go
 * straight to the device to prepare or inspect memory without the operation layer. Most tests
 * erase the whole flash first, so data left by earlier tests cannot show up in their checks. Tests
 * that turn on a protection remove it before they end, some of them in a finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using ElroNex;
using RenvaTix;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each operation prepared through its CBootLoader starter, as the operation page does, and run
    /// by Start, as the progress page does, on the stand-in devices (0 AT32F403A, 1 AT32F435,
    /// 2 AT32F455; 2 KB sectors).
    /// </summary>
    [Collection("Device")]
    public class OperationEngineTests
    {
        /// <summary>
        /// Each call builds a new port object on the device; iDevice counts from 0 while the port
        /// number counts from 1.
        /// </summary>
        private static CBootLoader Connect(int iDevice)
        {
            CInfoStringName.SetResource("ElroNex.MainResource", typeof(MainResource));
            CCom obCCom = new CCom(iDevice + 1, Protocol.USB_BL);
            Assert.Equal(0, obCCom.Open());
            CBootLoader obBootLoader = obCCom.m_ObBootLoader;
            Assert.Equal(0, obBootLoader.Connect());
            Assert.Equal(0, obBootLoader.InitDevice());
            return obBootLoader;
        }

        private static byte[] Read(CBootLoader obBootLoader, uint uiAddress, int iLength)
        {
            IntPtr p = Marshal.AllocHGlobal(iLength);
            Assert.Equal(0, ATBLLIB.ATBL_UPLOAD(obBootLoader.m_hHandle, uiAddress, p, (uint)iLength));
            byte[] a = new byte[iLength];
            Marshal.Copy(p, a, 0, iLength);
            Marshal.FreeHGlobal(p);
            return a;
        }

        private static byte[] Pattern(int iLength, int iSeed = 0)
        {
            // Bytes count up from iSeed and wrap at 256, so Pattern(3, 254) gives FE, FF, 00;
            // equal calls give equal data, which lets tests compare slices of it.
            return Enumerable.Range(iSeed, iLength).Select(i => (byte)i).ToArray();
        }

        private static int EraseAll(CBootLoader obBootLoader)
        {
            // Default parameters erase the whole chip, as EraseAllClearsTheFlash shows by finding
            // 0x08010000 blank afterwards.
            obBootLoader.EraseFlash(new CErase.CParameters());
            return obBootLoader.m_ObOperation.Start();
        }

        private static string BinFile(byte[] aData)
        {
            // Each file gets a unique name in the temp directory, so tests running one after
            // another never share a file.
            string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            File.WriteAllBytes(strPath, aData);
            return strPath;
        }

        private static CDownload.CParameters DownloadParameters(string strPath, uint uiAddress)
        {
            CDownload.CParameters p = new CDownload.CParameters();
            p.m_strDownPathFile = new List<string> { strPath };
            p.m_uiStartAddress = new List<uint> { uiAddress };
            // Every download is built with m_bFAPLevel 1 and one file at one address; each test
            // sets the remaining options itself.
            p.m_bFAPLevel = 1;
            return p;
        }

        [Fact]
        public void EraseAllClearsTheFlash()
        {
            CBootLoader obBootLoader = Connect(0);
            // Four bytes are written at 0x08010000 first, so the erase has something to clear.
            Assert.Equal(0, ATBLLIB.ATBL_DNLOAD(obBootLoader.m_hHandle, 0x08010000, new byte[] { 1, 2, 3, 4 }, 4, 0));
            Assert.Equal(0, EraseAll(obBootLoader));
            Assert.All(Read(obBootLoader, 0x08010000, 4), b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void EraseSectorsClearsOnlyThem()
        {
            CBootLoader obBootLoader = Connect(0);
            Assert.Equal(0, EraseAll(obBootLoader));
            // 4096 bytes span sectors 1 and 2, 0x08000800 to 0x080017FF at 2 KB each; erasing
            // index 1 clears the first 2048 bytes and leaves pattern bytes 2048 onward at
            // 0x08001000.
            Assert.Equal(0, ATBLLIB.ATBL_DNLOAD(obBootLoader.m_hHandle, 0x08000800, Pattern(4096), 4096, 0));
            obBootLoader.EraseFlash(new CErase.CParameters { m_iSectorIndex = new[] { 1 } });
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.All(Read(obBootLoader, 0x08000800, 2048), b => Assert.Equal(0xFF, b));
            Assert.Equal(Pattern(4096).Skip(2048), Read(obBootLoader, 0x08001000, 2048));
        }

        [Fact]
        public void EraseBlocksClearsWholeBlocks()
        {
            CBootLoader obBootLoader = Connect(1);
            Assert.Equal(0, EraseAll(obBootLoader));
            // The 8 bytes straddle 0x08010000: four end block 0 and four begin block 1, so erasing
            // block 1 keeps only the first four.
            Assert.Equal(0, ATBLLIB.ATBL_DNLOAD(obBootLoader.m_hHandle, 0x0800FFFC, Pattern(8), 8, 0));
            obBootLoader.EraseFlash(new CErase.CParameters { m_iBlockIndex = new[] { 1 } });
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(Pattern(8).Take(4), Read(obBootLoader, 0x0800FFFC, 4));
            Assert.All(Read(obBootLoader, 0x08010000, 4), b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void DownloadWritesVerifiesWritesSerialNumberAndJumps()
        {
            CBootLoader obBootLoader = Connect(0);
            Assert.Equal(0, EraseAll(obBootLoader));
            byte[] aData = Pattern(3000);
            // 3000 bytes at 0x08001000 end at 0x08001BB7, below the serial number at 0x08003000.
            CDownload.CParameters p = DownloadParameters(BinFile(aData), 0x08001000);
            p.m_bVerify = true;
            p.m_bWriteSN = true;
            p.m_uiSNAddress = 0x08003000;
            p.m_uiSNNumber = 0x12345678;
            p.m_uiSNStep = 1;
            p.m_bJump = true;
            obBootLoader.DownloadToDevice(p);
            List<int> lsPercent = new List<int>();
            // The delegate is set after DownloadToDevice has built the operation and before Start,
            // and records each percent the operation reports.
            obBootLoader.m_ObOperation.SetOperationInfoDelegate((t, op) => lsPercent.Add(op.m_ActionInfo.m_iPercent));

            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(aData, Read(obBootLoader, 0x08001000, 3000));
            // The serial number is stored little-endian, 0x12345678 as 78 56 34 12, and is then
            // stepped by m_uiSNStep inside the parameters, giving 0x12345679.
            Assert.Equal(new byte[] { 0x78, 0x56, 0x34, 0x12 }, Read(obBootLoader, 0x08003000, 4));
            Assert.Equal(0x12345679u, p.m_uiSNNumber);
            Assert.True(obBootLoader.m_bHasJumpToUserProgram);
            Assert.Contains(100, lsPercent);
        }

        [Fact]
        public void DownloadOverOtherDataWithoutEraseFailsTheVerify()
        {
            CBootLoader obBootLoader = Connect(0);
            Assert.Equal(0, EraseAll(obBootLoader));
            // A byte is programmed first and erase mode NONE keeps it, so the download writes over
            // old data and Start returns the verify mismatch instead of 0.
            Assert.Equal(0, ATBLLIB.ATBL_DNLOAD(obBootLoader.m_hHandle, 0x08001000, new byte[] { 0x0F }, 1, 0));
            CDownload.CParameters p = DownloadParameters(BinFile(new byte[] { 0xF0, 0x11, 0x22, 0x33 }), 0x08001000);
            p.m_enEraseMode = CDownload.CParameters.EraseMode.NONE;
            p.m_bVerify = true;
            obBootLoader.DownloadToDevice(p);
            Assert.Equal(CResult.PROGRAM_VERIFY_DATA_NOT_MATCHING, obBootLoader.m_ObOperation.Start());
        }

        [Fact]
        public void CancelStopsADownload()
        {
            CBootLoader obBootLoader = Connect(0);
            Assert.Equal(0, EraseAll(obBootLoader));
            // 6144 bytes are three 2 KB sectors starting at 0x08000000.
            obBootLoader.DownloadToDevice(DownloadParameters(BinFile(Pattern(6144)), 0x08000000));
            COperation obOperation = obBootLoader.m_ObOperation;
            // The progress page's Cancel, pressed once the first element is written.
            obOperation.SetOperationInfoDelegate((t, op) =>
            {
                // Cancel is called from the operation's own progress report, and only for ACTION
                // reports from this operation, so it lands while Start is still running.
                if (t == COperation.InfoType.ACTION && op == obOperation) obOperation.Cancel();
            });

            obOperation.Start();
            Assert.True(obOperation.IsCancel());
            // Only the first sector's 2048 bytes are written before the cancel takes effect; the
            // next 4096 bytes stay erased.
            Assert.Equal(Pattern(2048), Read(obBootLoader, 0x08000000, 2048));
            Assert.All(Read(obBootLoader, 0x08000800, 4096), b => Assert.Equal(0xFF, b));
        }

        [Fact]
        public void DownloadWithSlibEnablesItAndDisableSlibNeedsItsPassword()
        {
            CBootLoader obBootLoader = Connect(0);
            Assert.Equal(0, EraseAll(obBootLoader));
            CDownload.CParameters p = DownloadParameters(BinFile(Pattern(16)), 0x08001000);
            p.m_bEnableSlib = true;
            p.m_uiPassword = 0x55AA1234;
            p.m_usStartSector = 10;
            p.m_usStartDataSector = 2047;
            p.m_usEndSector = 12;
            obBootLoader.DownloadToDevice(p);
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            // Bit 3 (value 8) of the status is set after the download and cleared by the disable
            // below.
            Assert.Equal(0, ATBLLIB.ATBL_GetSlibStatus(obBootLoader.m_hHandle, out uint uiStatus, out _, out _));
            Assert.Equal(8u, uiStatus & 8);

            // A wrong password is refused with SLIB_DISABLE_PASSWORD_ERROR before the right one
            // succeeds.
            obBootLoader.DisableSlib(new CDisableSlib.CParameters { m_uiPassword = 0x11111111 });
            Assert.Equal(CResult.SLIB_DISABLE_PASSWORD_ERROR, obBootLoader.m_ObOperation.Start());
            obBootLoader.DisableSlib(new CDisableSlib.CParameters { m_uiPassword = 0x55AA1234 });
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(0, ATBLLIB.ATBL_GetSlibStatus(obBootLoader.m_hHandle, out uiStatus, out _, out _));
            Assert.Equal(0u, uiStatus & 8);
        }

        [Fact]
        public void ProjectDownloadWritesTheParts()
        {
            CBootLoader obBootLoader = Connect(2);
            Assert.Equal(0, EraseAll(obBootLoader));
            HEXFILEPARTINFO obPart = new HEXFILEPARTINFO { PartStartAddress = 0x08000400, PartSize = 1500 };
            // Array.Copy fills the part's existing pData buffer with one part of 1500 bytes at
            // 0x08000400.
            Array.Copy(Pattern(1500), obPart.pData, 1500);
            SFileInfo obFileInfo = new SFileInfo { FilePath = "app.hex", FileName = "app.hex", FileSize = 1500, partInfo = new List<HEXFILEPARTINFO> { obPart } };
            obBootLoader.DownloadToDeviceProject(new CDownloadProject.CParameters { m_FileInfo = obFileInfo });
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(Pattern(1500), Read(obBootLoader, 0x08000400, 1500));
        }

        [Fact]
        public void UploadSavesTheChosenSectors()
        {
            CBootLoader obBootLoader = Connect(2);
            Assert.Equal(0, EraseAll(obBootLoader));
            // Sector index 1 covers 0x08000800 to 0x08000FFF, so the uploaded file holds exactly
            // the 2048 pattern bytes that start at 7.
            Assert.Equal(0, ATBLLIB.ATBL_DNLOAD(obBootLoader.m_hHandle, 0x08000800, Pattern(2048, 7), 2048, 0));
            string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            obBootLoader.UploadFromDevice(new CUpload.CParameters { m_aSectorIndexs = new[] { 1 }, m_strUploadPathFile = strPath });
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(Pattern(2048, 7), File.ReadAllBytes(strPath));
        }

        [Fact]
        public void AccessProtectionOnAndOff()
        {
            CBootLoader obBootLoader = Connect(0);
            obBootLoader.AccessProtect(1);
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(0, obBootLoader.GetAccessProtectionStatus(out bool bProtected));
            Assert.True(bProtected);

            // ReadoutUnProtect removes level 1 access protection; only level 2 is refused, in the
            // next test.
            obBootLoader.ReadoutUnProtect();
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(0, obBootLoader.GetAccessProtectionStatus(out bProtected));
            Assert.False(bProtected);
        }

        [Fact]
        public void Level2AccessProtectionIsNotRemoved()
        {
            CBootLoader obBootLoader = Connect(2);
            obBootLoader.AccessProtect(2);
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            obBootLoader.ReadoutUnProtect();
            // Start's result and the FAP byte are saved before any assertion runs, so the clean-up
            // below happens even when the assertions fail.
            int iRet = obBootLoader.m_ObOperation.Start();
            ATBLLIB.TARGET_GetFAPUserSystemData(obBootLoader.m_hHandle, out byte bFAP);
            // Back to unprotected for the other tests: the stand-in still takes level 1 over level 2.
            ATBLLIB.ATBL_ACCESS_PROTECT(obBootLoader.m_hHandle);
            ATBLLIB.ATBL_ACCESS_PERM_UNPROTECT(obBootLoader.m_hHandle);
            Assert.Equal(CResult.SYS_CMD_NOT_ALLOWED, iRet);
            Assert.Equal(0xCC, bFAP);
        }

        [Fact]
        public void EraseProgramProtectionBlocksTheEraseUntilRemoved()
        {
            CBootLoader obBootLoader = Connect(2);
            // GetUserSystemData has to succeed before sector 0 is protected.
            Assert.Equal(0, obBootLoader.GetUserSystemData());
            obBootLoader.EraseProgramProtect(new[] { 0 });
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            obBootLoader.EraseFlash(new CErase.CParameters { m_iSectorIndex = new[] { 0 } });
            // With sector 0 protected, its erase fails with the DFU erase error; after
            // WriteUnProtect, the same erase returns 0.
            Assert.Equal(CResult.DFU_STATUS_ERROR_ERASE, obBootLoader.m_ObOperation.Start());

            obBootLoader.WriteUnProtect();
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            obBootLoader.EraseFlash(new CErase.CParameters { m_iSectorIndex = new[] { 0 } });
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
        }

        [Fact]
        public void FlashCRCReadsTheSectorsCRC()
        {
            CBootLoader obBootLoader = Connect(0);
            Assert.Equal(0, EraseAll(obBootLoader));
            Assert.Equal(0, ATBLLIB.ATBL_DNLOAD(obBootLoader.m_hHandle, 0x08000000, Pattern(4096), 4096, 0));
            // The CRC covers two sectors from sector 0, which hold the 4096 pattern bytes just
            // written.
            obBootLoader.FlashCRCCheck(new CFlashCRC.CParameters { m_uiBeginSectorNum = 0, m_uiStartAddress = 0x08000000, m_uiSectorNumbers = 2 });
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(0x35062FD6u, ((CFlashCRC)obBootLoader.m_ObOperation).m_uiCRC);
        }

        [Fact]
        public void FirmwareCRCMatchesTheDownloadedFileAndNotAnotherFill()
        {
            CBootLoader obBootLoader = Connect(0);
            Assert.Equal(0, EraseAll(obBootLoader));
            string strPath = BinFile(Pattern(3000));
            obBootLoader.DownloadToDevice(DownloadParameters(strPath, 0x08002000));
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());

            // 3000 bytes do not fill whole 2 KB sectors; with fill 0xFF, the value of erased
            // flash, the CRC matches, while 0x00 gives FWCRC_CHECK_FAILED.
            CFWCRC.CParameters p = new CFWCRC.CParameters { m_strDownPathFile = new List<string> { strPath }, m_uiStartAddress = new List<uint> { 0x08002000 }, m_fillData = 0xFF };
            obBootLoader.FirmwareCRCCheck(p);
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            p.m_fillData = 0x00;
            obBootLoader.FirmwareCRCCheck(p);
            Assert.Equal(CResult.FWCRC_CHECK_FAILED, obBootLoader.m_ObOperation.Start());
        }

        [Fact]
        public void CRCsWorkOnAChipReadProtectedByTheDownload()
        {
            CBootLoader obBootLoader = Connect(2);
            Assert.Equal(0, EraseAll(obBootLoader));
            string strPath = BinFile(Pattern(4096));
            CDownload.CParameters p = DownloadParameters(strPath, 0x08000000);
            // m_bFAP makes the download turn on access protection, as the status check below
            // confirms.
            p.m_bFAP = true;
            obBootLoader.DownloadToDevice(p);
            try
            {
                Assert.Equal(0, obBootLoader.m_ObOperation.Start());
                Assert.Equal(0, obBootLoader.GetAccessProtectionStatus(out bool bProtected));
                Assert.True(bProtected);
                obBootLoader.FirmwareCRCCheck(new CFWCRC.CParameters { m_strDownPathFile = new List<string> { strPath }, m_uiStartAddress = new List<uint> { 0x08000000 }, m_fillData = 0xFF });
                Assert.Equal(0, obBootLoader.m_ObOperation.Start());
                obBootLoader.FlashCRCCheck(new CFlashCRC.CParameters { m_uiStartAddress = 0x08000000, m_uiSectorNumbers = 2 });
                Assert.Equal(0, obBootLoader.m_ObOperation.Start());
                // Same pattern, same two sectors, same CRC as FlashCRCReadsTheSectorsCRC, even
                // though the chip is read protected and no begin sector is given.
                Assert.Equal(0x35062FD6u, ((CFlashCRC)obBootLoader.m_ObOperation).m_uiCRC);
            }
            finally
            {
                // Read protection is removed even when an assertion failed, so later tests get an
                // unprotected chip; the result of this Start is not checked.
                obBootLoader.ReadoutUnProtect();
                obBootLoader.m_ObOperation.Start();
            }
        }

        [Fact]
        public void HexFileDownloadsIntoBank3AndUploadsBack()
        {
            CBootLoader obBootLoader = Connect(0);
            byte[] aData = Pattern(10000, 5);
            string strPath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".hex");
            // The first record carries 08 40 with Intel HEX record type 4, the extended linear
            // address, so the 625 sixteen-byte records (10000 bytes) from offset 0 land at
            // 0x08400000; :00000001FF ends the file.
            File.WriteAllLines(strPath, new[] { OperationTests.Ihex(4, 0, new byte[] { 0x08, 0x40 }) }
                .Concat(Enumerable.Range(0, 625).Select(i => OperationTests.Ihex(0, (uint)i * 16, aData.Skip(i * 16).Take(16).ToArray()))).Concat(new[] { ":00000001FF" }));
            CDownload.CParameters p = DownloadParameters(strPath, 0x08400000);
            p.m_bVerify = p.m_bEnBank3 = true;
            // The download and the later upload are given the same bank-3 size, 1024.
            p.m_uiFlashSize = 1024;
            obBootLoader.DownloadToDevice(p);
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());

            string strUpload = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".bin");
            // Three bank-3 sector indexes are uploaded, more than enough for the 10000 bytes;
            // Take(10000) ignores the rest of the file.
            obBootLoader.UploadFromDevice(new CUpload.CParameters { m_aSectorIndexs = new[] { 32768, 32769, 32770 }, m_bank3Size = 1024, m_strUploadPathFile = strUpload });
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(aData, File.ReadAllBytes(strUpload).Take(10000));
        }

        [Fact]
        public void DownloadTakesPathsWithoutThePlatformSeparator()
        {
            CBootLoader obBootLoader = Connect(0);
            Assert.Equal(0, EraseAll(obBootLoader));
            // Windows paths, with backslashes only, as the Files stand-in reads them.
            CDownload.CParameters p = DownloadParameters(BinFile(Pattern(16)).Replace('/', '\\'), 0x08001000);
            // A second file at 0x08002000, with seed 1 to tell it apart, shows that every path in
            // the list is read, each at its own start address.
            p.m_strDownPathFile.Add(BinFile(Pattern(16, 1)).Replace('/', '\\'));
            p.m_uiStartAddress.Add(0x08002000);
            p.m_bVerify = true;
            obBootLoader.DownloadToDevice(p);
            Assert.Equal(0, obBootLoader.m_ObOperation.Start());
            Assert.Equal(Pattern(16, 1), Read(obBootLoader, 0x08002000, 16));
        }
    }
}
