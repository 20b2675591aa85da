/*
 * One-shot operation that passes a password and three sector numbers to ATBL_EnableSlib on the
 * boot loader's handle. The order is start sector, start data sector, then end sector. On success
 * it sets progress to 100 and DONE, so Start calls Action once.
 */
namespace RenvaTix
{
    public class CEnableSlib : COperation
    {
        public class CParameters
        {
            public uint m_uiPassword;
            public ushort m_usStartSector;
            public ushort m_usStartDataSector;
            public ushort m_usEndSector;
        }

        private CParameters m_Parameters;

        public CEnableSlib(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.ENSLIB;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_EnableSlib");
        }

        public override void SetParameters(object obj)
        {
            // A null argument, or one of another type, leaves m_Parameters null, so a CParameters
            // must be set before Start.
            m_Parameters = obj as CParameters;
        }

        protected override int Action()
        {
            int iResult = ATBLLIB.ATBL_EnableSlib(m_obBootLoader.m_hHandle, m_Parameters.m_uiPassword,
                m_Parameters.m_usStartSector, m_Parameters.m_usStartDataSector, m_Parameters.m_usEndSector);
            // A failure code is converted and returned before any progress is recorded.
            if (iResult != 0) return CResult.Convert(iResult);
            CalculatePercent();
            CallCommand(Command.DONE);
            return iResult;
        }
    }
}
