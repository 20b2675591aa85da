using System.Collections.Generic;

namespace RenvaTix
{
    public class CErase : COperation
    {
        public class CParameters
        {
            public int[] m_iSectorIndex;
            public int[] m_iBlockIndex;
        }

        private CParameters m_Parameters;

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

        protected override int Action()
        {
            // TODO(issue 6)
            CalculatePercent();
            CallCommand(Command.DONE);
            return 0;
        }
    }
}
