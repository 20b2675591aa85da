/*
 * Builds the single-region image for user system data. Open loads an image file through the Files
 * library and keeps its first element; Create makes a blank one-element image at address 0, sized
 * by the device's user system data length. Both call the base method first, add the element to
 * m_lsElement when that list exists, and add its length to m_UiFileSize.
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
    /// 用户系统数据的文件镜像
    /// </summary>
    public class CUserSystemDataFile : CFiles
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CUserSystemDataFile()
        {
        }
        /// <summary>
        /// 初始化文件操作对象以及文件类型
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="obDevice">芯片型号信息</param>
        /// <returns>操作结果</returns>
        public override int Open(string strPath, CDevice obDevice = null)
        {
            base.Open(strPath, obDevice);

            uint uiError = Files.FILES_ImageFromFile(strPath, out this.m_hHandle, 0);
            if (Files.FILES_NOERROR != uiError)
            {
                return CResult.Convert(uiError);
            }
            uint uiDataLength;
            uiError = Files.FILES_GetImageNbElement(this.m_hHandle, out uiDataLength);
            if (Files.FILES_NOERROR != uiError)
            {
                return CResult.Convert(uiError);
            }
            // With zero elements, nothing is added and NOERROR is returned. With several elements,
            // only element 0 is taken.
            if (uiDataLength >= 1)
            {
                //用户数据只有一个区
                Files.IMAGEELEMENT scImageElement = new Files.IMAGEELEMENT() { };
                // This first call is for dwDataLength, which sizes the unmanaged buffer allocated
                // before the second call.
                uiError = Files.FILES_GetImageElement(this.m_hHandle, 0, out scImageElement);
                if (Files.FILES_NOERROR != uiError)
                {
                    return CResult.Convert(uiError);
                }
                scImageElement.Data = Marshal.AllocHGlobal((int)scImageElement.dwDataLength);
                uiError = Files.FILES_GetImageElement(this.m_hHandle, 0, out scImageElement);
                if (Files.FILES_NOERROR != uiError)
                {
                    // Frees the buffer here because the element never reaches m_lsElement.
                    Marshal.FreeHGlobal(scImageElement.Data);
                    return CResult.Convert(uiError);
                }
                if (m_lsElement != null)
                {
                    m_lsElement.Add(new CImageElement(scImageElement));
                }
                m_UiFileSize += scImageElement.dwDataLength;
            }
            // The path is recorded only when every step succeeds, since each error returns early.
            m_StrPath = strPath;
            return CResult.Convert(uiError);
        }

        /// <summary>
        /// 创建一个用户数据镜像
        /// </summary>
        /// <param name="obDevice"></param>
        /// <returns></returns>
        public override int Create(CDevice obDevice)
        {
            base.Create(obDevice);

            // The null check runs after base.Create, because dwDataLength below needs the device.
            if (null == obDevice)
            {
                return ERR_INVALID_PARAMETER;
            }
            uint error = Files.FILES_CreateImage(out this.m_hHandle, 1);
            if (error != Files.FILES_NOERROR)
            {
                return CResult.Convert(error);
            }
            Files.IMAGEELEMENT scImageElement = new Files.IMAGEELEMENT() { };
            scImageElement.dwAddress = 0;
            scImageElement.dwDataLength = obDevice.m_UiUserSystemDataLen;
            // AllocHGlobal does not clear the memory it allocates, so the buffer's bytes are
            // whatever the memory held before.
            scImageElement.Data = Marshal.AllocHGlobal((int)scImageElement.dwDataLength);
            if (m_lsElement != null)
            {
                m_lsElement.Add(new CImageElement(scImageElement));
            }
            m_UiFileSize += scImageElement.dwDataLength;
            return CResult.Convert(error);
        }
    }
}
