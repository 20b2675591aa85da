using System.Collections.Generic;

namespace RenvaTix
{
    public class CFlashCRC : COperation
    {
        public class CParameters
        {
            public uint m_uiBeginSectorNum;
            public uint m_uiStartAddress;
            public uint m_uiSectorNumbers;
        }

        private CParameters m_Parameters;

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
            // TODO(issue 6)
            CalculatePercent();
            CallCommand(Command.DONE);
            return 0;
        }
    }
}
