/*
 * Drives a microcontroller boot loader through ATBLLIB native calls on one interface handle taken
 * from CCom. Connect initialises the chosen interface and caches the supported command set.
 * InitDevice then reads the product ID, looks up the CDevice description and reads the boot
 * version, which also sets m_BID. Long jobs are not run here: each starter method builds a
 * COperation and leaves it in m_ObOperation for the caller. User system data is read into a cached
 * CUserSystemData, edited from files or byte arrays, written back, and then the interface is
 * closed, reopened and reconnected.
 */
using System.Text;
using System.Threading;
using System.Linq;
using System;
using System.Runtime.InteropServices;

namespace RenvaTix
{
    public class CBootLoader
    {
        public IntPtr m_hHandle { get; private set; }
        public CDevice m_ObDevice { get; private set; }
        public CUserSystemData m_ObUserSystemData { get; private set; }
        public COperation m_ObOperation { get; private set; }
        /// <summary>
        /// Set only by a successful JumpToUserProgram and cleared again at the start of every
        /// Connect.
        /// </summary>
        public bool m_bHasJumpToUserProgram { get; private set; }
        public byte m_InterfaceType { get; private set; }
        /// <summary>
        /// Filled by GetVersion from the boot ID bytes; GetUserSystemData uses it to size the data,
        /// so a version read (InitDevice does one) must come first.
        /// </summary>
        public int m_BID { get; private set; }

        /// <summary>
        /// Filled by Connect; GetAccessProtectionStatus reads its READ_CMD flag.
        /// </summary>
        private ATBLLIB.Commands m_pCmds;

        /// <summary>
        /// Interface defaults that Connect passes to ATBL_Init_BL; the Set*Settings methods only
        /// take effect if they are called before Connect.
        /// </summary>
        private ushort m_usAddr = 0x3C;
        private uint m_uiRate = 400 * 1000;
        private uint m_uiCANSpeed = 2;
        private uint m_uiSPISpeed = 150 * 1000;

        private CUserSystemDataFile m_ObUserSystemDataFile;
        private byte m_bDutyCycle;

        public CCom m_hCCOM;
        public CBootLoader(CCom hCCom, byte typev)
        {
            m_hCCOM = hCCom;
            m_hHandle = hCCom.m_hHandle;
            m_bHasJumpToUserProgram = false;
            m_InterfaceType = typev;
        }

        public void SetI2CSettings(ushort usAddr, uint uiRate, byte bDutyCycle)
        {
            m_usAddr = usAddr;
            m_uiRate = uiRate;
            m_bDutyCycle = bDutyCycle;
        }

        public void SetCANSettings(uint uiSpeed)
        {
            m_uiCANSpeed = uiSpeed;
        }

        public void SetSPISettings(uint uiSpeed)
        {
            m_uiSPISpeed = uiSpeed;
        }

        /// <summary>
        /// Returns 0 on success, otherwise a converted error code. Serial and I2C first call
        /// SetBootOption on the CCom. CAN initialises with a fixed second argument of 2 and then
        /// applies m_uiCANSpeed with a separate call. An interface type matching none of the four
        /// branches skips initialisation and goes straight to the command query.
        /// </summary>
        public int Connect()
        {
            m_bHasJumpToUserProgram = false;
            int Result = 0;

            //init
            if (Protocol.SERIAL_BL == m_InterfaceType)  //USART
            {
                m_hCCOM.SetBootOption();

                Result = ATBLLIB.ATBL_Init_BL(m_hHandle, 0, 0, 0);
                if (0 != Result)
                {
                    return CResult.Convert(Result);
                }
                Result = ATBLLIB.ATBL_AT32ISP_TOOL(m_hHandle);
            }
            else if (Protocol.IIC_BL == m_InterfaceType) //I2C
            {
                m_hCCOM.SetBootOption();

                Result = ATBLLIB.ATBL_Init_BL(m_hHandle, m_usAddr, m_uiRate, m_bDutyCycle);
                if (0 != Result)
                {
                    return CResult.Convert(Result);
                }
            }
            else if (Protocol.CAN_BL == m_InterfaceType) //CAN
            {
                // If initialisation fails, the speed is never set, because the method returns
                // before ATBL_SetSpeed.
                Result = ATBLLIB.ATBL_Init_BL(m_hHandle, 0, 2, 0);
                if (0 != Result)
                {
                    return CResult.Convert(Result);
                }

                Result = ATBLLIB.ATBL_SetSpeed(m_hHandle, m_uiCANSpeed);
                if (0 != Result)
                {
                    return CResult.Convert(Result);
                }

            }
            else if (Protocol.SPI_BL == m_InterfaceType) //SPI
            {
                Result = ATBLLIB.ATBL_Init_BL(m_hHandle, 0, m_uiSPISpeed, 0);
                if (0 != Result)
                {
                    return CResult.Convert(Result);
                }
            }

            //get
            byte Version;
            // This fills m_pCmds, which GetAccessProtectionStatus later reads to tell a protected
            // chip from a failed read.
            Result = Get(out Version, out m_pCmds);

            return Result;
        }

        /// <summary>
        /// Takes bits 6 to 10 of the product ID as a table index; for example, 0x0240 &amp; 0x7C0 =
        /// 0x240, and 0x240 &gt;&gt; 6 = 9, which gives 256. Indexes above 22 give 0.
        /// </summary>
        private int AT32GetFlashSize(int value)
        {
            int temp = 0;
            int flashsize = 0;

            temp = (value & 0x7C0) >> 6;

            switch (temp)
            {
                case 0:
                    flashsize = 16;
                    break;
                case 1:
                    flashsize = 24;
                    break;
                case 2:
                    flashsize = 32;
                    break;
                case 3:
                    flashsize = 48;
                    break;
                case 4:
                    flashsize = 64;
                    break;
                case 5:
                    flashsize = 72;
                    break;
                case 6:
                    flashsize = 96;
                    break;
                case 7:
                    flashsize = 128;
                    break;
                case 8:
                    flashsize = 192;
                    break;
                case 9:
                    flashsize = 256;
                    break;
                case 10:
                    flashsize = 384;
                    break;
                case 11:
                    flashsize = 512;
                    break;
                case 12:
                    flashsize = 768;
                    break;
                case 13:
                    flashsize = 1024;
                    break;
                case 14:
                    flashsize = 1536;
                    break;
                case 15:
                    flashsize = 2048;
                    break;
                case 16:
                    flashsize = 4096;
                    break;
                case 17:
                    flashsize = 5120;
                    break;
                case 18:
                    flashsize = 192;
                    break;
                case 19:
                    flashsize = 960;
                    break;
                case 20:
                    flashsize = 1984;
                    break;
                case 21:
                    flashsize = 4032;
                    break;
                case 22:
                    flashsize = 448;
                    break;
                default:
                    flashsize = 0;
                    break;
            }
            return flashsize;
        }

        public int InitDevice()
        {
            // Cleared first, so any failure below leaves HasInitDevice returning false.
            m_ObDevice = null;

            int Result = 0;

            //Get DevcieID from device and setting mapping sectors
            string strPID = "";
            byte chipSeries = 0;
            Result = GetPID(out strPID, out chipSeries);
            if (0 != Result)
            {
                return CResult.Convert(Result);
            }

            int FlashSize = 0;
            // The PID string is hex text from GetPID, so parsing it as hex recovers the numeric ID
            // whose bits AT32GetFlashSize decodes.
            int pid = int.Parse(strPID, System.Globalization.NumberStyles.HexNumber);
            FlashSize = AT32GetFlashSize(pid);

            m_ObDevice = CDeviceManager.GetDevice(strPID, chipSeries.ToString("X2"), FlashSize);
            if (null == m_ObDevice)
            {
                return CResult.Convert(ATBLLIB.UNRECOGNIZED_DEVICE);
            }

            //Set Packet size
            SetPacketSize(m_ObDevice.m_CMapping.m_SPacketSize);

            //Get version
            string strVersion;
            string strBid;

            // Besides the version text, this call sets m_BID, which later user system data reads
            // depend on; the method's result is the result of this call.
            Result = GetVersion(out strVersion, out strBid);

            return CResult.Convert(Result);
        }

        /// <summary>
        /// Uses a version read as a link probe: any nonzero result means the boot loader no longer
        /// answers and a reconnect is needed.
        /// </summary>
        public bool IsNeedReconnect()
        {
            string strV = null;
            string strB = null;

            if (0 != GetVersion(out strV, out strB))
            {
                return true;
            }
            return false;
        }
        

        public bool HasInitDevice()
        {
            if (null == m_ObDevice)
            {
                return false;
            }
            return true;
        }

        private int Get(out byte Version, out ATBLLIB.Commands pCmds)
        {
            uint Result = 0;

            //Get supported commands
            Result = ATBLLIB.ATBL_GET(m_hHandle, out Version, out pCmds);

            return CResult.Convert((int)Result);
        }

        public int GetVersion(out string strVersion, out string strBid)
        {
            strVersion = string.Empty;
            strBid = string.Empty;

            byte Version;
            byte Bid;
            byte BidEx;
            uint Result = 0;

            // One call returns the version byte and both boot ID bytes.
            Result = ATBLLIB.ATBL_GET_VER_ROPS(m_hHandle, out Version, out BidEx, out Bid);

            if (Result == 0)
            {
                // The two nibbles become major and minor; for example, 0x23 gives "2.3".
                strVersion = ((Version & 0xF0) >> 4).ToString() + "." + (Version & 0x0F).ToString();
                if (Bid == 0x00)
                {
                    strBid = "NA";
                }
                else
                {
                    // A BidEx of 0xFF means only one ID byte is used: Bid 0x12 gives "12" and
                    // m_BID 0x1200, while Bid 0x12 with BidEx 0x34 gives "1234" and m_BID 0x1234.
                    // A Bid of 0 gives "NA" and leaves m_BID unchanged.
                    if (0xff == BidEx)
                    {
                        strBid = ((Bid & 0xF0) >> 4).ToString() + (Bid & 0x0F).ToString();
                        m_BID = (Bid << 8);
                    }
                    else
                    {
                        strBid = Bid.ToString("X2") + BidEx.ToString("X2");
                        m_BID = (Bid << 8) + BidEx;
                    }
                }
            }

            return CResult.Convert((int)Result);
        }

        public int GetBID(out string strBID)
        {
            strBID = "";

            uint Address = 0x1FFFB100;
            // The unmanaged buffer is freed on every path after the upload, including when the
            // upload fails.
            IntPtr pData = Marshal.AllocHGlobal(8);

            byte Result = ATBLLIB.ATBL_UPLOAD(m_hHandle, Address, pData, 8);

            if (Result == 0)
            {
                byte[] Data = new byte[8];
                Marshal.Copy(pData, Data, 0, 8);
                // Only byte 6 is used; values from 0x40 to 0xFE are shown as two hex digits, and
                // anything else, or a failed read, yields "NA".
                if ((Data[6] >= 0x40) && (Data[6] <= 0xFE))
                {
                    strBID = Data[6].ToString("X2");
                }
                else
                {
                    strBID = "NA";
                }
            }
            else
            {
                strBID = "NA";
            }

            Marshal.FreeHGlobal(pData);

            return CResult.Convert((int)Result);
        }

        public int GetUID(byte[] bUID)
        {
            // The caller's array must hold at least 12 bytes; otherwise the unconverted
            // INPUT_PARAMS_ERROR is returned without touching the device. On a failed read, the
            // array is left as it was.
            if (bUID == null || bUID.Length < 12)
            {
                return ATBLLIB.INPUT_PARAMS_ERROR;
            }

            uint Address = 0x1FFFF7E8;
            IntPtr bData = Marshal.AllocHGlobal(12);

            byte Result = ATBLLIB.ATBL_UPLOAD(m_hHandle, Address, bData, 12);

            if (Result == 0)
            {
                Marshal.Copy(bData, bUID, 0, 12);
            }

            Marshal.FreeHGlobal(bData);

            return CResult.Convert((int)Result);
        }

        /// <summary>
        /// Works before InitDevice too: without a device, it resolves the flash-size address from a
        /// fresh PID read. A flash-size read that is refused with CMD_NOT_ALLOWED, while the read
        /// command is listed as supported, is taken as protection enabled and reported as success.
        /// Other errors pass through with bEnabled false.
        /// </summary>
        public int GetAccessProtectionStatus(out bool bEnabled)
        {
            bEnabled = false;
            int Result = 0;
            uint uiFlashSizeAddress = 0;
            if (null != m_ObDevice)
            {
                uiFlashSizeAddress = m_ObDevice.m_UiFlashSizeAdd;
            }
            else
            {
                //Get DevcieID from device and setting mapping sectors
                string strPID = "";
                byte chipSeries = 0;
                Result = GetPID(out strPID, out chipSeries);
                if (0 != Result)
                {
                    return CResult.Convert(Result);
                }
                uiFlashSizeAddress = CDeviceManager.GetFlashSizeAddress(strPID, chipSeries.ToString("X2"));
                if (0 == uiFlashSizeAddress)
                {
                    // This code is returned unconverted, unlike the other error paths.
                    return ATBLLIB.UNRECOGNIZED_DEVICE;
                }
            }
            int iFlashSize = 0;
            Result = GetFlashSize(uiFlashSizeAddress, out iFlashSize);

            if (CResult.Convert(ATBLLIB.CMD_NOT_ALLOWED) == Result && m_pCmds.READ_CMD == 0x01)
            {
                Result = 0;
                bEnabled = true;
            }

            return CResult.Convert(Result);
        }

        /// <summary>
        /// Rereads user system data from the device first; if none could be read, it reports false.
        /// With a null array, any sector under erase/program protection counts.
        /// </summary>
        public bool HasBeenEraseProgramProtect(int[] aSectorIndexs)
        {
            GetUserSystemData();
            if (null == m_ObUserSystemData)
            {
                return false;
            }

            int[] aErasingSectorIndex;
            if (null == aSectorIndexs)
            {
                aErasingSectorIndex = m_ObUserSystemData.GetEPPMapSectorIndex(0);
            }
            else
            {
                // A non-null array must hold at least one index, since Max is taken from it. The
                // largest index plus one bounds the query; for example, {1, 4} passes 5, and the
                // result is true only if 1 or 4 appears in the returned indexes.
                int MaximumValue = aSectorIndexs.Max() + 1;
                aErasingSectorIndex = m_ObUserSystemData.GetEPPMapSectorIndex(MaximumValue);
            }

            if (aErasingSectorIndex.Count() == 0)
            {
                return false;
            }
            else
            {
                if (null == aSectorIndexs)
                {
                    return true;
                }
                else
                {
                    if (aErasingSectorIndex.Intersect(aSectorIndexs).Count() != 0)
                    {
                        return true;
                    }
                    return false;
                }
            }
        }

        /// <summary>
        /// Asks for the ID twice: first with a null buffer to learn its length, then with a buffer
        /// of that length.
        /// </summary>
        private int GetPID(out string strPID, out byte ChipSeries)
        {
            strPID = "";
            ChipSeries = 0x02;
            int Result;
            byte LengthPID = 0;
            Result = ATBLLIB.ATBL_GET_ID(m_hHandle, out LengthPID, null);
            if (0 == Result)
            {
                byte[] bPID = new byte[LengthPID];
                Result = ATBLLIB.ATBL_GET_ID(m_hHandle, out LengthPID, bPID);
                if (0 == Result)
                {
                    // A 2-byte ID gives four hex digits and keeps series 0x02. A 5-byte ID orders
                    // bytes 2, 3, 0, 1 and takes byte 4 as the series; for example, 12 34 56 78 05
                    // gives "56781234" and series 0x05. Any other length returns the unconverted
                    // READ_FAIL.
                    if (2 == LengthPID)
                    {
                        strPID = ((bPID[0] & 0xF0) >> 4).ToString("X1") +
                                 (bPID[0] & 0x0F).ToString("X1") +
                                 ((bPID[1] & 0xF0) >> 4).ToString("X1") +
                                 (bPID[1] & 0x0F).ToString("X1");

                        ChipSeries = 0x02;
                    }
                    else if (5 == LengthPID)
                    {
                        strPID = ((bPID[2] & 0xF0) >> 4).ToString("X1") +
                                 (bPID[2] & 0x0F).ToString("X1") +
                                 ((bPID[3] & 0xF0) >> 4).ToString("X1") +
                                 (bPID[3] & 0x0F).ToString("X1") +
                                 ((bPID[0] & 0xF0) >> 4).ToString("X1") +
                                 (bPID[0] & 0x0F).ToString("X1") +
                                 ((bPID[1] & 0xF0) >> 4).ToString("X1") +
                                 (bPID[1] & 0x0F).ToString("X1");

                        ChipSeries = bPID[4];
                    }
                    else
                    {
                        return ATBLLIB.READ_FAIL;
                    }
                }
            }
            return CResult.Convert(Result);
        }

        private int GetFlashSize(uint uiAddr, out int val)
        {
            return CResult.Convert((int)ATBLLIB.TARGET_GetFlashSize(m_hHandle, uiAddr, out val));
        }

        private int SetPacketSize(int packetSize)
        {
            //Set Packet size
            return CResult.Convert((int)ATBLLIB.SetPaketSize(m_hHandle, (byte)packetSize));
        }

        /// <summary>
        /// Each of these starters replaces m_ObOperation. When CreateOperation returns null, the
        /// parameters are not applied.
        /// </summary>
        public void EraseFlash(CErase.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.ERASE, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }

        public void DownloadToDevice(CDownload.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.DOWNLOAD, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }

        public void DownloadToDeviceProject(CDownloadProject.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.DOWNLOADPROJECT, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }

        public void UploadFromDevice(CUpload.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.UPLOAD, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }

        /// <summary>
        /// Unlike the other starters, this one calls SetParameters without checking
        /// CreateOperation's result.
        /// </summary>
        public void AccessProtect(byte Level = 1)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.ACCESS_PROTECT, this);
            m_ObOperation.SetParameters(Level);
        }

        public void ReadoutUnProtect()
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.ACCESS_UNPROTECT, this);
        }

        /// <summary>
        /// Runs the unprotect step synchronously. The device drops the link afterwards, so the
        /// handle is closed and reopened with up to five tries, each preceded by a 2-second wait
        /// (about 10 seconds at most). After that it waits 100 ms, clears cached user system data
        /// so the next access rereads it, and reconnects.
        /// </summary>
        public int ReadoutUnProtectNoThread()
        {
            int Result = 0;

            Result = ATBLLIB.ATBL_ACCESS_PERM_UNPROTECT(m_hHandle);

            if (0 != Result)
            {
                return CResult.Convert(Result);
            }

            Result = ATBLLIB.Interface_Close(m_hHandle);

            int i = 0;
            //Open the interface of the handle
            for (i = 0; i < 5; i++)
            {
                Thread.Sleep(2000);
                Result = ATBLLIB.Interface_Open(m_hHandle);
                if (0 == Result)
                    break;
            }

            // The counter reaches 5 only when no reopen succeeded, and the last open error is then
            // returned.
            if (i >= 5)
            {
                return CResult.Convert(Result);
            }

            Thread.Sleep(100);

            m_ObUserSystemData = null;

            Result = Connect();

            return CResult.Convert(Result);
        }

        public void EraseProgramProtect(int[] nSectorIndex)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.ERASEPROGRAM_PROTECT, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(nSectorIndex);
            }
        }

        public void DisableSlibCheck(CDisableSlib.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.DISSLIB, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }

        public void FirmwareCRCCheck(CFWCRC.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.FWCRC, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }

        public void FlashCRCCheck(CFlashCRC.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.FLASHCRC, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        public void EnableBank3Func(CEnBank3.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.ENBANK3, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }
        public void WriteUnProtect()
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.ERASEPROGRAM_UNPROTECT, this);
        }

        /// <summary>
        /// Needs a device from InitDevice and an m_BID from a version read, since both size the
        /// buffer. The buffer is filled with 0xFF before the read. On success, the cached object is
        /// created once and refreshed in place afterwards; on failure, the cache is left as it was.
        /// </summary>
        public int GetUserSystemData()
        {
            int Result = 0;
            ShareParameter.MCUSERIALS enMCUSERIALS  = m_ObDevice.m_MCUSerials;
            int Length = CUserSystemData.GetUserSystemDataLength(enMCUSERIALS, m_BID, (int)m_ObDevice.m_ISectorSize);
            byte[] Value = new byte[Length];
            for (int i = 0; i < Length; i++)
            {
                Value[i] = 0xFF;
            }

            Result = ATBLLIB.TARGET_GetUserSystemData(m_hHandle, m_ObDevice.m_UiUserSystemDataAddress, Value, Length);

            if (Result != 0)
            {
                return CResult.Convert(Result);
            }

            if (null == m_ObUserSystemData)
            {
                m_ObUserSystemData = new CUserSystemData(enMCUSERIALS, m_BID, m_ObDevice, Value);
            }
            else
            {
                m_ObUserSystemData.Set(Value);
            }
            return CResult.Convert(Result);
        }

        /// <summary>
        /// Loads the cache from the device first if it is empty, writes it back, resets the MCU for
        /// the AT32F435/437 series, and then closes, reopens and reconnects the interface. The
        /// returned code reflects the write and the reset only.
        /// </summary>
        public int SetUserSystemData()
        {
            int Result = 0;

            if (null == m_ObUserSystemData)
            {
                Result = GetUserSystemData();
                if (0 != Result)
                {
                    return Result;
                }
            }

            ShareParameter.MCUSERIALS enMCUSERIALS  = m_ObDevice.m_MCUSerials;
            int Length = CUserSystemData.GetUserSystemDataLength(enMCUSERIALS, m_BID, (int)m_ObDevice.m_ISectorSize);
            byte[] Value = m_ObUserSystemData.Get();
            // For these three device names, byte 8 of the outgoing block is forced to 0xFF before
            // writing.
            if (m_ObDevice.m_StrName == "AT32F403CBT6" || m_ObDevice.m_StrName == "AT32F413C8T7" || m_ObDevice.m_StrName == "AT32FEBKC8T7")
            {
                Value[8] = 0xFF;
            }
            Result = ATBLLIB.TARGET_SetUserSystemData(m_hHandle, m_ObDevice.m_UiUserSystemDataAddress, Value, Length);

            if (0 != Result)
            {
                return CResult.Convert(Result);
            }

            if ((enMCUSERIALS == ShareParameter.MCUSERIALS.AT32F435) ||
                (enMCUSERIALS == ShareParameter.MCUSERIALS.AT32F437))
            {
                Result = ATBLLIB.ATBL_ResetMCU(m_hHandle);
                if (0 != Result)
                {
                    return CResult.Convert(Result);
                }
            }
            ATBLLIB.Interface_Close(m_hHandle);

            int j = 0;
            //Open the interface of the handle
            for (j = 0; j < 5; j++)
            {
                Thread.Sleep(2000);
                if (0 == ATBLLIB.Interface_Open(m_hHandle))
                    break;
            }

            Thread.Sleep(100);

            Connect();

            return CResult.Convert(Result);
        }

        /// <summary>
        /// Order matters: the file element is created from the current device before the cached
        /// data is copied into its unmanaged buffer, then committed with SetElement and saved.
        /// Cached data shorter than the element's length gives UNKNOWN_ERROR.
        /// </summary>
        public int SaveUserSystemDatatoFile(string strFilePath)
        {
            if (null == m_ObUserSystemDataFile)
            {
                m_ObUserSystemDataFile = new CUserSystemDataFile();
            }

            int Result = 0;

            Result = m_ObUserSystemDataFile.Create(this.m_ObDevice);
            if (0 != Result)
            {
                return Result;
            }

            CFiles.CImageElement ElementVal = m_ObUserSystemDataFile.GetElement();
            if (null == ElementVal)
            {
                return CResult.UNKNOWN_ERROR;
            }

            if (null == m_ObUserSystemData)
            {
                Result = GetUserSystemData();
                if (0 != Result)
                {
                    return Result;
                }
            }

            if (m_ObUserSystemData.GetElementData().Length < (long)ElementVal.scElement.dwDataLength)
            {
                return CResult.UNKNOWN_ERROR;
            }

            Marshal.Copy(m_ObUserSystemData.GetElementData(), 0, ElementVal.scElement.Data, (int)ElementVal.scElement.dwDataLength);

            Result = m_ObUserSystemDataFile.SetElement();
            if (0 != Result)
            {
                return Result;
            }

            Result = m_ObUserSystemDataFile.Save(strFilePath);

            return Result;
        }

        /// <summary>
        /// Only updates the cached user system data from the file; nothing is written to the
        /// device. The element must be 48 to 4096 bytes long, inclusive.
        /// </summary>
        public int LoadUserSystemDataFromFile(string strFilePath)
        {
            if (null == m_ObUserSystemDataFile)
            {
                m_ObUserSystemDataFile = new CUserSystemDataFile();
            }

            int Result = 0;

            Result = m_ObUserSystemDataFile.Open(strFilePath, null);
            if (0 != Result)
            {
                return Result;
            }

            CFiles.CImageElement ElementVal = m_ObUserSystemDataFile.GetElement();
            if (null == ElementVal)
            {
                return CResult.FILES_EMPTY;
            }

            if (null == m_ObUserSystemData)
            {
                Result = GetUserSystemData();
                if (0 != Result)
                {
                    return Result;
                }
            }
            if (ElementVal.scElement.dwDataLength > 4096)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (ElementVal.scElement.dwDataLength < 48)
            {
                return CResult.FILES_BADPARAMETER;
            }

            if (false == m_ObUserSystemData.SetElementData(ElementVal))
            {
                return CResult.FILES_BADPARAMETER;
            }

            return Result;
        }

        /// <summary>
        /// Same file checks as LoadUserSystemDataFromFile, then writes the updated cache to the
        /// device through SetUserSystemData, including its reconnect.
        /// </summary>
        public int LoadUserSystemDataFromFileToDevice(string strFilePath)
        {
            if (null == m_ObUserSystemDataFile)
            {
                m_ObUserSystemDataFile = new CUserSystemDataFile();
            }

            int Result = 0;

            Result = m_ObUserSystemDataFile.Open(strFilePath, null);
            if (0 != Result)
            {
                return Result;
            }

            CFiles.CImageElement ElementVal = m_ObUserSystemDataFile.GetElement();
            if (null == ElementVal)
            {
                return CResult.FILES_EMPTY;
            }

            if (null == m_ObUserSystemData)
            {
                Result = GetUserSystemData();
                if (0 != Result)
                {
                    return Result;
                }
            }
            if (ElementVal.scElement.dwDataLength > 4096)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (ElementVal.scElement.dwDataLength < 48)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (false == m_ObUserSystemData.SetElementData(ElementVal))
            {
                return CResult.FILES_BADPARAMETER;
            }

            Result = SetUserSystemData();

            return Result;
        }

        public int LoadUserSystemDataFromFileToDeviceExceptFAP(string strFilePath)
        {
            if (null == m_ObUserSystemDataFile)
            {
                m_ObUserSystemDataFile = new CUserSystemDataFile();
            }

            int Result = 0;

            Result = m_ObUserSystemDataFile.Open(strFilePath, null);
            if (0 != Result)
            {
                return Result;
            }

            CFiles.CImageElement ElementVal = m_ObUserSystemDataFile.GetElement();
            if (null == ElementVal)
            {
                return CResult.FILES_EMPTY;
            }

            if (null == m_ObUserSystemData)
            {
                Result = GetUserSystemData();
                if (0 != Result)
                {
                    return Result;
                }
            }
            if (ElementVal.scElement.dwDataLength > 4096)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (ElementVal.scElement.dwDataLength < 48)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (false == m_ObUserSystemData.SetElementData(ElementVal))
            {
                return CResult.FILES_BADPARAMETER;
            }

            // After the file data is applied, a copy has byte 0 set to 0xA5 and every even byte
            // from 2 to 30 (15 bytes) set to 0xFF, then replaces the cached data before the write.
            byte[] Value = new byte[ElementVal.scElement.dwDataLength];
            Marshal.Copy(ElementVal.scElement.Data, Value, 0, (int)ElementVal.scElement.dwDataLength);
            Value[0] = 0xA5;
            for (int i=2; i<32; i+=2)
            {
                Value[i] = 0xFF;
            }

            m_ObUserSystemData.SetElementData(Value);

            Result = SetUserSystemData();

            return Result;
        }

        /// <summary>
        /// Writes a caller-supplied block of at most 4096 bytes. A null block returns FILES_EMPTY
        /// before any device access. No lower bound is checked here, unlike the file loaders.
        /// </summary>
        public int LoadUserSystemDataToDevice(byte[] usersystemdata)
        {
            if (null == usersystemdata)
            {
                return CResult.FILES_EMPTY;
            }

            int Result = 0;

            //Get current user system data
            if (null == m_ObUserSystemData)
            {
                Result = GetUserSystemData();
                if (0 != Result)
                {
                    return Result;
                }
            }
            if (null == m_ObUserSystemData)
            {
                return CResult.UNKNOWN_ERROR;
            }
            if (usersystemdata.Length > 4096)
            {
                return CResult.FILES_BADPARAMETER;
            }

            m_ObUserSystemData.SetElementData(usersystemdata);

            Result = SetUserSystemData();

            return Result;
        }

        /// <summary>
        /// Takes the same steps as the file-based ExceptFAP loader but works on a copy of the
        /// caller's array, which must be 48 to 4096 bytes long, so the caller's data is not
        /// modified.
        /// </summary>
        public int LoadUserSystemDataToDeviceExceptFAP(byte[] usersystemdata)
        {
            if (null == usersystemdata)
            {
                return CResult.FILES_EMPTY;
            }

            int Result = 0;

            //Get current user system data
            if (null == m_ObUserSystemData)
            {
                Result = GetUserSystemData();
                if (0 != Result)
                {
                    return Result;
                }
            }
            if (null == m_ObUserSystemData)
            {
                return CResult.UNKNOWN_ERROR;
            }
            if (usersystemdata.Length > 4096)
            {
                return CResult.FILES_BADPARAMETER;
            }
            if (usersystemdata.Length < 48)
            {
                return CResult.FILES_BADPARAMETER;
            }

            byte[] Value = new byte[usersystemdata.Length];
            Array.Copy(usersystemdata, Value, usersystemdata.Length);
            Value[0] = 0xa5;
            for (int i = 2; i < 32; i += 2)
            {
                Value[i] = 0xFF;
            }

            m_ObUserSystemData.SetElementData(Value);

            Result = SetUserSystemData();

            return Result;
        }

        /// <summary>
        /// Refuses to jump while access protection is on. The status call's own error code is not
        /// checked, so a failed status read leaves bEnabled false and the jump proceeds.
        /// </summary>
        public int JumpToUserProgram(uint uiAddress)
        {
            bool bStatus = false;
            GetAccessProtectionStatus(out bStatus);
            if (bStatus)
            {
                return CResult.SYS_ACCESS_PROTECTION;
            }
            int Result = ATBLLIB.ATBL_GO(m_hHandle, uiAddress);
            if (0 != Result)
            {
                return CResult.Convert(Result);
            }
            m_bHasJumpToUserProgram = true;

            return CResult.Convert(Result);
        }

        public void EnableSlib(CEnableSlib.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.ENSLIB, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }

        public void DisableSlib(CDisableSlib.CParameters parameters)
        {
            m_ObOperation = COperation.CreateOperation(COperation.Type.DISSLIB, this);
            if (null != m_ObOperation)
            {
                m_ObOperation.SetParameters(parameters);
            }
        }


        /// <summary>
        /// The MCU reset also drops the link, so the same close, five-try reopen, 100 ms wait and
        /// Connect sequence follows. It returns 0 only when all of these succeed.
        /// </summary>
        public int ResetMcu()
        {
            int Result = 0;

            Result = ATBLLIB.ATBL_ResetMCU(m_hHandle);
            if (0 != Result)
            {
                return CResult.Convert(Result);
            }

            Result = ATBLLIB.Interface_Close(m_hHandle);

            int i = 0;
            //Open the interface of the handle
            for (i = 0; i < 5; i++)
            {
                Thread.Sleep(2000);
                Result = ATBLLIB.Interface_Open(m_hHandle);
                if (0 == Result)
                    break;
            }

            if (i >= 5)
            {
                return CResult.Convert(Result);
            }

            Thread.Sleep(100);

            Result = Connect();
            if (Result != 0)
                return Result;

            return 0;
        }

        /// <summary>
        /// Resets by jumping to an address computed from the flash size. The address is 0x08000000
        /// + m_IFlashSize * 1024 - 4; for example, 256 gives 0x0803FFFC. The jump fails with
        /// SYS_ACCESS_PROTECTION if protection is on. Afterwards it reopens and reconnects like
        /// ResetMcu.
        /// </summary>
        public int ResetMcu403B()
        {
            int temp = m_ObDevice.m_IFlashSize * 1024;
            UInt32 txaddr = (UInt32)(0x08000000 + (temp - 0x04));

            int Result = 0;

            Result = JumpToUserProgram(txaddr);
            if (0 != Result)
            {
                return CResult.Convert(Result);
            }

            Result = ATBLLIB.Interface_Close(m_hHandle);

            int i = 0;
            //Open the interface of the handle
            for (i = 0; i < 5; i++)
            {
                Thread.Sleep(2000);
                Result = ATBLLIB.Interface_Open(m_hHandle);
                if (0 == Result)
                    break;
            }

            if (i >= 5)
            {
                return CResult.Convert(Result);
            }

            Thread.Sleep(100);

            Result = Connect();
            if (Result != 0)
                return Result;

            return 0;
        }
    }
}
