/*
 * Verifies a loaded program file through the boot loader handle, one image element per Action
 * call. SetVerifyFile, and optionally SetAddressOffset, come before InitAction, which resets the
 * file's element position and fills the start info. Action then passes each element, shifted by
 * the offset, to ATBL_VERIFY, and issues DONE once GetElement returns null.
 */
using System;

namespace RenvaTix
{
    public class CVerify : COperation
    {
        private CProgramFile m_obProgramFile;
        /// <summary>
        /// Added to every element's dwAddress before verifying; it stays 0 unless SetAddressOffset
        /// is called, so element addresses are then used as they are.
        /// </summary>
        private UInt32 m_uiAddressOffset = 0;

        public CVerify(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.VERIFY;//类型
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Verify");
        }
        public void SetVerifyFile(CProgramFile obVerifyFile)
        {
            m_obProgramFile = obVerifyFile;
        }

        /// <summary>
        /// 设置校验地址的偏移量，保持与烧写时默认设置一致
        /// </summary>
        /// <param name="uiAddressOffset"></param>
        public void SetAddressOffset(UInt32 uiAddressOffset)
        {
            m_uiAddressOffset = uiAddressOffset;
        }

        protected override int InitAction()
        {
            string strLoadFilePath = m_obProgramFile?.m_StrPath;
            // The file name, without its folders; null when no file is set.
            string strFileName = System.IO.Path.GetFileName(strLoadFilePath);

            // The title is built before the null check below, so with no file set it ends in empty
            // parentheses, since concatenating a null string adds nothing.
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Verify") + "------(" + strFileName + ")";

            //基类初始化操作
            base.InitAction();

            //复位指针，开始初始化
            int errCode = 0;

            if (m_obProgramFile == null)
            {
                return (int)CResult.Result.RESULT_CFILES_INIT_ERROR;
            }
            // Called after the null check and before any Action call, so the GetElement calls
            // start from the reset position.
            m_obProgramFile.ResetElement();

            //初始化界面
            m_InitInfo.m_strFilePath = m_obProgramFile.m_StrPath;
            m_InitInfo.m_uiFileSize = m_obProgramFile.m_UiFileSize;

            return errCode;
        }
        protected override int Action()
        {
            if (m_obProgramFile == null)
            {
                return (int)CResult.Result.RESULT_CFILES_INIT_ERROR;
            }

            int errCode = 0;

            CFiles.CImageElement imageElement = m_obProgramFile.GetElement();

            if (imageElement != null)
            {
                errCode = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle,
                    imageElement.scElement.dwAddress + m_uiAddressOffset,//下载地址
                    imageElement.scElement.Data, //数据
                    imageElement.scElement.dwDataLength, //长度
                    m_obProgramFile.m_bOptimize ? 1 : 0);

                if (errCode != (int)CResult.Result.RESULT_LIB_SUCCESS)
                {
                    // RESULT_LIB_NO is reported as a mismatch (RESULT_VERIFY_NOT_SAME); any other
                    // failure code goes to CResult.Convert as it is.
                    if (errCode == (int)CResult.Result.RESULT_LIB_NO)
                    {
                        errCode = (int)CResult.Result.RESULT_VERIFY_NOT_SAME;
                    }
                    return CResult.Convert(errCode);
                }
                CalculatePercent();
            }
            else
            {
                CallCommand(COperation.Command.DONE);
            }
            return errCode;
        }
        public override void SetParameters(object obj)
        {
        }
        /// <summary>
        /// 计算完成进度
        /// </summary>
        protected override void CalculatePercent()
        {
            m_ActionInfo.m_uiFileStatus = m_obProgramFile.m_uiFileStatus;
            // The percent is file status over file size, truncated by the int cast: 512 of 2048
            // bytes gives 25.
            m_ActionInfo.m_iPercent = (int)(100 * (double)(m_obProgramFile.m_uiFileStatus) / (double)(m_obProgramFile.m_UiFileSize));
        }
    }

}
