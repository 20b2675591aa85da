using System;
using System.Windows.Forms;
using RenvaTix;

namespace ElroNex
{
    // TODO placeholder
    public partial class FormFlashMapping : Form
    {
        public enum FormType { UPLOAD, ERASE, BLOCKERASE, ERASEPROGRAMPROTECTION }

        public FormFlashMapping(CBootLoader obBootLoader, FormType emType, int slibStartSector, int slibStartDataSector, int slibEndSector, int slibStatus)
        {
        }
    }
}
