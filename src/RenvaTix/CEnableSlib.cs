using System.Collections.Generic;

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
