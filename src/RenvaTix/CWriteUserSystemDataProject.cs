/*
 * Sends a user system data byte buffer to the device through the boot loader. SetParameters stores
 * the buffer, and Action loads it, then calculates progress and issues DONE.
 */
using System;
using System.Text;

namespace RenvaTix
{
    /// <summary>
    /// 写userdata系数文件
    /// </summary>
    public class CWriteUserSystemDataProject : COperation
    {
        private Byte[] m_UserSystemData;
        public CWriteUserSystemDataProject(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.WRITEUSERSYSTEMDATA;//类型
            m_strName = CInfoStringName.GetInfoString("Info_Operation_WRITEUSERSYSTEMDATA");
        }
        protected override int InitAction()
        {
            return base.InitAction();
        }
        public override void SetParameters(object obj)
        {
            // 设置系统参数

            m_UserSystemData = (byte[])obj;
        }
        protected override int Action()
        {
            int errCode = 0;
            /*
             加载系数数据到目标系统参数
             *
             */
            errCode = m_obBootLoader.LoadUserSystemDataToDevice(m_UserSystemData);

            // A failed load returns the converted code before progress is calculated or DONE is
            // issued.
            if (errCode != (int)CResult.Result.RESULT_OK)
            {
                return CResult.Convert(errCode);
            }

            CalculatePercent();
            CallCommand(COperation.Command.DONE);
            return errCode;
        }
    }
}
