/*
 * Writes a 32-bit serial number to a device address through the native ATBL library, then reads it
 * back to verify it. The value is split into four little-endian bytes and copied into an unmanaged
 * buffer, because both native calls take a pointer. Either call failing frees the buffer and
 * returns the converted error. Success frees the buffer, updates progress and issues DONE.
 */
using System;
using System.Text;
using System.Runtime.InteropServices;
//////////////////////////////////////////////////////////////////////////
namespace RenvaTix
{
    //////////////////////////////////////////////////////////////////////////
    public class CWriteSN : COperation
    {
        public class CParameters
        {
            /// <summary>
            /// Target device address used for both the download and the verify.
            /// </summary>
            public UInt32 m_uiAddr;
            public UInt32 m_uiSNNum;
            public UInt32 m_uiSNStep;
        }
        //////////////////////////////////////////////////////////////////////////
        private CParameters m_Parameters;

        //////////////////////////////////////////////////////////////////////////
        public CWriteSN(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.WRITESN;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_WRITESN");
        }
		//////////////////////////////////////////////////////////////////////////
        protected override int InitAction()
        {
            return base.InitAction();
        }
        //////////////////////////////////////////////////////////////////////////
        public override void SetParameters(object obj)
        {
            m_Parameters = obj as CParameters;
        }
        //////////////////////////////////////////////////////////////////////////
        protected override int Action()
        {
            int iResult = 0;
            // Bytes are laid out least significant first, so 0x12345678 becomes 78 56 34 12.
            byte[] srcbuffer = new byte[4] { 0, 0, 0, (byte)((m_Parameters.m_uiSNNum >> 24) & 0xFF) };
            srcbuffer[2] = (byte)((m_Parameters.m_uiSNNum & 0xFF0000) >> 16);
            srcbuffer[1] = (byte)((m_Parameters.m_uiSNNum & 0xFF00) >> 8);
            srcbuffer[0] =(byte)((m_Parameters.m_uiSNNum & 0xFF));
            // The buffer is released on every return path below, so each early exit must keep its
            // FreeHGlobal.
            IntPtr pSrcBuffer = Marshal.AllocHGlobal(4);
            Marshal.Copy(srcbuffer, 0,pSrcBuffer, 4);
            iResult=ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle , m_Parameters.m_uiAddr, pSrcBuffer, 4, 0);
            if (iResult != 0)
            {
                Marshal.FreeHGlobal(pSrcBuffer);
                return CResult.Convert(iResult);
            }
            // Verify compares the device contents against the same buffer, so the buffer must stay
            // allocated until this call returns.
            iResult = ATBLLIB.ATBL_VERIFY(m_obBootLoader.m_hHandle, m_Parameters.m_uiAddr, pSrcBuffer, 4, 0);
            if (iResult != 0)
            {
                Marshal.FreeHGlobal(pSrcBuffer);
                return CResult.Convert(iResult);
            }
            Marshal.FreeHGlobal(pSrcBuffer);
            CalculatePercent();
            CallCommand(Command.DONE);
            return iResult;
        }
        ////////////////////////////////////////////////////////////////////////// 
    }
    //////////////////////////////////////////////////////////////////////////
}
