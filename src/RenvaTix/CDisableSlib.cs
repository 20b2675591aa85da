using System.Collections.Generic;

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
