using System.Collections.Generic;

namespace RenvaTix
{
    /// <summary>
    /// Erases the whole chip when both index lists are null; otherwise one sector or one block per
    /// Action call, sectors first. Sector numbers from 0x8000 are bank-3 sectors and go to the chip
    /// as they are.
    /// </summary>
    public class CErase : COperation
    {
        public class CParameters
        {
            public int[] m_iSectorIndex;
            public int[] m_iBlockIndex;
        }

        private CParameters m_Parameters;
        private List<int> m_lsSectorIndex = new List<int>();
        private List<int> m_lsBlockIndex = new List<int>();

        public CErase(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.ERASE;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_Erase");
        }

        public override void SetParameters(object obj)
        {
            m_Parameters = obj as CParameters;
        }

        protected override int InitAction()
        {
            base.InitAction();
            m_lsSectorIndex.Clear();
            m_lsBlockIndex.Clear();
            if (m_Parameters.m_iSectorIndex != null)
                m_lsSectorIndex.AddRange(m_Parameters.m_iSectorIndex);
            if (m_Parameters.m_iBlockIndex != null)
                m_lsBlockIndex.AddRange(m_Parameters.m_iBlockIndex);
            // The whole chip counts as one step.
            m_InitInfo.m_uiFileSize = (uint)System.Math.Max(1, m_lsSectorIndex.Count + m_lsBlockIndex.Count);
            return 0;
        }

        protected override int Action()
        {
            int iResult = 0;
            uint uiSectorSize = m_obBootLoader.m_ObDevice.m_ISectorSize;
            if (m_Parameters.m_iSectorIndex == null && m_Parameters.m_iBlockIndex == null)
            {
                // 0xFFFF sectors with no list is the whole-chip erase.
                iResult = ATBLLIB.ATBL_ERASE(m_obBootLoader.m_hHandle, 0xFFFF, null, uiSectorSize);
                if (iResult != 0) return CResult.Convert(iResult);
                CalculatePercent();
                CallCommand(Command.DONE);
                return iResult;
            }
            if (m_lsSectorIndex.Count > 0)
            {
                // The sector number goes as a 16-bit little-endian pair; the count is in bytes.
                int iSector = m_lsSectorIndex[0];
                byte[] aSector = new byte[2] { (byte)(iSector & 0xFF), (byte)((iSector >> 8) & 0xFF) };
                iResult = ATBLLIB.ATBL_ERASE(m_obBootLoader.m_hHandle, 2, aSector, uiSectorSize);
                if (iResult != 0) return CResult.Convert(iResult);
                m_lsSectorIndex.RemoveAt(0);
            }
            else if (m_lsBlockIndex.Count > 0)
            {
                // Blocks (AT32F435/F437) are counted from the start of the main flash.
                uint uiAddress = 0x08000000 + (uint)m_lsBlockIndex[0] * m_obBootLoader.m_ObDevice.m_BlockSize;
                iResult = ATBLLIB.ATBL_BLOCK_ERASE(m_obBootLoader.m_hHandle, 1, uiAddress);
                if (iResult != 0) return CResult.Convert(iResult);
                m_lsBlockIndex.RemoveAt(0);
            }
            m_ActionInfo.m_uiFileStatus = m_InitInfo.m_uiFileSize - (uint)(m_lsSectorIndex.Count + m_lsBlockIndex.Count);
            m_ActionInfo.m_iPercent = (int)(100 * m_ActionInfo.m_uiFileStatus / m_InitInfo.m_uiFileSize);
            if (m_lsSectorIndex.Count == 0 && m_lsBlockIndex.Count == 0)
            {
                CalculatePercent();
                CallCommand(Command.DONE);
            }
            return iResult;
        }
    }
}
