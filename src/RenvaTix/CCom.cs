/*
 * Holds one bootloader connection's settings and wraps the ATBLLIB calls that configure, open and
 * close it. The constructor branches on interface type. USB_BL ports just take a zero-based index
 * as their handle. The other four types build a "COM<n>" name and at once push default serial
 * settings through SetSettings. The I2C, CAN and SPI setters only store values, and Open later
 * hands the ones matching the interface type to a new CBootLoader, so they must be called before
 * Open. Cached serial fields change only when the library reports SUCCESS, so the Get methods
 * return the last accepted values.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;

namespace RenvaTix
{
    public class CCom
    {
        /// <summary>
        /// Passed to every ATBLLIB call; filled by SetCOMSettings for serial-family types, or set
        /// to the zero-based port index for USB_BL.
        /// </summary>
        public IntPtr m_hHandle;
        public string m_StrPortName;
        /// <summary>
        /// Stays 0 unless SetI2CSettings is called; forwarded to the bootloader by Open only for
        /// IIC_BL.
        /// </summary>
        private byte m_bDutyCycle;

        /// <summary>
        /// For USB_BL this is the constructor argument minus one (3 gives 2); for other types it is
        /// the COM number as given.
        /// </summary>
        public int m_IPortNum { get; private set; }
        private int m_iSpeedInBaud = 115200;
        private int m_iBit = 8;
        /// <summary>
        /// Stored as the enum's int value, so EVEN is 2, the same parity value IsCanbeOpen in
        /// CComManager passes.
        /// </summary>
        private int m_iParity = (int)Parity.EVEN;
        /// <summary>
        /// No code in this class changes this value; it is passed to SetCOMSettings on every
        /// SetSettings call.
        /// </summary>
        private Single m_fStopBit = 1;
        /// <summary>
        /// Only a cached value: the constructor never sends it to the library, so GetTimeOut
        /// returns 5 until a SetTimeOut call succeeds.
        /// </summary>
        private int m_iTimeOut = 5;
        /// <summary>
        /// These I2C defaults reach the bootloader at Open if SetI2CSettings was never called.
        /// </summary>
        private ushort m_usAddr = 0x3c;
        private UInt32 m_uiRate = 400000;

        private UInt32 m_uiCANSpeed = 2;
        private UInt32 m_uiSPISpeed = 150000;

        /// <summary>
        /// Replaced by a new object on each successful Open and set to null by Close.
        /// </summary>
        public CBootLoader m_ObBootLoader { get; private set; }

        public bool m_isDownloaded = false;

        public bool m_isIniting = false;

        /// <summary>
        /// Option lists shared by all instances; the setters in this class accept values without
        /// checking them against these lists.
        /// </summary>
        public static List<string> m_LsCanSpeed { get; private set; }
        public static List<UInt32> m_LsSPISpeed { get; private set; }
        public static List<Int32> m_LsSupSpeedInBaud { get; private set; }
        public static List<Int32> m_LsSupiBit { get; private set; }
        public static List<Int32> m_LsSupParity { get; private set; }
        public static List<Int32> m_LsSupiTimeOut { get; private set; }
        public static List<UInt32> m_LsSupiI2CRate { get; private set; }
        public static List<Int32> m_LsSupiI2CDutyCycle { get; private set; }
        /// <summary>
        /// Each port keeps its own interface type, set by its constructor.
        /// </summary>
        public byte m_InterfaceType { get; private set; }

        /// <summary>
        /// Only SERIAL_BL ports can change this mode, and only AUTOMATIC lets SetBootOption drive
        /// the control lines.
        /// </summary>
        public enum BootSwitch
        {
            MANUAL,
            AUTOMATIC,
        };

        public enum Parity
        {
            NONE, ODD, EVEN
        };

        /// <summary>
        /// Names the modem-control line used as reset or as boot select; NONE skips that step.
        /// </summary>
        public enum BootOptionLine
        {
            NONE, DTR, RTS
        };

        /// <summary>
        /// Cast to byte for ATBL_SetDtr/ATBL_SetRts, giving LOW = 0 and HIGH = 1.
        /// </summary>
        public enum BootOptionState
        {
            LOW, HIGH
        };

        public BootSwitch m_emBootSwitch = BootSwitch.MANUAL;

        /// <summary>
        /// Selects one of 13 line combinations (0 to 12) in SetBootOption; any other value makes it
        /// return false.
        /// </summary>
        public int m_AutoSwitchIndex = 0;

        static CCom()
        {
            InitSupportSpeedInBaud();
            InitSupportBit();
            InitSupportParity();
            InitSupportTimeOut();
            InitSupportI2CRate();
            InitCANSpeed();
            InitSPISpeed();
        }

        /// <summary>
        /// For USB_BL the early return skips SetSettings and leaves m_StrPortName null. Example:
        /// CCom(3, SERIAL_BL) gives "COM3", port 3 and SetSettings(115200, 8, 2).
        /// </summary>
        public CCom(int iPortNum, byte typev)
        {
            if (typev == Protocol.USB_BL)
            {
                m_hHandle = (IntPtr)(iPortNum - 1);
                m_IPortNum = iPortNum - 1;
                m_InterfaceType = typev;
                return;
            }
            m_InterfaceType = typev;
            m_IPortNum = iPortNum;
            m_StrPortName = "COM" + iPortNum;
            // The result is discarded, so construction never reports a failed setup; on failure
            // the cached fields simply keep their defaults.
            SetSettings(m_iSpeedInBaud, m_iBit, m_iParity);
        }

        private static void InitSupportSpeedInBaud()
        {
            m_LsSupSpeedInBaud = new List<int>();
            m_LsSupSpeedInBaud.AddRange(new int[] { 1200, 2400, 4800, 9600, 14400, 19200, 38400, 56000, 57600, 115200, 128000, 256000 });
        }

        private static void InitCANSpeed()
        {
            m_LsCanSpeed = new List<string>();
            m_LsCanSpeed.AddRange(new string[] { "125K", "250K", "500K", "1M"});
        }

        private static void InitSPISpeed()
        {
            m_LsSPISpeed = new List<uint>();
            m_LsSPISpeed.AddRange(new uint[] { 750000, 1500000, 3000000, 6000000});
        }

        private static void InitSupportBit()
        {
            m_LsSupiBit = new List<int>();
            m_LsSupiBit.AddRange(new int[] { 8 });
        }

        private static void InitSupportParity()
        {
            m_LsSupParity = new List<int>();
            m_LsSupParity.AddRange(new int[] { (int)Parity.NONE, (int)Parity.ODD, (int)Parity.EVEN });
        }

        private static void InitSupportTimeOut()
        {
            m_LsSupiTimeOut = new List<int>();
            m_LsSupiTimeOut.AddRange(new int[] { 1, 2, 3, 4, 5, 6, 7, 8, 9, 10, 20, 30, 40, 50, 60, 70, 80, 90, 120 });
        }

        private static void InitSupportI2CRate()
        {
            m_LsSupiI2CRate = new List<UInt32>();
            m_LsSupiI2CRate.AddRange(new UInt32[]{ 100000, 400000});
        }

        /// <summary>
        /// Non-serial types return 0 without touching the library or the cached fields; otherwise
        /// the return value is CResult.Convert of the library code.
        /// </summary>
        public int SetSettings(int speedInBaud, int nbBit, int parity)
        {
            if (m_InterfaceType == Protocol.SERIAL_BL || m_InterfaceType == Protocol.IIC_BL || m_InterfaceType == Protocol.CAN_BL || m_InterfaceType == Protocol.SPI_BL)
            {
                // The port is addressed by number with an empty name string, and m_hHandle is
                // replaced through the out parameter on each call.
                byte ret = ATBLLIB.SetCOMSettings(out m_hHandle, m_IPortNum, "", speedInBaud, nbBit, parity, m_fStopBit);
                if (ret == ATBLLIB.SUCCESS)
                {
                    m_iSpeedInBaud = speedInBaud;
                    m_iBit = nbBit;
                    m_iParity = parity;
                }
                return CResult.Convert(ret);
            }
            return 0;
            
        }

        /// <summary>
        /// Stores only; the values take effect at the next Open, and the interface type is not
        /// checked here.
        /// </summary>
        public void SetI2CSettings(ushort usAddr, UInt32 uiRate, byte bDutyCycle)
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
        /// For USB_BL the ref arguments are left as the caller passed them.
        /// </summary>
        public void GetSetting(ref int speedInBaud, ref int nbBit, ref int parity)
        {
            if (m_InterfaceType == Protocol.SERIAL_BL || m_InterfaceType == Protocol.IIC_BL || m_InterfaceType == Protocol.CAN_BL || m_InterfaceType == Protocol.SPI_BL)
            {
                speedInBaud = m_iSpeedInBaud;
                nbBit = m_iBit;
                parity = m_iParity;
            }
        }

        /// <summary>
        /// On non-serial types the call is ignored and the mode stays MANUAL.
        /// </summary>
        public void SetBootSwitch(BootSwitch mode)
        {
            if (m_InterfaceType == Protocol.SERIAL_BL)
            {
                m_emBootSwitch = mode;
            }
        }

        public BootSwitch GetBootSwitch()
        {
            return m_emBootSwitch;
        }

        /// <summary>
        /// No range check here; an out-of-range index shows up later as false from SetBootOption.
        /// </summary>
        public void SetBootOptionIndex(int nIndex)
        {
            m_AutoSwitchIndex = nIndex;
        }

        /// <summary>
        /// Non-serial types get true with no line changes; a serial port in MANUAL mode gets false.
        /// Example: index 3 makes DTR the reset line (LOW) and RTS the boot line (HIGH).
        /// </summary>
        public bool SetBootOption()
        {
            if (m_InterfaceType == Protocol.SERIAL_BL)
            {
                if (m_emBootSwitch != BootSwitch.AUTOMATIC)
                {
                    return false;
                }

                switch (m_AutoSwitchIndex)
                {
                    case 0:
                        // Both lines NONE passes the private method's check, so nothing toggles
                        // but it still sleeps 500 ms and returns true.
                        return SetBootOption(BootOptionLine.NONE, BootOptionLine.NONE, BootOptionState.LOW, BootOptionState.HIGH);
                    case 1:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.NONE, BootOptionState.LOW, BootOptionState.HIGH);
                    case 2:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.RTS, BootOptionState.LOW, BootOptionState.LOW);
                    case 3:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.RTS, BootOptionState.LOW, BootOptionState.HIGH);
                    case 4:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.NONE, BootOptionState.HIGH, BootOptionState.HIGH);
                    case 5:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.RTS, BootOptionState.HIGH, BootOptionState.LOW);
                    case 6:
                        return SetBootOption(BootOptionLine.DTR, BootOptionLine.RTS, BootOptionState.HIGH, BootOptionState.HIGH);
                    case 7:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.NONE, BootOptionState.LOW, BootOptionState.HIGH);
                    case 8:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.DTR, BootOptionState.LOW, BootOptionState.LOW);
                    case 9:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.DTR, BootOptionState.LOW, BootOptionState.HIGH);
                    case 10:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.NONE, BootOptionState.HIGH, BootOptionState.HIGH);
                    case 11:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.DTR, BootOptionState.HIGH, BootOptionState.LOW);
                    case 12:
                        return SetBootOption(BootOptionLine.RTS, BootOptionLine.DTR, BootOptionState.HIGH, BootOptionState.HIGH);
                    default:
                        return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Sets the reset line to ResetState and the boot line to BLState. Then it inverts the
        /// reset line after 100 ms and the boot line after a further 200 ms, blocking about 500 ms
        /// in total. A boot line without a reset line is rejected before any line changes. For
        /// index 3 the trace is DTR=0, RTS=1, wait 100 ms, DTR=1, wait 200 ms, RTS=0, wait 200 ms.
        /// </summary>
        private bool SetBootOption(BootOptionLine Reset, BootOptionLine BL, BootOptionState ResetState = BootOptionState.LOW, BootOptionState BLState = BootOptionState.HIGH)
        {
            if (m_InterfaceType == Protocol.SERIAL_BL)
            {
                if ((Reset == BootOptionLine.NONE) && (BL != BootOptionLine.NONE))
                {
                    return false;
                }

                switch (Reset)
                {
                    case BootOptionLine.DTR:
                        ATBLLIB.ATBL_SetDtr(m_hHandle, (byte)ResetState);
                        break;
                    case BootOptionLine.RTS:
                        ATBLLIB.ATBL_SetRts(m_hHandle, (byte)ResetState);
                        break;
                    case BootOptionLine.NONE:
                        break;
                }

                switch (BL)
                {
                    case BootOptionLine.DTR:
                        ATBLLIB.ATBL_SetDtr(m_hHandle, (byte)BLState);
                        break;
                    case BootOptionLine.RTS:
                        ATBLLIB.ATBL_SetRts(m_hHandle, (byte)BLState);
                        break;
                    case BootOptionLine.NONE:
                        break;
                }
                Thread.Sleep(100);

                switch (Reset)
                {
                    case BootOptionLine.DTR:
                        // Writes the opposite of ResetState: HIGH becomes LOW (0) and LOW becomes
                        // HIGH (1).
                        ATBLLIB.ATBL_SetDtr(m_hHandle, (byte)((int)ResetState == (int)BootOptionState.HIGH ? BootOptionState.LOW : BootOptionState.HIGH));
                        break;
                    case BootOptionLine.RTS:
                        ATBLLIB.ATBL_SetRts(m_hHandle, (byte)((int)ResetState == (int)BootOptionState.HIGH ? BootOptionState.LOW : BootOptionState.HIGH));
                        break;
                    case BootOptionLine.NONE:
                        break;
                }
                Thread.Sleep(200);

                switch (BL)
                {
                    case BootOptionLine.DTR:
                        ATBLLIB.ATBL_SetDtr(m_hHandle, (byte)((int)BLState == (int)BootOptionState.HIGH ? BootOptionState.LOW : BootOptionState.HIGH));
                        break;
                    case BootOptionLine.RTS:
                        ATBLLIB.ATBL_SetRts(m_hHandle, (byte)((int)BLState == (int)BootOptionState.HIGH ? BootOptionState.LOW : BootOptionState.HIGH));
                        break;
                    case BootOptionLine.NONE:
                        break;
                }
                Thread.Sleep(200);
                return true;
            }

            return true;
            
        }

        /// <summary>
        /// Follows SetSettings: the cache is updated only on SUCCESS, and non-serial types return 0
        /// untouched.
        /// </summary>
        public int SetTimeOut(int iTimeOut)
        {
            if (m_InterfaceType == Protocol.SERIAL_BL || m_InterfaceType == Protocol.IIC_BL || m_InterfaceType == Protocol.CAN_BL || m_InterfaceType == Protocol.SPI_BL)
            {
                byte ret = ATBLLIB.SetTimeOut(m_hHandle, (uint)iTimeOut);
                if (ret == ATBLLIB.SUCCESS)
                {
                    m_iTimeOut = iTimeOut;
                }
                return CResult.Convert(ret);
            }

            return 0;
            
        }

        /// <summary>
        /// Returns the cached value for every type, including USB_BL, where SetTimeOut never
        /// updates it.
        /// </summary>
        public void GetTimeOut(ref int iTimeOut)
        {
            iTimeOut = m_iTimeOut;
        }

        /// <summary>
        /// On success any earlier CBootLoader is replaced. Only IIC_BL, CAN_BL and SPI_BL forward
        /// their stored settings; SERIAL_BL and USB_BL forward none. The library code is returned
        /// either way.
        /// </summary>
        public int Open()
        {
            byte ret = ATBLLIB.Interface_Open(m_hHandle);
            if (ret == ATBLLIB.SUCCESS)
            {
                m_ObBootLoader = new CBootLoader(this, m_InterfaceType);
                if (m_ObBootLoader != null)
                {
                    if (m_InterfaceType == Protocol.IIC_BL)
                    {
                        m_ObBootLoader.SetI2CSettings(m_usAddr, m_uiRate, m_bDutyCycle);
                    }
                    else if (m_InterfaceType == Protocol.CAN_BL)
                    {
                        m_ObBootLoader.SetCANSettings(m_uiCANSpeed);
                    }
                    else if (m_InterfaceType == Protocol.SPI_BL)
                    {
                        m_ObBootLoader.SetSPISettings(m_uiSPISpeed);
                    }
                }

                
            }
            return CResult.Convert(ret);
        }

        /// <summary>
        /// The bootloader reference is dropped before the library close, so it is null even if the
        /// close fails.
        /// </summary>
        public int Close()
        {
            m_ObBootLoader = null;
            return CResult.Convert(ATBLLIB.Interface_Close(m_hHandle));
        }

        /// <summary>
        /// Only a library result of exactly 1 counts as open.
        /// </summary>
        public bool IsOpen()
        {
            if (ATBLLIB.Interface_is_Open(m_hHandle) != 1)
            {
                return false;
            }

            return true;
        }
    }
}
