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

namespace RenvaTix
{
    /// <summary>
    /// Interface types as the native library numbers them; the port-type combo uses the same order.
    /// </summary>
    public static class Protocol
    {
        public const byte SERIAL_BL = 0;
        public const byte USB_BL = 1;
        public const byte IIC_BL = 2;
        public const byte CAN_BL = 3;
        public const byte SPI_BL = 4;
    }

    public enum ISPInterfaceType { IT_USART = Protocol.SERIAL_BL, IT_USBDFU = Protocol.USB_BL, IT_I2C = Protocol.IIC_BL, IT_CAN = Protocol.CAN_BL, IT_SPI = Protocol.SPI_BL }
}
