/*
 * Operation that takes an SFileInfo, reports its file path and size at INIT, and then sends every
 * part of it to ATBL_DNLOAD on the boot loader's handle. Progress comes from a running byte total
 * divided by the file size. All parts are written within one Action call, which ends the operation
 * by setting DONE.
 */
using System.Collections.Generic;

namespace RenvaTix
{
    /// <summary>
    /// Writes the parts of a loaded image in 1024-byte chunks plus a shorter tail, as
    /// CVerifyProject checks them, reporting progress after each chunk.
    /// </summary>
    public class CDownloadProject : COperation
    {
        public class CParameters
        {
            public SFileInfo m_FileInfo;
        }

        private CParameters m_Parameters;
        private uint m_uiDownloadedSize;

        public CDownloadProject(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.DOWNLOADPROJECT;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Download");
        }

        public override void SetParameters(object obj)
        {
            m_Parameters = obj as CParameters;
        }

        protected override int InitAction()
        {
            // This is set before base.InitAction because the base copies m_strName into
            // m_InitInfo.m_strName.
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Download") + "------(" + m_Parameters.m_FileInfo.FileName + ")";
            base.InitAction();
            m_InitInfo.m_strFilePath = m_Parameters.m_FileInfo.FilePath;
            // This size is the denominator of the percentage in CalculatePercent.
            m_InitInfo.m_uiFileSize = (uint)m_Parameters.m_FileInfo.FileSize;
            // The total is reset so that a repeated Start counts from zero.
            m_uiDownloadedSize = 0;
            return 0;
        }

        protected override int Action()
        {
            SFileInfo obFileInfo = m_Parameters.m_FileInfo;
            // An image without parts fails before anything is written to the device.
            if (obFileInfo.partInfo.Count == 0)
                return (int)CResult.Result.RESULT_CFILES_INIT_ERROR;
            byte[] pData = new byte[1024];
            foreach (HEXFILEPARTINFO obPart in obFileInfo.partInfo)
            {
                // As in CVerifyProject, only BIN parts are relative to the start address.
                string strType = obFileInfo.FileName.ToUpper();
                uint uiAddress = obPart.PartStartAddress;
                // The part is offset only when the upper-cased file name ends in BIN.
                if (strType.Substring(strType.Length - 3, 3) == "BIN")
                    uiAddress += obFileInfo.StartAddress;
                for (int iOffset = 0; iOffset < obPart.PartSize; iOffset += 1024)
                {
                    // A 2500-byte part is sent as 1024, 1024 and 452 bytes, at offsets 0, 1024 and
                    // 2048.
                    int iLength = System.Math.Min(1024, obPart.PartSize - iOffset);
                    // The buffer is reused, so a short tail leaves older bytes after iLength, but
                    // only iLength bytes are passed to the call.
                    System.Array.Copy(obPart.pData, iOffset, pData, 0, iLength);
                    int iResult = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, uiAddress + (uint)iOffset, pData, (uint)iLength, 0);
                    if (iResult != 0) return CResult.Convert(iResult);
                    CalculatePercent(iLength);
                    // Start raises its own ACTION callback after Action returns, so the last chunk
                    // is reported twice.
                    Callback(InfoType.ACTION);
                    // A cancel returns 0 without setting DONE, and Start then returns that result
                    // and skips ActionDone.
                    if (IsCancel()) return iResult;
                }
            }
            CallCommand(Command.DONE);
            return 0;
        }

        protected override void CalculatePercent(object obj)
        {
            // The argument is a boxed int, and it is unboxed before the cast to uint.
            m_uiDownloadedSize += (uint)(int)obj;
            m_ActionInfo.m_uiFileStatus = m_uiDownloadedSize;
            // For example, 2048 bytes of 4096 gives 50.
            m_ActionInfo.m_iPercent = (int)(100d * m_uiDownloadedSize / m_InitInfo.m_uiFileSize);
        }
    }
}
