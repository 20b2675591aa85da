/*
 * Hands out one CDevice per PID, flash size and MCU series, creating a CAT32F4Device for a
 * recognized PID and caching it for later calls.
 */
using System;
using System.Collections.Generic;

namespace RenvaTix
{
    public static class CDeviceManager
    {
        private static List<CDevice> m_lsCDevice = new List<CDevice>();

        public static CDevice GetDevice(String strPID, String strSerial, int iFlashSize)
        {
            // strSerial is parsed as hexadecimal, for example "1A" gives 26, so non-hex text
            // throws FormatException before the cache is searched.
            ShareParameter.MCUSERIALS MCUSerial = (ShareParameter.MCUSERIALS)Int32.Parse(strSerial, System.Globalization.NumberStyles.HexNumber);

            foreach (CDevice lCDevice in m_lsCDevice)
            {
                if ((lCDevice.m_StrPID == strPID) && (lCDevice.m_IFlashSize == iFlashSize) && (lCDevice.m_MCUSerials == MCUSerial))
                {
                    return lCDevice;
                }
            }

            if (CAT32F4Device.IsDevicePID(strPID, strSerial))
            {
                CDevice lCDevice = new CAT32F4Device(strPID, strSerial, iFlashSize);
                m_lsCDevice.Add(lCDevice);
                return lCDevice;
            }

            // Returns null for a PID that is neither cached nor recognized.
            return null;
        }
        
        public static UInt32 GetFlashSizeAddress(String strPIDs, String strSerial)
        {
            UInt32 lFlashSizeAddress = 0;//use default value when not found

            if (CAT32F4Device.IsDevicePID(strPIDs, strSerial))
            {
                lFlashSizeAddress = CAT32F4Device.m_UiFlashSizeAddress;
            }
            
            // Stays 0 when the PID is not recognized.
            return lFlashSizeAddress;
        }
        
    }
}
