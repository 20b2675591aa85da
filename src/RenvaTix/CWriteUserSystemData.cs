/*
 * Sends a caller-supplied byte array of user system data to the device through the boot loader.
 * SetParameters stores the array. Action hands it to LoadUserSystemDataToDevice and converts any
 * nonzero result into an error. On success it updates progress and issues DONE.
 */
using System;
using System.Text;
//////////////////////////////////////////////////////////////////////////
namespace RenvaTix
{
    //////////////////////////////////////////////////////////////////////////
    public class CWriteUserSystemData : COperation
    {
        private byte[] m_UserSystemData;
        //////////////////////////////////////////////////////////////////////////
        public CWriteUserSystemData(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.WRITEUSERSYSTEMDATA;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_WRITEUSERSYSTEMDATA");
        }
		//////////////////////////////////////////////////////////////////////////
        protected override int InitAction()
        {
            return base.InitAction();
        }
        //////////////////////////////////////////////////////////////////////////
        public override void SetParameters(object obj)
        {
            // A direct cast throws InvalidCastException for any non-byte[] object, while null is
            // stored as is and passed on to the boot loader.
            m_UserSystemData = (byte[])obj;
        }
        //////////////////////////////////////////////////////////////////////////
        protected override int Action()
        {
            int iResult = 0;
            iResult = m_obBootLoader.LoadUserSystemDataToDevice(m_UserSystemData);
            // Progress and DONE are skipped when the device load fails.
            if (iResult!= 0) return CResult.Convert(iResult);
            CalculatePercent();
            CallCommand(Command.DONE);
            return iResult;
        }
        //////////////////////////////////////////////////////////////////////////
    }
    //////////////////////////////////////////////////////////////////////////
}
