/*
 * Removes erase/program protection with one command that takes no sector list. It then closes the
 * interface, reopens it with up to five attempts 2 s apart, reconnects and reads the user system
 * data again before reporting progress and DONE.
 */
using System.Text;
using System;

/// <summary>
/// 擦写解保护
/// </summary>
namespace RenvaTix
{
    public class CEraseProgramUnProtect : COperation
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        public CEraseProgramUnProtect(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = COperation.Type.ERASEPROGRAM_UNPROTECT;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_EPP_D"); 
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

            // The command takes only the handle, and SetParameters ignores its argument, so
            // nothing needs to be set first.
            iRet = ATBLLIB.ATBL_ERASEPROGRAM_PERM_UNPROTECT(m_obBootLoader.m_hHandle);
            if( 0 != iRet)
            {
                return CResult.Convert(iRet); 
            }
			
            iRet = ATBLLIB.Interface_Close(m_obBootLoader.m_hHandle);
            int i = 0;
            // Each attempt sleeps 2000 ms before opening, giving up to 10 s in all.
            for (i = 0; i < 5; ++i)
            {
                System.Threading.Thread.Sleep(2000);

                iRet = ATBLLIB.Interface_Open(m_obBootLoader.m_hHandle);
                if (0 == iRet)
                {
                    break;
                }
            }
            // i equals 5 only when every open failed, and the last error is converted and
            // returned.
            if(i == 5)
            {
                return CResult.Convert(iRet); 
            }
            // 这里需要等待对端设备，然后再发送连接指令
            System.Threading.Thread.Sleep(100);
            // Connect and GetUserSystemData errors are returned unconverted, while ATBLLIB errors
            // go through CResult.Convert.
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
            CalculatePercent();
            CallCommand(COperation.Command.DONE);
            return iRet;
        }

        /// <summary>
        /// 设置参数
        /// </summary>
        public override void SetParameters(object obj)
        {
        }
    }
}
