/*
 * Keeps the process-wide interface type and builds a CCom for each port of that type.
 * SetInterfaceType should come before getCom, which branches on the stored type. For serial-family
 * types, getCom starts from the system's port names. It drops names without a decimal suffix after
 * three characters, sorts numerically and removes duplicates. It then creates a CCom for each, and
 * each constructor applies default settings at once. USB_BL yields m_nDefPortNums entries; any
 * other type yields an empty list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenvaTix
{
    public static class CComManager
    {
        /// <summary>
        /// Defaults to 1024. A getCom argument other than -1 overwrites it for later calls too, so
        /// getCom(4) followed by getCom() gives four USB entries both times.
        /// </summary>
        public static int m_nDefPortNums { get; private set; }

        public static byte m_InterfaceType { get; private set; }

        static CComManager()
        {
            m_nDefPortNums = 1024;
        }

        public static void SetInterfaceType(byte typev)
        {
            m_InterfaceType = typev;
            ATBLLIB.TARGET_SetComIntType(typev);
        }

        public static List<CCom> getCom(int nPortNum = -1)
        {
            if (nPortNum != -1)
            {
                m_nDefPortNums = nPortNum;
            }

            List<CCom> listTmp = new List<CCom>();
            if (m_InterfaceType == Protocol.SERIAL_BL || m_InterfaceType == Protocol.IIC_BL || m_InterfaceType == Protocol.CAN_BL || m_InterfaceType == Protocol.SPI_BL)
            {
                List<string> ls = new List<string>();
                string[] strs = System.IO.Ports.SerialPort.GetPortNames();
                foreach (string item in strs)
                {
                    try
                    {
                        // Parsed only to validate the name: "COM12" gives 12. Names shorter than
                        // three characters throw inside Substring and are removed as well. foreach
                        // keeps iterating the original array even though strs is reassigned.
                        Convert.ToInt32(item.Substring(3, item.Length - 3), 10);
                    }
                    catch (Exception)
                    {
                        System.Collections.ArrayList ls5 = new System.Collections.ArrayList(strs);
                        ls5.Remove(item);
                        strs = (string[])ls5.ToArray(typeof(string));
                    }
                }

                int itmp = -1;
                // Orders by numeric suffix rather than by text, so ["COM10","COM3","COM9"] becomes
                // COM3, COM9, COM10.
                for (int i = 0; i < strs.Length; i++)
                {
                    for (int j = i + 1; j < strs.Length; j++)
                    {
                        itmp = Convert.ToInt32(strs[i].Substring(3, strs[i].Length - 3), 10);
                        if (Convert.ToInt32(strs[j].Substring(3, strs[j].Length - 3), 10) < itmp)
                        {
                            string str1 = strs[i];
                            strs[i] = strs[j];
                            strs[j] = str1;
                        }
                    }
                }
                // After sorting, equal names are adjacent, and only the first of each is kept.
                foreach (string item in strs)
                {
                    if (ls.IndexOf(item) == -1)
                    {
                        ls.Add(item);
                    }
                }

                foreach (string item in ls)
                {
                    int iPortNum = Convert.ToInt32(item.Substring(3, item.Length - 3), 10);
                    listTmp.Add(new CCom(iPortNum, m_InterfaceType));
                }
            }
            else if (m_InterfaceType == Protocol.USB_BL)
            {
                // Numbering starts at 1 because the CCom constructor subtracts one, giving handles
                // 0 to N-1.
                for (int i = 1; i <= m_nDefPortNums; i++)
                {
                    listTmp.Add(new CCom(i, m_InterfaceType));
                }

            }
            return listTmp;
        }

        /// <summary>
        /// For serial-family types it configures a temporary handle with 115200 baud, 8 bits,
        /// parity value 2 and one stop bit, ignoring that call's result. A port already reported
        /// open counts as openable. Otherwise it is opened, and closed again if the open returns 0.
        /// Other types return true.
        /// </summary>
        private static bool IsCanbeOpen(int iPortNum)
        {
            if (m_InterfaceType == Protocol.SERIAL_BL || m_InterfaceType == Protocol.IIC_BL || m_InterfaceType == Protocol.CAN_BL || m_InterfaceType == Protocol.SPI_BL)
            {
                IntPtr hHandle;
                ATBLLIB.SetCOMSettings(out hHandle, iPortNum, "", 115200, 8, 2, 1f);
                bool bRet = false;
                if (ATBLLIB.Interface_is_Open(hHandle) == 1)
                {
                    bRet = true;
                }
                else
                {
                    if (ATBLLIB.Interface_Open(hHandle) == 0)
                    {
                        bRet = true;
                        ATBLLIB.Interface_Close(hHandle);
                    }
                }
                return bRet;
            }

            return true;
            
        }
    }
}
