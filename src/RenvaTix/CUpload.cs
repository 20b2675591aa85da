/*
 * Reads flash content from the device into a program file and saves it. InitAction builds a
 * CProgramFile from the chosen sectors and Bank3 size for the device, then records the target path
 * and total size. SetParameters must run before InitAction because m_Parameters is dereferenced
 * there. Action handles at most one image element per call, uploading it and advancing the file
 * via SetElement. It saves the file and issues DONE only once GetElement returns null.
 */
using System.Text;
using System;

/// <summary>
/// 上传
/// </summary>
namespace RenvaTix
{
    public class CUpload : COperation
    {
        private CProgramFile m_obProgramFile;// 程序文件
        private CParameters m_Parameters; // 参数

        /// <summary>
        /// 构造函数
        /// </summary>
        public CUpload(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = COperation.Type.UPLOAD;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Upload"); 
        }

        /// <summary>
        /// 操作初始化
        /// </summary>
        protected override int InitAction()
        {
            base.InitAction();

            int iRet = 0;

            // 创建程序文件
            if (null == m_obProgramFile)
            {
                m_obProgramFile = new CProgramFile();
                if (null == m_obProgramFile)
                {
                    return CResult.UNKNOWN_ERROR;
                }
            }
            // Both settings must be in place before Create, which builds the file layout for the
            // device.
            m_obProgramFile.SetSectorIndexsForCreate(m_Parameters.m_aSectorIndexs);// 扇区索引
            m_obProgramFile.SetBank3SizeForCreate(m_Parameters.m_bank3Size); // Bank3大小
            iRet = m_obProgramFile.Create(m_obBootLoader.m_ObDevice);
            if (0 != iRet)
            {
                return iRet;
            }

            // Path and size go into m_InitInfo for the caller; the size comes from the file built
            // by Create.
            m_InitInfo.m_strFilePath = m_Parameters.m_strUploadPathFile;
            m_InitInfo.m_uiFileSize = m_obProgramFile.m_UiFileSize;

            return iRet;
        }

        /// <summary>
        /// 上传操作
        /// </summary>
        protected override int Action()
        {
            int iRet = 0;

            CFiles.CImageElement obImageElement = m_obProgramFile.GetElement();
            // A non-null element means data remain: it is filled from the device at its address
            // and length.
            if (null != obImageElement)
            {
                // 上传镜像
                iRet = ATBLLIB.ATBL_UPLOAD(m_obBootLoader.m_hHandle, obImageElement.scElement.dwAddress, obImageElement.scElement.Data, obImageElement.scElement.dwDataLength);
                if (0 != iRet)
                {
                    return CResult.Convert(iRet);
                }
                // Advances to the next element only after a successful upload, so a failed upload
                // stops without moving on.
                iRet = m_obProgramFile.SetElement();
                if (0 != iRet)
                {
                    return iRet;
                }

                CalculatePercent();
            }
            else
            {
                // With no elements left, the collected data are written to the upload path; a save
                // error is returned without DONE.
                iRet = m_obProgramFile.Save(m_Parameters.m_strUploadPathFile);
                if (0 != iRet)
                {
                    return iRet;
                }

                CallCommand(COperation.Command.DONE);
            }

            return iRet;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public override void SetParameters(object obj)
        {
            m_Parameters = obj as CParameters;
        }

        /// <summary>
        /// 计算百分比
        /// </summary>
        protected override void CalculatePercent()
        {
            m_ActionInfo.m_uiFileStatus = m_obProgramFile.m_uiFileStatus;
            // Computed in double, then truncated, e.g. status 3000 of size 8192 gives 36.62,
            // reported as 36.
            m_ActionInfo.m_iPercent = (int)(100 * (double)m_obProgramFile.m_uiFileStatus / m_obProgramFile.m_UiFileSize);
        }
        
        /// <summary>
        /// 操作参数
        /// </summary>
        public class CParameters
        {
            public int[] m_aSectorIndexs; // 要操作的扇区索引
            /// <summary>
            /// Empty by default; the file is saved to whatever path is set here.
            /// </summary>
            public string m_strUploadPathFile = ""; // 上传路径
            public int    m_bank3Size = 0;  // Bank3 size
        }
    }
}
