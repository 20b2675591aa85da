/*
 * Builds a program-flash image for a target device in one of two ways. Open loads an image file
 * through the native Files library and filters it against the device's memory mapping. It then
 * copies every resulting element, with its data in a fresh unmanaged buffer, into the inherited
 * element list. Create builds an image from the mapping itself, keeping either all elements or
 * only the sector indexes set by SetSectorIndexsForCreate; in the second case the native image is
 * replaced by an empty one, and SetElement writes the kept elements into it with the insert flag
 * set. SetOptimizeForOpen, SetSectorIndexsForCreate and SetBank3SizeForCreate take effect only if
 * called before Open or Create.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

using RenvaTix;

namespace RenvaTix
{
    /// <summary>
    /// 程序FLASH的文件镜像
    /// </summary>
    public class CProgramFile : CFiles
    {
        /// <summary>
        /// Sector indexes chosen for Create; null or empty selects all elements. Values of 32768 or
        /// more are shifted down by an offset computed in Create before being compared with element
        /// indexes.
        /// </summary>
        public int[] m_aSectorIndexs;
        public bool m_bOptimize { get; private set; }
        /// <summary>
        /// Passed unchanged to FILES_CreateImageFromMapping.
        /// </summary>
        public int m_bank3SizeForCreate;
        /// <summary>
        /// 初始化优化标志量
        /// </summary>
        public CProgramFile()
        {
            m_bOptimize = false;
        }
        /// <summary>
        /// 判断是否能够使用优化编程技术
        /// </summary>
        /// <param name="bOptimize">优化编程技术开关</param>
        public void SetOptimizeForOpen(bool bOptimize)
        {
            m_bOptimize = bOptimize;
        }

        /// <summary>
        /// 设置创建镜像时要操作的扇区索引
        /// </summary>
        /// <param name="aSectorIndexs"></param>
        /// <remarks>一但设置后就擦除或编程这参数制定的在内存FLASH中占的FLASHBLOCK Index</remarks>
        public void SetSectorIndexsForCreate(int[] aSectorIndexs)
        {
            m_aSectorIndexs = aSectorIndexs;
        }
        /// <summary>
        /// 设置创建镜像时Bank3的大小
        /// </summary>
        /// <param name="isize"></param>
        public void SetBank3SizeForCreate(int isize)
        {
            m_bank3SizeForCreate = isize;
        }

        /// <summary>
        /// 用于表明使用的模式：全片模式，或操作配置模式
        /// </summary>
        /// <returns></returns>
        private bool IsCreateAllSectors()
        {
            // The mode depends only on this array, so it also decides the flag that SetElement()
            // passes after Open.
            if (null == m_aSectorIndexs || m_aSectorIndexs.Count() <= 0)//非空即代表，只有制定的区才可以编程或擦除，其它均保护
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// 初始化文件操作对象以及文件类型
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="obDevice">芯片型号信息</param>
        /// <returns>操作结果</returns>
        public override int Open(string strPath, CDevice obDevice)
        {
            // Loading runs under lockThis, so concurrent Open calls on different objects do not
            // overlap.
            lock (CFiles.lockThis)
            {
                // The base closes any previous image and sets m_Type from strPath; its result is
                // not checked.
                base.Open(strPath, obDevice);
                #region Memory Mapping
                // The device's CMapping must have found its map file; otherwise this returns
                // before any native call, with m_hHandle still zero.
                if (null == obDevice || null == obDevice.m_CMapping || obDevice.m_CMapping.m_IpMapping.Equals(IntPtr.Zero))
                {
                    return ERR_INVALID_PARAMETER;
                }
                #endregion
                //Load files
                uint uiError = Files.FILES_ImageFromFile(strPath, out this.m_hHandle,
                                                         1);
                if (Files.FILES_NOERROR != uiError)
                {
                    return CResult.Convert(uiError);
                }
                uiError = Files.FILES_SetImageName(this.m_hHandle, strPath);
                if (Files.FILES_NOERROR != uiError)
                {
                    return CResult.Convert(uiError);
                }
                // Filters the loaded image against the device mapping; the optimize flag set
                // earlier is passed as 1 or 0.
                uiError = Files.FILES_FilterImageForOperation(this.m_hHandle,
                                                              obDevice.m_CMapping.m_IpMapping,
                                         2u,
                                         m_bOptimize ? 1 : 0);
                if (Files.FILES_NOERROR != uiError)
                {
                    return CResult.Convert(uiError);
                }
                #region 获取映射个数，并且遍历，以及记录程序编程长度
                uint uiDataLength;
                uiError = Files.FILES_GetImageNbElement(this.m_hHandle, out uiDataLength); //获取映射个数
                if (Files.FILES_NOERROR != uiError)
                {
                    return CResult.Convert(uiError);
                }
                // On an error partway through, elements already added stay in the list and the
                // handle stays open; Close releases both.
                for (uint i = 0; i < uiDataLength; i++)//遍历映射
                {
                    Files.IMAGEELEMENT scImageElement = new Files.IMAGEELEMENT() { };
                    uiError = Files.FILES_GetImageElement(this.m_hHandle, i, out scImageElement); // 通过FILES接口获取IMAGEELEMENT
                    if (Files.FILES_NOERROR != uiError)
                    {
                        return CResult.Convert(uiError);
                    }
                    // The first call supplies dwDataLength; a buffer of that size is allocated and
                    // the second call loads the element bytes into it. A failure frees only this
                    // buffer.
                    scImageElement.Data = Marshal.AllocHGlobal((int)scImageElement.dwDataLength);
                    uiError = Files.FILES_GetImageElement(this.m_hHandle, i, out scImageElement); //加载扇区的数据
                    if (Files.FILES_NOERROR != uiError)
                    {
                        Marshal.FreeHGlobal(scImageElement.Data);
                        return CResult.Convert(uiError);
                    }
                    if (null != m_lsElement)
                    {
                        m_lsElement.Add(new CImageElement(scImageElement)); //将扇区中的数据存储在文件的Image中
                    }
                    // m_UiFileSize ends as the sum of the element lengths, e.g. elements of 0x800
                    // and 0x400 bytes give 0xC00.
                    m_UiFileSize += scImageElement.dwDataLength;
                }
                #endregion
                m_StrPath = strPath;
                return CResult.Convert(uiError);
            }
        }

        /// <summary>
        /// 创建用于代表从芯片上传的数据镜像，也即数据类
        /// </summary>
        /// <param name="obDevice"></param>
        /// <returns>创建成功</returns>
        public override int Create(CDevice obDevice)
        {
            base.Create(obDevice);

            #region Memory Mapping
            if (null == obDevice || null == obDevice.m_CMapping || obDevice.m_CMapping.m_IpMapping.Equals(IntPtr.Zero))
            {
                return ERR_INVALID_PARAMETER;
            }
            #endregion
            uint uiError = Files.FILES_CreateImageFromMapping(out this.m_hHandle, obDevice.m_CMapping.m_IpMapping, m_bank3SizeForCreate); //根据传入的映射参数取得一个数据
            if (uiError != Files.FILES_NOERROR)
            {
                return CResult.Convert(uiError);
            }

            uint uiNbElement;
            uiError = Files.FILES_GetImageNbElement(this.m_hHandle, out uiNbElement);
            if (Files.FILES_NOERROR != uiError)
            {
                return CResult.Convert(uiError);
            }

            /// 应用区大小默认初始化成Flash的一半
            int iAppSize = obDevice.m_IFlashSize / 2;
            // If the mapping has no sector array, the indexing throws and the catch keeps the
            // half-flash default.
            try
            {
                /// 扇区大小为1024时，应用区为整个Flash
                if (obDevice.m_CMapping.m_AMappingSector[0].dwSectorSize == 1024)
                {
                    iAppSize = obDevice.m_IFlashSize;
                }
            }
            catch
            { }

            // For m_IFlashSize 256, iAppSize is 128 and the offset 32640, so selector 32768 maps
            // to element 128 and 32769 to 129. With 1024-byte first sectors and size 64, the
            // offset is 32704 and 32768 maps to element 64.
            int iSecIndexOffset = 32768 - iAppSize;
            
            uint uiPerSecIndex = 0;// AT32F415 4k per sector
            // Position in m_aSectorIndexs of the next index still to be matched.
            int iSecIndexVecPt = 0;
            /// 初始化FLASH
            for (uint m_CurrentElementIndex = 0; m_CurrentElementIndex < uiNbElement; m_CurrentElementIndex++)
            {
                // The loop variable is a local uint that hides the inherited m_CurrentElementIndex
                // field, which Create leaves unchanged.
                if (!IsCreateAllSectors())
                {
                    //制定区的编程模式
                    if (iSecIndexVecPt >= m_aSectorIndexs.Count())
                    {
                        // Every selected index has been taken, so the remaining elements are not
                        // read.
                        break;
                    }
                    if (m_aSectorIndexs[iSecIndexVecPt] >= 32768)//实际操作BANK3时的值,32768是BANK3的分割起始位置
                    {
                        uiPerSecIndex = (uint)(m_aSectorIndexs[iSecIndexVecPt] - iSecIndexOffset);//获取实际的FLASH内存扇区的索引
                    }
                    else//实际操作主FLASH时的值
                    {
                        uiPerSecIndex = (uint)m_aSectorIndexs[iSecIndexVecPt];//获取实际的FLASH内存扇区的索引
                    }
                    // The pointer advances only on a match, so indexes must be in ascending
                    // element order: {2, 5} keeps elements 2 and 5 and then breaks, while {5, 2}
                    // keeps 5 and never matches 2.
                    if (m_CurrentElementIndex != uiPerSecIndex)//如果不等于当前的索引则直接跳过
                    {
                        continue;
                    }
                    iSecIndexVecPt++;
                }
                Files.IMAGEELEMENT scImageElement = new Files.IMAGEELEMENT() { };
                // Same two-call pattern as in Open: the length comes first, then the data goes
                // into a buffer of that length.
                uiError = Files.FILES_GetImageElement(this.m_hHandle, m_CurrentElementIndex,
                                                      out scImageElement);  // 获取IMAGEELEMENT数据
                if (Files.FILES_NOERROR != uiError)
                {
                    return CResult.Convert(uiError);
                }
                scImageElement.Data = Marshal.AllocHGlobal((int)scImageElement.dwDataLength);
                uiError = Files.FILES_GetImageElement(this.m_hHandle, m_CurrentElementIndex, out scImageElement);
                if (Files.FILES_NOERROR != uiError)
                {
                    Marshal.FreeHGlobal(scImageElement.Data);
                    return CResult.Convert(uiError);
                }
                if (null != m_lsElement)
                {
                    m_lsElement.Add(new CImageElement(scImageElement));//将东西放入到File Image里面
                }
                m_UiFileSize += scImageElement.dwDataLength;

            }
            /// 如果制定区编程，则产生用于写回FLASH的Image：m_hHandle
            if (!IsCreateAllSectors())
            {
                // In selected mode the mapping-based image is destroyed and an empty one is
                // created; the kept elements, with their own buffers, are what SetElement later
                // writes into it.
                uiError = Files.FILES_DestroyImage(ref this.m_hHandle);
                if (uiError != Files.FILES_NOERROR)
                {
                    return CResult.Convert(uiError);
                }
                uiError = Files.FILES_CreateImage(out this.m_hHandle, 1);
                return CResult.Convert(uiError);
            }
            else
            {
                return CResult.Convert(uiError);
            }
        }
        

        /// <summary>
        /// 设置芯片的FLASH数据
        /// </summary>
        /// <seealso cref="SetElement(bool)"/> 
        /// <returns></returns>
        public override int SetElement()
        {
            // Selected mode passes true to set the insert flag, and full-chip mode passes false.
            return SetElement(IsCreateAllSectors() ? false : true);
        }

    }
}
