/*
 * Loads the sector layout of one target chip from .\Map\<target>.ATmap through the native Files
 * library and keeps it in two forms. One is an unmanaged MAPPING struct at m_IpMapping, which
 * CProgramFile hands to the native image calls; the other is a managed copy of the sectors in
 * m_AMappingSector. Loading happens once, in the constructor: the library is first asked for the
 * sector count and then, once buffers are allocated, for the sectors themselves. The finalizer
 * frees both unmanaged buffers.
 */
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;

namespace RenvaTix
{
    /// <summary>
    /// 目标芯片FLASH的内存映射
    /// </summary>
    public class CMapping
    {
        private Files.MAPPING m_scMapping;
        /// <summary>
        /// Stays zero unless the map file exists; CProgramFile treats zero as no mapping.
        /// </summary>
        private IntPtr m_ipMapping;
        private short m_sPacketSize;

        /// <summary>
        /// 目标芯片的格式化名称
        /// </summary>
        public string m_StrTarget { get; private set; }

        /// <summary>
        /// 映射文件名
        /// </summary>
        public string m_StrMapFile { get; private set; }

        /// <summary>
        /// 映射的Alternate设置
        /// </summary>
        public byte m_NAlternate { get; private set; }

        /// <summary>
        /// 映射名称
        /// </summary>
        public string m_StrName { get; private set; }

        /// <summary>
        /// 映射中的扇区集合
        /// </summary>
        public Files.MAPPINGSECTOR[] m_AMappingSector { get; private set; }

        /// <summary>
        /// 映射结构
        /// </summary>
        public Files.MAPPING m_ScMapping
        {
            get { return m_scMapping; }
        }

        /// <summary>
        /// 映射结构的非托管指针
        /// </summary>
        public IntPtr m_IpMapping
        {
            get { return m_ipMapping; }
        }

        /// <summary>
        /// 数据包大小
        /// </summary>
        public short m_SPacketSize
        {
            get { return m_sPacketSize; }
        }

        /// <summary>
        /// 根据目标芯片名称加载映射文件
        /// </summary>
        /// <param name="strTarget">目标芯片的格式化名称</param>
        public CMapping(string strTarget)
        {
            m_StrTarget = strTarget;
            m_StrMapFile = m_StrTarget + ".ATmap";
            MemoryMapping();
        }

        /// <summary>
        /// 析构函数，释放非托管内存
        /// </summary>
        ~CMapping()
        {
            // FreeHGlobal does nothing for IntPtr.Zero, so a mapping whose file was missing
            // finalizes without error.
            Marshal.FreeHGlobal(m_scMapping.pSectors);
            Marshal.FreeHGlobal(m_ipMapping);
        }

        /// <summary>
        /// 获取指定扇区在非托管内存中的指针
        /// </summary>
        /// <param name="iIndex">扇区索引</param>
        /// <returns>扇区指针</returns>
        public IntPtr GetSectorIntPtr(int iIndex)
        {
            // Callers must keep iIndex within 0 to GetSectorNums()-1, because the offset is
            // computed without checking; for a sector struct of S bytes, index 3 gives pSectors +
            // 3*S.
            return m_scMapping.pSectors + iIndex * Marshal.SizeOf(typeof(Files.MAPPINGSECTOR));
        }

        /// <summary>
        /// 获取扇区个数
        /// </summary>
        /// <returns>扇区个数，没有映射时返回-1</returns>
        public int GetSectorNums()
        {
            if (null == m_AMappingSector)
            {
                // -1 means no sectors are held, either because the file was missing or because the
                // second loader call failed.
                return -1;
            }
            return m_AMappingSector.Length;
        }

        /// <summary>
        /// 根据起始地址查找扇区索引
        /// </summary>
        /// <param name="uiAddress">扇区起始地址</param>
        /// <returns>扇区索引，找不到时返回-1</returns>
        public int GetSectorIndex(uint uiAddress)
        {
            if (null == m_AMappingSector)
            {
                return -1;
            }
            for (int i = 0; i < m_AMappingSector.Length; i++)
            {
                // Only an exact sector start matches, so an address inside a sector gives -1; the
                // first matching sector wins.
                if (m_AMappingSector[i].dwStartAddress == uiAddress)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// 从映射文件中读取内存映射
        /// </summary>
        private void MemoryMapping()
        {
            // The path is relative to the current working directory; a missing file returns early
            // and leaves every field at its default, including m_IpMapping at zero.
            string strMapPath = @".\Map\" + m_StrMapFile;
            short sNbSectors = 0;
            StringBuilder sbName = new StringBuilder("", 130);
            if (!File.Exists(strMapPath))
            {
                return;
            }
            m_scMapping = new Files.MAPPING();
            byte byAlternate;
            //先获取扇区个数
            Files.FILES_GetMemoryMapping(strMapPath, out sNbSectors, sbName, out m_sPacketSize, IntPtr.Zero, out byAlternate);
            // From the call above, made with a zero mapping pointer, only sNbSectors is used: it
            // sizes the buffers allocated next.
            m_scMapping.NbSectors = 0;
            // The sector buffer holds sNbSectors structs, and the MAPPING copied to m_ipMapping
            // carries its pointer so the second call can fill it.
            m_scMapping.pSectors = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Files.MAPPINGSECTOR)) * sNbSectors);
            m_AMappingSector = new Files.MAPPINGSECTOR[sNbSectors];
            m_ipMapping = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(Files.MAPPING)));
            Marshal.StructureToPtr(m_scMapping, m_ipMapping, false);
            if (0 == Files.FILES_GetMemoryMapping(strMapPath, out sNbSectors, sbName, out m_sPacketSize, m_ipMapping, out byAlternate))
            {
                // Read back to pick up what the second call wrote into the unmanaged copy. If that
                // call fails, m_AMappingSector is null again and GetSectorNums returns -1.
                m_scMapping = (Files.MAPPING)Marshal.PtrToStructure(m_ipMapping, typeof(Files.MAPPING));
                m_StrName = sbName.ToString();
                m_NAlternate = byAlternate;
                // Each sector is copied from the unmanaged array into the managed one, stepping by
                // the struct size.
                for (int i = 0; i < sNbSectors; i++)
                {
                    m_AMappingSector[i] = (Files.MAPPINGSECTOR)Marshal.PtrToStructure(
                        m_scMapping.pSectors + i * Marshal.SizeOf(typeof(Files.MAPPINGSECTOR)),
                        typeof(Files.MAPPINGSECTOR));
                }
            }
            else
            {
                m_AMappingSector = null;
            }
        }
    }
}
