/*
 * Keeps an in-memory copy of a chip's option bytes and converts it to and from two byte layouts.
 * The bytes are read protection RDP, the USER flag byte, a DATA array, the four WRP
 * write-protection bytes and, for series other than 5 and 9, EOPB0, RES1 and eight BANK3KEY bytes.
 * The constructor fixes the series, version and sectors-per-bit ratio, sizes DATA through
 * CBootLoader, then decodes the raw layout with Set. Get rebuilds the raw layout, while
 * GetElementData and SetElementData use a layout in which each value is followed by its bitwise
 * complement. The WRP methods map sector indices to WRP bits, where one bit covers
 * m_bSectorsPerBit sectors, SetWRP clears a bit to enable protection, and m_nSectorNums decides
 * which of WRP1 to WRP3 are in play.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;
using static RenvaTix.CFiles;

namespace RenvaTix
{
    public class COptionByte
    {

        /// <summary>
        /// Number of sectors that share one WRP bit; forced to 2 for series 5 and to 4 for series
        /// 9, otherwise taken from the constructor argument. With 2, WRP0 covers sectors 0 to 15,
        /// WRP1 16 to 31, WRP2 32 to 47.
        /// </summary>
        private byte m_bSectorsPerBit;
        /// <summary>
        /// Total sector count. It decides which WRP bytes IsWRP1Used to IsWRP3Used treat as active
        /// and where the WRP3 bit-7 tail ends; only the constructor and SetSectorNum change it.
        /// </summary>
        private int m_nSectorNums;
        /// <summary>
        /// Raw option-byte length cached at construction; SetElementData sizes its working buffer
        /// as twice this, since that layout stores a complement after each value.
        /// </summary>
        private int m_nOptionbytesLen;
        /// <summary>
        /// Series code that picks the byte layout in Get, Set and the element-data methods: 5 and 9
        /// share one layout, and every other value uses fixed offsets 0 to 23.
        /// </summary>
        private int m_MCUSerials;
        private int m_BIDVersion;

        #region 属性
        public byte RDP { get; private set; }
        public byte USER { get; private set; }
        /// <summary>
        /// For series 5 and 9, DATA[0] and DATA[1] sit at raw offsets 2 and 3 and DATA[2] onward
        /// follows WRP3 from offset 8; other series put DATA[2] to DATA[7] at offsets 10 to 15.
        /// </summary>
        public byte[] DATA { get; private set; }
        public byte WRP0 { get; private set; }
        public byte WRP1 { get; private set; }
        public byte WRP2 { get; private set; }
        public byte WRP3 { get; private set; }
        /// <summary>
        /// These four flags mirror USER bits 0, 1 and 2 and the BFB2 bit (bit 4 on series 9, bit 3
        /// elsewhere); Set and SetElementData derive them from USER, and SetUSER writes them and
        /// USER together.
        /// </summary>
        public bool m_BWDG_SW { get; private set; }
        public bool m_BnRST_STOP { get; private set; }
        public bool m_BRST_STDBY { get; private set; }
        public bool m_BBFB2 { get; private set; }
        public byte EOPB0 { get; private set; }
        public byte RES1 { get; private set; }
        public byte HID0 { get; private set; }
        //bank3Key
        public byte BANK3KEY0 { get; private set; }
        public byte BANK3KEY1 { get; private set; }
        public byte BANK3KEY2 { get; private set; }
        public byte BANK3KEY3 { get; private set; }
        public byte BANK3KEY4 { get; private set; }
        public byte BANK3KEY5 { get; private set; }
        public byte BANK3KEY6 { get; private set; }
        public byte BANK3KEY7 { get; private set; }
        #endregion 属性

        /// <summary>
        /// The series override of the sectors-per-bit argument happens before anything else uses
        /// it. Set runs last because it fills DATA, which must already be allocated; if optinByte
        /// is shorter than the option-byte length, Set returns early and every property keeps its
        /// default of zero.
        /// </summary>
        public COptionByte(int MCUSerials, int BIDVersion, int nSectorNums, byte bSectorsPerBit, byte[] optinByte)
        {
            m_nSectorNums = nSectorNums;
            m_MCUSerials = MCUSerials;
            m_BIDVersion = BIDVersion;
            // Series 5 and 9 ignore the bSectorsPerBit argument.
            if(m_MCUSerials == 0x5)
            {
                m_bSectorsPerBit = 2;
            }
            else if(m_MCUSerials == 0x09)
            {
                m_bSectorsPerBit = 4;
            }
            else
            {
                m_bSectorsPerBit = bSectorsPerBit;
            }

            DATA = new byte[CBootLoader.GetOptionByteDATALength(m_MCUSerials,m_BIDVersion)];
            m_nOptionbytesLen = CBootLoader.GetOptionByteLength(m_MCUSerials, m_BIDVersion);
            Set(optinByte);
        }

        /// <summary>
        /// Changes only the sector count; the WRP bytes stay as they are, so bits written for the
        /// old count remain while the Used checks and the SetWRP ranges move with the new count.
        /// </summary>
        public void SetSectorNum(int nums)
        {
            m_nSectorNums = nums;
        }

        /// <summary>
        /// Rebuilds the raw option-byte array from the properties, the inverse of Set. For series 5
        /// and 9 the length from CBootLoader decides how many DATA entries follow WRP3; e.g. a
        /// 16-byte length copies DATA[2] to DATA[9] into offsets 8 to 15.
        /// </summary>
        public byte[] Get()
        {
            byte[] optinByte = new byte[CBootLoader.GetOptionByteLength(m_MCUSerials,m_BIDVersion)];
            if (m_MCUSerials == 5)
            {
                optinByte[0] = RDP;
                optinByte[1] = USER;
                optinByte[2] = DATA[0];
                optinByte[3] = DATA[1];
                optinByte[4] = WRP0;
                optinByte[5] = WRP1;
                optinByte[6] = WRP2;
                optinByte[7] = WRP3;
                for (int i = 8; i < optinByte.Length; i++)
                {
                    optinByte[i] = DATA[2 + (i - 8 )];
                }
            }
            else if (m_MCUSerials == 0x09)
            {
                optinByte[0] = RDP;
                optinByte[1] = USER;
                optinByte[2] = DATA[0];
                optinByte[3] = DATA[1];
                optinByte[4] = WRP0;
                optinByte[5] = WRP1;
                optinByte[6] = WRP2;
                optinByte[7] = WRP3;
                for (int i = 8; i < optinByte.Length; i++)
                {
                    optinByte[i] = DATA[2 + (i - 8)];
                }
            }
            else
            {
                // Other series use fixed offsets: EOPB0 and RES1 follow WRP3, then DATA[2] to
                // DATA[7], then the eight BANK3KEY bytes.
                optinByte[0] = RDP;
                optinByte[1] = USER;
                optinByte[2] = DATA[0];
                optinByte[3] = DATA[1];
                optinByte[4] = WRP0;
                optinByte[5] = WRP1;
                optinByte[6] = WRP2;
                optinByte[7] = WRP3;
                optinByte[8] = EOPB0;
                optinByte[9] = RES1;
                optinByte[10] = DATA[2];
                optinByte[11] = DATA[3];
                optinByte[12] = DATA[4];
                optinByte[13] = DATA[5];
                optinByte[14] = DATA[6];
                optinByte[15] = DATA[7];
                optinByte[16] = BANK3KEY0;
                optinByte[17] = BANK3KEY1;
                optinByte[18] = BANK3KEY2;
                optinByte[19] = BANK3KEY3;
                optinByte[20] = BANK3KEY4;
                optinByte[21] = BANK3KEY5;
                optinByte[22] = BANK3KEY6;
                optinByte[23] = BANK3KEY7;
            }
            return optinByte;
        }

        /// <summary>
        /// Decodes a raw option-byte array into the properties. Input shorter than the CBootLoader
        /// length is ignored without any change. For series 5 and 9, DATA[i] for i of 2 and up is
        /// read from offset 6 + i, e.g. DATA[2] from offset 8.
        /// </summary>
        public void Set(byte[] optinByte)
        {
            if (optinByte.Length < CBootLoader.GetOptionByteLength(m_MCUSerials, m_BIDVersion))
            {
                return;
            }
            int nOptionALength = CBootLoader.GetOptionByteDATALength(m_MCUSerials, m_BIDVersion);
            if (m_MCUSerials == 5)
            {
                RDP = optinByte[0];
                USER = optinByte[1];
                DATA[0] = optinByte[2];
                DATA[1] = optinByte[3];
                WRP0 = optinByte[4];
                WRP1 = optinByte[5];
                WRP2 = optinByte[6];
                WRP3 = optinByte[7];
                for (int i = 2; i < nOptionALength; i++)
                {
                    DATA[i] = optinByte[8 + (i - 2)];
                }
            }
            else if (m_MCUSerials == 0x09)
            {
                // Series 9 also needs at least 256 bytes on top of the CBootLoader length check,
                // and returns without change otherwise.
                if(optinByte.Length < 256)
                {
                    return;
                }
                RDP = optinByte[0];
                USER = optinByte[1];
                DATA[0] = optinByte[2];
                DATA[1] = optinByte[3];
                WRP0 = optinByte[4];
                WRP1 = optinByte[5];
                WRP2 = optinByte[6];
                WRP3 = optinByte[7];
                for (int i = 2; i < nOptionALength; i++)
                {
                    DATA[i] = optinByte[8 + (i - 2)];
                }
            }
            else
            {
                RDP = optinByte[0];
                USER = optinByte[1];
                DATA[0] = optinByte[2];
                DATA[1] = optinByte[3];
                WRP0 = optinByte[4];
                WRP1 = optinByte[5];
                WRP2 = optinByte[6];
                WRP3 = optinByte[7];
                EOPB0 = optinByte[8];
                RES1 = optinByte[9];
                DATA[2] = optinByte[10];
                DATA[3] = optinByte[11];
                DATA[4] = optinByte[12];
                DATA[5] = optinByte[13];
                DATA[6] = optinByte[14];
                DATA[7] = optinByte[15];
                BANK3KEY0 = optinByte[16];
                BANK3KEY1 = optinByte[17];
                BANK3KEY2 = optinByte[18];
                BANK3KEY3 = optinByte[19];
                BANK3KEY4 = optinByte[20];
                BANK3KEY5 = optinByte[21];
                BANK3KEY6 = optinByte[22];
                BANK3KEY7 = optinByte[23];
            }
            // The flags are derived after the branch so they reflect the USER byte just read.
            // Example: USER 0x13 on series 9 gives WDG_SW and nRST_STOP true, RST_STDBY false and
            // BFB2 true through bit 4; on another series the same byte gives BFB2 false because
            // bit 3 is clear.
            m_BWDG_SW = ((USER & 0x01) == 0) ? false : true;
            m_BnRST_STOP = ((USER & 0x02) == 0) ? false : true;
            m_BRST_STDBY = ((USER & 0x04) == 0) ? false : true;
            if(m_MCUSerials == 0x09)
            {
                m_BBFB2 = ((USER & 0x10) == 0) ? false : true;
            }
            else
            {
                m_BBFB2 = ((USER & 0x08) == 0) ? false : true;
            }
        }

        public void SetRDP(byte RDPValue)
        {
            RDP = RDPValue;
        }

        /// <summary>
        /// Rebuilds USER from a fixed base rather than editing bits, so bits outside the four flags
        /// always come from that base. Series 9 starts at 0xE8 and puts BFB2 at bit 4; others start
        /// at 0xF0 and use bit 3. Example: series 9 with WDG_SW and BFB2 true gives 0xE8 | 0x01 |
        /// 0x10 = 0xF9; another series with all four true gives 0xFF.
        /// </summary>
        public void SetUSER(bool bWDG_SW, bool bnRST_STOP, bool bRST_STDBY, bool bBFB2)
        {
            this.m_BWDG_SW = bWDG_SW;
            this.m_BnRST_STOP = bnRST_STOP;
            this.m_BRST_STDBY = bRST_STDBY;
            this.m_BBFB2 = bBFB2;
            if (m_MCUSerials == 0x09)
            {
                USER = 0xE8;
                if (bWDG_SW)
                {
                    USER |= 0x01;
                }
                if (bnRST_STOP)
                {
                    USER |= 0x02;
                }
                if (bRST_STDBY)
                {
                    USER |= 0x04;
                }
                if (bBFB2)
                {
                    USER |= 0x10;
                }
            }
            else
            {
                USER = 0xF0;
                if (bWDG_SW)
                {
                    USER |= 0x01;
                }
                if (bnRST_STOP)
                {
                    USER |= 0x02;
                }
                if (bRST_STDBY)
                {
                    USER |= 0x04;
                }
                if (bBFB2)
                {
                    USER |= 0x08;
                }
            }
            return;
        }
        /// <summary>
        /// Copies the first DATA-length bytes of bData into DATA; extra bytes are ignored and a
        /// shorter array leaves DATA untouched.
        /// </summary>
        public void SetData(byte[] bData)
        {
            int nOptionALength = CBootLoader.GetOptionByteDATALength(m_MCUSerials, m_BIDVersion);
            if (bData.Length < nOptionALength)
            {
                return;
            }
            for (int i = 0; i < nOptionALength; i++)
            {
                DATA[i] = bData[i];
            }
            return;
        }
        /// <summary>
        /// EOPB0 and the BANK3KEY setters only change the stored value; it reaches output through
        /// Get and GetElementData, and only in the branch for series other than 5 and 9.
        /// </summary>
        public void SetEOPB0(byte EValue)
        {
            EOPB0 = EValue;
        }
        public void SetBANK3KEY0(byte Key)
        {
            BANK3KEY0 = Key;
        }
        public void SetBANK3KEY1(byte Key)
        {
            BANK3KEY1 = Key;
        }
        public void SetBANK3KEY2(byte Key)
        {
            BANK3KEY2 = Key;
        }
        public void SetBANK3KEY3(byte Key)
        {
            BANK3KEY3 = Key;
        }
        public void SetBANK3KEY4(byte Key)
        {
            BANK3KEY4 = Key;
        }
        public void SetBANK3KEY5(byte Key)
        {
            BANK3KEY5 = Key;
        }
        public void SetBANK3KEY6(byte Key)
        {
            BANK3KEY6 = Key;
        }
        public void SetBANK3KEY7(byte Key)
        {
            BANK3KEY7 = Key;
        }
        /// <summary>
        /// Each WRP byte covers 8 times m_bSectorsPerBit sectors, so a byte counts only when the
        /// sector count exceeds what the bytes before it cover; with 2 sectors per bit, 17 or more
        /// sectors use WRP1, 33 or more WRP2, 49 or more WRP3.
        /// </summary>
        public bool IsWRP1Used()
        {
            return ( m_nSectorNums > (int)(m_bSectorsPerBit * 8));
        }
        public bool IsWRP2Used()
        {
            return (m_nSectorNums > (int)(m_bSectorsPerBit * 16));
        }
        public bool IsWRP3Used()
        {
            return (m_nSectorNums > (int)(m_bSectorsPerBit * 24));
        }
        /// <summary>
        /// Changes only the bit covering nSectorIndex, leaving the other bits as they are. The bit
        /// number is (index / sectors per bit) % 8 and the range tests pick the byte. Example: 2
        /// sectors per bit and index 37 give bit 18 % 8 = 2 in the range 32 to 47, so enabling does
        /// WRP2 &amp;= 0xFB.
        /// </summary>
        public void SetWRP(int nSectorIndex, bool bEnable)
        {
            byte bSectorsPerBit = m_bSectorsPerBit;
            byte bBitsOffset = (byte)(1 << ((nSectorIndex / bSectorsPerBit) % 8));
            // When enabling, the mask is inverted so the AND below clears only this bit; when
            // disabling, the plain mask is ORed in to set it.
            if (bEnable)
            {
                bBitsOffset = (byte)~bBitsOffset;
            }

            // A negative index fails every range test below and changes nothing.
            if (nSectorIndex < m_nSectorNums)
            {
                if ((nSectorIndex >= 0) && ((nSectorIndex <= (bSectorsPerBit * 8) - 1)))
                {
                    WRP0 = (byte)(bEnable ? (WRP0 & bBitsOffset) : (WRP0 | bBitsOffset));
                }
                else if ((nSectorIndex >= bSectorsPerBit * 8) && ((nSectorIndex <= bSectorsPerBit * 8 * 2 - 1)))
                {
                    WRP1 = (byte)(bEnable ? (WRP1 & bBitsOffset) : (WRP1 | bBitsOffset));
                }
                else if ((nSectorIndex >= bSectorsPerBit * 8 * 2) && ((nSectorIndex <= bSectorsPerBit * 8 * 3 - 1)))
                {
                    WRP2 = (byte)(bEnable ? (WRP2 & bBitsOffset) : (WRP2 | bBitsOffset));
                }
                else if ((nSectorIndex >= bSectorsPerBit * 8 * 3) && ((nSectorIndex <= (int)(bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7 - 1))))
                {
                    // WRP3 bits 0 to 6 cover sectors up to sectors-per-bit times 31 minus 1; with
                    // 2 sectors per bit that is 48 to 61.
                    WRP3 = (byte)(bEnable ? (WRP3 & bBitsOffset) : (WRP3 | bBitsOffset));
                }
                else if ((nSectorIndex >= (int)(bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7)) && ((nSectorIndex <= (m_nSectorNums - 1))))
                {
                    // Every sector from sectors-per-bit times 31 up to the last one shares WRP3
                    // bit 7 alone, so 0x7F and 0x80 touch only that bit; with 2 sectors per bit
                    // that is sector 62 onward.
                    WRP3 = (byte)(bEnable ? (WRP3 & 0x7f) : (WRP3 | 0x80));
                }
                else if (nSectorIndex >= m_nSectorNums)
                {
                    WRP3 = (byte)(bEnable ? (WRP3 & 0x7f) : (WRP3 | 0x80));
                }
            }
            else
            {
                // Indices at or past the sector count map to WRP3 bit 7 too, the same bit
                // GetWRPMapSectorIndex reads for items beyond m_nSectorNums.
                WRP3 = (byte)(bEnable ? (WRP3 & 0x7f) : (WRP3 | 0x80));
            }
        }
   
        /// <summary>
        /// Protects (0x00) or unprotects (0xFF) the active WRP bytes at once; bytes the Used checks
        /// report unused keep their value, but WRP0 is always written. With fewer sectors than WRP0
        /// covers, enabling writes 0xF0, clearing only bits 0 to 3. bank3Flag makes WRP3 take part
        /// even when unused; enabling then writes 0x7F, clearing only bit 7.
        /// </summary>
        public void SetWRP(bool bEnableAll, bool bank3Flag)
        {
            bool bFlag = bank3Flag;
            if (bEnableAll)
            {
                if( m_nSectorNums < m_bSectorsPerBit * 8)
                {
                    WRP0 = (byte)0xF0;
                }
                else
                {
                    WRP0 = (byte)0x00;
                }
                if (IsWRP1Used())
                    WRP1 = (byte)0x00;
                if (IsWRP2Used())
                    WRP2 = (byte)0x00;
                if ((bFlag == true) && !IsWRP3Used())
                    WRP3 = (byte)0x7F;
                else if ((bFlag == true) && IsWRP3Used())
                    WRP3 = (byte)0x00;
                else if (IsWRP3Used())
                    WRP3 = (byte)0x00;
            }
            else
            {
                WRP0 = (byte)0xFF;
                if (IsWRP1Used())
                    WRP1 = (byte)0xFF;
                if (IsWRP2Used())
                    WRP2 = (byte)0xFF;
                if (bFlag == true)
                    WRP3 = (byte)0xFF;
                else if (IsWRP3Used())
                    WRP3 = (byte)0xFF;
            }
        }

        /// <summary>
        /// Returns true only when every bit that SetWRP(true, bank3Flag) would clear is clear: all
        /// of WRP0, or its low four bits when the sectors fit in WRP0; WRP1 and WRP2 when used; all
        /// of WRP3 when used, otherwise bit 7 only if bank3Flag is set. Bytes outside these cases
        /// are not checked.
        /// </summary>
        public bool GetAllSectorsISWRPStatus(bool bank3Flag)
        {
            bool bFlag = bank3Flag;
            if ((WRP0 != 0x00) && (m_nSectorNums >= m_bSectorsPerBit * 8))
                return false;
            if (((WRP0 & 0x0F) != 0x00) && (m_nSectorNums < m_bSectorsPerBit * 8))
                return false;
            if (IsWRP1Used() && (WRP1 != 0x00))
                return false;
            if (IsWRP2Used() && (WRP2 != 0x00))
                return false;

            if ((bFlag == true) && (!IsWRP3Used() && (WRP3 >> 7) != 0x00))
                return false;
            else if (IsWRP3Used() && (WRP3 != 0x00))
                return false;
            return true;
        }

        /// <summary>
        /// Lists every index whose covering WRP bit is clear, in ascending bit order. WRP0 entries
        /// stop once the list holds m_nSectorNums items, while WRP1 to WRP3 add whole groups when
        /// used. Example: 2 sectors per bit, 20 sectors, WRP0 0xFE, WRP1 0xFD and WRP3 0xFF give 0,
        /// 1, 18, 19.
        /// </summary>
        public int[] GetWRPMapSectorIndex(int actualItemsNum)
        {
            List<int> SectorList = new System.Collections.Generic.List<int>();
            byte bSectorsPerBit = m_bSectorsPerBit;
            byte i = 0;
            for (i = 0; i < 8; i++)
            {
                if ((WRP0 & (1 << i)) == 0)
                {
                    for (int j = 0; j < bSectorsPerBit; j++)
                    {
                        if (SectorList.Count < m_nSectorNums)
                            SectorList.Add(i * bSectorsPerBit + j);
                    }
                }
            }
            if (IsWRP1Used())
            {
                for (i = 0; i < 8; i++)
                {
                    if ((WRP1 & (1 << i)) == 0)
                    {
                        for (int j = 0; j < bSectorsPerBit; j++)
                        {
                            SectorList.Add((i + 8) * bSectorsPerBit + j);
                        }
                    }
                }
            }
            if (IsWRP2Used())
            {
                for (i = 0; i < 8; i++)
                {
                    if ((WRP2 & (1 << i)) == 0)
                    {
                        for (int j = 0; j < bSectorsPerBit; j++)
                        {
                            SectorList.Add((i + 16) * bSectorsPerBit + j);
                        }
                    }
                }
            }
            if (IsWRP3Used())
            {
                for (i = 0; i < 7; i++)
                {
                    if ((WRP3 & (1 << i)) == 0)
                    {
                        for (int j = 0; j < bSectorsPerBit; j++)
                        {
                            SectorList.Add((i + 24) * bSectorsPerBit + j);
                        }
                    }
                }
            }
            // Bit 7 of WRP3 is read even when WRP3 is unused, matching SetWRP(true, true) writing
            // 0x7F. It adds the tail from sectors-per-bit times 31 to the last sector when WRP3 is
            // used, then any indices from m_nSectorNums to actualItemsNum - 1; e.g. 20 sectors and
            // 22 items add 20 and 21.
            if ((WRP3 & 0x80) == 0)
            {
                if (IsWRP3Used() == true)
                {
                    for (int i1 = (int)(bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7); i1 <= (m_nSectorNums - 1); i1++)
                        SectorList.Add(i1);
                }
                if (actualItemsNum > m_nSectorNums)
                {
                    for (int i1 = m_nSectorNums; i1 <= actualItemsNum - 1; i1++)
                        SectorList.Add(i1);
                }
            }
            return SectorList.ToArray();
        }

        /// <summary>
        /// Returns every index that shares nSectorIndex's WRP bit, using the same ranges as
        /// SetWRP(int, bool). Example with 2 sectors per bit: index 5 gives bit 2 of WRP0 and
        /// returns 4 and 5; index 37 gives bit 2 of WRP2 and returns 36 and 37.
        /// </summary>
        public int[] GetWRPMapSectorIndex(int nSectorIndex, int actualItemsNum)
        {
            List<int> SectorList = new System.Collections.Generic.List<int>();
            byte bSectorsPerBit = m_bSectorsPerBit;
            byte i = (byte)((nSectorIndex / bSectorsPerBit) % 8);

            if (nSectorIndex < m_nSectorNums)
            {
                if ((nSectorIndex >= 0) && ((nSectorIndex <= (bSectorsPerBit * 8) - 1)))
                {
                    for (int j = 0; j < bSectorsPerBit; j++)
                    {
                        SectorList.Add((i * bSectorsPerBit + j));
                    }
                }
                else if ((nSectorIndex >= bSectorsPerBit * 8) && ((nSectorIndex <= bSectorsPerBit * 8 * 2 - 1)))
                {
                    for (int j = 0; j < bSectorsPerBit; j++)
                    {
                        SectorList.Add((i + 8) * bSectorsPerBit + j);
                    }
                }
                else if ((nSectorIndex >= bSectorsPerBit * 8 * 2) && ((nSectorIndex <= bSectorsPerBit * 8 * 3 - 1)))
                {
                    for (int j = 0; j < bSectorsPerBit; j++)
                    {
                        SectorList.Add((i + 16) * bSectorsPerBit + j);
                    }
                }
                else if ((nSectorIndex >= bSectorsPerBit * 8 * 3) && ((nSectorIndex <= (int)(bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7 - 1))))
                {
                    for (int j = 0; j < bSectorsPerBit; j++)
                    {
                        SectorList.Add((i + 24) * bSectorsPerBit + j);
                    }
                }
                else if ((nSectorIndex >= (int)(bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7)) && ((nSectorIndex <= (actualItemsNum - 1))))
                {
                    // Here the bit-7 tail runs up to actualItemsNum - 1 rather than the sector
                    // count, so an index in the tail also returns the items past m_nSectorNums.
                    for (int i1 = (int)(bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7); i1 <= (actualItemsNum - 1); i1++)
                        SectorList.Add((i1));
                }
            }
            else
            {
                // For an index at or past the sector count, the regular tail up to m_nSectorNums -
                // 1 is added only when the index lies in the bit-7 range and below actualItemsNum.
                // The loop after it always runs, but adds nothing when actualItemsNum is not above
                // the sector count.
                if (nSectorIndex >= (int)(bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7) && ((nSectorIndex <= (actualItemsNum - 1))))
                {
                    for (int i1 = (int)(bSectorsPerBit * 8 * 3 + bSectorsPerBit * 7); i1 <= (m_nSectorNums - 1); i1++)
                        SectorList.Add((i1));
                }

                for (int i1 = m_nSectorNums; i1 <= actualItemsNum - 1; i1++)
                {
                    SectorList.Add((i1));
                }
            }

            return SectorList.ToArray();
        }

        /// <summary>
        /// 过滤得到需要进行烧写保护的扇区号，最大为32个bit的序号（对于256KB的区域，SectorSize = 8KB，每个bit对应2个扇区；512kb，每bit对应4个扇区；
        ///1024kb，每bit对应8个扇区；2048kb，每bit对应16个扇区;对于32扇区以后的扇区(兼容F403)，固定对应32号的bit)
        /// </summary>
        /// <param name="aSectorIndexs">待过滤的扇区（一般都是有内容的扇区）</param>
        public int[] FilterWRPSectorIndexForWriteProtect(int[] aSectorIndexs)
        {
            List<int> SectorList = new System.Collections.Generic.List<int>();
            byte bSectorsPerBit = m_bSectorsPerBit;

            int nLastSector = -1;
            int nBit = -1;

            // Only consecutive inputs with the same bit are merged, so sorted input gives no
            // repeats; e.g. 2 sectors per bit and 0, 1, 2, 5 give bits 0, 1, 2, while 0, 4, 1 give
            // 0, 2, 0.
            foreach (int nSector in aSectorIndexs)
            {
                //兼容F403 超过31扇区的都作为Bit31类
                if (nSector >= 32768)
                {
                    // Inputs of 32768 or more all map to bit 31; Contains keeps this path from
                    // adding it twice, and nLastSector is left as it was.
                    if (!SectorList.Contains(31))
                        SectorList.Add(31);
                    continue;
                }

                //相邻的多个扇区共用一个bit的情况 只添加一次Bit编号
                nBit = nSector / bSectorsPerBit;
                if (nBit != nLastSector)
                {
                    // The first bit of 32 or more ends the loop, so every later input, however
                    // small, is dropped.
                    if (nBit >= 32)
                        break;
                    SectorList.Add(nBit);
                    nLastSector = nBit;
                }
            }

            return SectorList.ToArray();
        }

        /// <summary>
        /// Builds a fixed 1024-byte image in which each option byte is followed by its bitwise
        /// complement. The buffer is first filled with 0xFF, 0x00 pairs, so positions not written
        /// below still hold a value and its complement. Example: RDP 0x3C is stored as 0x3C, 0xC3.
        /// </summary>
        public byte[] GetElementData()
        {
            byte[] data = new byte[1024];

            for (int i = 0; i < 1024; i += 2)
            {
                data[i] = 0xFF;  //the otp data should be 0xFF
                data[i + 1] = 0x00;
            }

            if (m_MCUSerials == 5)
            {
                data[0] = RDP;
                data[1] = (byte)~RDP;
                data[2] = USER;
                data[3] = (byte)~USER;
                data[4] = DATA[0];
                data[5] = (byte)~DATA[0];
                data[6] = DATA[1];
                data[7] = (byte)~DATA[1];
                data[8] = WRP0;
                data[9] = (byte)~WRP0;
                data[10] = WRP1;
                data[11] = (byte)~WRP1;
                data[12] = WRP2;
                data[13] = (byte)~WRP2;
                data[14] = WRP3;
                data[15] = (byte)~WRP3;
                // The loop stops at twice the option-byte length, so DATA[k] for k of 2 and up
                // lands at offsets 2k + 12 and 2k + 13; e.g. DATA[2] at 16 and 17.
                for (int i = 16; i < CBootLoader.GetOptionByteLength(m_MCUSerials, m_BIDVersion) * 2; i += 2)
                {
                    data[i] = DATA[2 + ((i - 16) / 2)];
                    data[i + 1] = (byte)~DATA[2 + ((i - 16) / 2)];
                }
            }
            else if (m_MCUSerials == 0x09)
            {
                data[0] = RDP;
                data[1] = (byte)~RDP;
                data[2] = USER;
                data[3] = (byte)~USER;
                data[4] = DATA[0];
                data[5] = (byte)~DATA[0];
                data[6] = DATA[1];
                data[7] = (byte)~DATA[1];
                data[8] = WRP0;
                data[9] = (byte)~WRP0;
                data[10] = WRP1;
                data[11] = (byte)~WRP1;
                data[12] = WRP2;
                data[13] = (byte)~WRP2;
                data[14] = WRP3;
                data[15] = (byte)~WRP3;
                // Series 9 writes up to offset 511 whatever the CBootLoader length is, reading
                // DATA[2] to DATA[249], so DATA must hold at least 250 entries.
                for (int i = 16; i < 512; i += 2)
                {
                    data[i] = DATA[2 + ((i - 16) / 2)];
                    data[i + 1] = (byte)~DATA[2 + ((i - 16) / 2)];
                }
            }
            else
            {
                // Other series fill offsets 0 to 47 with 24 value/complement pairs in the same
                // order as Get.
                data[0] = RDP;
                data[1] = (byte)~RDP;
                data[2] = USER;
                data[3] = (byte)~USER;
                data[4] = DATA[0];
                data[5] = (byte)~DATA[0];
                data[6] = DATA[1];
                data[7] = (byte)~DATA[1];
                data[8] = WRP0;
                data[9] = (byte)~WRP0;
                data[10] = WRP1;
                data[11] = (byte)~WRP1;
                data[12] = WRP2;
                data[13] = (byte)~WRP2;
                data[14] = WRP3;
                data[15] = (byte)~WRP3;
                data[16] = EOPB0;
                data[17] = (byte)~EOPB0;
                data[18] = RES1;
                data[19] = (byte)~RES1;
                data[20] = DATA[2];
                data[21] = (byte)~DATA[2];
                data[22] = DATA[3];
                data[23] = (byte)~DATA[3];
                data[24] = DATA[4];
                data[25] = (byte)~DATA[4];
                data[26] = DATA[5];
                data[27] = (byte)~DATA[5];
                data[28] = DATA[6];
                data[29] = (byte)~DATA[6];
                data[30] = DATA[7];
                data[31] = (byte)~DATA[7];
                data[32] = BANK3KEY0;
                data[33] = (byte)~BANK3KEY0;
                data[34] = BANK3KEY1;
                data[35] = (byte)~BANK3KEY1;
                data[36] = BANK3KEY2;
                data[37] = (byte)~BANK3KEY2;
                data[38] = BANK3KEY3;
                data[39] = (byte)~BANK3KEY3;
                data[40] = BANK3KEY4;
                data[41] = (byte)~BANK3KEY4;
                data[42] = BANK3KEY5;
                data[43] = (byte)~BANK3KEY5;
                data[44] = BANK3KEY6;
                data[45] = (byte)~BANK3KEY6;
                data[46] = BANK3KEY7;
                data[47] = (byte)~BANK3KEY7;
            }

            return data;
        }

        /// <summary>
        /// Copies dwDataLength bytes from the element's unmanaged Data pointer into a managed array
        /// with Marshal.Copy, then parses it with the byte-array overload.
        /// </summary>
        public void SetElementData(CImageElement obElement)
        {
            byte[] otp2data = new byte[(int)obElement.scElement.dwDataLength];
            Marshal.Copy(obElement.scElement.Data, otp2data, 0, (int)obElement.scElement.dwDataLength);
            SetElementData(otp2data);
        }
        /// <summary>
        /// Parses the complemented layout written by GetElementData, reading only the even offsets,
        /// so the complement bytes are skipped. Input is truncated or padded with 0xFF to twice
        /// m_nOptionbytesLen; unlike Set, short input is not rejected, so missing values read as
        /// 0xFF.
        /// </summary>
        public void SetElementData(byte[] otp2data)
        {
            byte[] data = new byte[m_nOptionbytesLen * 2];
            for (int i = 0; i < (m_nOptionbytesLen * 2); i++)
                data[i] = 0xFF;

            int itemp = 0;
            if (otp2data.Length > data.Length)
                itemp = data.Length;
            else
                itemp = otp2data.Length;
            for (int i = 0; i < itemp; i++)
                data[i] = otp2data[i];

            
            int nOptionALength = CBootLoader.GetOptionByteDATALength(m_MCUSerials, m_BIDVersion);
            if (m_MCUSerials == 5)
            {
                RDP = data[0];
                USER = data[2];
                DATA[0] = data[4];
                DATA[1] = data[6];
                WRP0 = data[8];
                WRP1 = data[10];
                WRP2 = data[12];
                WRP3 = data[14];
                for (int i = 2; i < nOptionALength; i++)
                {
                    // DATA[i] comes from the value byte of raw position 6 + i, so DATA[2] is read
                    // from offset 16, matching GetElementData.
                    DATA[i] = data[(8 + i - 2) * 2];
                }
            }
            else if (m_MCUSerials == 0x09)
            {
                RDP = data[0];
                USER = data[2];
                DATA[0] = data[4];
                DATA[1] = data[6];
                WRP0 = data[8];
                WRP1 = data[10];
                WRP2 = data[12];
                WRP3 = data[14];
                for (int i = 2; i < nOptionALength; i++)
                {
                    DATA[i] = data[(8 + i - 2) * 2];
                }
            }
            else
            {
                RDP = data[0];
                USER = data[2];
                DATA[0] = data[4];
                DATA[1] = data[6];
                WRP0 = data[8];
                WRP1 = data[10];
                WRP2 = data[12];
                WRP3 = data[14];
                EOPB0 = data[16];
                RES1 = data[18];
                DATA[2] = data[20];
                DATA[3] = data[22];
                DATA[4] = data[24];
                DATA[5] = data[26];
                DATA[6] = data[28];
                DATA[7] = data[30];

                BANK3KEY0 = data[32];
                BANK3KEY1 = data[34];
                BANK3KEY2 = data[36];
                BANK3KEY3 = data[38];
                BANK3KEY4 = data[40];
                BANK3KEY5 = data[42];
                BANK3KEY6 = data[44];
                BANK3KEY7 = data[46];
            }

            // The USER flags are decoded after the branch as in Set, and for series 9 BFB2 ends up
            // taken from bit 4.
            m_BWDG_SW = ((USER & 0x01) == 0) ? false : true;
            m_BnRST_STOP = ((USER & 0x02) == 0) ? false : true;
            m_BRST_STDBY = ((USER & 0x04) == 0) ? false : true;
            m_BBFB2 = ((USER & 0x08) == 0) ? false : true;
            if(m_MCUSerials == 0x09)
            {
                m_BBFB2 = ((USER & 0x10) == 0) ? false : true;
            }
            else
            {
                m_BBFB2 = ((USER & 0x08) == 0) ? false : true;
            }
        }
    }
}
