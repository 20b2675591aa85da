/*
 * One-shot operation that passes a password to ATBL_DisableSlib on the boot loader's handle. On
 * success it marks progress complete and finishes in a single Action call.
 */
namespace RenvaTix
{
    public class CDisableSlib : COperation
    {
        public class CParameters
        {
            public uint m_uiPassword;
        }

        private CParameters m_Parameters;

        public CDisableSlib(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.DISSLIB;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_DisableSlib");
        }

        public override void SetParameters(object obj)
        {
            // A null argument, or one of another type, leaves m_Parameters null, so SetParameters
            // must receive a CParameters before Start.
            m_Parameters = obj as CParameters;
        }

        protected override int Action()
        {
            int iResult = ATBLLIB.ATBL_DisableSlib(m_obBootLoader.m_hHandle, m_Parameters.m_uiPassword);
            // A nonzero code is converted and returned, which makes Start stop without ActionDone.
            if (iResult != 0) return CResult.Convert(iResult);
            CalculatePercent();
            CallCommand(Command.DONE);
            return iResult;
        }
    }
}
