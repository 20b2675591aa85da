/*
 * Applies read-access protection at level 1 or level 2 to the connected MCU as one COperation
 * step. SetParameters picks the level, and Action first reads the protection status, finishing at
 * once with DONE if the chip is already protected, otherwise sending the command for that level.
 * After protecting, the interface is closed, reopened with up to five attempts 2 s apart and the
 * bootloader reconnects, except level 2 on the listed series, which finishes right after the
 * command. Success ends with CalculatePercent, CallCommand(DONE) and a return of 0.
 */
using System.Text;
using System;

/// <summary>
/// 访问保护：支持1级保护和2级保护
/// </summary>
namespace RenvaTix
{
    public class CAccessProtect : COperation
    {
        // 保护级别：1级或2级保护，默认一级保护
        private byte m_protectLevel = 1;

        /// <summary>
        /// 构造函数
        /// </summary>
        public CAccessProtect(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = COperation.Type.ACCESS_PROTECT;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_FAP_E"); 
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public override void SetParameters(object obj)
        {
            // Unboxing cast: obj must be a boxed byte, and a boxed int throws InvalidCastException
            // here. Values other than 1 or 2 are stored but make Action return UNKNOWN_ERROR.
            m_protectLevel = (byte)obj;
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

            // 1级保护
            if(m_protectLevel == 1)
            {
                // 在1级保护之前，先读一次保护状态寄存器，如果是已经保护的MCU，则直接将进度更新为100，直接显示下载成功
                bool isFapProtected = false;
                iRet = m_obBootLoader.GetAccessProtectionStatus(out isFapProtected);
                if(0 != iRet)
                {
                    return CResult.Convert(iRet); 
                }
                // Already protected: after a 500 ms pause, progress and DONE are reported and 0 is
                // returned without sending any command or reconnecting.
                if(isFapProtected == true)
                {
                    System.Threading.Thread.Sleep(500); 
                    CalculatePercent();
                    CallCommand(COperation.Command.DONE);
                    return iRet;
                }
                else
                {
                   iRet = 0;
                }
                // The level-1 command takes only the handle; level 2 below uses
                // ATBL_ACCESS_PROTECT_LEVEL with the level passed as 2.
                iRet = ATBLLIB.ATBL_ACCESS_PROTECT(m_obBootLoader.m_hHandle);
                if(0 != iRet)
                {
                    return CResult.Convert(iRet); 
                }
            } 
            // 2级保护
            else if (m_protectLevel == 2)
            {
                // 在2级保护之前，先读一次保护状态寄存器，如果是已经保护的MCU，则直接将进度更新为100，直接显示下载成功
                bool isFapProtected = false;
                iRet = m_obBootLoader.GetAccessProtectionStatus(out isFapProtected);
                if(0 != iRet)
                {
                    return CResult.Convert(iRet); 
                }
                if(isFapProtected == true)
                {
                    System.Threading.Thread.Sleep(500); 
                    CalculatePercent();
                    CallCommand(COperation.Command.DONE);
                    return iRet;
                }
                else
                {
                   iRet = 0;
                }
                iRet = ATBLLIB.ATBL_ACCESS_PROTECT_LEVEL(m_obBootLoader.m_hHandle, 2);
                if(0 != iRet)
                {
                    return CResult.Convert(iRet); 
                }
                // 以下系列在2级保护之后直接完成，不再重新连接
                if(m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F423  
                || m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32A423
                || m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F405 
                || m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F402 
                || m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F490 
                || m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 
                || m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 
                || m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457
                || m_obBootLoader.m_ObDevice.m_MCUSerials == ShareParameter.MCUSERIALS.AT32L021 )

                {
                    // For these series, progress and DONE are reported right after the level-2
                    // command, skipping the close, reopen and reconnect. Every other series falls
                    // through to them.
                    CalculatePercent();
                    CallCommand(COperation.Command.DONE);
                    return iRet;
                }
            }
            else
            {
                // Any level other than 1 or 2 fails before anything is sent to the device.
                return CResult.UNKNOWN_ERROR;
            }
            // 保护之后关闭接口，再重新打开并连接
            iRet = ATBLLIB.Interface_Close(m_obBootLoader.m_hHandle);
            int i = 0;
            // Each attempt sleeps 2000 ms before Interface_Open, so reopening waits 2 to 10 s.
            for (i = 0; i < 5; ++i)
            {
                System.Threading.Thread.Sleep(2000);

                iRet = ATBLLIB.Interface_Open(m_obBootLoader.m_hHandle);
                if (0 == iRet)
                {
                    break;
                }
            }
            // i reaches 5 only when all five opens failed, and the last Interface_Open error is
            // converted and returned.
            if(i == 5)
            {
                return CResult.Convert(iRet); 
            }
            // 这里需要等待对端设备，然后再发送连接指令
            System.Threading.Thread.Sleep(100);
            // Connect's result is returned as is, without CResult.Convert, unlike the ATBLLIB
            // errors above.
            iRet = m_obBootLoader.Connect();
            if (0 != iRet)
            {
                return iRet;
            }

            CalculatePercent();
            CallCommand(COperation.Command.DONE);
            return iRet;
        }
    }
}
