/*
 * Reads a flash CRC from the chip in one Action call: the bootloader computes it over the given
 * sectors, the result is kept in m_uiCRC, and the operation then reports itself done.
 */
namespace RenvaTix
{
    /// <summary>
    /// Reads the CRC of m_uiSectorNumbers sectors from m_uiStartAddress; the progress page shows
    /// m_uiCRC.
    /// </summary>
    public class CFlashCRC : COperation
    {
        public class CParameters
        {
            public uint m_uiBeginSectorNum;
            public uint m_uiStartAddress;
            public uint m_uiSectorNumbers;
        }

        private CParameters m_Parameters;

        public uint m_uiCRC { get; private set; }

        public CFlashCRC(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.FLASHCRC;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_FlashCRC");
        }

        public override void SetParameters(object obj)
        {
            m_Parameters = obj as CParameters;
        }

        protected override int Action()
        {
            // The CRC comes back as four bytes, low byte first.
            byte[] aCRC = new byte[4];
            // The sector count is cast to ushort, so only its low 16 bits reach the chip; 65536
            // sectors would be sent as 0.
            int iResult = ATBLLIB.ATBL_GetFirmwareCRC(m_obBootLoader.m_hHandle, m_Parameters.m_uiStartAddress, (ushort)m_Parameters.m_uiSectorNumbers, aCRC);
            // On failure m_uiCRC keeps its earlier value and DONE is not raised.
            if (iResult != 0) return CResult.Convert(iResult);
            m_uiCRC = System.BitConverter.ToUInt32(aCRC, 0);
            CalculatePercent();
            CallCommand(Command.DONE);
            return iResult;
        }
    }
}
