using System;

namespace RenvaTix
{
    /// <summary>
    /// 用于存储HEX文件数据部分超过64KB的部分数据信息
    /// </summary>
    public class HEXFILEPARTINFO
    {
        public HEXFILEPARTINFO()
        {
            // Each part holds at most 65536 bytes, so PartSize must stay within 0 to 65536 for
            // pData to be indexed safely.
            pData = new byte[65536];
        }

        public UInt32 PartStartAddress;//部分数据起始地址
        public UInt32 PartEndAddress;//部分数据结束地址
        public Int32 PartSize;//部分数据大小
        public int PartChecksum;//部分数据校验和
        public byte[] pData;//部分数据
    }



    /// <summary>
    /// OTP配置信息
    /// </summary>
    public class OTP_CONFIG_INFO
    {
        public OTP_CONFIG_INFO()
        {
            // OTP data is a fixed 32-byte buffer, so writes into pData past 32 bytes throw.
            pData = new byte[32];
        }

        /// <summary>
        /// 部分数据起始地址
        /// </summary>
        public uint PartAddress;
        /// <summary>
        /// 部分数据写入标志位
        /// </summary>
        public byte WriteFlag;
        /// <summary>
        /// 锁标志位
        /// </summary>
        public byte LockFlag;
        /// <summary>
        /// 部分数据
        /// </summary>
        public byte[] pData;
    }
}
