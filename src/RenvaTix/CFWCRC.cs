using System.Collections.Generic;

namespace RenvaTix
{
    public class CFWCRC : COperation
    {
        public class CParameters
        {
            public List<string> m_strDownPathFile;
            public List<uint> m_uiStartAddress;
            public byte m_fillData;
        }

        private CParameters m_Parameters;

        public CFWCRC(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.FWCRC;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_FWCRC");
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
