/*
 * Describes a target chip and fills that description from the INI-style .ATmap files in the .\Map\
 * folder under the current working directory, read one key at a time through the Windows
 * GetPrivateProfileString call. The CAT32F4Device constructor scans that folder under a shared
 * lock. It takes the first file whose Product PID and Serial contain the given values, and copies
 * sector, name and series data from it. It then builds the formatted target name, hands it to a
 * new CMapping that loads the map file of that name, and sets the system-data address and block
 * size by series. IsDevicePID runs the same scan only to answer yes or no. ReleaseSpecialMCUATMap
 * and DeleteSpecialMCUATMap write out and remove copies of the .ATmap resources embedded in the
 * assembly, and the scans only see those copies when dirPath is the Map folder.
 */
using System;

namespace RenvaTix
{
    /// <summary>
    /// 目标芯片元器件信息的基类
    /// </summary>
    public abstract class CDevice
    {
        /// <summary>
        /// 元器件的唯一标识符
        /// </summary>
        public string m_StrPID   { get; protected set; }

        /// <summary>
        /// 目标芯片的系列号
        /// </summary>
        public ShareParameter.MCUSERIALS m_MCUSerials { get; protected set; }

        /// <summary>
        /// 目标芯片烧写时采用的块或扇区的大小，单位字节
        /// </summary>
        public uint      m_BlockSize    { get; protected set; }

        /// <summary>
        /// 目标芯片的部分控制参数，已经脱离，固定值NA
        /// </summary>
        public string m_StrBID          { get; protected set; }

        /// <summary>
        /// 目标芯片的家族标识
        /// </summary>
        public string m_StrName         { get; protected set; }

        /// <summary>
        /// formatted name of the device
        /// </summary>
        public string m_StrTarget       { get; protected set; }
        
        /// <summary>
        /// 目标芯片的FLASH大小
        /// </summary>
        public int m_IFlashSize        { get; protected set; }

        /// <summary>
        /// index of mapping for m_StrTarget
        /// </summary>
        public CMapping m_CMapping { get; protected set; }

        /// <summary>
        /// 系统数据的地址，默认0x1FFFF800
        /// </summary>
        public uint m_UiUserSystemDataAddress { get; protected set; }

        /// <summary>
        /// 系统数据的大小，默认为4096
        /// </summary>
        public uint m_UiUserSystemDataLen { get; protected set; }

        /// <summary>
        /// 目标芯片容量地址
        /// </summary>
        public uint m_UiFlashSizeAdd { get; protected set; }

        /// <summary>
        /// 相应的Bit位包含的扇区个数
        /// </summary>
        public byte m_BSectorsPerBit { get; protected set; }

        /// <summary>
        /// FLASH的扇区大小
        /// </summary>
        public uint m_ISectorSize { get; protected set; }

        /// <summary>
        /// 目标芯片是否存在BNAK3
        /// </summary>
        public bool m_haveBank3 { get; set; }

        /// <summary>
        /// bank3类型，0表示通用BANK3, 1表示AT32F415上的特殊Flash
        /// </summary>
        public int m_Bank3Type { get; set; }

        /// <summary>
        /// Bank3的大小，单位为字节。
        /// </summary>
        public uint m_Bank3Size { get; set; }

        /// <summary>
        /// 编程Bank3开始的地址
        /// </summary>
        public uint m_Bank3FlashDA { get; set; }

        /// <summary>
        /// 是否做重映射
        /// </summary>
        public bool m_Bank3RemapFlag { get; set; }

        /// <summary>
        /// 构造函数
        /// </summary>
        public CDevice()
        {
        }

    }

    /// <summary>
    /// AT32F4系列的目标芯片元器件信息
    /// </summary>
    public class CAT32F4Device : CDevice
    {
        /// <summary>
        /// operate map file lock
        /// </summary>
        public static Object lockATFile = new Object();

        //<ATMapKeyName>= <ATMapKeyValue>
        [System.Runtime.InteropServices.DllImport("kernel32")]  
        private static extern long GetPrivateProfileString(string section, string key,  
		string def, System.Text.StringBuilder retVal, int size, string filePath);  



        /// <summary>
        /// 从ATMax的文件中读取指定KEYNAME 的 KEYVALUE
        /// </summary>
        /// <param name="Section">A字段</param>
        /// <param name="Keyname">KEYNAME</param>
        /// <param name="ATfilePath">文件名</param>
        /// <returns>KEYVALUE</returns>
        public static string ATmapReadValue(string Section, string Keyname, string ATfilePath)  
        {  
            

            // Reads the value of Keyname in Section into a 500-character buffer, truncating longer
            // values; a missing file, section or key yields the empty default passed in.
            System.Text.StringBuilder temp = new System.Text.StringBuilder(500);  
			int iLen = 500;
			GetPrivateProfileString(Section, Keyname, "", temp, iLen,ATfilePath);  
			return temp.ToString();  
        }

        /// <summary>
        /// FLASH SIZE 地址
        /// </summary>
        public static uint m_UiFlashSizeAddress         { get; private set; }

        /// <summary>
        /// 目标芯片的补充信息
        /// </summary>
        public string m_StrSubName        { get; private set; } 

        /// <summary>
        /// 初始化静态变量，包括芯片容量
        /// </summary>
        static CAT32F4Device()
        {
            // Every device shares this flash-size address; the constructor copies it into the
            // instance field m_UiFlashSizeAdd.
            m_UiFlashSizeAddress = 0x1FFFF7E0;
        }

        /// <summary>
        /// 赋值目标芯片元器件设定的信息
        /// </summary>
        /// <param name="strPID">目标芯片元器件的PID</param>
        /// <param name="strSerial">目标芯片的系列号</param>
        /// <param name="iFlashSize">目标芯片FLASH的大小</param>
        public CAT32F4Device(string strPID, string strSerial, int iFlashSize)
        {
            ///Find the Map file using the PID and the serial no.
            ///查找Flash的配置文件
            System.IO.DirectoryInfo TheFolder = new System.IO.DirectoryInfo(@".\Map\");

            // The whole scan and field setup run under lockATFile, the same lock IsDevicePID
            // takes, so map-file scans from different threads do not overlap.
            lock (CAT32F4Device.lockATFile)
            {
                string strPIDTemp = string.Empty;
                string strSerialTemp = string.Empty;
                string strSectorSize = string.Empty;
                // Files are visited in the order GetFiles returns them, and every file in the
                // folder is read, whatever its extension; the break below makes the first matching
                // file win.
                foreach (System.IO.FileInfo NextFile in TheFolder.GetFiles())
                {
                    strPIDTemp = ATmapReadValue("Product", "PID", NextFile.FullName);
                    strSerialTemp = ATmapReadValue("Product", "Serial", NextFile.FullName);
                    // Sector0's Size is read for every file but only used once a file matches.
                    strSectorSize = ATmapReadValue("Sector0", "Size", NextFile.FullName);
                    // The PID test is a substring test, so a shorter strPID can match a longer PID
                    // value; IndexOf from position 0 makes the serial test a substring test too.
                    if (strPIDTemp.Contains(strPID) && -1 != strSerialTemp.IndexOf(strSerial, 0))
                    {
                        this.m_StrPID = strPID;
                        // strSerial is parsed as hexadecimal, e.g. "1A" becomes 26, and that
                        // number is cast to the series enum; a non-hex serial makes int.Parse
                        // throw.
                        this.m_MCUSerials = (ShareParameter.MCUSERIALS)(int.Parse(strSerial, System.Globalization.NumberStyles.HexNumber));
                        // The sector size in the map file is hexadecimal as well, e.g. "400" gives
                        // 1024 bytes.
                        this.m_ISectorSize = UInt32.Parse(strSectorSize, System.Globalization.NumberStyles.HexNumber);
                        this.m_IFlashSize = iFlashSize;
                        this.m_StrBID = "NA";
                        this.m_StrName = ATmapReadValue("Product", "Name", NextFile.FullName);
                        this.m_StrSubName = "";
                        // SectorsPerSector is parsed as a decimal byte in the range 0 to 255; a
                        // missing or non-numeric value makes byte.Parse throw.
                        this.m_BSectorsPerBit = byte.Parse(ATmapReadValue("Product", "SectorsPerSector", NextFile.FullName));
                        break;
                    }
                }
                // After a match m_StrSubName is set to "", so the else branch builds the name:
                // Name "X" with iFlashSize 256 gives "X_256K".
                if (this.m_StrSubName != "")
                {
                    this.m_StrTarget = this.m_StrName + "_" + this.m_StrSubName + "_" + this.m_IFlashSize.ToString() + "K";
                }
                else
                {
                    this.m_StrTarget = this.m_StrName + "_" + this.m_IFlashSize.ToString() + "K";
                }
                

                // The mapping is created once per constructed device. CMapping looks for
                // m_StrTarget plus ".ATmap" in .\Map\ and leaves its unmanaged pointer at zero
                // when that file is absent, which later makes CProgramFile.Open and Create return
                // ERR_INVALID_PARAMETER.
                if (null == this.m_CMapping)
                {
                    this.m_CMapping = new CMapping(this.m_StrTarget);
                }
                // AT32F435 and AT32F437 get a 64 KiB block size and their own system-data address;
                // every other series gets 0x1FFFF800 and block size 0.
                switch (this.m_MCUSerials)
                {
                    case ShareParameter.MCUSERIALS.AT32F435:
                    case ShareParameter.MCUSERIALS.AT32F437:
                        {
                            this.m_UiUserSystemDataAddress = 0x1FFFC000;
                            this.m_BlockSize = 0x0001_0000;
                            break;
                        }
                    default:
                        {
                            this.m_UiUserSystemDataAddress = 0x1FFFF800;
                            this.m_BlockSize = 0;
                            break;
                        }
                }
                // The system-data length is fixed at 0x1000 (4096 bytes) for every series.
                this.m_UiUserSystemDataLen = 0x1000;
                this.m_UiFlashSizeAdd = CAT32F4Device.m_UiFlashSizeAddress;
            }
        }

        /// <summary>
        /// 查询目标的芯片是否在列表中
        /// </summary>
        /// <param name="strPID">目标芯片的PID</param>
        /// <param name="strSerial">目标芯片的系列号</param>
        /// <returns>是否在列表中的bool</returns>
        public static bool IsDevicePID(string strPID, string strSerial)
        {
            ///Find the Map file using the PID and the serial no.
            ///查找Flash的配置文件
            System.IO.DirectoryInfo TheFolder = new System.IO.DirectoryInfo(@".\Map\");

            // Same lock as the constructor; returning from inside the lock block releases it.
            lock (CAT32F4Device.lockATFile)
            {
                string strPIDTemp = string.Empty;
                string strSerialTemp = string.Empty;
                foreach (System.IO.FileInfo NextFile in TheFolder.GetFiles())
                {
                    strPIDTemp = ATmapReadValue("Product", "PID", NextFile.FullName);
                    strSerialTemp = ATmapReadValue("Product", "Serial", NextFile.FullName);
                    // Sector0 is not read here, so only PID and Serial decide. The first file
                    // passing both substring tests returns true, and false means no file in the
                    // folder did.
                    if (strPIDTemp.Contains(strPID) && strSerialTemp.Contains(strSerial))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 释放嵌入的ATmap文件资源,释放在dirPath下
        /// </summary>
        public static void ReleaseSpecialMCUATMap(string dirPath)//释放特殊的MCU的AtMCU文件资源,目录
        {
            string m_nsNameBIN = string.Empty;
            // Only manifest resources whose names contain ".ATmap" are written out.
            foreach (string unit in System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames())
            {
                if (unit.Contains(".ATmap"))
                {
                    //解析嵌入的文件名
                    m_nsNameBIN = unit.Substring(unit.IndexOf(".") + 1);
                    // The text up to and including the first dot is dropped just above, e.g.
                    // resource "Ns.X_256K.ATmap" becomes file "X_256K.ATmap"; any further dots
                    // stay in the file name.
                    System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(unit);//读取嵌入的文件
                    if (null != stream)
                    {
                        // dirPath is joined by plain concatenation, so it must end with a path
                        // separator, as in .\Map\.
                        string pathTemp = dirPath + m_nsNameBIN;//拼接存放的目录文件名

                        byte[] buffer = new byte[stream.Length];//存放嵌入文件的缓存
                        // The resource is copied into one buffer sized from stream.Length before
                        // the target file is created.
                        stream.Read(buffer, 0, (int)stream.Length);//读取嵌入文件数据缓存
                        stream.Close();
                        // FileMode.CreateNew throws IOException when the file already exists, so
                        // DeleteSpecialMCUATMap must run first when releasing into a folder that
                        // still holds these files.
                        System.IO.FileStream fsFrom = new System.IO.FileStream(pathTemp, System.IO.FileMode.CreateNew);//创建释放的文件
                        System.IO.BinaryWriter bw = new System.IO.BinaryWriter(fsFrom);//打开释放的文件
                        bw.Write(buffer, 0, buffer.Length);
                        bw.Close();
                        fsFrom.Close();
                        //设置新创建的文件隐藏
                        System.IO.FileInfo fileInfo = new System.IO.FileInfo(pathTemp);
                        if (fileInfo.Exists)
                        {
                            // Assigning Hidden replaces the file's existing attributes rather than
                            // adding to them.
                            fileInfo.Attributes = System.IO.FileAttributes.Hidden;//设置隐藏文件属性
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 删除释放在dirPath下的ATmap文件
        /// </summary>
        public static void DeleteSpecialMCUATMap(string dirPath)//删除特殊的MCU的AtMCU文件资源,目录
        {
            string m_nsNameBIN = string.Empty;
            string pathTemp = string.Empty;
            foreach (string unit in System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceNames())
            {
                if (unit.Contains(".ATmap"))
                {
                    //解析嵌入的文件名
                    m_nsNameBIN = unit.Substring(unit.IndexOf(".") + 1);
                    // The path is derived exactly as in ReleaseSpecialMCUATMap, so this removes
                    // the same files and leaves other files in dirPath alone; files that are not
                    // there are skipped.
                    pathTemp = dirPath + m_nsNameBIN;//拼接存放的目录文件名
                    if (System.IO.File.Exists(pathTemp))//是否存在此文件
                    {
                        System.IO.File.Delete(pathTemp);//删除此文件
                    }
                    
                }
            }
        }
    }
}
