/*
 * Keeps the program's settings as key/value text in the appSettings section of the executable's
 * configuration file, which is opened once into one shared Configuration object when the class is
 * first used. Each setting has a getter and a setter over one key. Getters fall back to a fixed
 * default when the key is missing, and numeric getters parse the stored text, so text that does
 * not parse throws. Setters change only keys already in the file, and only in memory, until the
 * caller passes true for bSavedImmediately or calls Save. Boolean settings are stored as "1" or
 * "0", while some flags are kept as free text.
 */
using System;
using System.Configuration;

namespace RenvaTix
{
    /// <summary>
    /// The class is static, so every caller in the process reads and changes the same settings
    /// object; no caller gets a private copy of the values.
    /// </summary>
    public static class CConfig
    {
        /// <summary>
        /// Runs once, before the first use of any member. If opening the file throws here, the type
        /// becomes unusable and every later call into it throws TypeInitializationException.
        /// </summary>
        static CConfig()
        {
            // ConfigurationUserLevel.None selects the configuration file that sits beside the
            // executable rather than a per-user file, so all users of that installation share
            // these settings.
            m_Config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
        }

        /// <summary>
        /// Tells callers whether the opened configuration is backed by a file on disk. This matters
        /// because getters return their defaults whether the file is missing or only one key is
        /// absent, so a getter alone cannot tell the two cases apart.
        /// </summary>
        public static bool hasFile()
        {
            return CConfig.m_Config.HasFile;
        }

        /// <summary>
        /// Writes pending changes to disk. ConfigurationSaveMode.Modified writes only properties
        /// that changed since the file was opened or last saved.
        /// </summary>
        /// <returns>false when the write fails, for example on a read-only file or folder; the
        /// changes then stay only in memory until the process ends</returns>
        public static bool Save()
        {
            // The catch has no filter, so any exception raised while writing is turned into a
            // false result, not only input/output failures.
            try
            {
                CConfig.m_Config.Save(ConfigurationSaveMode.Modified);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the stored culture text exactly as written, or "zh-CN" when the key is absent;
        /// nothing here checks that the text names a valid culture.
        /// </summary>
        public static String GetLanguage()
        {
            if (CConfig.m_Config.AppSettings.Settings["language"] == null)
            {
                return "zh-CN";
            }
            return CConfig.m_Config.AppSettings.Settings["language"].Value;
        }

        /// <summary>
        /// Like every setter here, it never adds a key. When "language" is not already in the file
        /// the call does nothing, and the getter keeps returning its default until the key is added
        /// by other means.
        /// </summary>
        public static void SetLanguage(String strLanguage, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["language"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["language"].Value = strLanguage;
            // Save's true/false result is discarded here and in every other setter, so a failed
            // write is not reported back to the caller.
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        public static int GetMaxPortNums()
        {
            if (CConfig.m_Config.AppSettings.Settings["MaxPortNums"] == null)
            {
                return 1024; //Max port nums support
            }
            // int.Parse reads the text as a decimal integer and throws FormatException for text
            // such as "" or "1k", and OverflowException past Int32.MaxValue. The same holds for
            // every int getter below.
            return int.Parse(CConfig.m_Config.AppSettings.Settings["MaxPortNums"].Value);
        }
        
        /// <summary>
        /// Stores the number as decimal text, for example 2048 becomes "2048", which GetMaxPortNums
        /// parses back to 2048; no range check is made.
        /// </summary>
        public static void SetMaxPortNums(int iMaxPortNums, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["MaxPortNums"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["MaxPortNums"].Value = iMaxPortNums.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        //configuration of communication port
        public static String GetPortName()
        {
            // Returns "" rather than null when "PortName" is absent, so callers test for an empty
            // name instead of a missing one.
            if (CConfig.m_Config.AppSettings.Settings["PortName"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["PortName"].Value;
        }
        
        /// <summary>
        /// Stores strPortName as given; nothing here checks that it names a port that exists.
        /// </summary>
        public static void SetPortName(String strPortName, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["PortName"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["PortName"].Value = strPortName;
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// The default 115200 applies only when the key is absent; a key that is present but blank
        /// throws from int.Parse instead of falling back.
        /// </summary>
        public static int GetBaudRate()
        {
            if (CConfig.m_Config.AppSettings.Settings["BaudRate"] == null)
            {
                return 115200;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["BaudRate"].Value);
        }
        
        /// <summary>
        /// Writes the rate as decimal text, for example 9600 is stored as "9600" and read back as
        /// 9600.
        /// </summary>
        public static void SetBaudRate(int iBaudRate, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["BaudRate"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["BaudRate"].Value = iBaudRate.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// The default 8 is used only when the key is missing, not when its text is empty or
        /// malformed.
        /// </summary>
        public static int GetDataBits()
        {
            if (CConfig.m_Config.AppSettings.Settings["DataBits"] == null)
            {
                return 8;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["DataBits"].Value);
        }
        
        /// <summary>
        /// No range check is made, so values such as 0 or 99 are stored exactly as given.
        /// </summary>
        public static void SetDataBits(int iDataBits, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DataBits"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DataBits"].Value = iDataBits.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Returns parity as a plain int, 1 when absent; the numbers are not mapped to any enum
        /// here, so callers decide what each value means.
        /// </summary>
        public static int GetParity()
        {
            if (CConfig.m_Config.AppSettings.Settings["Parity"] == null)
            {
                return 1;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["Parity"].Value);
        }
        
        /// <summary>
        /// Stores the int as decimal text, so GetParity returns exactly the number written.
        /// </summary>
        public static void SetParity(int iParity, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["Parity"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["Parity"].Value = iParity.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Returns a plain int, 0 when absent, whose meaning is left to the callers.
        /// </summary>
        public static int GetBootSwitch()
        {
            if (CConfig.m_Config.AppSettings.Settings["BootSwitch"] == null)
            {
                return 0;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["BootSwitch"].Value);
        }

        /// <summary>
        /// Writes iBootSwitch as decimal text, but only when the key already exists in the file.
        /// </summary>
        public static void SetBootSwitch(int iBootSwitch, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["BootSwitch"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["BootSwitch"].Value = iBootSwitch.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Shares the absent-key default of 0 with GetBootSwitch but reads its own key,
        /// "BootOption".
        /// </summary>
        public static int GetBootOption()
        {
            if (CConfig.m_Config.AppSettings.Settings["BootOption"] == null)
            {
                return 0;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["BootOption"].Value);
        }

        /// <summary>
        /// Stores the option as decimal text; a later GetBootOption parses it back to the same int.
        /// </summary>
        public static void SetBootOption(int iBootOption, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["BootOption"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["BootOption"].Value = iBootOption.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Returns 5 when "TimeOut" is absent. The stored number carries no unit here, so its unit
        /// is whatever the callers assume.
        /// </summary>
        public static int GetTimeOut()
        {
            if (CConfig.m_Config.AppSettings.Settings["TimeOut"] == null)
            {
                return 5;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["TimeOut"].Value);
        }
        
        /// <summary>
        /// Zero and negative values are accepted without complaint; they are stored and read back
        /// unchanged.
        /// </summary>
        public static void SetTimeOut(int iTimeOut, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["TimeOut"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["TimeOut"].Value = iTimeOut.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }

        //configuration for I2C
        public static int GetI2CAddr()
        {
            // The default 0x3C is 60 in decimal. Stored text is parsed as decimal, so the file
            // must hold "60"; the text "0x3C" is rejected by int.Parse.
            if (CConfig.m_Config.AppSettings.Settings["I2CAddr"] == null)
            {
                return 0x3C;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["I2CAddr"].Value);
        }

        /// <summary>
        /// Because ToString writes decimal, passing 0x3C stores "60" and GetI2CAddr reads 60 back,
        /// so the round trip stays consistent.
        /// </summary>
        public static void SetI2CAddr(int iI2CAddr, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["I2CAddr"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["I2CAddr"].Value = iI2CAddr.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Uses UInt64, so a stored negative such as "-1" throws OverflowException instead of being
        /// read. The default of 400000 applies only when the key is absent.
        /// </summary>
        public static UInt64 GetI2CRate()
        {
            if (CConfig.m_Config.AppSettings.Settings["I2CRate"] == null)
            {
                return 400000;
            }
            return UInt64.Parse(CConfig.m_Config.AppSettings.Settings["I2CRate"].Value);
        }

        /// <summary>
        /// Stores the rate as decimal text, for example 100000 is stored as "100000".
        /// </summary>
        public static void SetI2CRate(UInt64 iI2CRate, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["I2CRate"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["I2CRate"].Value = iI2CRate.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// byte.Parse accepts only 0 to 255, so a stored "256" throws OverflowException; an absent
        /// key gives 0.
        /// </summary>
        public static byte GetI2CDutyCycle()
        {
            if (CConfig.m_Config.AppSettings.Settings["I2CDutyCycle"] == null)
            {
                return 0x00;
            }
            return byte.Parse(CConfig.m_Config.AppSettings.Settings["I2CDutyCycle"].Value);
        }

        /// <summary>
        /// Every byte value fits the 0 to 255 range, so the text written here always parses back in
        /// GetI2CDutyCycle.
        /// </summary>
        public static void SetI2CDutyCycle(byte iI2CDutyCycle, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["I2CDutyCycle"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["I2CDutyCycle"].Value = iI2CDutyCycle.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }

        //configuration for CAN
        public static String GetCANSpeed()
        {
            // Returns the speed as raw text, or "" when absent. Nothing is parsed, so any format
            // in the file passes through unchecked.
            if (CConfig.m_Config.AppSettings.Settings["CANSpeed"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["CANSpeed"].Value;
        }

        /// <summary>
        /// Stores strCANSpeed unchanged, so GetCANSpeed returns exactly this text.
        /// </summary>
        public static void SetCANSpeed(String strCANSpeed, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["CANSpeed"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["CANSpeed"].Value = strCANSpeed;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        //configuration for SPI
        public static UInt32 GetSPISpeed()
        {
            // Returns 0 when the key is absent. UInt32.Parse throws OverflowException for
            // negatives and for values above 4294967295.
            if (CConfig.m_Config.AppSettings.Settings["SPISpeed"] == null)
            {
                return 0;
            }
            return UInt32.Parse(CConfig.m_Config.AppSettings.Settings["SPISpeed"].Value);
        }

        /// <summary>
        /// Stores the value as decimal text so that GetSPISpeed can parse it back.
        /// </summary>
        public static void SetSPISpeed(UInt32 ulSPISpeed, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["SPISpeed"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["SPISpeed"].Value = ulSPISpeed.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        //Operation
        public static String GetOperationType()
        {
            // Returns the stored text as it is; "Download" is used only when the key is absent.
            if (CConfig.m_Config.AppSettings.Settings["OperationType"] == null)
            {
                return "Download"; //Downloaded
            }
            return CConfig.m_Config.AppSettings.Settings["OperationType"].Value;
        }

        /// <summary>
        /// No check is made that strOperationType is one of the values callers expect; any text is
        /// stored.
        /// </summary>
        public static void SetOperationType(String strOperationType, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["OperationType"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["OperationType"].Value = strOperationType;
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        //download path
        public static String GetDownloadPath()
        {
            // Returns "" when the key is absent, so callers test for an empty path rather than for
            // null.
            if (CConfig.m_Config.AppSettings.Settings["DownloadPath"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["DownloadPath"].Value;
        }

        /// <summary>
        /// Stores the path as given; nothing here checks that the file exists.
        /// </summary>
        public static void SetDownloadPath(String strDownloadPath, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadPath"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DownloadPath"].Value = strDownloadPath;
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Returns 0 when "DownloadEraseOption" is absent and otherwise parses the stored decimal
        /// text.
        /// </summary>
        public static int GetDownloadEraseOption()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadEraseOption"] == null)
            {
                return 0;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["DownloadEraseOption"].Value);
        }
        
        /// <summary>
        /// Stores the option as decimal text without any range check.
        /// </summary>
        public static void SetDownloadEraseOption(int iDownloadEraseOption, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadEraseOption"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DownloadEraseOption"].Value = iDownloadEraseOption.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Only the exact text "0" reads as false. Any other stored text, including "false", "" or
        /// "2", reads as true, while a missing key reads as false.
        /// </summary>
        public static bool GetDownloadOptimize()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadOptimize"] == null)
            {
                return false;
            }
            // The == comparison is ordinal and case-sensitive, so " 0" with a leading space does
            // not equal "0" and yields true.
            if (CConfig.m_Config.AppSettings.Settings["DownloadOptimize"].Value == "0")
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Normalises the flag to "1" or "0", the two texts the getter is built around.
        /// </summary>
        public static void SetDownloadOptimize(bool bDownloadOptimize, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadOptimize"] == null)
            {
                return;
            }
            // Branches rather than calling bool.ToString. That call would write "True" or "False",
            // and since neither text is "0", both would read back as true.
            if (bDownloadOptimize)
            {
                CConfig.m_Config.AppSettings.Settings["DownloadOptimize"].Value = "1";
            }
            else
            {
                CConfig.m_Config.AppSettings.Settings["DownloadOptimize"].Value = "0";
            }
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Unlike the other bool getters in this class, a missing key reads as true here; only a
        /// stored "0" turns verification off.
        /// </summary>
        public static bool GetDownloadVerify()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadVerify"] == null)
            {
                return true;
            }
            if (CConfig.m_Config.AppSettings.Settings["DownloadVerify"].Value == "0")
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Writes "1" or "0". When the key is absent nothing is written, and GetDownloadVerify
        /// keeps returning true.
        /// </summary>
        public static void SetDownloadVerify(bool bDownloadVerify, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadVerify"] == null)
            {
                return;
            }
            if (bDownloadVerify)
            {
                CConfig.m_Config.AppSettings.Settings["DownloadVerify"].Value = "1";
            }
            else
            {
                CConfig.m_Config.AppSettings.Settings["DownloadVerify"].Value = "0";
            }
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// A missing key or a stored "0" gives false; any other text gives true.
        /// </summary>
        public static bool GetDownloadJump()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadJump"] == null)
            {
                return false;
            }
            if (CConfig.m_Config.AppSettings.Settings["DownloadJump"].Value == "0")
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Uses the same "1"/"0" encoding as the other bool setters, so GetDownloadJump reads the
        /// value back correctly.
        /// </summary>
        public static void SetDownloadJump(bool bDownloadJump, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadJump"] == null)
            {
                return;
            }
            if (bDownloadJump)
            {
                CConfig.m_Config.AppSettings.Settings["DownloadJump"].Value = "1";
            }
            else
            {
                CConfig.m_Config.AppSettings.Settings["DownloadJump"].Value = "0";
            }
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Reads false when the key is absent or holds "0"; any other text counts as true.
        /// </summary>
        public static bool GetDownloadUserSystemData()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadUserSystemData"] == null)
            {
                return false;
            }
            if (CConfig.m_Config.AppSettings.Settings["DownloadUserSystemData"].Value == "0")
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Writes "1" or "0" under "DownloadUserSystemData". The related file path is kept under a
        /// separate key and is not touched here.
        /// </summary>
        public static void SetDownloadUserSystemData(bool bDownloadUserSystemData, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadUserSystemData"] == null)
            {
                return;
            }
            if (bDownloadUserSystemData)
            {
                CConfig.m_Config.AppSettings.Settings["DownloadUserSystemData"].Value = "1";
            }
            else
            {
                CConfig.m_Config.AppSettings.Settings["DownloadUserSystemData"].Value = "0";
            }
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// A missing key or a stored "0" gives false; any other text gives true.
        /// </summary>
        public static bool GetDownloadEnableFAP()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadEnableFAP"] == null)
            {
                return false;
            }
            if (CConfig.m_Config.AppSettings.Settings["DownloadEnableFAP"].Value == "0")
            {
                return false;
            }
            return true;
        }
        
        /// <summary>
        /// Stores the on/off switch as "1" or "0". The FAP level is a separate int under its own
        /// key, and neither setter touches the other.
        /// </summary>
        public static void SetDownloadEnableFAP(bool bDownloadEnableFAP, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadEnableFAP"] == null)
            {
                return;
            }
            if (bDownloadEnableFAP)
            {
                CConfig.m_Config.AppSettings.Settings["DownloadEnableFAP"].Value = "1";
            }
            else
            {
                CConfig.m_Config.AppSettings.Settings["DownloadEnableFAP"].Value = "0";
            }
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Returns 0 when absent. The level is independent of the switch read by
        /// GetDownloadEnableFAP, so a nonzero level can be stored while that switch is off.
        /// </summary>
        public static int GetDownloadEnableFAPLevel()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadEnableFAPLevel"] == null)
            {
                return 0;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["DownloadEnableFAPLevel"].Value);
        }
        
        /// <summary>
        /// The value is written as its decimal text.
        /// </summary>
        public static void SetDownloadEnableFAPLevel(int iDownloadEnableFAPLevel, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadEnableFAPLevel"] == null)
            {
                return;
            }
            
            CConfig.m_Config.AppSettings.Settings["DownloadEnableFAPLevel"].Value = iDownloadEnableFAPLevel.ToString();
            
            if (bSavedImmediately)
            {
                Save();
            }
        }
        /// <summary>
        /// A missing key or a stored "0" gives false; any other text gives true.
        /// </summary>
        public static bool GetFAPMessageShow()
        {
            if (CConfig.m_Config.AppSettings.Settings["FAPMessageShow"] == null)
            {
                return false;
            }
            if (CConfig.m_Config.AppSettings.Settings["FAPMessageShow"].Value == "0")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes "1" or "0" under "FAPMessageShow" when that key exists.
        /// </summary>
        public static void SetFAPMessageShow(bool bFAPMessageShow, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["FAPMessageShow"] == null)
            {
                return;
            }
            if (bFAPMessageShow)
            {
                CConfig.m_Config.AppSettings.Settings["FAPMessageShow"].Value = "1";
            }
            else
            {
                CConfig.m_Config.AppSettings.Settings["FAPMessageShow"].Value = "0";
            }
            if (bSavedImmediately)
            {
                Save();
            }
        }


        
        /// <summary>
        /// Returns "" when the key is absent, the same result as a stored empty path, so this
        /// getter cannot tell the two cases apart.
        /// </summary>
        public static String GetDownloadUserSystemDataFilePath()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadUserSystemDataFilePath"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["DownloadUserSystemDataFilePath"].Value;
        }
        
        /// <summary>
        /// Stores the path as given; GetDownloadUserSystemDataFilePath returns it unchanged.
        /// </summary>
        public static void SetDownloadUserSystemDataFilePath(String strDownloadUserSystemDataFilePath, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadUserSystemDataFilePath"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DownloadUserSystemDataFilePath"].Value = strDownloadUserSystemDataFilePath;
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        //upload path
        public static String GetUploadPath()
        {
            // Returns "" when "UploadPath" is absent, matching the other path getters.
            if (CConfig.m_Config.AppSettings.Settings["UploadPath"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["UploadPath"].Value;
        }
        
        /// <summary>
        /// Stores the path as given under "UploadPath", without checking the folder or file.
        /// </summary>
        public static void SetUploadPath(String strUploadPath, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["UploadPath"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["UploadPath"].Value = strUploadPath;
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        //protection enable and disable
        public static int GetProtectionEnableDisable()
        {
            // Returns the stored int, or 0 when the key is absent; its values are not mapped to
            // any meaning here.
            if (CConfig.m_Config.AppSettings.Settings["ProtectionEnableDisable"] == null)
            {
                return 0;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["ProtectionEnableDisable"].Value);
        }
        
        /// <summary>
        /// Stores any int as decimal text, without limiting it to a particular set of values.
        /// </summary>
        public static void SetProtectionEnableDisable(int iProtectionEnableDisable, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["ProtectionEnableDisable"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["ProtectionEnableDisable"].Value = iProtectionEnableDisable.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        //protection read and write
        public static int GetProtectionReadWrite()
        {
            // Returns the stored int, or 0 when the key is absent; callers interpret the number.
            if (CConfig.m_Config.AppSettings.Settings["ProtectionReadWrite"] == null)
            {
                return 0;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["ProtectionReadWrite"].Value);
        }
        
        /// <summary>
        /// Stores the int as decimal text, unchecked, under "ProtectionReadWrite".
        /// </summary>
        public static void SetProtectionReadWrite(int iProtectionReadWrite, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["ProtectionReadWrite"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["ProtectionReadWrite"].Value = iProtectionReadWrite.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        //download open file
        public static int GetDownloadPathFilterIndex()
        {
            // Defaults to 1, not 0, when the key is absent; a stored value is returned without any
            // range check.
            if (CConfig.m_Config.AppSettings.Settings["DownloadPathFilterIndex"] == null)
            {
                return 1;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["DownloadPathFilterIndex"].Value);
        }
        
        /// <summary>
        /// Stores the index so that a later GetDownloadPathFilterIndex can return it.
        /// </summary>
        public static void SetDownloadPathFilterIndex(int iDownloadPathFilterIndex, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadPathFilterIndex"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DownloadPathFilterIndex"].Value = iDownloadPathFilterIndex.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Also defaults to 1 when absent, and is kept apart from the download path's index under
        /// its own key.
        /// </summary>
        public static int GetDownloadUserSystemDataFilePathFilterIndex()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadUserSystemDataFilePathFilterIndex"] == null)
            {
                return 1;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["DownloadUserSystemDataFilePathFilterIndex"].Value);
        }
        
        /// <summary>
        /// Stores the index as decimal text under its own key, apart from the download path's
        /// index.
        /// </summary>
        public static void SetDownloadUserSystemDataFilePathFilterIndex(int iDownloadUserSystemDataFilePathFilterIndex, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadUserSystemDataFilePathFilterIndex"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DownloadUserSystemDataFilePathFilterIndex"].Value = iDownloadUserSystemDataFilePathFilterIndex.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Defaults to 1 when absent, like the other filter-index getters.
        /// </summary>
        public static int GetUploadPathFilterIndex()
        {
            if (CConfig.m_Config.AppSettings.Settings["UploadPathFilterIndex"] == null)
            {
                return 1;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["UploadPathFilterIndex"].Value);
        }
        
        /// <summary>
        /// Stores the upload filter index as decimal text.
        /// </summary>
        public static void SetUploadPathFilterIndex(int iUploadPathFilterIndex, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["UploadPathFilterIndex"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["UploadPathFilterIndex"].Value = iUploadPathFilterIndex.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }
        
        /// <summary>
        /// Returns the fill value as text, "FF" when absent. It is not parsed here, so callers
        /// interpret its format.
        /// </summary>
        public static String GetFWCRCFillValue()
        {
            if (CConfig.m_Config.AppSettings.Settings["FWCRCFillValue"] == null)
            {
                return "FF";
            }
            return CConfig.m_Config.AppSettings.Settings["FWCRCFillValue"].Value;
        }

        /// <summary>
        /// Stores strFWCRCFillValue as given, with no check that it is valid hexadecimal.
        /// </summary>
        public static void SetFWCRCFillValue(String strFWCRCFillValue, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["FWCRCFillValue"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["FWCRCFillValue"].Value = strFWCRCFillValue;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Kept as text, not bool. It returns "false" when absent and otherwise whatever text is
        /// stored, so callers compare the text themselves.
        /// </summary>
        public static String GetExtBank3Flag()
        {
            if (CConfig.m_Config.AppSettings.Settings["ExtBank3Flag"] == null)
            {
                return "false";
            }
            return CConfig.m_Config.AppSettings.Settings["ExtBank3Flag"].Value;
        }


        /// <summary>
        /// Stores the text as given, so passing "true" and passing "True" leave different text in
        /// the file.
        /// </summary>
        public static void SetExtBank3Flag(String strExtBank3Flag, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["ExtBank3Flag"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["ExtBank3Flag"].Value = strExtBank3Flag;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Reads the key "SPIMRemapFlag".
        /// </summary>
        public static String GetSPIMRemapFlag()
        {
            // An absent key gives the text "false", the same default that GetExtBank3Flag uses.
            if (CConfig.m_Config.AppSettings.Settings["SPIMRemapFlag"] == null)
            {
                return "false";
            }
            return CConfig.m_Config.AppSettings.Settings["SPIMRemapFlag"].Value;
        }


        /// <summary>
        /// Writes the same "SPIMRemapFlag" key that GetSPIMRemapFlag reads.
        /// </summary>
        public static void SetSPIMRemapFlag(String strSPIMRemapFlag, bool bSavedImmediately = false)
        {
            // Does nothing when the key is missing, so this flag cannot be created from code.
            if (CConfig.m_Config.AppSettings.Settings["SPIMRemapFlag"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["SPIMRemapFlag"].Value = strSPIMRemapFlag;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns the type as text, "1" when absent; the text is not parsed.
        /// </summary>
        public static String GetEnBank3FlashType() 
        {
            if (CConfig.m_Config.AppSettings.Settings["EnBank3FlashType"] == null)
            {
                return "1";
            }
            return CConfig.m_Config.AppSettings.Settings["EnBank3FlashType"].Value;
        }

        /// <summary>
        /// Stores the type text unchanged. The type name sits under a separate key and is not
        /// updated along with it.
        /// </summary>
        public static void SetEnBank3FlashType(String strEnBank3FlashType, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["EnBank3FlashType"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["EnBank3FlashType"].Value = strEnBank3FlashType;
            if (bSavedImmediately)
            {
                Save();
            }
        }
        /// <summary>
        /// Returns "" when "EnBank3FlashTypeName" is absent.
        /// </summary>
        public static String GetEnBank3FlashTypeName()
        {
            if (CConfig.m_Config.AppSettings.Settings["EnBank3FlashTypeName"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["EnBank3FlashTypeName"].Value;
        }

        /// <summary>
        /// Stores the name text under its own key, independent of EnBank3FlashType.
        /// </summary>
        public static void SetEnBank3FlashTypeName(String strEnBank3FlashTypeName, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["EnBank3FlashTypeName"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["EnBank3FlashTypeName"].Value = strEnBank3FlashTypeName;
            if (bSavedImmediately)
            {
                Save();
            }
        }


        /// <summary>
        /// Returns the size as unparsed text, or "" when absent.
        /// </summary>
        public static String GetEnBank3FlashSize()
        {
            if (CConfig.m_Config.AppSettings.Settings["EnBank3FlashSize"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["EnBank3FlashSize"].Value;
        }

        /// <summary>
        /// Stores strEnBank3FlashSize as given, without any numeric check.
        /// </summary>
        public static void SetEnBank3FlashSize(String strEnBank3FlashSize, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["EnBank3FlashSize"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["EnBank3FlashSize"].Value = strEnBank3FlashSize;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns the text "0" when absent; the value is never parsed here.
        /// </summary>
        public static String GetEnBank3FlashDA()
        {
            if (CConfig.m_Config.AppSettings.Settings["EnBank3FlashDA"] == null)
            {
                return "0";
            }
            return CConfig.m_Config.AppSettings.Settings["EnBank3FlashDA"].Value;
        }

        /// <summary>
        /// Stores strEnBank3FlashDA as given.
        /// </summary>
        public static void SetEnBank3FlashDA(String strEnBank3FlashDA, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["EnBank3FlashDA"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["EnBank3FlashDA"].Value = strEnBank3FlashDA;
            if (bSavedImmediately)
            {
                Save();
            }
        }



        /// <summary>
        /// Returns "false" when absent and otherwise the stored text, kept as a string rather than
        /// a bool.
        /// </summary>
        public static String GetDownloadSNFlag()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadSNFlag"] == null)
            {
                return "false";
            }
            return CConfig.m_Config.AppSettings.Settings["DownloadSNFlag"].Value;
        }


        /// <summary>
        /// Stores the flag text as given, so its spelling is up to the caller.
        /// </summary>
        public static void SetDownloadSNFlag(String DownloadSNFlag, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadSNFlag"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DownloadSNFlag"].Value = DownloadSNFlag;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns "false" when absent, like the other DownloadSN getters, so a caller that reads
        /// the address as a number must handle that text.
        /// </summary>
        public static String GetDownloadSNAddr()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadSNAddr"] == null)
            {
                return "false";
            }
            return CConfig.m_Config.AppSettings.Settings["DownloadSNAddr"].Value;
        }


        /// <summary>
        /// Stores the address text as given, with no number check.
        /// </summary>
        public static void SetDownloadSNAddr(String DownloadSNAddr, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadSNAddr"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DownloadSNAddr"].Value = DownloadSNAddr;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Also returns the text "false" when absent rather than a number.
        /// </summary>
        public static String GetDownloadSNStep()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadSNStep"] == null)
            {
                return "false";
            }
            return CConfig.m_Config.AppSettings.Settings["DownloadSNStep"].Value;
        }


        /// <summary>
        /// Stores the step text as given under "DownloadSNStep".
        /// </summary>
        public static void SetDownloadSNStep(String DownloadSNStep, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadSNStep"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DownloadSNStep"].Value = DownloadSNStep;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns "false" when absent, and otherwise the stored last number as text.
        /// </summary>
        public static String GetDownloadSNLastNum()
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadSNLastNum"] == null)
            {
                return "false";
            }
            return CConfig.m_Config.AppSettings.Settings["DownloadSNLastNum"].Value;
        }


        /// <summary>
        /// Unless bSavedImmediately is true or a Save call follows, the new number lives only in
        /// memory and is lost when the process ends.
        /// </summary>
        public static void SetDownloadSNLastNum(String DownloadSNLastNum, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DownloadSNLastNum"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DownloadSNLastNum"].Value = DownloadSNLastNum;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Stores PortType as given. This setter comes before its getter in the class, but both use
        /// the same key.
        /// </summary>
        public static void SetPortType(String PortType, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["PortType"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["PortType"].Value = PortType;
            if (bSavedImmediately)
            {
                Save();
            }
        }
        /// <summary>
        /// Returns "" when "PortType" is absent.
        /// </summary>
        public static String GetPortType()
        {
            if (CConfig.m_Config.AppSettings.Settings["PortType"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["PortType"].Value;
        }


        /// <summary>
        /// Stores the PID text as given, with no hexadecimal or length check.
        /// </summary>
        public static void SetDFUPid(String DFUPid, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DFUPid"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DFUPid"].Value = DFUPid;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns "" when "DFUPid" is absent.
        /// </summary>
        public static String GetDFUPid()
        {
            if (CConfig.m_Config.AppSettings.Settings["DFUPid"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["DFUPid"].Value;
        }


        /// <summary>
        /// Stores the VID text as given, without any check.
        /// </summary>
        public static void SetDFUVid(String DFUVid, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DFUVid"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DFUVid"].Value = DFUVid;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns "" when "DFUVid" is absent.
        /// </summary>
        public static String GetDFUVid()
        {
            if (CConfig.m_Config.AppSettings.Settings["DFUVid"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["DFUVid"].Value;
        }

        /// <summary>
        /// Stores the serial text as given under "DFUSN".
        /// </summary>
        public static void SetDFUSN(String DFUSN, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DFUSN"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DFUSN"].Value = DFUSN;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns "" when "DFUSN" is absent.
        /// </summary>
        public static String GetDFUSN()
        {
            if (CConfig.m_Config.AppSettings.Settings["DFUSN"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["DFUSN"].Value;
        }


        /// <summary>
        /// Stores the check-item text as given, without any check.
        /// </summary>
        public static void SetDFUCheckItem(String DFUCheckItem, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["DFUCheckItem"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["DFUCheckItem"].Value = DFUCheckItem;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns "" when "DFUCheckItem" is absent.
        /// </summary>
        public static String GetDFUCheckItem()
        {
            if (CConfig.m_Config.AppSettings.Settings["DFUCheckItem"] == null)
            {
                return "";
            }
            return CConfig.m_Config.AppSettings.Settings["DFUCheckItem"].Value;
        }

        /// <summary>
        /// A text flag that returns "false" when absent and otherwise the stored text.
        /// </summary>
        public static String GetEnableSlibFlag()
        {
            if (CConfig.m_Config.AppSettings.Settings["EnableSlibFlag"] == null)
            {
                return "false";
            }
            return CConfig.m_Config.AppSettings.Settings["EnableSlibFlag"].Value;
        }

        /// <summary>
        /// Stores the flag text unchanged under "EnableSlibFlag".
        /// </summary>
        public static void SetEnableSlibFlag(String EnableSlibFlag, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["EnableSlibFlag"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["EnableSlibFlag"].Value = EnableSlibFlag;
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns 0 when absent. The begin and end indexes sit under separate keys, and nothing
        /// here checks that begin does not come after end.
        /// </summary>
        public static int GetFlashCRCBeginSectorIndex()
        {
            if (CConfig.m_Config.AppSettings.Settings["FlashCRCBeginSectorIndex"] == null)
            {
                return 0;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["FlashCRCBeginSectorIndex"].Value);
        }

        /// <summary>
        /// Stores the begin index as decimal text, independent of the end index.
        /// </summary>
        public static void SetFlashCRCBeginSectorIndex(int FlashCRCBeginSectorIndex, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["FlashCRCBeginSectorIndex"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["FlashCRCBeginSectorIndex"].Value = FlashCRCBeginSectorIndex.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns 0 when absent, so with both keys missing the begin and end indexes are both 0.
        /// </summary>
        public static int GetFlashCRCEndSectorIndex()
        {
            if (CConfig.m_Config.AppSettings.Settings["FlashCRCEndSectorIndex"] == null)
            {
                return 0;
            }
            return int.Parse(CConfig.m_Config.AppSettings.Settings["FlashCRCEndSectorIndex"].Value);
        }

        /// <summary>
        /// Stores the end index as decimal text, with no comparison against the begin index.
        /// </summary>
        public static void SetFlashCRCEndSectorIndex(int FlashCRCEndSectorIndex, bool bSavedImmediately = false)
        {
            if (CConfig.m_Config.AppSettings.Settings["FlashCRCEndSectorIndex"] == null)
            {
                return;
            }
            CConfig.m_Config.AppSettings.Settings["FlashCRCEndSectorIndex"].Value = FlashCRCEndSectorIndex.ToString();
            if (bSavedImmediately)
            {
                Save();
            }
        }

        /// <summary>
        /// Returns the download site's base address stored under "DownloadURL", or null when the
        /// key is absent.
        /// </summary>
        public static String GetDownloadURL()
        {
            // Callers must check for null here, unlike the other string getters, which fall back
            // to text defaults.
            if (CConfig.m_Config.AppSettings.Settings["DownloadURL"] == null)
            {
                return null;
            }
            return CConfig.m_Config.AppSettings.Settings["DownloadURL"].Value;
        }

        /// <summary>
        /// The one Configuration object behind every getter, setter and Save; changes made through
        /// the setters build up here until they are written.
        /// </summary>
        private static System.Configuration.Configuration m_Config;
    }
}
