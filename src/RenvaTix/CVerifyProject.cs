/*
 * Verifies a project file's parts through the boot loader handle inside a single Action call, in
 * blocks of at most 1024 bytes. SetVerifyFile and SetVerifyOptimize set the input and the flag,
 * and InitAction takes the title and start info from the file info. Action walks every non-null
 * part and works out its base address. After each block it adds to the running byte count, reports
 * progress and checks for cancellation, and it issues DONE after the last part.
 */
using System;
using System.Text;

namespace RenvaTix
{
    public class CVerifyProject : COperation
    {
        public SFileInfo m_obProgramFile;
        /// <summary>
        /// Total bytes to verify and bytes verified so far; Action sets both at its start, and
        /// CalculatePercent adds to the second.
        /// </summary>
        public UInt32 m_TempDownloadFileSize = 0;
        public UInt32 m_TempDownloadedFileSize = 0;
        public Boolean m_bOptimize = false;

        public CVerifyProject(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.VERIFY;//类型
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Verify");
        }
        public void SetVerifyFile(SFileInfo obVerifyFile)
        {
            m_obProgramFile = obVerifyFile;
        }
        public void SetVerifyOptimize(Boolean flag)
        {
            m_bOptimize = flag;//是否优化
        }
        protected override int InitAction()
        {
            String Type = m_obProgramFile.FileName;

            m_strName = CInfoStringName.GetInfoString("Info_Operation_Verify") + "------(" + Type + ")";

            //基类初始化操作
            base.InitAction();

            //初始化界面
            m_InitInfo.m_strFilePath = m_obProgramFile.FilePath;
            m_InitInfo.m_uiFileSize = (UInt32)m_obProgramFile.FileSize;

            return 0;
        }
        protected override int Action()
        {
            if (m_obProgramFile.partInfo.Count == 0)
                return (int)CResult.Result.RESULT_CFILES_INIT_ERROR;
            int errCode = 0;
            m_TempDownloadFileSize = (UInt32)m_obProgramFile.FileSize;
            m_TempDownloadedFileSize = 0;
            //分段
            byte[] pdata = new byte[1024];
            Int32 buffsize = 1024;
            for (int j = 0; j < m_obProgramFile.partInfo.Count; j++)
            {
                HEXFILEPARTINFO tempdevaddr = m_obProgramFile.partInfo[j];
                if (tempdevaddr != null)
                {
                    UInt32 offsetaddr = 0;
                    #region 获取偏移地址
                    String tempfiletype = m_obProgramFile.FileName.ToUpper();
                    // When the upper-cased file name ends in BIN, the file's StartAddress is added
                    // to the part start: app.bin with StartAddress 0x8000 and part start 0x100
                    // gives 0x8100. Other files use the part start as it is.
                    if (tempfiletype.Substring(tempfiletype.Length - 3, 3) == "BIN")
                        offsetaddr = m_obProgramFile.StartAddress + tempdevaddr.PartStartAddress;
                    else
                        offsetaddr = tempdevaddr.PartStartAddress;
                    #endregion

                    // A 2500-byte part gives len 2 and yu 452, so blocks of 1024, 1024 and 452
                    // bytes are verified at offsets 0, 1024 and 2048 from offsetaddr.
                    int len = tempdevaddr.PartSize / buffsize;
                    Int32 yu = tempdevaddr.PartSize % buffsize;
                    for (int i = 0; i < len; i++)
                    {
                        UInt32 tempaddr = offsetaddr + (UInt32)(i * buffsize);
                        for (Int32 n = 0; n < buffsize; n++)
                        {
                            pdata[n] = tempdevaddr.pData[i * buffsize + n];
                        }

                        errCode = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle, tempaddr, pdata, (UInt32)buffsize, m_bOptimize == true ? 1 : 0);

                        if (errCode != (int)CResult.Result.RESULT_LIB_SUCCESS)
                        {
                            if (errCode == (int)CResult.Result.RESULT_LIB_NO)
                                errCode = (int)CResult.Result.RESULT_VERIFY_NOT_SAME;
                            return CResult.Convert(errCode);
                        }
                        CalculatePercent(buffsize);
                        Callback(InfoType.ACTION);
                        // Cancellation is checked after every block and returns the last
                        // successful code without issuing DONE.
                        if (IsCancel()) return errCode;
                    }
                    if (yu > 0)
                    {
                        UInt32 tempaddr = offsetaddr + (UInt32)(len * buffsize);
                        for (Int32 n = 0; n < yu; n++)
                        {
                            pdata[n] = tempdevaddr.pData[len * buffsize + n];
                        }
                        // Only the first yu bytes of the buffer were refreshed, and yu is the
                        // length passed, so bytes left over from the previous block are not part
                        // of this call.
                        errCode = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle, tempaddr, pdata, (UInt32)yu, m_bOptimize == true ? 1 : 0);

                        if (errCode != (int)CResult.Result.RESULT_LIB_SUCCESS)
                        {
                            if (errCode == (int)CResult.Result.RESULT_LIB_NO)
                                errCode = (int)CResult.Result.RESULT_VERIFY_NOT_SAME;
                            return CResult.Convert(errCode);
                        }
                        CalculatePercent(yu);
                        Callback(InfoType.ACTION);
                        if (IsCancel()) return errCode;
                    }
                }
            }
            // Reached only when every block of every part passed and no cancellation occurred.
            CallCommand(COperation.Command.DONE);
            return errCode;
        }
        public override void SetParameters(object obj)
        {
        }
        /// <summary>
        /// 计算完成进度
        /// </summary>
        protected override void CalculatePercent(object obj)
        {
            // obj must be a boxed int, or the unboxing cast throws.
            int iSendBytes = (int)obj;
            //参数 iSendBytes 已校验的字节数
            m_TempDownloadedFileSize += (UInt32)iSendBytes;
            m_ActionInfo.m_uiFileStatus = m_TempDownloadedFileSize;
            //计算完成进度：已校验字节数/文件大小 乘 100
            m_ActionInfo.m_iPercent = (int)(100d * m_TempDownloadedFileSize / m_TempDownloadFileSize);
        }
    }
}
