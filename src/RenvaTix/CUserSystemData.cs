/*
 * Decodes and re-encodes the option image of one ShareParameter.MCUSERIALS family in three forms:
 * a flat array whose layout and length depend on the family (and for some families on BIDVersion
 * or sector size), a 4096-byte image that pairs each byte with its complement, and separate fields
 * such as FAP, SSB, BOOT_EN1, EPP and DATA with boolean views of their bits. The constructor sizes
 * DATA and EPP with the static length helpers, then calls Set. The setters and SetEPP change the
 * fields, and Get and GetElementData encode them. The EPP helpers map sector indices to EPP bits
 * using m_bSectorsPerBit and m_nSectorNums.
 */
using System;
using System.Collections.Generic;

namespace RenvaTix
{
    public class CUserSystemData
    {
        /// <summary>
        /// Each family has a total option length and a DATA length, and the difference is the
        /// number of bytes Get and Set give to other fields. For this pair, 16 - 10 = 6: FAP, SSB
        /// and four EPP bytes, because DATA[0] and DATA[1] sit at offsets 2 and 3 of the image.
        /// </summary>
        public const int OTP2_LENGTH_AT32F415_A = 16;
        public const int OTP2_DATA_LENGTH_AT32F415_A = 10;

        public const int OTP2_LENGTH_AT32F415_B = 512;
        public const int OTP2_DATA_LENGTH_AT32F415_B = 506;

        /// <summary>
        /// This is the default layout, also used for any family missing from the switch statements.
        /// It has 24 - 8 = 16 non-DATA bytes: FAP, SSB, four EPP bytes, EOPB0, RES1 and eight
        /// BANK3KEY bytes.
        /// </summary>
        public const int OTP2_LENGTH_AT32 = 24;
        public const int OTP2_DATA_LENGTH_AT32 = 8;
        /// <summary>
        /// This is the default EPP byte count. Four bytes give 32 bits, and in the four-byte
        /// mapping bit 7 of EPP[3] stands for every sector from group 31 onward.
        /// </summary>
        public const int OTP2_EPP_LENGTH_AT32 = 4;

        public const int OTP2_LENGTH_AT32F421 = 256;
        public const int OTP2_DATA_LENGTH_AT32F421 = 250;

        public const int OTP2_LENGTH_AT32F425 = 256;
        public const int OTP2_DATA_LENGTH_AT32F425 = 250;

        public const int OTP2_LENGTH_AT32F423 = 256;
        public const int OTP2_DATA_LENGTH_AT32F423 = 250;

        /// <summary>
        /// For AT32F405, AT32F402 and AT32F490, 256 - 220 = 36. The header holds FAP, SSB, four EPP
        /// bytes, 18 filler bytes, four BANK3KEY bytes and 8 more filler bytes, as laid out in Get
        /// and Set.
        /// </summary>
        public const int OTP2_LENGTH_AT32F405_402 = 256;
        public const int OTP2_DATA_LENGTH_AT32F405_402 = 220;

        /// <summary>
        /// 128 - 112 = 16: FAP, SSB, eight EPP bytes, EOPB0, RES1, BOOT_KEY1, BOOT_KEY2, BOOT_EN1
        /// and BOOT_EN2.
        /// </summary>
        public const int OTP2_LENGTH_AT32F403E_407E = 128;
        public const int OTP2_DATA_LENGTH_AT32F403E_F407E = 112;
        public const int OTP2_EPP_LENGTH_AT32F403E_F407E = 8;

        /// <summary>
        /// 256 - 216 = 40: FAP, SSB, four EPP bytes, 30 filler bytes, then BOOT_KEY1, BOOT_KEY2,
        /// BOOT_EN1 and BOOT_EN2.
        /// </summary>
        public const int OTP2_LENGTH_AT32F455_456_457 = 256;
        public const int OTP2_DATA_LENGTH_AT32F455_456_457 = 216;
        
        public const int OTP2_LENGTH_AT32L021 = 256;
        public const int OTP2_DATA_LENGTH_AT32L021 = 250;

        public const int OTP2_LENGTH_AT32M412_M416_G412 = 256;
        public const int OTP2_DATA_LENGTH_AT32M412_M416_G412 = 250;

        /// <summary>
        /// 256 - 245 = 11. This layout puts SSB1 where other layouts keep DATA[1], so only DATA[0]
        /// sits in the header, followed by four EPP bytes and the four BOOT bytes.
        /// </summary>
        public const int OTP2_LENGTH_AT32F422_426 = 256;
        public const int OTP2_DATA_LENGTH_AT32F422_426 = 245;

        /// <summary>
        /// 256 - 220 = 36: FAP, SSB, 20 EPP bytes, EOPB0, RES1 and eight BANK3KEY bytes, plus four
        /// bytes at offsets 34 to 37 that Set skips and Get leaves at zero.
        /// </summary>
        public const int OTP2_LENGTH_AT32F435F437_1 = 256;
        public const int OTP2_DATA_LENGTH_AT32F435F437_1 = 220;

        /* 4096 page size */
        public const int OTP2_LENGTH_AT32F435F437_2 = 2048;
        /// <summary>
        /// These are chosen instead of the _1 values only when the flash sector size is exactly
        /// 4096 bytes. 2048 - 2012 gives the same 36 header bytes as the 256-byte layout.
        /// </summary>
        public const int OTP2_DATA_LENGTH_AT32F435F437_2 = 2012;
        public const int OTP2_EPP_LENGTH_AT32F435F437 = 20;

        /// <summary>
        /// This is the largest option length. GetElementData's 4096-byte buffer is twice this
        /// value, room for a value byte and its complement per option byte.
        /// </summary>
        public const int OTP2_MAX_LENGTH = OTP2_LENGTH_AT32F435F437_2;

        /* User System Data Property */
        public byte FAP { get; private set; }
        /// <summary>
        /// Set decodes SSB bit by bit into the m_Bn flags, and SetSSB rebuilds it from them. SSB1
        /// exists only in the AT32F422/AT32F426 layout and carries m_BnBOOT0_SW, m_BnBOOT0 and
        /// m_BnNRST_MODE.
        /// </summary>
        public byte SSB { get; private set; }
        public byte SSB1 { get; private set; }

        /// <summary>
        /// These bytes are placed in the image only for AT32F455/456/457, AT32F403E/407E and
        /// AT32F422/426. Set decodes BOOT_EN1 and BOOT_EN2 into the peripheral flags for exactly
        /// those families.
        /// </summary>
        public byte BOOT_KEY1 { get; private set; }
        public byte BOOT_KEY2 { get; private set; }
        public byte BOOT_EN1 { get; private set; }
        public byte BOOT_EN2 { get; private set; }

        /// <summary>
        /// These are boolean views of BOOT_EN1 (USART1, USART2, USART3, USB, I2C1 to I2C3) and
        /// BOOT_EN2 (CAN1, CAN2, SPI1, SPI2). For families without boot bytes, Set leaves them
        /// untouched.
        /// </summary>
        public bool m_BnUSART1_EN { get; private set; }
        public bool m_BnUSART2_EN { get; private set; }
        public bool m_BnUSART3_EN { get; private set; }
        public bool m_BnUSB_EN { get; private set; }
        public bool m_BnI2C1_EN { get; private set; }
        public bool m_BnI2C2_EN { get; private set; }
        public bool m_BnI2C3_EN { get; private set; }
        public bool m_BnCAN1_EN { get; private set; }
        public bool m_BnCAN2_EN { get; private set; }
        public bool m_BnSPI1_EN { get; private set; }
        public bool m_BnSPI2_EN { get; private set; }

        /// <summary>
        /// This is the number of flash sectors one EPP bit covers in the first range. It is 2 for
        /// AT32F415/WB415 and 4 for AT32F421/F425/L021; other families take it from the device.
        /// </summary>
        private byte m_bSectorsPerBit;
        /// <summary>
        /// This sector count bounds the EPP mappings. The constructor sets it from the device
        /// mapping, and SetSectorNum can replace it.
        /// </summary>
        private int m_nSectorNums;
        /// <summary>
        /// The total option length is cached once in the constructor. SetElementData needs at least
        /// twice this many bytes.
        /// </summary>
        private int m_nUserSystemDataLen;

        /// <summary>
        /// DATA has the family's size. Get and Set scatter DATA[0] and DATA[1] (or DATA[0] alone
        /// for AT32F422/426) into the header and place the remaining bytes after it.
        /// </summary>
        public byte[] DATA { get; private set; }
        /// <summary>
        /// EPP is 4, 8 or 20 bytes by family. SetEPP with bEnable true clears a group's bit, and
        /// GetEPPMapSectorIndex lists the sectors whose bit is 0.
        /// </summary>
        public byte[] EPP { get; private set; }

        /// <summary>
        /// These flags mirror SSB bits. RAM_PRT_CHK is bit 7 and is decoded only for AT32L021,
        /// AT32F405/402/490 and AT32F455/456/457.
        /// </summary>
        public bool m_BnRAM_PRT_CHK { get; private set; }
        public bool m_BnWDT_STDBY { get; private set; }
        public bool m_BnWDT_DEPSLP { get; private set; }
        public bool m_BnWDT_ATO_EN { get; private set; }
        public bool m_BnDEPSLP_RST { get; private set; }
        public bool m_BnSTDBY_RST { get; private set; }
        /// <summary>
        /// This two-bit value comes from SSB1 bits 2 and 3. After Set it is zero for every family
        /// other than AT32F422/426.
        /// </summary>
        public byte m_BnNRST_MODE { get; private set; }
        public bool m_BnBOOT0 { get; private set; }
        public bool m_BnBOOT0_SW { get; private set; }

        /// <summary>
        /// Set reads this flag from SSB bit 4 for the families listed in its BFB2 test and from bit
        /// 3 for the rest. SetSSB must write it to the same bit.
        /// </summary>
        public bool m_BBFB2 { get; private set; }

        /// <summary>
        /// EOPB0 and RES1 sit at offsets 8 and 9 of the image only for AT32F435/437, AT32F403E/407E
        /// and the default layout.
        /// </summary>
        public byte EOPB0 { get; private set; }
        public byte RES1 { get; private set; }

        public byte HID0 { get; private set; }

        /// <summary>
        /// The AT32F405/402/490 layout uses BANK3KEY0 to BANK3KEY3. The AT32F435/437 and default
        /// layouts use all eight.
        /// </summary>
        public byte BANK3KEY0 { get; private set; }
        public byte BANK3KEY1 { get; private set; }
        public byte BANK3KEY2 { get; private set; }
        public byte BANK3KEY3 { get; private set; }
        public byte BANK3KEY4 { get; private set; }
        public byte BANK3KEY5 { get; private set; }
        public byte BANK3KEY6 { get; private set; }
        public byte BANK3KEY7 { get; private set; }

        public ShareParameter.MCUSERIALS m_MCUSerials;
        public CDevice m_ObDevice { get; private set; }
        /// <summary>
        /// This value is compared with 0x4601 to pick between the two AT32F415/WB415 layouts. It
        /// has no effect on the lengths of other families.
        /// </summary>
        private int m_BIDVersion;
        /// <summary>
        /// This is the flash sector size in bytes. A value of 4096 selects the 2048-byte
        /// AT32F435/437 layout. The EPP helpers compute 128 / (m_SectorSize / 1024), so they need
        /// this to be at least 1024.
        /// </summary>
        private int m_SectorSize;

        /// <summary>
        /// The constructor reads the sector count and size from obDevice, chooses m_bSectorsPerBit,
        /// sizes DATA and EPP for the family, and then decodes optionByte. obDevice and its
        /// m_CMapping are dereferenced, so both must be non-null.
        /// </summary>
        public CUserSystemData(ShareParameter.MCUSERIALS MCUSerials, int BIDVersion, CDevice obDevice, byte[] optionByte)
        {
            m_ObDevice = obDevice;
            // The EPP helpers use this count as the upper bound on sector indices.
            m_nSectorNums = m_ObDevice.m_CMapping.GetSectorNums();

            m_MCUSerials = MCUSerials;
            m_BIDVersion = BIDVersion;

            // This must be set before the length helpers below run, because the AT32F435/437 sizes
            // depend on it.
            m_SectorSize = (int)m_ObDevice.m_ISectorSize;
            // These families use a fixed count of sectors per EPP bit instead of the device value.
            if (MCUSerials == ShareParameter.MCUSERIALS.AT32F415 || MCUSerials == ShareParameter.MCUSERIALS.AT32WB415) {
                m_bSectorsPerBit = 2; //256k
            } else if (MCUSerials == ShareParameter.MCUSERIALS.AT32F421 || MCUSerials == ShareParameter.MCUSERIALS.AT32F425 || MCUSerials == ShareParameter.MCUSERIALS.AT32L021) {
                m_bSectorsPerBit = 4;
            } else {
                m_bSectorsPerBit = m_ObDevice.m_BSectorsPerBit;
            }
            // DATA and EPP must exist before Set runs, because Set writes into them and does not
            // allocate.
            DATA = new byte[GetUserSystemDataDATALength(m_MCUSerials, m_BIDVersion, m_SectorSize)];
            m_nUserSystemDataLen = GetUserSystemDataLength(m_MCUSerials, m_BIDVersion, m_SectorSize);
            EPP = new byte[GetUserSystemDataEPPLength(m_MCUSerials)];
            // If optionByte is shorter than this family's option length, Set returns without
            // change. The object then keeps all-zero fields.
            Set(optionByte);
        }

        /// <summary>
        /// Returns the total byte length of the flat option image for a family. For example,
        /// AT32F415 gives 16 when BIDVersion is 0x4601 and 512 when it is 0x4602. AT32F435 gives
        /// 2048 when flashSectorSize is 4096. Each case must stay in step with
        /// GetUserSystemDataDATALength and with the layouts in Get, Set and GetElementData.
        /// </summary>
        public static int GetUserSystemDataLength(ShareParameter.MCUSERIALS MCUSerials, int BIDVersion, int flashSectorSize)
        {
            int nOtpDataLen = 0;
            switch (MCUSerials) {
                case ShareParameter.MCUSERIALS.AT32F403_1:
                case ShareParameter.MCUSERIALS.AT32F403_2:
                case ShareParameter.MCUSERIALS.AT32F413:
                case ShareParameter.MCUSERIALS.AT32F403A:
                case ShareParameter.MCUSERIALS.AT32F407:
                case ShareParameter.MCUSERIALS.AT32A403A:
                    nOtpDataLen = OTP2_LENGTH_AT32;
                    break;

                case ShareParameter.MCUSERIALS.AT32F403E:
                case ShareParameter.MCUSERIALS.AT32F407E:
                    nOtpDataLen = OTP2_LENGTH_AT32F403E_407E;
                    break;
                    
                case ShareParameter.MCUSERIALS.AT32F415:
                case ShareParameter.MCUSERIALS.AT32WB415:
                    // BID versions at or below 0x4601 use the 16-byte layout. Higher versions use
                    // the 512-byte layout.
                    if(BIDVersion <= 0x4601) {
                        nOtpDataLen = OTP2_LENGTH_AT32F415_A;
                    } else {
                        nOtpDataLen = OTP2_LENGTH_AT32F415_B;
                    }
                    break;
                
                case ShareParameter.MCUSERIALS.AT32F421:
                    nOtpDataLen = OTP2_LENGTH_AT32F421;
                    break;

                case ShareParameter.MCUSERIALS.AT32F435:
                case ShareParameter.MCUSERIALS.AT32F437: {
                    // With 4 KB sectors the length is 2048. Otherwise it is 256.
                    if(flashSectorSize == (4*1024)) {
                        nOtpDataLen = OTP2_LENGTH_AT32F435F437_2;
                    } else {
                        nOtpDataLen = OTP2_LENGTH_AT32F435F437_1;
                    }
                } break;

                case ShareParameter.MCUSERIALS.AT32F425:
                case ShareParameter.MCUSERIALS.AT32L021:
                    nOtpDataLen = OTP2_LENGTH_AT32F425;
                    break;

                case ShareParameter.MCUSERIALS.AT32F423:
                case ShareParameter.MCUSERIALS.AT32A423:
                    nOtpDataLen = OTP2_LENGTH_AT32F423;
                    break;

                case ShareParameter.MCUSERIALS.AT32F405:
                case ShareParameter.MCUSERIALS.AT32F402:
                case ShareParameter.MCUSERIALS.AT32F490:
                    nOtpDataLen = OTP2_LENGTH_AT32F405_402;
                    break;

                case ShareParameter.MCUSERIALS.AT32F455:
                case ShareParameter.MCUSERIALS.AT32F456:
                case ShareParameter.MCUSERIALS.AT32F457:
                    nOtpDataLen = OTP2_LENGTH_AT32F455_456_457;
                    break;
                    
                case ShareParameter.MCUSERIALS.AT32M412:
                case ShareParameter.MCUSERIALS.AT32M416:
                case ShareParameter.MCUSERIALS.AT32G412:
                    nOtpDataLen = OTP2_LENGTH_AT32M412_M416_G412;
                    break;

                case ShareParameter.MCUSERIALS.AT32F422:
                case ShareParameter.MCUSERIALS.AT32F426:
                    nOtpDataLen = OTP2_LENGTH_AT32F422_426;
                    break;

                // Any family not named above uses the 24-byte default layout, which matches the
                // final else branches of Get, Set and GetElementData.
                default:
                    nOtpDataLen = OTP2_LENGTH_AT32;
                    break;
            }
            return nOtpDataLen;
        }

        /// <summary>
        /// Returns how many bytes DATA holds for a family: the total length minus the bytes taken
        /// by FAP, SSB, EPP and the other header fields. The branches mirror
        /// GetUserSystemDataLength case for case; for example, AT32F422 gives 245 of its 256 bytes.
        /// </summary>
        public static int GetUserSystemDataDATALength(ShareParameter.MCUSERIALS MCUSerials, int BIDVersion, int flashSectorSize)
        {
            int nDATALen = 0;
            switch (MCUSerials) {
                case ShareParameter.MCUSERIALS.AT32F403_1:
                case ShareParameter.MCUSERIALS.AT32F403_2:
                case ShareParameter.MCUSERIALS.AT32F413:
                case ShareParameter.MCUSERIALS.AT32F403A:
                case ShareParameter.MCUSERIALS.AT32F407:
                case ShareParameter.MCUSERIALS.AT32A403A:
                    nDATALen = OTP2_DATA_LENGTH_AT32;
                    break;

                case ShareParameter.MCUSERIALS.AT32F403E:
                case ShareParameter.MCUSERIALS.AT32F407E:
                    nDATALen = OTP2_DATA_LENGTH_AT32F403E_F407E;
                    break;

                case ShareParameter.MCUSERIALS.AT32F415:
                case ShareParameter.MCUSERIALS.AT32WB415:
                    if (BIDVersion <= 0x4601) {
                        nDATALen = OTP2_DATA_LENGTH_AT32F415_A;
                    } else {
                        nDATALen = OTP2_DATA_LENGTH_AT32F415_B;
                    }
                    break;

                case ShareParameter.MCUSERIALS.AT32F421:
                    nDATALen = OTP2_DATA_LENGTH_AT32F421;
                    break;

                case ShareParameter.MCUSERIALS.AT32F435:
                case ShareParameter.MCUSERIALS.AT32F437:
                    // This is the same 4096-byte test as in GetUserSystemDataLength, so DATA's
                    // size of 2012 or 220 bytes matches the image size chosen there.
                    if(flashSectorSize == (4*1024)) {
                        nDATALen = OTP2_DATA_LENGTH_AT32F435F437_2;
                    } else {
                        nDATALen = OTP2_DATA_LENGTH_AT32F435F437_1;
                    }
                    break;

                case ShareParameter.MCUSERIALS.AT32F425:
                case ShareParameter.MCUSERIALS.AT32L021:
                    nDATALen = OTP2_DATA_LENGTH_AT32F425;
                    break;

                case ShareParameter.MCUSERIALS.AT32F423:
                case ShareParameter.MCUSERIALS.AT32A423:
                    nDATALen = OTP2_DATA_LENGTH_AT32F423;
                    break;

                case ShareParameter.MCUSERIALS.AT32F405:
                case ShareParameter.MCUSERIALS.AT32F402:
                case ShareParameter.MCUSERIALS.AT32F490:
                    nDATALen = OTP2_DATA_LENGTH_AT32F405_402;
                    break;

                case ShareParameter.MCUSERIALS.AT32F455:
                case ShareParameter.MCUSERIALS.AT32F456:
                case ShareParameter.MCUSERIALS.AT32F457:
                    nDATALen = OTP2_DATA_LENGTH_AT32F455_456_457;
                    break;
                    
                case ShareParameter.MCUSERIALS.AT32M412:
                case ShareParameter.MCUSERIALS.AT32M416:
                case ShareParameter.MCUSERIALS.AT32G412:
                    nDATALen = OTP2_DATA_LENGTH_AT32M412_M416_G412;
                    break;

                case ShareParameter.MCUSERIALS.AT32F422:
                case ShareParameter.MCUSERIALS.AT32F426:
                    nDATALen = OTP2_DATA_LENGTH_AT32F422_426;
                    break;

                default:
                    nDATALen = OTP2_DATA_LENGTH_AT32;
                    break;
            }
            return nDATALen;
        }

        /// <summary>
        /// Returns the EPP array size: 20 for AT32F435/437, 8 for AT32F403E/407E and 4 for every
        /// other family, listed or not. SetEPP, GetAllSectorsISEPPStatus and the map methods loop
        /// up to this length.
        /// </summary>
        public static int GetUserSystemDataEPPLength(ShareParameter.MCUSERIALS MCUSerials)
        {
            int nEPPLen = 0;
            switch (MCUSerials) {
                case ShareParameter.MCUSERIALS.AT32F403_1:
                case ShareParameter.MCUSERIALS.AT32F403_2:
                case ShareParameter.MCUSERIALS.AT32F413:
                case ShareParameter.MCUSERIALS.AT32F415:
                case ShareParameter.MCUSERIALS.AT32F403A:
                case ShareParameter.MCUSERIALS.AT32F407:
                case ShareParameter.MCUSERIALS.AT32F421:
                case ShareParameter.MCUSERIALS.AT32F425:
                case ShareParameter.MCUSERIALS.AT32L021:
                case ShareParameter.MCUSERIALS.AT32WB415:
                case ShareParameter.MCUSERIALS.AT32F423:
                case ShareParameter.MCUSERIALS.AT32F405:
                case ShareParameter.MCUSERIALS.AT32F402:
                case ShareParameter.MCUSERIALS.AT32F455:
                case ShareParameter.MCUSERIALS.AT32F456:
                case ShareParameter.MCUSERIALS.AT32F457:
                case ShareParameter.MCUSERIALS.AT32A403A:
                case ShareParameter.MCUSERIALS.AT32M412:
                case ShareParameter.MCUSERIALS.AT32M416:
                case ShareParameter.MCUSERIALS.AT32G412:
                case ShareParameter.MCUSERIALS.AT32A423:
                case ShareParameter.MCUSERIALS.AT32F490:
                case ShareParameter.MCUSERIALS.AT32F422:
                case ShareParameter.MCUSERIALS.AT32F426:
                    nEPPLen = OTP2_EPP_LENGTH_AT32;
                    break;
                    
                // The 20 bytes hold EPP[0..3] for the first 128 KB and EPP[4..19] for the later
                // 128 KB groups, as SetEPP maps them.
                case ShareParameter.MCUSERIALS.AT32F435:
                case ShareParameter.MCUSERIALS.AT32F437:            
                    nEPPLen = OTP2_EPP_LENGTH_AT32F435F437;
                    break;

                case ShareParameter.MCUSERIALS.AT32F403E:
                case ShareParameter.MCUSERIALS.AT32F407E:
                    nEPPLen = OTP2_EPP_LENGTH_AT32F403E_F407E;
                    break;

                default:
                    nEPPLen = OTP2_EPP_LENGTH_AT32; 
                    break;
            }
            return nEPPLen;
        }

        /// <summary>
        /// Replaces the sector count after construction. Later EPP calls use the new value, while
        /// EPP bytes already set keep their bits.
        /// </summary>
        public void SetSectorNum(int nums)
        {
            m_nSectorNums = nums;
        }
        

        /// <summary>
        /// Encodes the current fields into a flat array of the family's option length. Get uses the
        /// same byte offsets that Set reads, so passing the result to Set restores the same field
        /// values.
        /// </summary>
        public byte[] Get()
        {     
            // A new array starts at zero, so any offset a branch does not write is 0 in the
            // result; for example, offsets 34 to 37 for AT32F435/437.
            byte[] _otp2Data = new byte[GetUserSystemDataLength(m_MCUSerials, m_BIDVersion, m_SectorSize)];
            // The AT32F415/WB415, AT32F421/425/L021 and AT32F423/A423 branches share the same
            // 8-byte header, followed by DATA[2] onward.
            if ( m_MCUSerials == ShareParameter.MCUSERIALS.AT32F415 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32WB415) {
                _otp2Data[0] = FAP;
                _otp2Data[1] = SSB;
                _otp2Data[2] = DATA[0]; 
                _otp2Data[3] = DATA[1];
                
                _otp2Data[4] = EPP[0];
                _otp2Data[5] = EPP[1]; 
                _otp2Data[6] = EPP[2]; 
                _otp2Data[7] = EPP[3];
               
                // Fills offsets 8 to the end from DATA[2] onward. With the 16-byte layout, offsets
                // 8 to 15 take DATA[2..9], which is exactly the 10 DATA bytes.
                for (int nIndex = 8; nIndex < _otp2Data.Length; nIndex++) {
                    _otp2Data[nIndex] = DATA[2 + nIndex - 8];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F421 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F425 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32L021) {
                _otp2Data[0] = FAP;
                _otp2Data[1] = SSB;
                _otp2Data[2] = DATA[0]; 
                _otp2Data[3] = DATA[1];
                
                _otp2Data[4] = EPP[0];
                _otp2Data[5] = EPP[1]; 
                _otp2Data[6] = EPP[2]; 
                _otp2Data[7] = EPP[3];
               
                for (int nIndex = 8; nIndex < _otp2Data.Length; nIndex++) {
                    _otp2Data[nIndex] = DATA[2 + nIndex - 8];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F423 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32A423) {
                _otp2Data[0] = FAP;
                _otp2Data[1] = SSB;
                _otp2Data[2] = DATA[0];
                _otp2Data[3] = DATA[1];

                _otp2Data[4] = EPP[0];
                _otp2Data[5] = EPP[1];
                _otp2Data[6] = EPP[2];
                _otp2Data[7] = EPP[3];

                for (int nIndex = 8; nIndex < _otp2Data.Length; nIndex++) {
                    _otp2Data[nIndex] = DATA[2 + nIndex - 8];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F405 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F402 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F490) {
                // nIndex walks the image and nIndex1 walks DATA, so DATA continues at DATA[2]
                // after the filler and key blocks.
                int nIndex = 0;
                int nIndex1 = 0;

                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = DATA[nIndex1++]; 
                _otp2Data[nIndex++] = DATA[nIndex1++];
                
                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = EPP[3];
                
                // Offsets 8 to 25 are 18 filler bytes set to 0xFF, the same count Set skips with
                // nIndex += 18.
                for(; nIndex<26; nIndex++)   _otp2Data[nIndex] = 0xff;

                _otp2Data[nIndex++] = BANK3KEY0;
                _otp2Data[nIndex++] = BANK3KEY1;
                _otp2Data[nIndex++] = BANK3KEY2;
                _otp2Data[nIndex++] = BANK3KEY3;
                
                // Offsets 30 to 37 get 0xFF, matching Set's nIndex += 8 skip.
                for(; nIndex<38; nIndex++)   _otp2Data[nIndex] = 0xff;

                // Offsets 38 to 255 take DATA[2..219], 218 bytes, which exactly fills the 220-byte
                // DATA array.
                for(; nIndex<OTP2_LENGTH_AT32F405_402; nIndex++) {
                    _otp2Data[nIndex] = DATA[nIndex1++];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457) {
                int nIndex = 0;
                int nIndex1 = 0;

                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = DATA[nIndex1++]; 
                _otp2Data[nIndex++] = DATA[nIndex1++];
                
                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = EPP[3];
                
                // Offsets 8 to 37 are 30 filler bytes, matching Set's nIndex += 30. The BOOT bytes
                // follow at 38 to 41, and DATA[2..215] fills 42 to 255.
                for(; nIndex<38; nIndex++)   _otp2Data[nIndex] = 0xff;

                _otp2Data[nIndex++] = BOOT_KEY1;
                _otp2Data[nIndex++] = BOOT_KEY2;
                _otp2Data[nIndex++] = BOOT_EN1;
                _otp2Data[nIndex++] = BOOT_EN2;
                
                for(; nIndex<OTP2_LENGTH_AT32F455_456_457; nIndex++) {
                    _otp2Data[nIndex] = DATA[nIndex1++];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437) {
                // The header runs FAP, SSB, DATA[0..1], EPP[0..3], EOPB0, RES1, EPP[4..19], then
                // BANK3KEY0 to BANK3KEY7, ending at offset 34.
                int nIndex = 0;

                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = DATA[0]; 
                _otp2Data[nIndex++] = DATA[1];
                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = EPP[3];
                _otp2Data[nIndex++] = EOPB0;
                _otp2Data[nIndex++] = RES1;
                _otp2Data[nIndex++] = EPP[4]; 
                _otp2Data[nIndex++] = EPP[5];
                _otp2Data[nIndex++] = EPP[6]; 
                _otp2Data[nIndex++] = EPP[7]; 
                _otp2Data[nIndex++] = EPP[8]; 
                _otp2Data[nIndex++] = EPP[9];
                _otp2Data[nIndex++] = EPP[10]; 
                _otp2Data[nIndex++] = EPP[11]; 
                _otp2Data[nIndex++] = EPP[12]; 
                _otp2Data[nIndex++] = EPP[13];
                _otp2Data[nIndex++] = EPP[14]; 
                _otp2Data[nIndex++] = EPP[15]; 
                _otp2Data[nIndex++] = EPP[16]; 
                _otp2Data[nIndex++] = EPP[17];
                _otp2Data[nIndex++] = EPP[18]; 
                _otp2Data[nIndex++] = EPP[19];
                _otp2Data[nIndex++] = BANK3KEY0;
                _otp2Data[nIndex++] = BANK3KEY1;
                _otp2Data[nIndex++] = BANK3KEY2;
                _otp2Data[nIndex++] = BANK3KEY3;
                _otp2Data[nIndex++] = BANK3KEY4;
                _otp2Data[nIndex++] = BANK3KEY5;
                _otp2Data[nIndex++] = BANK3KEY6;
                _otp2Data[nIndex++] = BANK3KEY7;
                // DATA resumes at offset nIndex + 4 = 38, so offsets 34 to 37 stay 0. The 256-byte
                // layout puts DATA[2..219] at 38 to 255, and the 2048-byte layout puts
                // DATA[2..2011] at 38 to 2047.
                for (int i = (nIndex+4); i < _otp2Data.Length; i++) {
                    _otp2Data[i] = DATA[2 + i - (nIndex+4)];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) {
                // The 18-byte header follows the AT32F435 order up to EPP[7], then holds
                // BOOT_KEY1, BOOT_KEY2, BOOT_EN1 and BOOT_EN2 where that layout has further EPP
                // bytes.
                int nIndex = 0;

                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = DATA[0]; 
                _otp2Data[nIndex++] = DATA[1];
                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = EPP[3];
                _otp2Data[nIndex++] = EOPB0;
                _otp2Data[nIndex++] = RES1;
                _otp2Data[nIndex++] = EPP[4]; 
                _otp2Data[nIndex++] = EPP[5];
                _otp2Data[nIndex++] = EPP[6]; 
                _otp2Data[nIndex++] = EPP[7]; 
                _otp2Data[nIndex++] = BOOT_KEY1;
                _otp2Data[nIndex++] = BOOT_KEY2;
                _otp2Data[nIndex++] = BOOT_EN1;
                _otp2Data[nIndex++] = BOOT_EN2;
               
                // Offsets 18 to 127 take DATA[2..111], all 110 remaining DATA bytes.
                for (int i = nIndex; i < _otp2Data.Length; i++) {
                    _otp2Data[i] = DATA[2 + i - nIndex];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32M412 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32M416 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32G412) {
                int nIndex = 0;

                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = DATA[0]; 
                _otp2Data[nIndex++] = DATA[1];
                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = EPP[3];

                // After the 8-byte header, offsets 8 to 255 take DATA[2..249].
                for (int i = nIndex; i < _otp2Data.Length; i++) {
                    _otp2Data[i] = DATA[2 + i - nIndex];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426) {
                // This layout has SSB1 at offset 2, so only DATA[0] is in the header, at offset 3.
                int nIndex = 0;

                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = SSB1;
                _otp2Data[nIndex++] = DATA[0]; 
                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = EPP[3];
                _otp2Data[nIndex++] = BOOT_KEY1;
                _otp2Data[nIndex++] = BOOT_KEY2;
                _otp2Data[nIndex++] = BOOT_EN1;
                _otp2Data[nIndex++] = BOOT_EN2;
               
                // DATA resumes at DATA[1], not DATA[2]. Offsets 12 to 255 take DATA[1..244], so
                // all 245 DATA bytes are placed.
                for (int i = nIndex; i < _otp2Data.Length; i++) {
                    _otp2Data[i] = DATA[1 + i - nIndex];
                }
            } else {
                // This is the default 24-byte layout, used for AT32F403/F413/F403A/F407/A403A and
                // any family that no branch names. Each offset from 0 to 23 is written explicitly.
                _otp2Data[0] = FAP;
                _otp2Data[1] = SSB;
                _otp2Data[2] = DATA[0]; 
                _otp2Data[3] = DATA[1];
                
                _otp2Data[4] = EPP[0]; 
                _otp2Data[5] = EPP[1];
                _otp2Data[6] = EPP[2]; 
                _otp2Data[7] = EPP[3];
                
                _otp2Data[8]  = EOPB0;
                _otp2Data[9]  = RES1;
                _otp2Data[10] = DATA[2]; 
                _otp2Data[11] = DATA[3]; 
                _otp2Data[12] = DATA[4]; 
                _otp2Data[13] = DATA[5]; 
                _otp2Data[14] = DATA[6];
                _otp2Data[15] = DATA[7];
                
                _otp2Data[16] = BANK3KEY0;
                _otp2Data[17] = BANK3KEY1;
                _otp2Data[18] = BANK3KEY2;
                _otp2Data[19] = BANK3KEY3;
                _otp2Data[20] = BANK3KEY4;
                _otp2Data[21] = BANK3KEY5;
                _otp2Data[22] = BANK3KEY6;
                _otp2Data[23] = BANK3KEY7;
            }

            return _otp2Data;
        }

        /// <summary>
        /// Decodes a flat option image into the fields using the layout Get writes, then derives
        /// the boolean flags from SSB, SSB1, BOOT_EN1 and BOOT_EN2. A null optionByte throws at the
        /// length check. Input longer than the family length is accepted, and the bytes past that
        /// length are not read.
        /// </summary>
        public void Set(byte[] optionByte)
        {
            if (optionByte.Length < GetUserSystemDataLength(m_MCUSerials, m_BIDVersion, m_SectorSize)) {
                return;
            }

            // This bounds each DATA copy loop, so the reads stay within the first family-length
            // bytes of optionByte.
            int nDATALen = GetUserSystemDataDATALength(m_MCUSerials, m_BIDVersion, m_SectorSize);
            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F415 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32WB415) {
                FAP = optionByte[0];
                SSB = optionByte[1];
                DATA[0] = optionByte[2];
                DATA[1] = optionByte[3];

                EPP[0] = optionByte[4];
                EPP[1] = optionByte[5];
                EPP[2] = optionByte[6];
                EPP[3] = optionByte[7];

                // optionByte[8..] fills DATA[2..]. With 506 DATA bytes the last read is offset
                // 511, the final byte of the 512-byte layout.
                for (int nIndex = 2; nIndex < nDATALen; nIndex++) {
                    DATA[nIndex] = optionByte[8 + nIndex - 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F421 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F425 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32L021) {
                if (optionByte.Length < OTP2_LENGTH_AT32F421) {
                    return;
                }

                FAP = optionByte[0];
                SSB = optionByte[1];
                DATA[0] = optionByte[2];
                DATA[1] = optionByte[3];

                EPP[0] = optionByte[4];
                EPP[1] = optionByte[5];
                EPP[2] = optionByte[6];
                EPP[3] = optionByte[7];

                for (int nIndex = 2; nIndex < nDATALen; nIndex++) {
                    DATA[nIndex] = optionByte[8 + nIndex - 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F423 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32A423) {
                if (optionByte.Length < OTP2_LENGTH_AT32F423) {
                    return;
                }

                FAP = optionByte[0];
                SSB = optionByte[1];
                DATA[0] = optionByte[2];
                DATA[1] = optionByte[3];

                EPP[0] = optionByte[4];
                EPP[1] = optionByte[5];
                EPP[2] = optionByte[6];
                EPP[3] = optionByte[7];

                for (int nIndex = 2; nIndex < nDATALen; nIndex++) {
                    DATA[nIndex] = optionByte[8 + nIndex - 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F405 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F402 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F490) {
                if (optionByte.Length < OTP2_LENGTH_AT32F405_402) {
                    return;
                }

                int nIndex = 0;
                int nIndex1 = 0;

                FAP = optionByte[nIndex++];
                SSB = optionByte[nIndex++];
                DATA[nIndex1++] = optionByte[nIndex++];
                DATA[nIndex1++] = optionByte[nIndex++];

                EPP[0] = optionByte[nIndex++];
                EPP[1] = optionByte[nIndex++];
                EPP[2] = optionByte[nIndex++];
                EPP[3] = optionByte[nIndex++];

                // Skips offsets 8 to 25, the filler that Get writes as 0xFF, so the keys are read
                // from 26 to 29.
                nIndex += 18;

                BANK3KEY0 = optionByte[nIndex++];
                BANK3KEY1 = optionByte[nIndex++];
                BANK3KEY2 = optionByte[nIndex++];
                BANK3KEY3 = optionByte[nIndex++];

                // Skips offsets 30 to 37. DATA then continues at offset 38 with DATA[2].
                nIndex += 8;

                for (; nIndex < OTP2_LENGTH_AT32F405_402; nIndex++) {
                    DATA[nIndex1++] = optionByte[nIndex];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457) {
                if (optionByte.Length < OTP2_LENGTH_AT32F455_456_457) {
                    return;
                }

                int nIndex = 0;
                int nIndex1 = 0;

                FAP = optionByte[nIndex++];
                SSB = optionByte[nIndex++];
                DATA[nIndex1++] = optionByte[nIndex++];
                DATA[nIndex1++] = optionByte[nIndex++];

                EPP[0] = optionByte[nIndex++];
                EPP[1] = optionByte[nIndex++];
                EPP[2] = optionByte[nIndex++];
                EPP[3] = optionByte[nIndex++];

                // Skips offsets 8 to 37, so the BOOT bytes are read from 38 to 41 and DATA[2]
                // starts at 42.
                nIndex += 30;

                BOOT_KEY1 = optionByte[nIndex++];
                BOOT_KEY2 = optionByte[nIndex++];
                BOOT_EN1 = optionByte[nIndex++];
                BOOT_EN2 = optionByte[nIndex++];

                for (; nIndex < OTP2_LENGTH_AT32F455_456_457; nIndex++) {
                    DATA[nIndex1++] = optionByte[nIndex];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437) {
                // The family length is 256 or 2048, so the check at the top covers every offset
                // read here, up to 255 or 2047.
                FAP = optionByte[0];
                SSB = optionByte[1];
                DATA[0] = optionByte[2];
                DATA[1] = optionByte[3];
                EPP[0] = optionByte[4];
                EPP[1] = optionByte[5];
                EPP[2] = optionByte[6];
                EPP[3] = optionByte[7];
                EOPB0 = optionByte[8];
                RES1 = optionByte[9];
                EPP[4] = optionByte[10];
                EPP[5] = optionByte[11];
                EPP[6] = optionByte[12];
                EPP[7] = optionByte[13];
                EPP[8] = optionByte[14];
                EPP[9] = optionByte[15];
                EPP[10] = optionByte[16];
                EPP[11] = optionByte[17];
                EPP[12] = optionByte[18];
                EPP[13] = optionByte[19];
                EPP[14] = optionByte[20];
                EPP[15] = optionByte[21];
                EPP[16] = optionByte[22];
                EPP[17] = optionByte[23];
                EPP[18] = optionByte[24];
                EPP[19] = optionByte[25];
                BANK3KEY0 = optionByte[26];
                BANK3KEY1 = optionByte[27];
                BANK3KEY2 = optionByte[28];
                BANK3KEY3 = optionByte[29];
                BANK3KEY4 = optionByte[30];
                BANK3KEY5 = optionByte[31];
                BANK3KEY6 = optionByte[32];
                BANK3KEY7 = optionByte[33];

                // Offsets 34 to 37 are not read, and DATA[2] starts at offset 38, the same gap Get
                // leaves.
                for (int nIndex = 2; nIndex < nDATALen; nIndex++) {
                    DATA[nIndex] = optionByte[38 + nIndex - 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) {
                FAP = optionByte[0];
                SSB = optionByte[1];
                DATA[0] = optionByte[2];
                DATA[1] = optionByte[3];
                EPP[0] = optionByte[4];
                EPP[1] = optionByte[5];
                EPP[2] = optionByte[6];
                EPP[3] = optionByte[7];
                EOPB0 = optionByte[8];
                RES1 = optionByte[9];
                EPP[4] = optionByte[10];
                EPP[5] = optionByte[11];
                EPP[6] = optionByte[12];
                EPP[7] = optionByte[13];
                BOOT_KEY1 = optionByte[14];
                BOOT_KEY2 = optionByte[15];
                BOOT_EN1 = optionByte[16];
                BOOT_EN2 = optionByte[17];

                // DATA[2] starts at offset 18, after the 18-byte header, and the last read is
                // offset 127.
                for (int nIndex = 2; nIndex < nDATALen; nIndex++) {
                    DATA[nIndex] = optionByte[18 + nIndex - 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32M412 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32M416 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32G412) {
                FAP = optionByte[0];
                SSB = optionByte[1];
                DATA[0] = optionByte[2];
                DATA[1] = optionByte[3];
                EPP[0] = optionByte[4];
                EPP[1] = optionByte[5];
                EPP[2] = optionByte[6];
                EPP[3] = optionByte[7];

                for (int nIndex = 2; nIndex < nDATALen; nIndex++) {
                    DATA[nIndex] = optionByte[8 + nIndex - 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426) {
                // Offset 2 holds SSB1 here, so DATA[0] comes from offset 3 and DATA has no second
                // header byte.
                FAP = optionByte[0];
                SSB = optionByte[1];
                SSB1 = optionByte[2];
                DATA[0] = optionByte[3];
                EPP[0] = optionByte[4];
                EPP[1] = optionByte[5];
                EPP[2] = optionByte[6];
                EPP[3] = optionByte[7];
                BOOT_KEY1 = optionByte[8];
                BOOT_KEY2 = optionByte[9];
                BOOT_EN1 = optionByte[10];
                BOOT_EN2 = optionByte[11];

                // The copy starts at DATA[1], read from offset 12. With 245 DATA bytes the last
                // read is offset 255.
                for (int nIndex = 1; nIndex < nDATALen; nIndex++) {
                    DATA[nIndex] = optionByte[12 + nIndex - 1];
                }
            } else {
                // In the default layout DATA[2..7] sit between RES1 and the BANK3KEY bytes, not
                // after the header.
                FAP = optionByte[0];
                SSB = optionByte[1];
                DATA[0] = optionByte[2];
                DATA[1] = optionByte[3];

                EPP[0] = optionByte[4];
                EPP[1] = optionByte[5];
                EPP[2] = optionByte[6];
                EPP[3] = optionByte[7];

                EOPB0 = optionByte[8];
                RES1 = optionByte[9];
                DATA[2] = optionByte[10];
                DATA[3] = optionByte[11];
                DATA[4] = optionByte[12];
                DATA[5] = optionByte[13];
                DATA[6] = optionByte[14];
                DATA[7] = optionByte[15];

                BANK3KEY0 = optionByte[16];
                BANK3KEY1 = optionByte[17];
                BANK3KEY2 = optionByte[18];
                BANK3KEY3 = optionByte[19];
                BANK3KEY4 = optionByte[20];
                BANK3KEY5 = optionByte[21];
                BANK3KEY6 = optionByte[22];
                BANK3KEY7 = optionByte[23];
            }

            //WDT_ATO_EN
            if ((SSB & 0x01) != 0) {
                // Bits 0, 1 and 2 of SSB give WDT_ATO_EN, DEPSLP_RST and STDBY_RST for every
                // family. For example, SSB 0x05 gives true, false, true.
                m_BnWDT_ATO_EN = true;
            } else {
                m_BnWDT_ATO_EN = false;
            }

            //DEPSLP_RST
            if((SSB & 0x02) != 0) {
                m_BnDEPSLP_RST = true;
            } else {
                m_BnDEPSLP_RST = false;
            }

            //STDBY_RST
            if((SSB & 0x04) != 0) {
                m_BnSTDBY_RST = true;
            } else {
                m_BnSTDBY_RST = false;
            }

            // The position of BFB2 depends on the family. These families use bit 4 (0x10);
            // AT32F415/WB415, AT32F435/437, AT32F403E/407E and the default layout use bit 3
            // (0x08). SetSSB writes the bit to the same place.
            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F421 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F425 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32L021
                || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F423 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32A423
                || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F405 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F402 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F490
                || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457
                || m_MCUSerials == ShareParameter.MCUSERIALS.AT32M412 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32M416 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32G412
                || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426) {
                if ((SSB & 0x10) != 0) {
                    m_BBFB2 = true;
                } else {
                    m_BBFB2 = false;
                }
            } else {
                if ((SSB & 0x08) != 0) {
                    m_BBFB2 = true;
                }
                else {
                    m_BBFB2 = false;
                }
            }

            // For these families, bits 5 and 6 become WDT_DEPSLP and WDT_STDBY, and RAM_PRT_CHK is
            // forced to false. For example, SSB 0x60 sets both WDT flags.
            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F425 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F423 
                || m_MCUSerials == ShareParameter.MCUSERIALS.AT32A423 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32M412 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32M416 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32G412
                || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) {
                //WDT_DEPSLP
                if((SSB & 0x20) != 0) {
                    m_BnWDT_DEPSLP = true;
                } else {
                    m_BnWDT_DEPSLP = false;
                }

                //WDT_STDBY
                if((SSB & 0x40) != 0) {
                    m_BnWDT_STDBY = true;
                } else {
                    m_BnWDT_STDBY = false;
                }

                m_BnRAM_PRT_CHK = false;
            } else if(m_MCUSerials == ShareParameter.MCUSERIALS.AT32L021 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F405 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F402 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F490
                        || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457) {
                //WDT_DEPSLP
                if((SSB & 0x20) != 0) {
                    // In this second group bit 7 is also read as RAM_PRT_CHK. For example, SSB
                    // 0x88 gives RAM_PRT_CHK true and both WDT flags false.
                    m_BnWDT_DEPSLP = true;
                } else {
                    m_BnWDT_DEPSLP = false;
                }

                //WDT_STDBY
                if((SSB & 0x40) != 0) {
                    m_BnWDT_STDBY = true;
                } else {
                    m_BnWDT_STDBY = false;
                }

                //RAM_PRT_CHK
                if((SSB & 0x80) != 0) {
                    m_BnRAM_PRT_CHK = true;
                } else {
                    m_BnRAM_PRT_CHK = false;
                }
            } else {
                // AT32F415/WB415, AT32F421 and the default families get both WDT flags reset.
                // m_BnRAM_PRT_CHK is not assigned on this path and keeps its earlier value.
                m_BnWDT_DEPSLP = false;
                m_BnWDT_STDBY = false;
            }

            //boot peri en
            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457
                || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) {
                // BOOT_EN1 bits 0 to 3 and 5 to 7, and BOOT_EN2 bits 0 to 3, map to the peripheral
                // flags; bit 4 of BOOT_EN1 is not decoded. For example, BOOT_EN1 0x21 gives USART1
                // and I2C1 true and the other BOOT_EN1 flags false.
                if ((BOOT_EN1 & 0x01) != 0) {
                    m_BnUSART1_EN = true;
                } else {
                    m_BnUSART1_EN = false;
                }

                if ((BOOT_EN1 & 0x02) != 0) {
                    m_BnUSART2_EN = true;
                } else {
                    m_BnUSART2_EN = false;
                }

                if ((BOOT_EN1 & 0x04) != 0) {
                    m_BnUSART3_EN = true;
                } else {
                    m_BnUSART3_EN = false;
                }

                if ((BOOT_EN1 & 0x08) != 0) {
                    m_BnUSB_EN = true;
                } else {
                    m_BnUSB_EN = false;
                }

                if ((BOOT_EN1 & 0x20) != 0) {
                    m_BnI2C1_EN = true;
                } else {
                    m_BnI2C1_EN = false;
                }

                if ((BOOT_EN1 & 0x40) != 0) {
                    m_BnI2C2_EN = true;
                } else {
                    m_BnI2C2_EN = false;
                }

                if ((BOOT_EN1 & 0x80) != 0) {
                    m_BnI2C3_EN = true;
                } else {
                    m_BnI2C3_EN = false;
                }

                if ((BOOT_EN2 & 0x01) != 0) {
                    m_BnCAN1_EN = true;
                } else {
                    m_BnCAN1_EN = false;
                }

                if ((BOOT_EN2 & 0x02) != 0) {
                    m_BnCAN2_EN = true;
                } else {
                    m_BnCAN2_EN = false;
                }

                if ((BOOT_EN2 & 0x04) != 0) {
                    m_BnSPI1_EN = true;
                } else {
                    m_BnSPI1_EN = false;
                }

                if ((BOOT_EN2 & 0x08) != 0) {
                    m_BnSPI2_EN = true;
                } else {
                    m_BnSPI2_EN = false;
                }
            }

            // SSB1 is decoded only here. For example, SSB1 0xF6 gives BOOT0_SW false, BOOT0 true
            // and NRST_MODE (0xF6 >> 2) & 3 = 1.
            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426)  {
                if ((SSB1 & 0x01) != 0) {
                    m_BnBOOT0_SW = true;
                } else {
                    m_BnBOOT0_SW = false;
                }

                if ((SSB1 & 0x02) != 0) {
                    m_BnBOOT0 = true;
                } else {
                    m_BnBOOT0 = false;
                }

                m_BnNRST_MODE = (byte)((SSB1 >> 2) & 0x03);
            } else {
                // Other families have no SSB1 byte, so these three values are reset.
                m_BnNRST_MODE = 0;
                m_BnBOOT0 = false;
                m_BnBOOT0_SW = false;
            }
        }

        //set values
        public void SetFAP(byte FAPValue)
        {
            FAP = FAPValue;
        }

        public void SetBootKey(byte BootKey1Value, byte BootKey2Value)
        {
            BOOT_KEY1 = BootKey1Value;
            BOOT_KEY2 = BootKey2Value;
        }

        /// <summary>
        /// Stores the flags, then rebuilds SSB from a per-family base value plus the bits that Set
        /// reads. The base bits are never cleared in this call; for example, AT32F425 yields 0x88
        /// with all flags false and 0xFF with all true. The WDT_DEPSLP, WDT_STDBY and RAM_PRT_CHK
        /// arguments default to true, and only the families whose branch tests them encode them.
        /// </summary>
        public void SetSSB(bool bnWDT_ATO_EN, bool bnDEPSLP_RST, bool bnSTDBY_RST, bool bBFB2
            , bool bnWDT_DEPSLP = true, bool bnWDT_STDBY = true, bool bnRAM_PRT_CHK = true)
        {
            m_BnWDT_ATO_EN = bnWDT_ATO_EN;
            m_BnDEPSLP_RST = bnDEPSLP_RST;
            m_BnSTDBY_RST = bnSTDBY_RST;

            m_BBFB2 = bBFB2;

            m_BnWDT_DEPSLP = bnWDT_DEPSLP;
            m_BnWDT_STDBY = bnWDT_STDBY;
            m_BnRAM_PRT_CHK = bnRAM_PRT_CHK;

            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F421) {
                // AT32F421 starts from 0xE8, which already has bits 3, 5, 6 and 7 set. Only bits
                // 0, 1, 2 and 4 vary, so the WDT_DEPSLP and WDT_STDBY arguments leave SSB
                // unchanged here.
                SSB = 0xE8;

                if (bnWDT_ATO_EN) {
                    SSB |= 0x01;
                }

                if (bnDEPSLP_RST) {
                    SSB |= 0x02;
                }

                if (bnSTDBY_RST) {
                    SSB |= 0x04;
                }

                if (bBFB2) {
                    SSB |= 0x10;
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F425) {
                // The base supplies bits 3 and 7. The WDT tests read the fields assigned just
                // above, so they follow the arguments.
                SSB = 0x88;

                if (bnWDT_ATO_EN) {
                    SSB |= 0x01;
                }

                if (bnDEPSLP_RST) {
                    SSB |= 0x02;
                }

                if (bnSTDBY_RST) {
                    SSB |= 0x04;
                }

                if (bBFB2) {
                    SSB |= 0x10;
                }

                if (m_BnWDT_DEPSLP) {
                    SSB |= 0x20;
                }

                if (m_BnWDT_STDBY) {
                    SSB |= 0x40;
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F423 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32A423) {
                SSB = 0x88;

                if (bnWDT_ATO_EN) {
                    SSB |= 0x01;
                }

                if (bnDEPSLP_RST) {
                    SSB |= 0x02;
                }

                if (bnSTDBY_RST) {
                    SSB |= 0x04;
                }

                if (bBFB2) {
                    SSB |= 0x10;
                }

                if (m_BnWDT_DEPSLP) {
                    SSB |= 0x20;
                }

                if (m_BnWDT_STDBY) {
                    SSB |= 0x40;
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F405 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F402 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F490
                        || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457) {
                // Base 0x08 leaves bit 7 free for RAM_PRT_CHK. For example, with only bBFB2 and
                // bnRAM_PRT_CHK true the result is 0x08 | 0x10 | 0x80 = 0x98.
                SSB = 0x08;

                if (bnWDT_ATO_EN) {
                    SSB |= 0x01;
                }

                if (bnDEPSLP_RST) {
                    SSB |= 0x02;
                }

                if (bnSTDBY_RST) {
                    SSB |= 0x04;
                }

                if (bBFB2) {
                    SSB |= 0x10;
                }

                if (m_BnWDT_DEPSLP) {
                    SSB |= 0x20;
                }

                if (m_BnWDT_STDBY) {
                    SSB |= 0x40;
                }

                if (m_BnRAM_PRT_CHK) {
                    SSB |= 0x80;
                }
            } else if(m_MCUSerials == ShareParameter.MCUSERIALS.AT32L021){
                SSB = 0x08;

                if (bnWDT_ATO_EN) {
                    SSB |= 0x01;
                }

                if (bnDEPSLP_RST) {
                    SSB |= 0x02;
                }

                if (bnSTDBY_RST) {
                    SSB |= 0x04;
                }

                if (bBFB2) {
                    SSB |= 0x10;
                }

                if (m_BnWDT_DEPSLP) {
                    SSB |= 0x20;
                }

                if (m_BnWDT_STDBY) {
                    SSB |= 0x40;
                }

                if (m_BnRAM_PRT_CHK) {
                    SSB |= 0x80;
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437) {
                // Base 0x90 sets bits 4 and 7. BFB2 goes to bit 3 here, matching Set's bit-3
                // decoding for these families.
                SSB = 0x90;

                if (bnWDT_ATO_EN) {
                    SSB |= 0x01;
                }

                if (bnDEPSLP_RST) {
                    SSB |= 0x02;
                }

                if (bnSTDBY_RST) {
                    SSB |= 0x04;
                }

                if (bBFB2) {
                    SSB |= 0x08;
                }

                if (m_BnWDT_DEPSLP) {
                    SSB |= 0x20;
                }

                if (m_BnWDT_STDBY) {
                    SSB |= 0x40;
                }
            } else if(m_MCUSerials == ShareParameter.MCUSERIALS.AT32M412 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32M416 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32G412
                        || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426) {
                SSB = 0x88;

                if (bnWDT_ATO_EN) {
                    SSB |= 0x01;
                }

                if (bnDEPSLP_RST) {
                    SSB |= 0x02;
                }

                if (bnSTDBY_RST) {
                    SSB |= 0x04;
                }

                if (bBFB2) {
                    SSB |= 0x10;
                }

                if (m_BnWDT_DEPSLP) {
                    SSB |= 0x20;
                }

                if (m_BnWDT_STDBY) {
                    SSB |= 0x40;
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) {
                SSB = 0x90;

                if (bnWDT_ATO_EN) {
                    SSB |= 0x01;
                }

                if (bnDEPSLP_RST) {
                    SSB |= 0x02;
                }

                if (bnSTDBY_RST) {
                    SSB |= 0x04;
                }

                if (bBFB2) {
                    SSB |= 0x08;
                }

                if (m_BnWDT_DEPSLP) {
                    SSB |= 0x20;
                }

                if (m_BnWDT_STDBY) {
                    SSB |= 0x40;
                }
            } else {
                // On the AT32F415/WB415 and default path, base 0xF0 fixes bits 4 to 7 and BFB2 is
                // bit 3. The WDT and RAM_PRT_CHK arguments only update the stored flags.
                SSB = 0xF0;

                if (bnWDT_ATO_EN) {
                    SSB |= 0x01;
                }

                if (bnDEPSLP_RST) {
                    SSB |= 0x02;
                }

                if (bnSTDBY_RST) {
                    SSB |= 0x04;
                }

                if (bBFB2) {
                    SSB |= 0x08;
                }
            }
        }

        /// <summary>
        /// Stores the three values for every family but rebuilds SSB1 only for AT32F422/426.
        /// Elsewhere SSB1 keeps its old value.
        /// </summary>
        public void SetSSB1(bool bnBOOT0_SW, bool bnBOOT0, byte bnNRST_MODE)
        {
            m_BnBOOT0_SW = bnBOOT0_SW;
            m_BnBOOT0 = bnBOOT0;
            m_BnNRST_MODE = bnNRST_MODE;

            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426) {
                SSB1 = 0xF0;

                if (bnBOOT0_SW) {
                    SSB1 |= 0x01;
                }

                if (bnBOOT0) {
                    SSB1 |= 0x02;
                }

                // bnNRST_MODE is not masked. Its low two bits land in bits 2 and 3, and higher
                // bits either hit the already-set bits 4 to 7 or are cut off by the byte cast. For
                // example, mode 2 with both booleans false gives 0xF0 | 0x08 = 0xF8.
                SSB1 |= (byte)(bnNRST_MODE << 2);
            }
        }

        /// <summary>
        /// Stores all seven flags, then rebuilds BOOT_EN1 only for AT32F455/456/457, AT32F403E/407E
        /// and AT32F422/426; other families keep BOOT_EN1 unchanged. Each branch encodes only the
        /// peripherals it tests, and its base value fills the remaining bits.
        /// </summary>
        public void SetBootPerEn1(bool bnUSART1_EN = true, bool bnUSART2_EN = true, bool bnUSART3_EN = true, bool bnUSB_EN = true, bool bnI2C1_EN = true, bool bnI2C2_EN = true, bool bnI2C3_EN = true)
        {
            m_BnUSART1_EN = bnUSART1_EN;
            m_BnUSART2_EN = bnUSART2_EN;
            m_BnUSART3_EN = bnUSART3_EN;
            m_BnUSB_EN = bnUSB_EN;
            m_BnI2C1_EN = bnI2C1_EN;
            m_BnI2C2_EN = bnI2C2_EN;
            m_BnI2C3_EN = bnI2C3_EN;

            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457)
            {
                // Base 0x10 keeps bit 4 set, the one BOOT_EN1 bit Set does not decode. With all
                // seven flags true the result is 0xFF.
                BOOT_EN1 = 0x10;
                
                if (bnUSART1_EN)
                {
                    BOOT_EN1 |= 0x01;
                }
                
                if (bnUSART2_EN)
                {
                    BOOT_EN1 |= 0x02;
                }
                
                if (bnUSART3_EN)
                {
                    BOOT_EN1 |= 0x04;
                }
                
                if (bnUSB_EN)
                {
                    BOOT_EN1 |= 0x08;
                }
                
                if (bnI2C1_EN)
                {
                    BOOT_EN1 |= 0x20;
                }
                
                if (bnI2C2_EN)
                {
                    BOOT_EN1 |= 0x40;
                }
                
                if (bnI2C3_EN)
                {
                    BOOT_EN1 |= 0x80;
                }
            }
            else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E)
            {
                // Base 0xF4 already sets bit 2, so bnUSART3_EN and the I2C flags do not change
                // BOOT_EN1 here. Only the USART1, USART2 and USB bits vary; with all of them false
                // the result is 0xF4.
                BOOT_EN1 = 0xf4;
                
                if (bnUSART1_EN)
                {
                    BOOT_EN1 |= 0x01;
                }
                
                if (bnUSART2_EN)
                {
                    BOOT_EN1 |= 0x02;
                }
                
                if (bnUSB_EN)
                {
                    BOOT_EN1 |= 0x08;
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426) {
                // Base 0xDC sets bits 2, 3, 4, 6 and 7. Only USART1 (bit 0), USART2 (bit 1) and
                // I2C1 (bit 5) vary.
                BOOT_EN1 = 0xdc;
                
                if (bnUSART1_EN)
                {
                    BOOT_EN1 |= 0x01;
                }
                
                if (bnUSART2_EN)
                {
                    BOOT_EN1 |= 0x02;
                }

                if (bnI2C1_EN)
                {
                    BOOT_EN1 |= 0x20;
                }
            }
        }

        /// <summary>
        /// Stores the four flags and rebuilds BOOT_EN2 only for AT32F455/456/457 and AT32F422/426.
        /// No branch covers AT32F403E/407E, so for them only the flags change.
        /// </summary>
        public void SetBootPerEn2(bool bnCAN1_EN = true, bool bnCAN2_EN = true, bool bnSPI1_EN = true, bool bnSPI2_EN = true)
        {
            m_BnCAN1_EN = bnCAN1_EN;
            m_BnCAN2_EN = bnCAN2_EN;
            m_BnSPI1_EN = bnSPI1_EN;
            m_BnSPI2_EN = bnSPI2_EN;

            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457)
            {
                // Base 0xF0 fixes the upper nibble. Bits 0 to 3 are CAN1, CAN2, SPI1 and SPI2.
                BOOT_EN2 = 0xf0;
                
                if (m_BnCAN1_EN)
                {
                    BOOT_EN2 |= 0x01;
                }
                
                if (m_BnCAN2_EN)
                {
                    BOOT_EN2 |= 0x02;
                }
                
                if (m_BnSPI1_EN)
                {
                    BOOT_EN2 |= 0x04;
                }
                
                if (m_BnSPI2_EN)
                {
                    BOOT_EN2 |= 0x08;
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426) {
                // Base 0xFA already sets bits 1 and 3, so only CAN1 (bit 0) and SPI1 (bit 2) vary.
                BOOT_EN2 = 0xfa;

                if (m_BnCAN1_EN) {
                    BOOT_EN2 |= 0x01;
                }

                if (m_BnSPI1_EN) {
                    BOOT_EN2 |= 0x04;
                }
            }
        }

        /// <summary>
        /// Copies the first DATA-length bytes of bData into DATA and ignores any extra bytes. A
        /// shorter array leaves DATA unchanged and raises no error.
        /// </summary>
        public void SetData(byte[] bData)
        {
            int nDATALen = GetUserSystemDataDATALength(m_MCUSerials, m_BIDVersion, m_SectorSize);
            if (bData.Length < nDATALen) {
                return;
            }
            for (int index = 0; index < nDATALen; index++) {
                DATA[index] = bData[index];
            }
        }

        /* EOPB0 register */
        public void SetEOPB0(byte EValue)
        {
            EOPB0 = EValue;
        }

        /* bank3 boot lock */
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

        /* EPP register*/
        public bool IsEPP1Used()
        {
            // Returns true when the sectors need more than the 8 bits of EPP[0]. For example, with
            // 2 sectors per bit, 17 sectors exceed 16 and return true, while 16 sectors return
            // false. IsEPP2Used and IsEPP3Used apply the same test at 16 and 24 bits.
            return m_nSectorNums > (8 * m_bSectorsPerBit);
        }

        public bool IsEPP2Used()
        {
            return m_nSectorNums > (16 * m_bSectorsPerBit);
        }

        public bool IsEPP3Used()
        {
            return m_nSectorNums > (24 * m_bSectorsPerBit);
        }

        /// <summary>
        /// Reports whether EPP byte EPPn covers any sector, and returns through nBitNum how many of
        /// its bits are in use, counted from bit 0. Bytes 0 to 3 divide all sectors into groups of
        /// m_bSectorsPerBit; bytes from 4 count 128 KB groups beyond the first 128 KB. SetEPP(bool,
        /// bool) and GetAllSectorsISEPPStatus build their masks from this count.
        /// </summary>
        public bool IsEPPnUsed(int EPPn, out int nBitNum)
        {
            nBitNum = 0;
            int nSectorNums;
            int nEPPxNumsLeft;
            int nEPP3Nums;

            if (EPPn < 4) {
                // The count rounds up, so a partial group still takes a bit. For example, 100
                // sectors at 4 per bit give 25 bits: bytes 0 to 2 report 8 and byte 3 reports 1.
                nSectorNums = m_nSectorNums / m_bSectorsPerBit;
                if (m_nSectorNums % m_bSectorsPerBit != 0)
                    nSectorNums++;
                
                nEPPxNumsLeft = nSectorNums / 8;
                nEPP3Nums = nSectorNums % 8;

                if (EPPn < nEPPxNumsLeft) {
                    nBitNum = 8;
                    return true;
                } else if (EPPn == nEPPxNumsLeft) {
                    if (nEPP3Nums == 0) {
                        // When the bit count is a multiple of 8, the byte just past the last full
                        // one is unused.
                        return false;
                    } else {
                        nBitNum = nEPP3Nums;
                        return true;
                    }
                } else {
                    return false;
                }
            } else {
                // This is the number of sectors per 128 KB. With 2 KB sectors, 128 / 2 = 64 is
                // both the sector count of the first range and the group size for each later bit.
                int _nSourceSectorNums = 128 / (m_SectorSize / 1024);
                int _nNeedSectorNums = m_nSectorNums - 128 / (m_SectorSize / 1024);

                // For example, with 2 KB sectors and 2048 sectors, the 1984 remaining sectors
                // divided by 64 give 31 bits, so EPP[4..6] report 8 and EPP[7] reports 7.
                nSectorNums = _nNeedSectorNums / _nSourceSectorNums;
                if (_nNeedSectorNums % _nSourceSectorNums != 0)
                    nSectorNums++;
                
                nEPPxNumsLeft = nSectorNums / 8;
                nEPP3Nums = nSectorNums % 8;

                if (EPPn < (nEPPxNumsLeft + 4)) {
                    nBitNum = 8;
                    return true;
                } else if (EPPn == (nEPPxNumsLeft + 4)) {
                    if (nEPP3Nums == 0) {
                        return false;
                    } else {
                        nBitNum = nEPP3Nums;
                        return true;
                    }
                } else {
                    return false;
                }
            }
        }

        /// <summary>
        /// Clears the EPP bit that covers nSectorIndex when bEnable is true, and sets it when
        /// bEnable is false. The bit inside a byte is the group index % 8, and the byte is found
        /// from the index range, so sectors in one group share one bit.
        /// </summary>
        public void SetEPP(int nSectorIndex, bool bEnable)
        {
            int nEPP;
            byte EPPValue, EPPBit;

            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437) {
                // nEPP is the number of sectors in the first 128 KB. Sectors below it map to
                // EPP[0..3] in groups of m_bSectorsPerBit.
                nEPP = (128 / (m_SectorSize / 1024));

                EPPValue = 0;
                EPPBit = 0;

                if (nSectorIndex < nEPP) {
                    EPPValue = m_bSectorsPerBit;
                    // For example, with 2 sectors per bit, sector 21 is in group 10, which is bit
                    // 10 % 8 = 2. The loop picks EPP[1] because 21 lies in 16 to 31.
                    EPPBit = (byte)(0x01 << (nSectorIndex / EPPValue) % 8);
                    if (bEnable) {
                        // Inverting turns the single bit into a mask with only that bit clear, so
                        // the AND below clears just that bit.
                        EPPBit = (byte)~EPPBit;
                    }
                    
                    for(int index=0; index<4; index++) {
                        if (nSectorIndex >= (EPPValue * 8 * index) && nSectorIndex <= (EPPValue * 8 * (index + 1) - 1)) {
                            EPP[index] = (byte)(bEnable ? (EPP[index] & EPPBit) : (EPP[index] | EPPBit));
                            break;
                        }
                    }
                } else {
                    // Sectors past the first 128 KB are renumbered from 0 and grouped nEPP at a
                    // time, one bit per 128 KB. For example, with 2 KB sectors, sector 200 becomes
                    // 136, which is group 2, so it maps to bit 2 of EPP[4], whose range is 0 to
                    // 511.
                    nSectorIndex = nSectorIndex - nEPP;

                    EPPValue = (byte)(128 / (m_SectorSize / 1024));
                    EPPBit = (byte)(0x01 << (nSectorIndex / EPPValue) % 8);

                    if (bEnable) {
                        EPPBit = (byte)~EPPBit;
                    }

                    for (int index=4; index<EPP.Length; index++) {
                        if (nSectorIndex >= (EPPValue * 8 * (index - 4)) && nSectorIndex <= (EPPValue * 8 * (index - 4 + 1) - 1)) {
                            EPP[index] = (byte)(bEnable ? (EPP[index] & EPPBit) : (EPP[index] | EPPBit));
                            break;
                        }
                    }
                }
            } else if(m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) {
                // The mapping is the same as in the AT32F435/437 branch. With 8 EPP bytes, the
                // later range covers EPP[4..7].
                nEPP = (128 / (m_SectorSize / 1024));

                EPPValue = 0;
                EPPBit = 0;

                if (nSectorIndex < nEPP) {
                    EPPValue = m_bSectorsPerBit;
                    EPPBit = (byte)(0x01 << (nSectorIndex / EPPValue) % 8);
                    if (bEnable) {
                        EPPBit = (byte)~EPPBit;
                    }

                    for (int index=0; index<4; index++) {
                        if (nSectorIndex >= (EPPValue * 8 * index) && nSectorIndex <= (EPPValue * 8 * (index + 1) - 1)) {
                            EPP[index] = (byte)(bEnable ? (EPP[index] & EPPBit) : (EPP[index] | EPPBit));
                            break;
                        }
                    }
                } else {
                    nSectorIndex = nSectorIndex - nEPP;

                    EPPValue = (byte)(128 / (m_SectorSize / 1024));
                    EPPBit = (byte)(0x01 << (nSectorIndex / EPPValue) % 8);

                    if (bEnable) {
                        EPPBit = (byte)~EPPBit;
                    }

                    for (int index=4; index<EPP.Length; index++) {
                        if (nSectorIndex >= (EPPValue * 8 * (index - 4)) && nSectorIndex <= (EPPValue * 8 * (index - 4 + 1) - 1)) {
                            EPP[index] = (byte)(bEnable ? (EPP[index] & EPPBit) : (EPP[index] | EPPBit));
                            break;
                        }
                    }
                }
            } else {
                // EPP[0..2] take 8 groups each, and bits 0 to 6 of EPP[3] take groups 24 to 30.
                // Every sector from group 31 on, and any index at or above m_nSectorNums, shares
                // bit 7 of EPP[3]. For example, with 2 sectors per bit, sectors 48 to 61 use
                // EPP[3] bits 0 to 6 and sectors from 62 use bit 7.
                EPPValue = m_bSectorsPerBit;

                // For indices in the bit-7 range this value goes unused, because those branches
                // write 0x80 directly.
                EPPBit = (byte)(0x01 << (nSectorIndex / EPPValue) % 8);

                if (bEnable) {
                    EPPBit = (byte)~EPPBit;
                }

                if(nSectorIndex < m_nSectorNums) {
                    if (nSectorIndex>=0 && nSectorIndex<=(EPPValue*8-1)) {
                        EPP[0] = (byte)(bEnable ? (EPP[0] & EPPBit) : (EPP[0] | EPPBit));
                    } else if (nSectorIndex >= (EPPValue*8) && nSectorIndex <= (EPPValue*8*2-1)) {
                        EPP[1] = (byte)(bEnable ? (EPP[1] & EPPBit) : (EPP[1] | EPPBit));
                    } else if (nSectorIndex >= (EPPValue*8*2) && nSectorIndex <= (EPPValue*8*3-1)) {
                        EPP[2] = (byte)(bEnable ? (EPP[2] & EPPBit) : (EPP[2] | EPPBit));
                    } else if (nSectorIndex >= (EPPValue*8*3) && nSectorIndex <= (EPPValue*8*3+EPPValue*7-1)) {
                        EPP[3] = (byte)(bEnable ? (EPP[3] & EPPBit) : (EPP[3] | EPPBit));
                    } else if (nSectorIndex >= (EPPValue*8*3+EPPValue*7) && nSectorIndex <= (m_nSectorNums-1)) {
                        EPP[3] = (byte)(bEnable ? (EPP[3] & (~0x80)) : (EPP[3] | 0x80));
                    }
                } else {
                    EPP[3] = (byte)(bEnable ? (EPP[3] & (~0x80)) : (EPP[3] | 0x80));
                }
            }
        }

        /// <summary>
        /// With bEnableAll true, each EPP byte that IsEPPnUsed reports as used is set to zeros in
        /// its in-use bits and ones above them, and unused bytes stay as they were. With false,
        /// every EPP byte becomes 0xFF. bank3Flag also clears bit 7 of EPP[3].
        /// </summary>
        public void SetEPP(bool bEnableAll, bool bank3Flag)
        {
            if (bEnableAll) {
                for (int index=0; index<EPP.Length; index++) {
                    if (index == 3) {
                        int nBitNum=0;
                        if (IsEPPnUsed(index, out nBitNum)) {
                            if (bank3Flag == true) {
                                // 0x7F >> n << n clears both the n used bits and bit 7. For
                                // example, n = 3 gives 0x0F << 3 = 0x78, and n = 8 gives 0.
                                EPP[index] = (byte)((int)0x7f >> nBitNum << nBitNum);
                            } else {
                                // 0xFF >> n << n keeps only the bits above the used ones. For
                                // example, n = 3 gives 0xF8 and n = 8 gives 0x00.
                                EPP[index] = (byte)(0xFF >> nBitNum << nBitNum);
                            }
                        } else {
                            // Even when no sector uses EPP[3], bank3Flag still sets its bits 0 to
                            // 6 and clears bit 7.
                            if (bank3Flag == true) {
                                EPP[index] = 0x7F;
                            }
                        }
                    } else {
                        int nBitNum=0;
                        if (IsEPPnUsed(index, out nBitNum)) {
                            EPP[index] = (byte)(0xFF >> nBitNum << nBitNum);
                        }
                    }
                }
            } else {
                for (int index=0; index < EPP.Length; index++) {
                    EPP[index] = 0xFF;
                }
            }
        }

        /// <summary>
        /// Returns true only when every in-use EPP bit is 0, the state that SetEPP(true, bank3Flag)
        /// produces. Unused bytes and the bits above the in-use count are ignored. For example,
        /// with 3 bits in use, EPP[0] = 0xF8 passes and 0xF9 fails.
        /// </summary>
        public bool GetAllSectorsISEPPStatus(bool bank3Flag)
        {
            for (int index=0; index<EPP.Length; index++) {
                int nBitNum=0;
                if (index == 3) {
                    if (IsEPPnUsed(index, out nBitNum)) {
                        byte eppData = (byte)(0xFF >> nBitNum << nBitNum);

                        if (bank3Flag == true) {
                            // Clearing bit 7 of the mask brings bit 7 of EPP[3] into the check, so
                            // that bit must also be 0.
                            eppData &= 0x7F;
                        }
                        // OR with the mask equals the mask only when EPP has no 1 bits where the
                        // mask has 0 bits, that is, in the low nBitNum bits.
                        if ((byte)(EPP[index] | eppData) != eppData) {
                            return false;
                        }
                    } else {
                        // When bank3Flag is set, an unused EPP[3] is still checked at bit 7.
                        if (bank3Flag == true && ((int)EPP[index]>>7)!=0) {
                            return false;
                        }
                    }
                } else  {
                    if (IsEPPnUsed(index, out nBitNum)) {
                        byte eppData = (byte)(0xFF >> nBitNum << nBitNum);
                        if ((byte)(EPP[index] | eppData) != eppData) {
                            return false;
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Lists each sector whose covering EPP bit is 0, in ascending order within each EPP byte,
        /// and drops indices at or above m_nSectorNums. actualItemsNum matters only on the
        /// four-byte path: when bit 7 of EPP[3] is 0 and actualItemsNum is larger than the sector
        /// count, indices m_nSectorNums to actualItemsNum - 1 are appended too.
        /// </summary>
        public int[] GetEPPMapSectorIndex(int actualItemsNum = 0)
        {
            List<int> _epp = new List<int>();

            byte EPPValue = m_bSectorsPerBit;
            byte EPPBit = 0;

            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) {
                for (int index1=0; index1<EPP.Length; index1++) {
                    if (index1 < 4) {
                        EPPValue = m_bSectorsPerBit;
                        EPPBit = 0;
                        for (; EPPBit < 8; EPPBit++) {
                            if ((EPP[index1] & (0x01 << EPPBit)) == 0) {
                                for (int index2=0; index2<EPPValue; index2++) {
                                    // For example, with 4 sectors per bit, a clear bit 3 in EPP[1]
                                    // yields sectors (3 + 8) * 4 + 0..3, which is 44 to 47.
                                    int sectorIndex = (EPPBit + index1 * 8) * EPPValue + index2;
                                    if (sectorIndex < m_nSectorNums) {
                                        _epp.Add(sectorIndex);
                                    }
                                }
                            }
                        }
                    } else {
                        int nEPP = (128 / (m_SectorSize / 1024));

                        EPPValue = (byte)(128 / (m_SectorSize / 1024));
                        EPPBit = 0;
                        for (; EPPBit < 8; EPPBit++) {
                            if ((EPP[index1] & (0x01 << EPPBit)) == 0) {
                                for (int index2=0; index2<EPPValue; index2++) {
                                    // Later bytes are offset by nEPP. For example, with 2 KB
                                    // sectors, a clear bit 1 in EPP[4] yields sectors 64 +
                                    // 64..127, which is 128 to 191, clipped to the sector count.
                                    int sectorIndex = nEPP + (EPPBit + (index1 - 4) * 8) * EPPValue + index2;
                                    if (sectorIndex < m_nSectorNums) {
                                        _epp.Add(sectorIndex);
                                    }
                                }
                            }
                        }
                    }
                }
            } else {
                // 0~7
                EPPValue = m_bSectorsPerBit;
                EPPBit = 0;
                for (; EPPBit < 8; EPPBit++) {
                    if ((EPP[0] & (0x01 << EPPBit)) == 0) {
                        for (int index=0; index<EPPValue; index++) {
                            int sectorIndex = EPPBit * EPPValue + index;
                            if (sectorIndex < m_nSectorNums) {
                                _epp.Add(sectorIndex);
                            }
                        }
                    }
                }

                // 8~15
                EPPValue = m_bSectorsPerBit;
                EPPBit = 0;
                for (; EPPBit < 8; EPPBit++) {
                    if ((EPP[1] & (0x01 << EPPBit)) == 0) {
                        for (int index=0; index<EPPValue; index++) {
                            int sectorIndex = (EPPBit + 8) * EPPValue + index;
                            if (sectorIndex < m_nSectorNums) {
                                _epp.Add(sectorIndex);
                            }
                        }
                    }
                }

                // 16~23
                EPPValue = m_bSectorsPerBit;
                EPPBit = 0;
                for (; EPPBit < 8; EPPBit++) {
                    if ((EPP[2] & (0x01 << EPPBit)) == 0) {
                        for (int index=0; index<EPPValue; index++) {
                            int sectorIndex = (EPPBit + 16) * EPPValue + index;
                            if (sectorIndex < m_nSectorNums) {
                                _epp.Add(sectorIndex);
                            }
                        }
                    }
                }

                // 24~30
                EPPValue = m_bSectorsPerBit;
                EPPBit = 0;
                // Only bits 0 to 6 are handled here. Bit 7 of EPP[3] is handled below because it
                // covers all remaining sectors.
                for (; EPPBit < 7; EPPBit++) {
                    if ((EPP[3] & (0x01 << EPPBit)) == 0) {
                        for (int index=0; index<EPPValue; index++) {
                            int sectorIndex = (EPPBit + 24) * EPPValue + index;
                            if (sectorIndex < m_nSectorNums) {
                                _epp.Add(sectorIndex);
                            }
                        }
                    }
                }

                // 31
                if ((EPP[3] & 0x80) == 0) {
                    // The range starts at group 31's first sector, EPPValue * 31. For example,
                    // with 2 sectors per bit it runs from sector 62 through m_nSectorNums - 1.
                    for (int index=EPPValue*8*3+EPPValue*7; index<=m_nSectorNums-1; index++) {
                        _epp.Add(index);
                    }

                    if (actualItemsNum > m_nSectorNums) {
                        for (int index = m_nSectorNums; index <= actualItemsNum-1; index++) {
                            _epp.Add(index);
                        }
                    }
                }
            }

            return _epp.ToArray();
        }

        /// <summary>
        /// Returns every sector index that shares nSectorIndex's EPP bit, whatever that bit's
        /// current value. On the four-byte path, the bit-7 group extends to actualItemsNum - 1. An
        /// index at or past m_nSectorNums also adds m_nSectorNums through actualItemsNum - 1.
        /// </summary>
        public int[] GetEPPMapSectorIndex(int nSectorIndex, int actualItemsNum)
        {
            List<int> _epp = new List<int>();

            byte EPPValue = m_bSectorsPerBit;
            // This is the group's bit inside its byte. For example, sector 37 with 4 sectors per
            // bit gives 9 % 8 = 1.
            byte EPPBit = (byte)((nSectorIndex / EPPValue) % 8);

            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) {
                for (int index=0; index<EPP.Length; index++) {
                    if (index < 4) {
                        EPPValue = m_bSectorsPerBit;
                        EPPBit = (byte)(((nSectorIndex) / EPPValue) % 8);

                        // For example, with 4 sectors per bit, sector 37 lies in 32 to 63, so
                        // index 1 is chosen and sectors (1 + 8) * 4 + 0..3, which is 36 to 39, are
                        // returned.
                        if (nSectorIndex >= (EPPValue * 8 * index) && nSectorIndex <= (EPPValue * 8 * (index + 1) - 1)) {
                            for (int _index=0; _index<EPPValue; _index++) {
                                int sectorIndex = (EPPBit + index * 8) * EPPValue + _index;
                                if (sectorIndex < m_nSectorNums) {
                                    _epp.Add(sectorIndex);
                                }
                            }
                            // The loop stops after the first matching byte, so only one group is
                            // returned.
                            break;
                        }
                    } else {
                        int nEPP = (128 / (m_SectorSize / 1024));
                        // For an index below nEPP that no EPP[0..3] range matched, this value is
                        // negative, so nothing is added from EPP[4] on.
                        int _nSectorIndex = nSectorIndex - nEPP;

                        EPPValue = (byte)(128 / (m_SectorSize / 1024));
                        EPPBit = (byte)(((_nSectorIndex) / EPPValue) % 8);

                        if (_nSectorIndex >= (EPPValue * 8 * (index - 4)) && _nSectorIndex <= (EPPValue * 8 * (index - 4 + 1) - 1)) {
                            for (int _index=0; _index<EPPValue; _index++) {
                                int sectorIndex = nEPP + (EPPBit + (index - 4) * 8) * EPPValue + _index;
                                if (sectorIndex < m_nSectorNums) {
                                    _epp.Add(sectorIndex);
                                }
                            }
                            break;
                        }
                    }
                }
            } else {
                if(nSectorIndex < m_nSectorNums) {
                    if (nSectorIndex>=0 && nSectorIndex<=(EPPValue*8-1)) {
                        for (int index=0; index<EPPValue; index++) {
                            _epp.Add(EPPBit * EPPValue + index);
                        }
                    }
                    else if (nSectorIndex >= (EPPValue*8) && nSectorIndex <= (EPPValue*8*2-1)) {
                        for (int index=0; index<EPPValue; index++) {
                            _epp.Add((EPPBit + 8) * EPPValue + index);
                        }
                    }
                    else if (nSectorIndex >= (EPPValue*8*2) && nSectorIndex <= (EPPValue*8*3-1)) {
                        for (int index=0; index<EPPValue; index++) {
                            _epp.Add((EPPBit + 16) * EPPValue + index);
                        }
                    }
                    else if (nSectorIndex >= (EPPValue*8*3) && nSectorIndex <= (EPPValue*8*3+EPPValue*7-1)) {
                        for (int index=0; index<EPPValue; index++) {
                            _epp.Add((EPPBit + 24) * EPPValue + index);
                        }
                    }
                    else if (nSectorIndex >= (EPPValue*8*3+EPPValue*7) && nSectorIndex <= (actualItemsNum-1)) {
                        // The bit-7 group runs from sector EPPValue * 31 up to actualItemsNum - 1,
                        // not up to m_nSectorNums - 1.
                        for (int index=EPPValue*8*3+EPPValue*7; index<=actualItemsNum-1; index++) {
                            _epp.Add(index);
                        }
                    }
                } else {
                    if (nSectorIndex >= (EPPValue*8*3+EPPValue*7) && nSectorIndex <= (actualItemsNum-1)) {
                        for (int index=EPPValue*8*3+EPPValue*7; index<=actualItemsNum-1; index++) {
                            _epp.Add(index);
                        }
                    }

                    for (int index=m_nSectorNums; index<=actualItemsNum-1; index++) {
                        _epp.Add(index);
                    }
                }
            }
            return _epp.ToArray();
        }

        /// <summary>
        /// Converts a list of sector indices into EPP group numbers and adds a number only when it
        /// differs from the last one added, so a run of sectors in one group gives one entry.
        /// Numbers below 32 are first-range groups. On the AT32F435/437 and AT32F403E/407E path,
        /// numbers from 0x20 count 128 KB groups.
        /// </summary>
        public int[] FilterEPPSectorIndexForEraseProgramProtect(int[] aSectorIndexs)
        {
            List<int> _epp = new List<int>();

            byte EPPValue = m_bSectorsPerBit;
            int nChooseSector = -1;
            int nEppSector = -1;

            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E) {
                foreach (int sectorIndex in aSectorIndexs) {
                    // The position in KB decides the range. For example, with 2 KB sectors, sector
                    // 100 is at 200 KB and maps to 0x20 + (200 - 128) / 128 = 0x20, while sector
                    // 10 maps to 10 / m_bSectorsPerBit.
                    int nKBSectorIndex = sectorIndex * (m_SectorSize / 1024);

                    if (nKBSectorIndex < 128) {
                        nEppSector = sectorIndex / EPPValue;
                        if (nChooseSector != nEppSector) {
                            _epp.Add(nEppSector);
                            nChooseSector = nEppSector;
                        }
                    } else {
                        nEppSector = 0x20 + (nKBSectorIndex - 128) / 128;
                        if (nChooseSector != nEppSector) {
                            _epp.Add(nEppSector);
                            nChooseSector = nEppSector;
                        }
                    }
                }
            } else {
                foreach (int sectorIndex in aSectorIndexs) {
                    // All indices at or above 0x8000 map to group 31, which is added once because
                    // it is checked against the whole list.
                    if (sectorIndex >= 0x8000){
                        if (!_epp.Contains(31)) {
                            _epp.Add(31);
                        }
                    } else {
                        nEppSector = sectorIndex / EPPValue;
                        if (nChooseSector != nEppSector) {

                            if (nEppSector >= 32) {
                                // A group number of 32 or more ends the loop, so later entries in
                                // aSectorIndexs are not converted. For example, with 2 sectors per
                                // bit, sectors 0, 1, 2 and 70 give 0 and 1, then the loop stops at
                                // group 35.
                                break;
                            }
                            _epp.Add(nEppSector);
                            nChooseSector = nEppSector;
                        }
                    }
                }
            }
            return _epp.ToArray();
        }

        /// <summary>
        /// Builds a 4096-byte image that stores each field Get places at offset k at position 2k,
        /// followed by its complement at 2k + 1. Positions a branch does not write keep the 0xFF,
        /// 0x00 fill, which is itself a value and its complement. SetElementData reads this format
        /// back.
        /// </summary>
        public byte[] GetElementData()
        {
            // 4096 is twice OTP2_MAX_LENGTH, so the 2048-byte layout fits, and smaller layouts
            // leave the tail as fill pairs.
            byte[] _otp2Data = new byte[4096];
            for (int index = 0; index < _otp2Data.Length; index += 2)
            {
                _otp2Data[index] = 0xff;
                _otp2Data[index + 1] = 0x00;
            }

            if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F415 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32WB415) {
                _otp2Data[0] = FAP;
                _otp2Data[1] = (byte)~FAP;

                _otp2Data[2] = SSB;
                _otp2Data[3] = (byte)~SSB;

                _otp2Data[4] = DATA[0];
                _otp2Data[5] = (byte)~DATA[0];
                _otp2Data[6] = DATA[1];
                _otp2Data[7] = (byte)~DATA[1];

                _otp2Data[8] = EPP[0];
                _otp2Data[9] = (byte)~EPP[0];
                _otp2Data[10] = EPP[1];
                _otp2Data[11] = (byte)~EPP[1];
                _otp2Data[12] = EPP[2];
                _otp2Data[13] = (byte)~EPP[2];
                _otp2Data[14] = EPP[3];
                _otp2Data[15] = (byte)~EPP[3];
               
                // Pairs from 0x10 onward carry DATA[2..]. For the 16-byte layout the loop ends at
                // 32, after DATA[9].
                for (int index = 0x10; index < (GetUserSystemDataLength(m_MCUSerials, m_BIDVersion, m_SectorSize) * 2); index += 2) {
                    _otp2Data[index] = DATA[2 + (index - 0x10) / 2];
                    _otp2Data[index + 1] = (byte)~DATA[2 + (index - 0x10) / 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F421 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F425 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32L021) {
                _otp2Data[0] = FAP;
                _otp2Data[1] = (byte)~FAP;

                _otp2Data[2] = SSB;
                _otp2Data[3] = (byte)~SSB;

                _otp2Data[4] = DATA[0];
                _otp2Data[5] = (byte)~DATA[0];
                _otp2Data[6] = DATA[1];
                _otp2Data[7] = (byte)~DATA[1];

                _otp2Data[8] = EPP[0];
                _otp2Data[9] = (byte)~EPP[0];
                _otp2Data[10] = EPP[1];
                _otp2Data[11] = (byte)~EPP[1];
                _otp2Data[12] = EPP[2];
                _otp2Data[13] = (byte)~EPP[2];
                _otp2Data[14] = EPP[3];
                _otp2Data[15] = (byte)~EPP[3];
               
                for (int index = 0x10; index < (OTP2_LENGTH_AT32F421 * 2); index += 2) {
                    _otp2Data[index] = DATA[2 + (index - 0x10) / 2];
                    _otp2Data[index + 1] = (byte)~DATA[2 + (index - 0x10) / 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F423 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32A423) {
                _otp2Data[0] = FAP;
                _otp2Data[1] = (byte)~FAP;

                _otp2Data[2] = SSB;
                _otp2Data[3] = (byte)~SSB;

                _otp2Data[4] = DATA[0];
                _otp2Data[5] = (byte)~DATA[0];
                _otp2Data[6] = DATA[1];
                _otp2Data[7] = (byte)~DATA[1];

                _otp2Data[8] = EPP[0];
                _otp2Data[9] = (byte)~EPP[0];
                _otp2Data[10] = EPP[1];
                _otp2Data[11] = (byte)~EPP[1];
                _otp2Data[12] = EPP[2];
                _otp2Data[13] = (byte)~EPP[2];
                _otp2Data[14] = EPP[3];
                _otp2Data[15] = (byte)~EPP[3];

                for (int index = 0x10; index < OTP2_LENGTH_AT32F423 * 2; index += 2) {
                    _otp2Data[index] = DATA[2 + (index - 0x10) / 2];
                    _otp2Data[index + 1] = (byte)~DATA[2 + (index - 0x10) / 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F405 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F402 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F490) {
                int nIndex = 0;
                int nIndex1 = 0;

                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = (byte)~FAP;
                
                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = (byte)~SSB;

                _otp2Data[nIndex++] = DATA[nIndex1]; 
                _otp2Data[nIndex++] = (byte)~DATA[nIndex1]; nIndex1++;
                _otp2Data[nIndex++] = DATA[nIndex1]; 
                _otp2Data[nIndex++] = (byte)~DATA[nIndex1]; nIndex1++;
                
                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = (byte)~EPP[0];
                _otp2Data[nIndex++] = EPP[1]; 
                _otp2Data[nIndex++] = (byte)~EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = (byte)~EPP[2];
                _otp2Data[nIndex++] = EPP[3]; 
                _otp2Data[nIndex++] = (byte)~EPP[3];

                // Fill pairs up to 0x34 cover Get's offsets 8 to 25, so BANK3KEY0 lands at 0x34,
                // which is 2 * 26.
                for(; nIndex<0x34; nIndex+=2) {
                    _otp2Data[nIndex] = 0xFF;
                    _otp2Data[nIndex + 1] = 0x00;
                }

                _otp2Data[nIndex++] = BANK3KEY0;
                _otp2Data[nIndex++] = (byte)~BANK3KEY0;
                _otp2Data[nIndex++] = BANK3KEY1;
                _otp2Data[nIndex++] = (byte)~BANK3KEY1;
                _otp2Data[nIndex++] = BANK3KEY2;
                _otp2Data[nIndex++] = (byte)~BANK3KEY2;
                _otp2Data[nIndex++] = BANK3KEY3;
                _otp2Data[nIndex++] = (byte)~BANK3KEY3;

                // Fill continues to 0x4C, which is 2 * 38, matching the gap Get fills at offsets
                // 30 to 37.
                for(; nIndex<0x4C; nIndex+=2) {
                    _otp2Data[nIndex] = 0xFF;
                    _otp2Data[nIndex + 1] = 0x00;
                }

                // DATA[2] onward fills the pairs from 0x4C up to 512, twice the 256-byte length.
                for(; nIndex<(OTP2_LENGTH_AT32F405_402 * 2); nIndex+=2) {
                    _otp2Data[nIndex] = DATA[nIndex1];
                    _otp2Data[nIndex + 1] = (byte)~DATA[nIndex1];
                    nIndex1++;
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F455 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F456 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F457) {
                int nIndex = 0;
                int nIndex1 = 0;

                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = (byte)~FAP;

                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = (byte)~SSB;

                _otp2Data[nIndex++] = DATA[nIndex1]; 
                _otp2Data[nIndex++] = (byte)~DATA[nIndex1]; nIndex1++;
                _otp2Data[nIndex++] = DATA[nIndex1]; 
                _otp2Data[nIndex++] = (byte)~DATA[nIndex1]; nIndex1++;

                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = (byte)~EPP[0];
                _otp2Data[nIndex++] = EPP[1]; 
                _otp2Data[nIndex++] = (byte)~EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = (byte)~EPP[2];
                _otp2Data[nIndex++] = EPP[3]; 
                _otp2Data[nIndex++] = (byte)~EPP[3];

                // Fill from 16 to 0x4C covers Get's offsets 8 to 37, so BOOT_KEY1 lands at 76,
                // which is 2 * 38.
                for (; nIndex < 0x4c; nIndex += 2) {
                    _otp2Data[nIndex] = 0xFF;
                    _otp2Data[nIndex + 1] = 0x00;
                }

                _otp2Data[nIndex++] = BOOT_KEY1;
                _otp2Data[nIndex++] = (byte)~BOOT_KEY1;
                _otp2Data[nIndex++] = BOOT_KEY2;
                _otp2Data[nIndex++] = (byte)~BOOT_KEY2;
                _otp2Data[nIndex++] = BOOT_EN1;
                _otp2Data[nIndex++] = (byte)~BOOT_EN1;
                _otp2Data[nIndex++] = BOOT_EN2;
                _otp2Data[nIndex++] = (byte)~BOOT_EN2;
               
                for (; nIndex < (OTP2_LENGTH_AT32F455_456_457 * 2); nIndex += 2) {
                    _otp2Data[nIndex] = DATA[nIndex1];
                    _otp2Data[nIndex + 1] = (byte)~DATA[nIndex1];
                    nIndex1++;
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F435 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F437){
                int nIndex = 0;
                
                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = (byte)~FAP;
              
                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = (byte)~SSB;

                _otp2Data[nIndex++] = DATA[0]; 
                _otp2Data[nIndex++] = (byte)~DATA[0];
                _otp2Data[nIndex++] = DATA[1]; 
                _otp2Data[nIndex++] = (byte)~DATA[1];

                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = (byte)~EPP[0];
                _otp2Data[nIndex++] = EPP[1]; 
                _otp2Data[nIndex++] = (byte)~EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = (byte)~EPP[2];
                _otp2Data[nIndex++] = EPP[3]; 
                _otp2Data[nIndex++] = (byte)~EPP[3];
                _otp2Data[nIndex++] = EOPB0;
                _otp2Data[nIndex++] = (byte)~EOPB0;
                _otp2Data[nIndex++] = RES1;
                _otp2Data[nIndex++] = (byte)~RES1;

                _otp2Data[nIndex++] = EPP[4]; 
                _otp2Data[nIndex++] = (byte)~EPP[4];
                _otp2Data[nIndex++] = EPP[5]; 
                _otp2Data[nIndex++] = (byte)~EPP[5];
                _otp2Data[nIndex++] = EPP[6]; 
                _otp2Data[nIndex++] = (byte)~EPP[6];
                _otp2Data[nIndex++] = EPP[7]; 
                _otp2Data[nIndex++] = (byte)~EPP[7];
                _otp2Data[nIndex++] = EPP[8]; 
                _otp2Data[nIndex++] = (byte)~EPP[8];
                _otp2Data[nIndex++] = EPP[9]; 
                _otp2Data[nIndex++] = (byte)~EPP[9];
                _otp2Data[nIndex++] = EPP[10]; 
                _otp2Data[nIndex++] = (byte)~EPP[10];
                _otp2Data[nIndex++] = EPP[11]; 
                _otp2Data[nIndex++] = (byte)~EPP[11];
                _otp2Data[nIndex++] = EPP[12]; 
                _otp2Data[nIndex++] = (byte)~EPP[12];
                _otp2Data[nIndex++] = EPP[13]; 
                _otp2Data[nIndex++] = (byte)~EPP[13];
                _otp2Data[nIndex++] = EPP[14]; 
                _otp2Data[nIndex++] = (byte)~EPP[14];
                _otp2Data[nIndex++] = EPP[15]; 
                _otp2Data[nIndex++] = (byte)~EPP[15];
                _otp2Data[nIndex++] = EPP[16]; 
                _otp2Data[nIndex++] = (byte)~EPP[16];
                _otp2Data[nIndex++] = EPP[17]; 
                _otp2Data[nIndex++] = (byte)~EPP[17];
                _otp2Data[nIndex++] = EPP[18]; 
                _otp2Data[nIndex++] = (byte)~EPP[18];
                _otp2Data[nIndex++] = EPP[19]; 
                _otp2Data[nIndex++] = (byte)~EPP[19];

                _otp2Data[nIndex++] = BANK3KEY0;
                _otp2Data[nIndex++] = (byte)~BANK3KEY0;
                _otp2Data[nIndex++] = BANK3KEY1;
                _otp2Data[nIndex++] = (byte)~BANK3KEY1;
                _otp2Data[nIndex++] = BANK3KEY2;
                _otp2Data[nIndex++] = (byte)~BANK3KEY2;
                _otp2Data[nIndex++] = BANK3KEY3;
                _otp2Data[nIndex++] = (byte)~BANK3KEY3;
                _otp2Data[nIndex++] = BANK3KEY4;
                _otp2Data[nIndex++] = (byte)~BANK3KEY4;
                _otp2Data[nIndex++] = BANK3KEY5;
                _otp2Data[nIndex++] = (byte)~BANK3KEY5;
                _otp2Data[nIndex++] = BANK3KEY6;
                _otp2Data[nIndex++] = (byte)~BANK3KEY6;
                _otp2Data[nIndex++] = BANK3KEY7;
                _otp2Data[nIndex++] = (byte)~BANK3KEY7;

                // After BANK3KEY7, nIndex is 68, but DATA[2] starts at 0x4C (2 * 38). Pairs 68 to
                // 75 therefore keep the fill, matching the four bytes Set skips.
                for (int index = 0x4C; index < (GetUserSystemDataLength(m_MCUSerials, m_BIDVersion, m_SectorSize) * 2); index += 2) {
                    _otp2Data[index] = DATA[2 + (index - 0x4C) / 2];
                    _otp2Data[index + 1] = (byte)~DATA[2 + (index - 0x4C) / 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F403E || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F407E){
                int nIndex = 0;
                
                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = (byte)~FAP;

                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = (byte)~SSB;

                _otp2Data[nIndex++] = DATA[0]; 
                _otp2Data[nIndex++] = (byte)~DATA[0];
                _otp2Data[nIndex++] = DATA[1]; 
                _otp2Data[nIndex++] = (byte)~DATA[1];

                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = (byte)~EPP[0];
                _otp2Data[nIndex++] = EPP[1]; 
                _otp2Data[nIndex++] = (byte)~EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = (byte)~EPP[2];
                _otp2Data[nIndex++] = EPP[3]; 
                _otp2Data[nIndex++] = (byte)~EPP[3];
                _otp2Data[nIndex++] = EOPB0;
                _otp2Data[nIndex++] = (byte)~EOPB0;
                _otp2Data[nIndex++] = RES1;
                _otp2Data[nIndex++] = (byte)~RES1;

                _otp2Data[nIndex++] = EPP[4]; 
                _otp2Data[nIndex++] = (byte)~EPP[4];
                _otp2Data[nIndex++] = EPP[5]; 
                _otp2Data[nIndex++] = (byte)~EPP[5];
                _otp2Data[nIndex++] = EPP[6]; 
                _otp2Data[nIndex++] = (byte)~EPP[6];
                _otp2Data[nIndex++] = EPP[7]; 
                _otp2Data[nIndex++] = (byte)~EPP[7];

                _otp2Data[nIndex++] = BOOT_KEY1;
                _otp2Data[nIndex++] = (byte)~BOOT_KEY1;
                _otp2Data[nIndex++] = BOOT_KEY2;
                _otp2Data[nIndex++] = (byte)~BOOT_KEY2;
                _otp2Data[nIndex++] = BOOT_EN1;
                _otp2Data[nIndex++] = (byte)~BOOT_EN1;
                _otp2Data[nIndex++] = BOOT_EN2;
                _otp2Data[nIndex++] = (byte)~BOOT_EN2;
               
                // nIndex is 36 here, twice the 18-byte header.
                for (int index = nIndex; index < (GetUserSystemDataLength(m_MCUSerials, m_BIDVersion, m_SectorSize) * 2); index += 2) {
                    _otp2Data[index] = DATA[2 + (index - nIndex) / 2];
                    _otp2Data[index + 1] = (byte)~DATA[2 + (index - nIndex) / 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32M412 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32M416 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32G412) {
                int nIndex = 0;
                
                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = (byte)~FAP;

                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = (byte)~SSB;

                _otp2Data[nIndex++] = DATA[0]; 
                _otp2Data[nIndex++] = (byte)~DATA[0];
                _otp2Data[nIndex++] = DATA[1]; 
                _otp2Data[nIndex++] = (byte)~DATA[1];

                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = (byte)~EPP[0];
                _otp2Data[nIndex++] = EPP[1]; 
                _otp2Data[nIndex++] = (byte)~EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = (byte)~EPP[2];
                _otp2Data[nIndex++] = EPP[3]; 
                _otp2Data[nIndex++] = (byte)~EPP[3];

                for (int index = nIndex; index < (GetUserSystemDataLength(m_MCUSerials, m_BIDVersion, m_SectorSize) * 2); index += 2) {
                    _otp2Data[index] = DATA[2 + (index - nIndex) / 2];
                    _otp2Data[index + 1] = (byte)~DATA[2 + (index - nIndex) / 2];
                }
            } else if (m_MCUSerials == ShareParameter.MCUSERIALS.AT32F422 || m_MCUSerials == ShareParameter.MCUSERIALS.AT32F426) {
                int nIndex = 0;

                _otp2Data[nIndex++] = FAP;
                _otp2Data[nIndex++] = (byte)~FAP;

                _otp2Data[nIndex++] = SSB;
                _otp2Data[nIndex++] = (byte)~SSB;

                _otp2Data[nIndex++] = SSB1;
                _otp2Data[nIndex++] = (byte)~SSB1;

                _otp2Data[nIndex++] = DATA[0];
                _otp2Data[nIndex++] = (byte)~DATA[0];

                _otp2Data[nIndex++] = EPP[0]; 
                _otp2Data[nIndex++] = (byte)~EPP[0];
                _otp2Data[nIndex++] = EPP[1]; 
                _otp2Data[nIndex++] = (byte)~EPP[1];
                _otp2Data[nIndex++] = EPP[2]; 
                _otp2Data[nIndex++] = (byte)~EPP[2];
                _otp2Data[nIndex++] = EPP[3]; 
                _otp2Data[nIndex++] = (byte)~EPP[3];

                _otp2Data[nIndex++] = BOOT_KEY1;
                _otp2Data[nIndex++] = (byte)~BOOT_KEY1;
                _otp2Data[nIndex++] = BOOT_KEY2;
                _otp2Data[nIndex++] = (byte)~BOOT_KEY2;
                _otp2Data[nIndex++] = BOOT_EN1;
                _otp2Data[nIndex++] = (byte)~BOOT_EN1;
                _otp2Data[nIndex++] = BOOT_EN2;
                _otp2Data[nIndex++] = (byte)~BOOT_EN2;
               
                // Pairs from 24 onward carry DATA[1] onward, because DATA[0] was already placed
                // after SSB1.
                for (int index = nIndex; index < (GetUserSystemDataLength(m_MCUSerials, m_BIDVersion, m_SectorSize) * 2); index += 2) {
                    _otp2Data[index] = DATA[1 + (index - nIndex) / 2];
                    _otp2Data[index + 1] = (byte)~DATA[1 + (index - nIndex) / 2];
                }
            } else {
                // In the default layout all 24 option bytes become pairs 0 to 47, and the rest of
                // the buffer stays fill.
                _otp2Data[0] = FAP;
                _otp2Data[1] = (byte)~FAP;

                _otp2Data[2] = SSB;
                _otp2Data[3] = (byte)~SSB;

                _otp2Data[4] = DATA[0]; 
                _otp2Data[5] = (byte)~DATA[0];
                _otp2Data[6] = DATA[1]; 
                _otp2Data[7] = (byte)~DATA[1];

                _otp2Data[8] = EPP[0]; 
                _otp2Data[9] = (byte)~EPP[0];
                _otp2Data[10] = EPP[1]; 
                _otp2Data[11] = (byte)~EPP[1];
                _otp2Data[12] = EPP[2]; 
                _otp2Data[13] = (byte)~EPP[2];
                _otp2Data[14] = EPP[3]; 
                _otp2Data[15] = (byte)~EPP[3];
                _otp2Data[16] = EOPB0;
                _otp2Data[17] = (byte)~EOPB0;
                _otp2Data[18] = RES1;
                _otp2Data[19] = (byte)~RES1;

                _otp2Data[20] = DATA[2]; 
                _otp2Data[21] = (byte)~DATA[2];
                _otp2Data[22] = DATA[3]; 
                _otp2Data[23] = (byte)~DATA[3];
                _otp2Data[24] = DATA[4]; 
                _otp2Data[25] = (byte)~DATA[4];
                _otp2Data[26] = DATA[5]; 
                _otp2Data[27] = (byte)~DATA[5];
                _otp2Data[28] = DATA[6]; 
                _otp2Data[29] = (byte)~DATA[6];
                _otp2Data[30] = DATA[7]; 
                _otp2Data[31] = (byte)~DATA[7];

                _otp2Data[32] = BANK3KEY0;
                _otp2Data[33] = (byte)~BANK3KEY0;
                _otp2Data[34] = BANK3KEY1;
                _otp2Data[35] = (byte)~BANK3KEY1;
                _otp2Data[36] = BANK3KEY2;
                _otp2Data[37] = (byte)~BANK3KEY2;
                _otp2Data[38] = BANK3KEY3;
                _otp2Data[39] = (byte)~BANK3KEY3;
                _otp2Data[40] = BANK3KEY4;
                _otp2Data[41] = (byte)~BANK3KEY4;
                _otp2Data[42] = BANK3KEY5;
                _otp2Data[43] = (byte)~BANK3KEY5;
                _otp2Data[44] = BANK3KEY6;
                _otp2Data[45] = (byte)~BANK3KEY6;
                _otp2Data[46] = BANK3KEY7;
                _otp2Data[47] = (byte)~BANK3KEY7;
            }

            return _otp2Data;
        }

        /// <summary>
        /// Copies dwDataLength bytes from the unmanaged pointer obElement.scElement.Data into a
        /// managed array and decodes them. Returns false without changing any field when the
        /// element is shorter than twice the cached option length, and true otherwise.
        /// </summary>
        public bool SetElementData(CFiles.CImageElement obElement)
        {
            /* User System Data */
            byte[] _otp2Data = new byte[(int)obElement.scElement.dwDataLength];
            // Marshal.Copy reads exactly dwDataLength bytes from the pointer, so the element's
            // Data must hold that many.
            System.Runtime.InteropServices.Marshal.Copy(obElement.scElement.Data, _otp2Data, 0, (int)obElement.scElement.dwDataLength);

            if (_otp2Data.Length < (m_nUserSystemDataLen * 2)) {
                return false;
            }
            
            SetElementData(_otp2Data);
            return true;
        }

        /// <summary>
        /// Takes the value byte of each pair (the even offsets) and passes the resulting flat image
        /// to Set. The complement bytes are neither read nor checked, and input shorter than twice
        /// the option length is ignored.
        /// </summary>
        public void SetElementData(byte[] otp2data)
        {
            if (otp2data.Length < (m_nUserSystemDataLen * 2)) {
                return;
            }
            byte[] _userByte = new byte[m_nUserSystemDataLen];
            
            for (int index = 0; index < m_nUserSystemDataLen; index++) {
                _userByte[index] = 0xff;
            }

            for (int index = 0; index < m_nUserSystemDataLen; index++) {
                // For example, input FF 00 A5 5A gives a flat image that starts FF A5.
                _userByte[index] = otp2data[index * 2];
            }
            // _userByte is exactly the family length, so Set's length check passes and the
            // family's fields are decoded.
            Set(_userByte);
        }
    }
}
