/*
 * Optionally sends an SPIM remap command, then enables bank 3 through the native ATBL library on
 * the boot loader's open handle. SetParameters must supply a CParameters before Action runs,
 * because Action reads its fields directly. Before enabling, Action reloads the boot loader's user
 * system data and, for AT32F413 devices, uses the eight bank 3 key bytes to choose the last
 * argument. Any nonzero native result is converted and returned at once. On success it updates
 * progress and issues DONE.
 */
using System;
using System.Text;
//////////////////////////////////////////////////////////////////////////

namespace RenvaTix
{
    //////////////////////////////////////////////////////////////////////////

    public class CEnBank3 : COperation
    {
		/// <summary>
		/// Settings read only by Action; the flash size is scaled by 1024 before it is passed on,
		/// so 512 is sent as 524288.
		/// </summary>
		public class CParameters
        {
            public bool m_bRemapFlag; //SPIM¿Õ¼ä½øÐÐÊÂÇ°Ó³Éä
            public bool m_bNeedRemap; //ÊÇ·ñÐèÒª½øÐÐÊÂÇ°Ó³Éä
            public byte m_bFlashType;
            public UInt32 m_uiFlashSize; // flash size
            /// <summary>
            /// Passed as the last enable argument, except on AT32F413 when the stored keys are all
            /// 0xFF or all zero; then 0 is sent instead.
            /// </summary>
            public UInt32 m_uiFlashDA;
        }
        //////////////////////////////////////////////////////////////////////////

        private CParameters m_Parameters;
       //////////////////////////////////////////////////////////////////////////
        public CEnBank3(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.ENBANK3;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_ENBANK3");
        }
		//////////////////////////////////////////////////////////////////////////

        protected override int InitAction()
        {
            return base.InitAction();
        }
        //////////////////////////////////////////////////////////////////////////

        public override void SetParameters(object obj)
        {
            // The `as` cast leaves m_Parameters null for any other object type, and Action does
            // not check for null.
            m_Parameters = obj as CParameters;
        }
        //////////////////////////////////////////////////////////////////////////

        protected override int Action()
        {
            int iResult = 0;
            // The remap step runs only when requested, and it must succeed before bank 3 is
            // touched.
            if (m_Parameters.m_bNeedRemap)
            {
                // The native call takes a byte, so the bool becomes 1 or 0.
                byte bSPIMRemapFlag = 0;
                if (m_Parameters.m_bRemapFlag)
                {
                    bSPIMRemapFlag = 1;
                }
                else
                {
                    bSPIMRemapFlag = 0;
                }
                iResult = ATBLLIB.ATBL_SPIMREMAP(m_obBootLoader.m_hHandle, bSPIMRemapFlag);
                // A failed remap skips the bank 3 call entirely.
                if (iResult != 0) return CResult.Convert(iResult);
            }
            ShareParameter.MCUSERIALS temp = m_obBootLoader.m_ObDevice.m_MCUSerials;
            // Refreshes m_ObUserSystemData before its keys are inspected; it may still be null,
            // which falls through to the plain call.
            m_obBootLoader.GetUserSystemData();
            if (temp == ShareParameter.MCUSERIALS.AT32F413 && m_obBootLoader.m_ObUserSystemData != null)
            {
                // All eight keys 0xFF, or all eight 0, count as unset and send 0. Any mix, such as
                // KEY0 = 0x12 with the rest 0xFF, sends m_uiFlashDA.
                if ((m_obBootLoader.m_ObUserSystemData.BANK3KEY0 == 255
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY1 == 255
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY2 == 255
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY3 == 255
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY4 == 255
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY5 == 255
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY6 == 255
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY7 == 255) || (m_obBootLoader.m_ObUserSystemData.BANK3KEY0 == 0
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY1 == 0
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY2 == 0
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY3 == 0
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY4 == 0
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY5 == 0
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY6 == 0
                    && m_obBootLoader.m_ObUserSystemData.BANK3KEY7 == 0))
                    iResult = ATBLLIB.ATBL_EnableBank3(m_obBootLoader.m_hHandle, m_Parameters.m_bFlashType, m_Parameters.m_uiFlashSize * 1024, 0);
                else
                    iResult = ATBLLIB.ATBL_EnableBank3(m_obBootLoader.m_hHandle, m_Parameters.m_bFlashType, m_Parameters.m_uiFlashSize * 1024, m_Parameters.m_uiFlashDA);
            }
            else
                iResult = ATBLLIB.ATBL_EnableBank3(m_obBootLoader.m_hHandle, m_Parameters.m_bFlashType, m_Parameters.m_uiFlashSize * 1024, m_Parameters.m_uiFlashDA);
            if (iResult != 0) return CResult.Convert(iResult);
            // Progress and DONE are reached only when the enable call returned 0.
            CalculatePercent();
            CallCommand(Command.DONE);
            return iResult;
        }
        //////////////////////////////////////////////////////////////////////////
    }
    //////////////////////////////////////////////////////////////////////////
}
