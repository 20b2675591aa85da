/*
 * Sets erase/program protection on a chosen set of flash sectors. SetParameters stores the sector
 * indexes, and Action passes them through the user system data filter, narrows each to a byte and
 * sends them in one command. The command's last argument is true only for AT32F435 and AT32F437 on
 * the USB bootloader interface. The interface is then closed, reopened with up to five attempts 2
 * s apart and reconnected, and the user system data are read again before progress and DONE are
 * reported.
 */
using System.Text;
using System;

/// <summary>
/// 擦写保护
/// </summary>
namespace RenvaTix
{
    public class CEraseProgramProtect : COperation
    {
        /// <summary>
        /// Set by SetParameters; it is null if the argument passed there was not an int[].
        /// </summary>
        int[] m_iSectorIndex;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CEraseProgramProtect(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = COperation.Type.ERASEPROGRAM_PROTECT;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_EPP_E"); 
        }

        /// <summary>
        /// 操作初始化
        /// </summary>
        protected override int InitAction()
        {
            return base.InitAction();
        }     

        /// <summary>
        /// 操作
        /// </summary>
        protected override int Action()
        {
            int iRet = 0;

            // 过滤出需要进行擦写保护的扇区索引
            int[] iSectorIndexForEraseProgramProtect = m_obBootLoader.m_ObUserSystemData.FilterEPPSectorIndexForEraseProgramProtect(m_iSectorIndex);

            byte[] FilterEPPSectorIndexForEraseProgramProtectByte = new byte[iSectorIndexForEraseProgramProtect.Length];
            for (int j = 0; j < FilterEPPSectorIndexForEraseProgramProtectByte.Length; j++)
            {
                // Each index is cast to byte, so a value above 255 wraps (256 becomes 0); the
                // count is also cast to byte in the call below.
                FilterEPPSectorIndexForEraseProgramProtectByte[j] = (byte)iSectorIndexForEraseProgramProtect[j];
            }

            // AT32F435和AT32F437在USB接口下使用单独的擦写保护方式
            ShareParameter.MCUSERIALS obMCUSERIALS = m_obBootLoader.m_ObDevice.m_MCUSerials;
            // Over USB, AT32F435/AT32F437 send the flag true and other series false; every non-USB
            // interface sends false.
            if (Protocol.USB_BL == m_obBootLoader.m_InterfaceType)
            {
                if (obMCUSERIALS == ShareParameter.MCUSERIALS.AT32F435
                    || obMCUSERIALS == ShareParameter.MCUSERIALS.AT32F437
                    )
                {
                    iRet = ATBLLIB.ATBL_ERASEPROGRAM_PROTECT(m_obBootLoader.m_hHandle, (byte)FilterEPPSectorIndexForEraseProgramProtectByte.Length, FilterEPPSectorIndexForEraseProgramProtectByte, true);
                }
                else
                {
                    iRet = ATBLLIB.ATBL_ERASEPROGRAM_PROTECT(m_obBootLoader.m_hHandle, (byte)FilterEPPSectorIndexForEraseProgramProtectByte.Length, FilterEPPSectorIndexForEraseProgramProtectByte, false);
                }
               
            }
            else
            {
                iRet = ATBLLIB.ATBL_ERASEPROGRAM_PROTECT(m_obBootLoader.m_hHandle, (byte)FilterEPPSectorIndexForEraseProgramProtectByte.Length, FilterEPPSectorIndexForEraseProgramProtectByte, false);
            }
            // The command's error stops the operation before the interface is closed.
            if( 0 != iRet)
            {
                 return CResult.Convert(iRet); 
            }
			
            iRet = ATBLLIB.Interface_Close(m_obBootLoader.m_hHandle);
            int i = 0;
            // Up to five opens, each after a 2000 ms sleep; the loop exits on the first success.
            for (i = 0; i < 5; ++i)
            {
                System.Threading.Thread.Sleep(2000);

                iRet = ATBLLIB.Interface_Open(m_obBootLoader.m_hHandle);
                if (0 == iRet)
                {
                    break;
                }
            }
            // i equals 5 only when all opens failed, and the last open error is returned
            // converted.
            if(i == 5)
            {
                return CResult.Convert(iRet); 
            }
            // 这里需要等待对端设备，然后再发送连接指令
            System.Threading.Thread.Sleep(100);
            // Connect and GetUserSystemData errors are returned as is, not through
            // CResult.Convert.
            iRet = m_obBootLoader.Connect();
            if (0 != iRet)
            {
                return iRet;
            }
            
            // 重新读取系统数据区
            iRet = m_obBootLoader.GetUserSystemData();
            if (0 != iRet)
            {
                return iRet;
            }
            
            // Reached only after reconnecting and rereading the system data both succeeded.
            CalculatePercent();
            CallCommand(COperation.Command.DONE);
            return iRet;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public override void SetParameters(object obj)
        {
            m_iSectorIndex = obj as int[];
        }    
    }
}
