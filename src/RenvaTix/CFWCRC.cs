using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace RenvaTix
{
    /// <summary>
    /// Checks one file per Action call: the CRC of the sectors from the first to the last one the
    /// file covers, filled with m_fillData where the file has no data, is computed here and
    /// compared with the CRC the chip gives for the same sectors.
    /// </summary>
    public class CFWCRC : COperation
    {
        public class CParameters
        {
            public List<string> m_strDownPathFile;
            public List<uint> m_uiStartAddress;
            public byte m_fillData;
        }

        private CParameters m_Parameters;
        private int m_iFileIndex;

        public CFWCRC(CBootLoader obBootLoader)
            : base(obBootLoader)
        {
            m_EmType = Type.FWCRC;
            m_strName = CInfoStringName.GetInfoString("Info_Operation_FWCRC");
        }

        public override void SetParameters(object obj)
        {
            m_Parameters = obj as CParameters;
        }

        protected override int InitAction()
        {
            base.InitAction();
            m_iFileIndex = 0;
            m_InitInfo.m_uiFileSize = (uint)m_Parameters.m_strDownPathFile.Count;
            return 0;
        }

        protected override int Action()
        {
            if (m_iFileIndex >= m_Parameters.m_strDownPathFile.Count)
            {
                CalculatePercent();
                CallCommand(Command.DONE);
                return 0;
            }
            m_InitInfo.m_strFilePath = m_Parameters.m_strDownPathFile[m_iFileIndex];
            CProgramFile obProgramFile = new CProgramFile();
            int iResult = obProgramFile.Open(m_InitInfo.m_strFilePath, m_obBootLoader.m_ObDevice);
            if (iResult != 0) return iResult;

            // A BIN file is placed at its start address, as CDownload does.
            uint uiOffset = 0;
            if (obProgramFile.m_Type == CFiles.Type.BIN)
            {
                uint uiFileAddress;
                obProgramFile.GetStartAddress(out uiFileAddress);
                uiOffset = m_Parameters.m_uiStartAddress[m_iFileIndex] - uiFileAddress;
            }
            List<CFiles.CImageElement> lsElement = new List<CFiles.CImageElement>();
            for (CFiles.CImageElement obElement = obProgramFile.GetElement(); obElement != null; obElement = obProgramFile.GetElement())
                lsElement.Add(obElement);
            if (lsElement.Count == 0) return CResult.FILES_EMPTY;

            // Sectors of the main flash have the device's size; bank 3 (from 0x08400000) has 4 KB.
            uint uiFirst = uint.MaxValue, uiEnd = 0;
            foreach (CFiles.CImageElement obElement in lsElement)
            {
                uint uiAddress = obElement.scElement.dwAddress + uiOffset;
                uiFirst = System.Math.Min(uiFirst, uiAddress);
                uiEnd = System.Math.Max(uiEnd, uiAddress + obElement.scElement.dwDataLength);
            }
            uint uiSectorSize = uiFirst >= 0x08400000 ? 4096 : m_obBootLoader.m_ObDevice.m_ISectorSize;
            uiFirst -= uiFirst % uiSectorSize;
            uint uiSectors = (uiEnd - uiFirst + uiSectorSize - 1) / uiSectorSize;

            byte[] aData = new byte[uiSectors * uiSectorSize];
            for (int i = 0; i < aData.Length; i++)
                aData[i] = m_Parameters.m_fillData;
            foreach (CFiles.CImageElement obElement in lsElement)
                Marshal.Copy(obElement.scElement.Data, aData, (int)(obElement.scElement.dwAddress + uiOffset - uiFirst), (int)obElement.scElement.dwDataLength);
            obProgramFile.Close();

            byte[] aCRC = new byte[4];
            iResult = ATBLLIB.ATBL_GetFirmwareCRC(m_obBootLoader.m_hHandle, uiFirst, (ushort)uiSectors, aCRC);
            if (iResult != 0) return CResult.Convert(iResult);
            if (System.BitConverter.ToUInt32(aCRC, 0) != CRC32(aData))
                return CResult.FWCRC_CHECK_FAILED;

            m_iFileIndex++;
            m_ActionInfo.m_uiFileStatus = (uint)m_iFileIndex;
            m_ActionInfo.m_iPercent = 100 * m_iFileIndex / m_Parameters.m_strDownPathFile.Count;
            return 0;
        }

        /// <summary>
        /// CRC-32 with polynomial 0x04C11DB7, initial value 0xFFFFFFFF, each byte fed most
        /// significant bit first, no reflection, no final XOR.
        /// </summary>
        private static uint CRC32(byte[] aData)
        {
            uint uiCRC = 0xFFFFFFFF;
            foreach (byte bData in aData)
            {
                uiCRC ^= (uint)bData << 24;
                for (int j = 0; j < 8; j++)
                    uiCRC = (uiCRC & 0x80000000) != 0 ? (uiCRC << 1) ^ 0x04C11DB7 : uiCRC << 1;
            }
            return uiCRC;
        }
    }
}
