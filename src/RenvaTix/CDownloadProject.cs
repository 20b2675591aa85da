using System.Collections.Generic;

namespace RenvaTix
{
    public class CDownloadProject : COperation
    {
        public class CParameters
        {
            public SFileInfo m_FileInfo;
        }

        private CParameters m_Parameters;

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

        protected override int Action()
        {
            // TODO(issue 6)
            CalculatePercent();
            CallCommand(Command.DONE);
            return 0;
        }
    }
}
