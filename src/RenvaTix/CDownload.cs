/*
 * Runs a complete flash download as one composite operation that owns seven reusable
 * sub-operations (erase, verify, serial number, access protection, user system data, slib enabling
 * and bank 3) built around the same boot loader. InitAction opens every file, derives one address
 * offset per file, refuses to continue if a needed sector is erase/program protected, then
 * optionally applies bank 3 settings, erases and optionally enables slib. Action downloads and
 * optionally verifies each file in list order and finishes by issuing the DONE command. ActionDone
 * writes the serial number, user system data and access protection, then jumps to the user program
 * or resets. m_Parameters must be set before any of these run, and m_obProgramFile,
 * m_uiAddressOffset and the parameter lists are indexed in parallel by file position.
 */
using System.Collections.Generic;

using RESULT = RenvaTix.CResult.Result;

namespace RenvaTix
{
	/// <summary>
	/// Composite download operation; the sub-operations below are created once here and are given
	/// fresh parameters before every Start.
	/// </summary>
	public class CDownload : COperation
	{
		#region 构造函数
		/// <summary>
		/// 构造函数
		/// </summary>
		/// <param name="obBootLoader"></param>
		public CDownload(CBootLoader obBootLoader) : base(obBootLoader)
		{
			m_EmType = COperation.Type.DOWNLOAD;
			// Placeholder name only; InitAction replaces it with the same text followed by the
			// first file's name.
			m_strName = CInfoStringName.GetInfoString("Info_Operation_Download");

			//初始化擦除操作
			m_obErase = new CErase(obBootLoader);
			// Every sub-operation shares this operation's boot loader and is flagged as a
			// sub-operation; the same instances are reused on every run.
			m_obErase.SetSubOperation(true);
			//初始化校验操作
			m_obVerify = new CVerify(obBootLoader);
			m_obVerify.SetSubOperation(true);
			//初始化写序列号操作
			m_obWriteSN = new CWriteSN(obBootLoader);
			m_obWriteSN.SetSubOperation(true);
			//初始化保护操作
			m_obFAP = new CAccessProtect(obBootLoader);
			m_obFAP.SetSubOperation(true);
			//初始化更新OTP操作
			m_obWriteUserSystemData = new CWriteUserSystemData(obBootLoader);
			m_obWriteUserSystemData.SetSubOperation(true);
			//初始化启用ISP密码保护路操作
			m_obEnableSlib = new CEnableSlib(obBootLoader);
			m_obEnableSlib.SetSubOperation(true);
			//初始化EnBank3（AT32F423支持,其他产品AT32F403/AT32F407无影响）
			m_obEnBank3 = new CEnBank3(obBootLoader);
			m_obEnBank3.SetSubOperation(true);

		}
		#endregion construct

		#region public 函数
		/// <summary>
		/// 设置下载文件
		/// </summary>
		/// <param name="obDownLoadFile">下载文件</param>
		public void SetDownLoadFile(List<CProgramFile> obDownLoadFile)
		{
			// The list is stored by reference, so OpenFile's Clear and refill also empty and
			// rewrite the caller's list.
			m_obProgramFile = obDownLoadFile;
		}
		/// <summary>
		/// 设置委托
		/// </summary>
		/// <param name="Info">委托函数设置参数</param>
		public override void SetOperationInfoDelegate(delegateOperationInfo Info)
		{
			// The same callback is forwarded to every sub-operation, so erase, verify and the
			// other steps report through this operation's listener.
			base.SetOperationInfoDelegate(Info);

			//设置子操作委托
			if (m_obErase != null)
				m_obErase.SetOperationInfoDelegate(Info);
			if (m_obVerify != null)
				m_obVerify.SetOperationInfoDelegate(Info);
			if (m_obWriteSN != null)
				m_obWriteSN.SetOperationInfoDelegate(Info);
			if (m_obWriteUserSystemData != null)
				m_obWriteUserSystemData.SetOperationInfoDelegate(Info);
			if (m_obFAP != null)
				m_obFAP.SetOperationInfoDelegate(Info);
			if (m_obEnableSlib != null)
				m_obEnableSlib.SetOperationInfoDelegate(Info);
			if (m_obEnBank3 != null)
				m_obEnBank3.SetOperationInfoDelegate(Info);
		}
		/// <summary>
		/// 取消
		/// </summary>
		public override void Cancel()
		{
			// Cancel is pushed to every sub-operation so that whichever one is running at that
			// moment also sees it.
			base.Cancel();
			if (m_obErase != null)
				m_obErase.Cancel();
			if (m_obVerify != null)
				m_obVerify.Cancel();
			if (m_obWriteSN != null)
				m_obWriteSN.Cancel();
			if (m_obWriteUserSystemData != null)
				m_obWriteUserSystemData.Cancel();
			if (m_obFAP != null)
				m_obFAP.Cancel();
			if (m_obEnableSlib != null)
				m_obEnableSlib.Cancel();
			if (m_obEnBank3 != null)
				m_obEnBank3.Cancel();
		}
		#endregion public

		#region protected 函数
		/// <summary>
		/// 文件及参数初始化
		/// </summary>
		/// <returns>成功则返回0否则返回错误码</returns>
		protected override int InitAction()
		{
			// change m_strName for progressbar name
			string path = m_Parameters.m_strDownPathFile[0];
			// The file name, without its folders, names the progress bar.
			string name = System.IO.Path.GetFileName(path);
			// The path list must hold at least one entry. For example, a first path ending in
			// "app.hex" gives the download text followed by "------(app.hex)".
			m_strName = CInfoStringName.GetInfoString("Info_Operation_Download") + "------(" + name + ")";

			base.InitAction();
			int Result = (int)RESULT.RESULT_OK;

			//读文件
			Result = OpenFile();
			if (Result != (int)RESULT.RESULT_OK)
				return Result;

			//确定地址偏移量
			Result = ConfirmAddressOffset();
			if (Result != (int)RESULT.RESULT_OK)
				return Result;

			if (m_obBootLoader != null)
			{
				// The protection check runs before any erase or write, so a protected target
				// sector stops the operation with nothing changed.
				int[] iIndex = GetNecessarySectorIndex();

				if (iIndex == null)
					return CResult.UNKNOWN_ERROR;

				if (m_obBootLoader.HasBeenEraseProgramProtect(iIndex))
					return CResult.SYS_ERASEPROGRAM_PROTECTION;
			}

			//启用EnBank3
			if (m_Parameters.m_bEnBank3)
			{
				//userorotp EnBank3-用户系统数据-编程
				if (m_Parameters.m_uiFlashDA > 0 && m_Parameters.m_UserSystemDataArray != null)
				{
					// Only when FlashDA is non-zero and user system data was supplied is that
					// data, excluding access protection, loaded before bank 3 is enabled; the
					// loader's raw code goes through CResult.Convert.
					Result = m_obBootLoader.LoadUserSystemDataToDeviceExceptFAP(m_Parameters.m_UserSystemDataArray);
					if (Result != (int)RESULT.RESULT_OK)
						return CResult.Convert(Result);
				}


				Result = EnBank3();
				if (Result != (int)RESULT.RESULT_OK)
					return Result;

				// A cancel here returns the OK code, so callers tell a cancel apart only through
				// IsCancel.
				if (IsCancel())
					return Result;
			}

			// Erase runs after the bank 3 step and before slib is enabled.
			Result = Erase(m_Parameters.m_enEraseMode);
			if (Result != (int)RESULT.RESULT_OK)
				return Result;

			//启用Slib
			if (m_Parameters.m_bEnableSlib)
			{
				// Slib enabling uses the password and the three sector numbers from the parameters
				// exactly as given.
				Result = EnableSlib(m_Parameters.m_uiPassword,
					m_Parameters.m_usStartSector,
					m_Parameters.m_usStartDataSector,
					m_Parameters.m_usEndSector
					);

				if (Result != (int)RESULT.RESULT_OK)
					return Result;

				if (IsCancel())
				{
					// The MCU is reset after a cancel while slib is enabled; the OK code from
					// EnableSlib is returned whatever the reset gives.
					ResetMcuAfterEnableSlib();
					return Result;
				}
			}

			return Result;
		}
		/// <summary>
		/// Copies the five flash settings into a fresh CEnBank3 parameter set and runs it. It is
		/// called from InitAction and again after each per-file reset in Action.
		/// </summary>
		private int EnBank3()
		{
			if (m_obEnBank3 == null)
				return CResult.UNKNOWN_ERROR;
			CEnBank3.CParameters param = new CEnBank3.CParameters();
			param.m_bFlashType = m_Parameters.m_bFlashType;
			param.m_uiFlashSize = m_Parameters.m_uiFlashSize;
			param.m_uiFlashDA = m_Parameters.m_uiFlashDA;
			param.m_bNeedRemap = m_Parameters.m_bNeedRemap;
			param.m_bRemapFlag = m_Parameters.m_bRemapFlag;

			m_obEnBank3.SetParameters(param);
			return m_obEnBank3.Start();
		}


		/// <summary>
		/// 开始动作
		/// </summary>
		/// <returns>成功则返回0否则返回错误码</returns>
		protected override int Action()
		{
			int Result = (int)RESULT.RESULT_OK;

			// Files are handled in list order; index i also selects the matching offset and path,
			// so all three lists must have the same length.
			for (int i = 0; i < m_obProgramFile.Count; i++)
			{
				CProgramFile tmp = m_obProgramFile[i];

				// refresh progressbar name
				if (i != 0)
				{
					// The first file's progress info comes from OpenFile; each later file
					// refreshes path, size and name and raises INIT so the progress display starts
					// over.
					m_InitInfo.m_strFilePath = tmp.m_StrPath;
					m_InitInfo.m_uiFileSize = tmp.m_UiFileSize;

					string path = m_Parameters.m_strDownPathFile[i];
					string name = System.IO.Path.GetFileName(path);
					m_InitInfo.m_strName = CInfoStringName.GetInfoString("Info_Operation_Download") + "------(" + name + ")";
					Callback(COperation.InfoType.INIT);
				}

				//下载文件
				Result = Download(m_uiAddressOffset[i], tmp);
				if (Result != (int)RESULT.RESULT_OK)
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}

				if (IsCancel())
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}

				// 403
				ShareParameter.MCUSERIALS MCUSerial = m_obBootLoader.m_ObDevice.m_MCUSerials;
				// For the two device series in this check, the MCU is reset after each file's
				// download and bank 3 is enabled again if requested, before verify reads the
				// flash.
				if (MCUSerial == ShareParameter.MCUSERIALS.AT32F403_1 ||
					MCUSerial == ShareParameter.MCUSERIALS.AT32F403_2)
				{
					Result = ResetMcu403B();
					if (Result != (int)RESULT.RESULT_OK)
						return Result;

					if (m_Parameters.m_bEnBank3)
					{
						Result = EnBank3();
						if (Result != (int)RESULT.RESULT_OK)
							return Result;
					}
				}
				if (m_Parameters.m_bVerify)
				{
					//校验
					Result = Verify(m_uiAddressOffset[i], tmp);
					if (Result != (int)RESULT.RESULT_OK)
					{
						ResetMcuAfterEnableSlib();
						return Result;
					}

					if (IsCancel())
					{
						ResetMcuAfterEnableSlib();
						return Result;
					}
				}
			}
			// Only reached when every file downloaded and verified without error or cancel; any
			// early return skips it.
			CallCommand(COperation.Command.DONE);

			return Result;
		}
		/// <summary>
		/// 开始动作--DONE
		/// </summary>
		/// <returns>成功则返回0否则返回错误码</returns>
		protected override int ActionDone()
		{
			int Result = (int)RESULT.RESULT_OK;
			//编程序列号
			if (m_Parameters.m_bWriteSN)
			{

				// The serial number is written at the address, value and step held in the
				// parameters.
				Result = WriteSN(m_Parameters.m_uiSNAddress,
					m_Parameters.m_uiSNNumber, m_Parameters.m_uiSNStep);
				if (Result != (int)RESULT.RESULT_OK)
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}

				if (IsCancel())
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}
			}

			// The serial number advances by the step even when no serial was written, and the
			// change lands in the caller's parameter object. For example, number 1000 and step 1
			// make the next run use 1001.
			m_Parameters.m_uiSNNumber += m_Parameters.m_uiSNStep;
			//编程OTP
			if (m_Parameters.m_UserSystemDataArray != null && m_Parameters.m_bFAP)
			{
				// A copy is modified so the caller's array keeps its original first byte.
				byte[] UserSystemData = new byte[m_Parameters.m_UserSystemDataArray.Length];
				System.Array.Copy(m_Parameters.m_UserSystemDataArray, UserSystemData, m_Parameters.m_UserSystemDataArray.Length);
				// A first byte already equal to 0xCC is kept. Otherwise level 0x02 sets it to 0xCC
				// and level 0x01 or any other level sets it to 0xFF; for example level 0x02 with
				// first byte 0xA5 gives 0xCC.
				if (UserSystemData[0] != 0xCC)
				{
					if (0x01 == m_Parameters.m_bFAPLevel)
						UserSystemData[0] = 0xFF;
					else if (0x02 == m_Parameters.m_bFAPLevel)
						UserSystemData[0] = 0xCC;
					else
						UserSystemData[0] = 0xFF;
				}

				Result = ApplyUserSystemData(UserSystemData);
				if (Result != (int)RESULT.RESULT_OK)
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}

				if (IsCancel())
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}
			}
			else if (m_Parameters.m_UserSystemDataArray != null)
			{
				// Without access protection the user system data is written unchanged.
				Result = ApplyUserSystemData(m_Parameters.m_UserSystemDataArray);
				if (Result != (int)RESULT.RESULT_OK)
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}

				if (IsCancel())
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}
			}

			//访问保护
			if (m_Parameters.m_bFAP)
			{
				// Access protection is applied last among the writes, after the serial number and
				// user system data.
				Result = FAP();
				if (Result != (int)RESULT.RESULT_OK)
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}

				if (IsCancel())
				{
					ResetMcuAfterEnableSlib();
					return Result;
				}
			}

			//跳转到用户区
			if (m_Parameters.m_bJump)
			{
				// The jump uses the first file's offset and returns at once, so with both jump and
				// slib set no reset follows.
				Result = JumpToUserProgram(m_uiAddressOffset[0]);
				return Result;
			}

			//复位MCU
			if (m_Parameters.m_bEnableSlib)
			{
				// Without a jump, a reset follows only when slib was enabled.
				Result = ResetMcu();
				return Result;
			}
			return Result;
		}

		/// <summary>
		/// Resets the MCU only when slib was enabled, and otherwise returns OK. Callers ignore its
		/// result and return their own code.
		/// </summary>
		private int ResetMcuAfterEnableSlib()
		{
			if (m_Parameters.m_bEnableSlib)
			{
				int Result = (int)RESULT.RESULT_OK;
				Result = ResetMcu();
				if (Result != (int)RESULT.RESULT_OK)
					return Result;
			}
			return (int)RESULT.RESULT_OK;
		}
		#endregion protected
		/// <summary>
		/// 设置命令参数
		/// </summary>
		/// <param name="obj">命令参数</param>
		public override void SetParameters(object obj)
		{
			// An object of any other type makes m_Parameters null. The reference is stored, so
			// later changes such as the serial number increment are seen by the caller.
			m_Parameters = obj as CDownload.CParameters;
		}
		/// <summary>
		/// 计算进度信息
		/// </summary>
		/// <param name="obj">进度信息来源</param>
		protected override void CalculatePercent(object obj)
		{
			CProgramFile obProgramFile = obj as CProgramFile;

			m_ActionInfo.m_uiFileStatus = obProgramFile.m_uiFileStatus;
			// Percent is bytes done over file size, truncated; for example 3072 of 4096 bytes
			// gives 75.
			m_ActionInfo.m_iPercent = (int)(100.0 * obProgramFile.m_uiFileStatus / obProgramFile.m_UiFileSize);
		}
		/// <summary>
		/// 打开文件
		/// </summary>
		/// <returns>成功则返回0否则返回错误码</returns>
		private int OpenFile()
		{
			int Result = (int)RESULT.RESULT_OK;
			// Clearing first means a second run does not keep files from the previous one.
			m_obProgramFile.Clear();
			for (int i = 0; i < m_Parameters.m_strDownPathFile.Count; i++)
			{
				CProgramFile tmp = new CProgramFile();
				if (tmp == null)
					return CResult.UNKNOWN_ERROR;

				// The optimize flag must be set before Open, since it applies while the file is
				// opened.
				tmp.SetOptimizeForOpen(m_Parameters.m_bOptimize);
				Result = tmp.Open(m_Parameters.m_strDownPathFile[i], m_obBootLoader.m_ObDevice);
				if (Result != (int)RESULT.RESULT_OK)
					return Result;

				// A file with no elements stops the loop with FILES_EMPTY; files opened before it
				// stay in the list.
				if (tmp.GetElementCount() == 0)
					return CResult.FILES_EMPTY;

				m_obProgramFile.Add(tmp);
			}
			if (m_obProgramFile.Count > 0)
			{
				// The progress info starts with the first file; Action updates it for later files.
				m_InitInfo.m_strFilePath = m_obProgramFile[0].m_StrPath;
				m_InitInfo.m_uiFileSize = m_obProgramFile[0].m_UiFileSize;
			}

			return Result;
		}
		/// <summary>
		/// 擦除
		/// </summary>
		/// <param name="enEraseMode">擦除模式</param>
		/// <returns>成功则返回0否则返回错误码</returns>
		private int Erase(CDownload.CParameters.EraseMode enEraseMode)
		{
			if (m_obErase == null)
				return CResult.UNKNOWN_ERROR;

			int Result = (int)RESULT.RESULT_OK;
			CErase.CParameters param;
			switch (enEraseMode)
			{
				// NONE returns before Start, so no erase is sent at all.
				case CDownload.CParameters.EraseMode.NONE:
					{
						return Result;
					}
				case CDownload.CParameters.EraseMode.NECESSARY:
					{
						ShareParameter.MCUSERIALS MCUSerial = m_obBootLoader.m_ObDevice.m_MCUSerials;
						if (MCUSerial == ShareParameter.MCUSERIALS.AT32F435 ||
							MCUSerial == ShareParameter.MCUSERIALS.AT32F437)
						{
							// The two series in this check get a mix of block and sector erases;
							// all others get sector erases only.
							Result = SetEraseBlockNecessary();
							if (Result != (int)RESULT.RESULT_OK)
								return Result;
						}
						else
						{
							Result = SetEraseNecessary();
							if (Result != (int)RESULT.RESULT_OK)
								return Result;
						}
					}
					break;
				case CDownload.CParameters.EraseMode.GLOBAL:
					{
						param = new CErase.CParameters();
						// Global mode passes both index arrays as null.
						param.m_iSectorIndex = null;
						param.m_iBlockIndex = null;
						m_obErase.SetParameters(param);
					}
					break;
			}
			// Start runs with whichever parameters the chosen case set on m_obErase.
			Result = m_obErase.Start();
			return Result;
		}

		private int FlashGetSectorIndex(uint addr, int flashSize)
		{
			// Addresses from 0x8000000 up to below 0x8400000 map to their distance from 0x8000000
			// divided by the device sector size. For example, with 2048-byte sectors, 0x8003000
			// gives 0x3000 / 2048 = 6.
			if (addr >= 0x8000000 && addr < 0x8400000)
			{
				uint tmpAddr = addr - 0x8000000;
				return (int)tmpAddr / (int)m_obBootLoader.m_ObDevice.m_ISectorSize;
			}
			else if (addr >= 0x8400000)
			{
				// Addresses at or above 0x8400000 map to 0x8000 plus 4096-byte steps, so 0x8402000
				// gives 0x8000 + 2 = 0x8002; addresses below 0x8000000 give -1.
				int index = (int)(addr - 0x8400000);
				return 0x8000 + (index / 4096);
			}
			else
			{
				return (-1);
			}
		}

		/// <summary>
		/// 获取需要擦的扇区索引和块索引
		/// </summary>
		private void GetNecessaryBlockIndexAndSectorIndex(int[] sectorIndex, out int[] outsectorIndex, out int[] outblockIndex, uint BlockSize, uint sectorSize)
		{

			// Splits the sector indices into runs of consecutive numbers, then covers each run
			// with whole blocks where the run reaches block boundaries and with single sectors
			// elsewhere.
			List<int> classSectorIndex = new List<int>();
			List<int> classBlockIndex = new List<int>();
			List<int> tempSectorIndex = new List<int>();

			List<List<int>> temp = new List<List<int>>();
			// sectorIndex = [0,1,2,3,4,10,11]; 
			// temp = [[0,1,2,3,4],[10,11]]

			for (int i = 0; i < sectorIndex.Length; i++)
			{
				// A run ends at the last index or wherever the next index is not exactly one
				// greater, so unsorted input gives more, shorter runs. An empty input leaves no
				// runs and both outputs null.
				if ((i + 1) == sectorIndex.Length)
				{
					tempSectorIndex.Add(sectorIndex[i]);

					List<int> tempClass = new List<int>();
					for (int j = 0; j < tempSectorIndex.Count; j++)
					{
						tempClass.Add(tempSectorIndex[j]);
					}
					temp.Add(tempClass);

					tempSectorIndex.Clear();
				}
				else
				{
					if ((sectorIndex[i] + 1) != sectorIndex[i + 1])
					{
						tempSectorIndex.Add(sectorIndex[i]);
						List<int> tempClass = new List<int>();
						for (int j = 0; j < tempSectorIndex.Count; j++)
						{
							tempClass.Add(tempSectorIndex[j]);
						}
						temp.Add(tempClass);

						tempSectorIndex.Clear();
					}
					else
					{
						tempSectorIndex.Add(sectorIndex[i]);
					}
				}
			}
			tempSectorIndex.Clear();

			bool IsNeedBlock = false;
			for (int i = 0; i < temp.Count; i++)
			{
				tempSectorIndex.Clear();
				// 判断从最开始能不能整除
				if (((0x8000000 + temp[i][0] * sectorSize) - 0x8000000) % (BlockSize) != 0)
				{
					IsNeedBlock = false;
				}
				else
				{
					IsNeedBlock = true;
				}

				for (int j = 0; j < temp[i].Count; j++)
				{
					if (IsNeedBlock == true)
					{
						// In block mode, a sector that ends on a block boundary closes a block.
						// With 2048-byte sectors and 8192-byte blocks, sector 7 ends at 16384,
						// giving block 7 * 2048 / 8192 = 1, and the sectors gathered since the
						// last boundary are dropped because the block covers them.
						if (((temp[i][j] + 1) * sectorSize) % BlockSize == 0)
						{
							int iTemp = ((int)(0x8000000 + temp[i][j] * sectorSize) - 0x8000000) / (int)BlockSize;
							classBlockIndex.Add(iTemp);

							tempSectorIndex.Clear();
						}
						else
						{
							tempSectorIndex.Add(temp[i][j]);
							// Sectors left after the last boundary of a run are erased one by one.
							if ((j + 1) == temp[i].Count)
							{
								for (int k = 0; k < tempSectorIndex.Count; k++)
								{
									classSectorIndex.Add(tempSectorIndex[k]);
								}
								tempSectorIndex.Clear();
							}
						}
					}
					else
					{
						// Before the first boundary each sector is erased on its own. Tracing run
						// 2..9 with four sectors per block: 2 and 3 become sectors, 3 ends on a
						// boundary, 4 to 7 become block 1, and 8 and 9 are left as sectors.
						classSectorIndex.Add(temp[i][j]);
						if (((temp[i][j] + 1) * sectorSize) % BlockSize == 0)
						{
							IsNeedBlock = true;

							tempSectorIndex.Clear();
						}
					}
				}
			}
			// not enough sector for block erase. so we must new array.
			if (classSectorIndex.Count == 0)
			{
				// Empty results become null rather than empty arrays.
				outsectorIndex = null;
			}
			else
			{
				outsectorIndex = classSectorIndex.ToArray();
			}

			if (classBlockIndex.Count == 0)
			{
				outblockIndex = null;
			}
			else
			{
				outblockIndex = classBlockIndex.ToArray();

			}
		}

		/// <summary>
		/// Builds the list of sector indices the download will touch, across all files plus the
		/// serial number address. It returns null when there are no files or the device or its
		/// mapping is missing.
		/// </summary>
		private int[] GetNecessarySectorIndex()
		{
			if (m_obProgramFile.Count == 0)
				return null;

			List<int> result = new List<int>();

			for (int i = 0; i < m_obProgramFile.Count; i++)
			{
				CProgramFile obProgramFile = m_obProgramFile[i];
				int iCount = obProgramFile.GetElementCount();

				if (m_obBootLoader == null || m_obBootLoader.m_ObDevice == null || m_obBootLoader.m_ObDevice.m_CMapping == null)
				{
					return null;
				}


				uint tmpAddr = 0;
				if (obProgramFile.m_Type == CFiles.Type.BIN)
				{
					// A BIN file whose configured start lies below 0x8400000 is treated as one
					// sector per element, counted on from the start address's sector;
					// m_uiStartAddress needs an entry for every file.
					if (m_Parameters.m_uiStartAddress[i] < 0x8400000)
					{
						tmpAddr = m_Parameters.m_uiStartAddress[i];

						int main = FlashGetSectorIndex(tmpAddr, (int)m_obBootLoader.m_ObDevice.m_IFlashSize);

						for (int j = 0; j < iCount; j++)
						{
							result.Add((main + j));
						}
					}
					else
					{
						// Elements are read through a cursor in the file, so it is rewound before
						// and after the walk to leave Download starting from the first element.
						obProgramFile.ResetElement();
						for (int j = 0; j < iCount; j++)
						{
							CFiles.CImageElement tmpElement = obProgramFile.GetElement();
							if (tmpElement != null)
							{
								int addr = 0;
								// Here the file offset is added only when the shifted address
								// lands at or above 0x8400000; otherwise the element's own address
								// is used.
								if (tmpElement.scElement.dwAddress + m_uiAddressOffset[i] >= 0x8400000)
								{
									//为了适应地址偏移
									addr = FlashGetSectorIndex(tmpElement.scElement.dwAddress + m_uiAddressOffset[i], (int)m_obBootLoader.m_ObDevice.m_IFlashSize);
								}
								else
								{
									addr = FlashGetSectorIndex(tmpElement.scElement.dwAddress, (int)m_obBootLoader.m_ObDevice.m_IFlashSize);
								}

								result.Add(addr);
							}
						}
						obProgramFile.ResetElement();
					}
				}
				else
				{
					obProgramFile.ResetElement();
					for (int j = 0; j < iCount; j++)
					{
						CFiles.CImageElement tmpElement = obProgramFile.GetElement();
						if (tmpElement != null)
						{
							int addr = 0;
							// Non-BIN files carry absolute addresses, matching their zero offset
							// from ConfirmAddressOffset.
							addr = FlashGetSectorIndex(tmpElement.scElement.dwAddress, (int)m_obBootLoader.m_ObDevice.m_IFlashSize);
							result.Add(addr);
						}
					}
					obProgramFile.ResetElement();
				}
			}

			if (m_Parameters.m_bWriteSN)
			{
				// The serial number's sector is added so that it is erased and checked for
				// protection as well.
				int index = FlashGetSectorIndex(m_Parameters.m_uiSNAddress, (int)m_obBootLoader.m_ObDevice.m_IFlashSize);
				result.Add(index);
			}

			List<int> CompResult = new List<int>();
			// Duplicates are removed while keeping first-seen order; for example [3, 4, 3, 5]
			// becomes [3, 4, 5]. A -1 from an address below the flash range stays in as one entry.
			foreach (int i in result)
			{
				if (!CompResult.Contains(i))
				{
					CompResult.Add(i);
				}
			}
			return CompResult.ToArray();
		}
		/// <summary>
		/// 扇区擦除
		/// </summary>
		/// <returns></returns>
		private int SetEraseNecessary()
		{
			// Only prepares the erase parameters; Erase starts the erase afterwards.
			int[] iIndex = GetNecessarySectorIndex();
			if (iIndex == null)
				return CResult.UNKNOWN_ERROR;

			CErase.CParameters param = new CErase.CParameters();
			param.m_iSectorIndex = iIndex;
			param.m_iBlockIndex = null;

			m_obErase.SetParameters(param);
			return (int)RESULT.RESULT_OK;
		}
		/// <summary>
		/// 块擦除（AT32F435和AT32F437支持）
		/// </summary>
		/// <returns></returns>
		private int SetEraseBlockNecessary()
		{
			int[] iIndex = GetNecessarySectorIndex();

			if (iIndex == null)
				return CResult.UNKNOWN_ERROR;

			int[] BlockIndexArray = null;
			int[] SectorIndexArray = null;

			GetNecessaryBlockIndexAndSectorIndex(iIndex, out SectorIndexArray, out BlockIndexArray,
				m_obBootLoader.m_ObDevice.m_BlockSize, m_obBootLoader.m_ObDevice.m_ISectorSize);

			// Both arrays are null only when no sector index was found.
			if (BlockIndexArray == null && SectorIndexArray == null)
				return CResult.UNKNOWN_ERROR;

			CErase.CParameters param = new CErase.CParameters();
			param.m_iSectorIndex = SectorIndexArray;
			param.m_iBlockIndex = BlockIndexArray;

			m_obErase.SetParameters(param);

			return (int)RESULT.RESULT_OK;
		}
		/// <summary>
		/// 下载
		/// </summary>
		/// <param name="uiAddressOffset">地址偏移</param>
		/// <param name="tmpProgramFile">文件句柄</param>
		/// <returns>成功则返回0否则返回错误码</returns>
		private int Download(uint uiAddressOffset, CProgramFile tmpProgramFile)
		{
			int Result = (int)RESULT.RESULT_OK;

			int iCount = tmpProgramFile.GetElementCount();

			// Takes elements from the file's cursor without rewinding it first.
			for (int i = 0; i < iCount; i++)
			{
				CFiles.CImageElement tmpElement = tmpProgramFile.GetElement();
				if (tmpElement != null)
				{
					// Each element is written at its own address plus the file offset, with the
					// optimize flag passed as 1 or 0; loader codes go through CResult.Convert.
					Result = ATBLLIB.ATBL_DNLOAD(m_obBootLoader.m_hHandle, tmpElement.scElement.dwAddress + uiAddressOffset, tmpElement.scElement.Data,
						tmpElement.scElement.dwDataLength, m_Parameters.m_bOptimize ? 1 : 0);
					if (Result != (int)RESULT.RESULT_OK)
						return CResult.Convert(Result);

					// Progress is reported after every element, so granularity follows element
					// size.
					CalculatePercent(tmpProgramFile);
					Callback(COperation.InfoType.ACTION);

					// A cancel stops between elements and returns the OK code.
					if (IsCancel())
						return Result;
				}
			}

			return Result;
		}
		/// <summary>
		/// 校验
		/// </summary>
		/// <param name="uiAddressOffset">地址偏移</param>
		/// <param name="tmpProgramFile">文件句柄</param>
		/// <returns>成功则返回0否则返回错误码</returns>
		private int Verify(uint uiAddressOffset, CProgramFile tmpProgramFile)
		{
			if (m_obVerify == null)
				return CResult.UNKNOWN_ERROR;

			// The verify sub-operation reads back the same file at the same offset used for the
			// download.
			m_obVerify.SetVerifyFile(tmpProgramFile);
			m_obVerify.SetAddressOffset(uiAddressOffset);
			return m_obVerify.Start();
		}
		/// <summary>
		/// 写入序列号
		/// </summary>
		/// <param name="uiAddress">地址</param>
		/// <param name="uiSNNumber">序列号</param>
		/// <param name="uiSNStep">写步长</param>
		private int WriteSN(uint uiAddress, uint uiSNNumber, uint uiSNStep)
		{
			if (m_obWriteSN == null)
				return CResult.UNKNOWN_ERROR;

			// Serial number settings go into a fresh parameter object on every call.
			CWriteSN.CParameters param = new CWriteSN.CParameters();
			param.m_uiAddr = uiAddress;
			param.m_uiSNNum = uiSNNumber;
			param.m_uiSNStep = uiSNStep;

			m_obWriteSN.SetParameters(param);
			return m_obWriteSN.Start();
		}
		/// <summary>
		/// 访问保护
		/// </summary>
		/// <returns></returns>
		private int FAP()
		{
			if (m_obFAP == null)
				return CResult.UNKNOWN_ERROR;

			// The protection level byte itself is the parameter object.
			m_obFAP.SetParameters(m_Parameters.m_bFAPLevel);
			return m_obFAP.Start();
		}
		/// <summary>
		/// 更新OTP
		/// </summary>
		/// <param name="strUserSystemData"></param>
		/// <returns></returns>
		private int ApplyUserSystemData(byte[] strUserSystemData)
		{
			if (m_obWriteUserSystemData == null)
				return CResult.UNKNOWN_ERROR;

			// The array is handed over as is; ActionDone passes either a modified copy or the
			// caller's array.
			m_obWriteUserSystemData.SetParameters(strUserSystemData);
			return m_obWriteUserSystemData.Start();
		}
		/// <summary>
		/// 启用系统存储器自动数据加密保护
		/// </summary>
		/// <param name="uiPassword"></param>
		/// <param name="usStartSector"></param>
		/// <param name="usStartDataSector"></param>
		/// <param name="usEndSector"></param>
		private int EnableSlib(uint uiPassword, ushort usStartSector, ushort usStartDataSector, ushort usEndSector)
		{
			if (m_obWriteSN == null)
				return CResult.UNKNOWN_ERROR;

			// Values are copied into a fresh parameter object on each call.
			CEnableSlib.CParameters param = new CEnableSlib.CParameters();
			param.m_uiPassword = uiPassword;
			param.m_usStartSector = usStartSector;
			param.m_usStartDataSector = usStartDataSector;
			param.m_usEndSector = usEndSector;

			m_obEnableSlib.SetParameters(param);
			return m_obEnableSlib.Start();
		}
		/// <summary>
		/// 跳转mcu运行用户程序
		/// </summary>
		/// <param name="uiAddressOffset"></param>
		private int JumpToUserProgram(uint uiAddressOffset)
		{
			int Result = (int)RESULT.RESULT_OK;
			uint uiRunAddr;
			// The run address comes from the first file and is shifted by the offset the caller
			// passes, which ActionDone takes from the first file as well.
			Result = m_obProgramFile[0].GetStartAddress(out uiRunAddr);
			if (Result != (int)RESULT.RESULT_OK)
				return Result;
			Result = m_obBootLoader.JumpToUserProgram(uiRunAddr + uiAddressOffset);

			return Result;
		}
		/// <summary>
		/// 复位MCU
		/// </summary>
		private int ResetMcu()
		{
			// Plain reset through the boot loader, used whenever slib has been enabled.
			return m_obBootLoader.ResetMcu();
		}

		private int ResetMcu403B()
		{
			// Reset variant used in Action for the two series tested there, between download and
			// verify.
			return m_obBootLoader.ResetMcu403B();
		}
		/// <summary>
		/// 确定偏移地址
		/// </summary>
		/// <returns>成功则返回0否则返回错误码</returns>
		private int ConfirmAddressOffset()
		{
			if (m_obProgramFile.Count == 0)
				return CResult.UNKNOWN_ERROR;

			int Result = (int)RESULT.RESULT_OK;
			// Rebuilt on every run with exactly one entry per opened file, in file order.
			m_uiAddressOffset.Clear();
			for (int i = 0; i < m_obProgramFile.Count; i++)
			{
				CProgramFile obProgramFile = m_obProgramFile[i];
				if (obProgramFile.m_Type == CFiles.Type.BIN)
				{
					uint iStartAddr = 0;
					//为了适应地址偏移
					Result = obProgramFile.GetStartAddress(out iStartAddr);
					if (Result != (int)RESULT.RESULT_OK)
						return Result;

					// BIN offset is the configured start minus the file's own start, in unsigned
					// arithmetic. Start 0x8004000 with file start 0 gives 0x8004000; start 0x100
					// with file start 0x200 wraps to 0xFFFFFF00, and adding that back to 0x200
					// wraps to 0x100.
					uint uiOffset = m_Parameters.m_uiStartAddress[i] - iStartAddr;
					m_uiAddressOffset.Add(uiOffset);
				}
				else if (obProgramFile.m_Type == CFiles.Type.NOR)
				{
					// A NOR file stops the whole operation with UNKNOWN_ERROR.
					return CResult.UNKNOWN_ERROR;
				}
				else
				{
					// Other file types get offset zero, so their element addresses are used as
					// stored.
					m_uiAddressOffset.Add(0);
				}
			}
			return Result;
		}
		#region 变量
		/// <summary>
		/// 下载参数
		/// </summary>
		public class CParameters
		{
			/// <summary>
			/// 下载文件
			/// </summary>
			public List<string> m_strDownPathFile;
			/// <summary>
			/// 启始地址
			/// </summary>
			public List<uint> m_uiStartAddress;
			/// <summary>
			/// 擦除模式
			/// </summary>
			public EraseMode m_enEraseMode;
			/// <summary>
			/// 优化
			/// </summary>
			public bool m_bOptimize;
			/// <summary>
			/// 跳转
			/// </summary>
			public bool m_bJump;
			/// <summary>
			/// 校验
			/// </summary>
			public bool m_bVerify;
			/// <summary>
			/// 用户系统数据
			/// </summary>
			public byte[] m_UserSystemDataArray;
			/// <summary>
			/// 访问保护
			/// </summary>
			public bool m_bFAP;
			/// <summary>
			/// 保护等级
			/// </summary>
			public byte m_bFAPLevel;
			/// <summary>
			/// 写序列号
			/// </summary>
			public bool m_bWriteSN;
			/// <summary>
			/// 序列号地址
			/// </summary>
			public uint m_uiSNAddress;
			/// <summary>
			/// 序列号
			/// </summary>
			public uint m_uiSNNumber;
			/// <summary>
			/// 写步长
			/// </summary>
			public uint m_uiSNStep;
			/// <summary>
			/// 启用ISP密码保护
			/// </summary>
			public bool m_bEnableSlib;
			/// <summary>
			/// 密码
			/// </summary>
			public uint m_uiPassword;
			/// <summary>
			/// 受保护的系统存储器起始扇区
			/// </summary>
			public ushort m_usStartSector;
			/// <summary>
			/// 受保护的系统存储器数据区起始扇区
			/// </summary>
			public ushort m_usStartDataSector;
			/// <summary>
			/// 受保护的系统存储器结束扇区
			/// </summary>
			public ushort m_usEndSector;
			/// <summary>
			/// EnBank3(AT32F423支持,其他产品AT32F403/AT32F407无影响)
			/// </summary>
			public bool m_bEnBank3;

			/// <summary>
			/// 支持类型
			/// </summary>
			public bool m_bRemapFlag;
			public bool m_bNeedRemap;
			public byte m_bFlashType;
			public uint m_uiFlashSize;
			/// <summary>
			/// Copied into the bank 3 parameters; a non-zero value also makes InitAction load user
			/// system data before enabling bank 3.
			/// </summary>
			public uint m_uiFlashDA;
			/// <summary>
			/// 构造函数
			/// </summary>
			public CParameters()
			{
				// m_uiStartAddress, m_bFAP and m_bFAPLevel keep their type defaults here, so the
				// level is 0 and falls into the 0xFF case in ActionDone.
				m_strDownPathFile = null;
				m_enEraseMode = EraseMode.NECESSARY;
				m_bOptimize = false;
				m_bJump = false;
				m_bVerify = false;
				m_UserSystemDataArray = null;
				m_bWriteSN = false;
				m_uiSNAddress = 0x00;
				m_uiSNNumber = 0x00;
				m_uiSNStep = 0x00;
				m_bEnableSlib = false;
				m_uiPassword = 0x00;
				m_usStartSector = 0x00;
				m_usStartDataSector = 0x00;
				m_usEndSector = 0x00;
				m_bEnBank3 = false;
				m_uiFlashDA = 0x00;
			}
			/// <summary>
			/// 构造函数
			/// </summary>
			/// <param name="strDownPathFile">下载文件名</param>
			/// <param name="EraseMode">擦除模式</param>
			/// <param name="bOptimize">优化</param>
			/// <param name="bJump">跳转</param>
			/// <param name="bVerify">校验</param>
			/// <param name="strUserSystemData">用户系统数据</param>
			/// <param name="bWriteSN">编程下载文件后编程序列号</param>
			/// <param name="uiSNAddr">序列号地址</param>
			/// <param name="uiSNNumber">序列号</param>
			/// <param name="uiSNStep">写步长</param>
			public CParameters(List<string> strDownPathFile, CDownload.CParameters.EraseMode EraseMode,
				bool bOptimize, bool bJump, bool bVerify,
				byte[] strUserSystemData,
				bool bWriteSN, uint uiSNAddr, uint uiSNNumber, uint uiSNStep)
			{
				// The list references are stored, not copied; m_uiStartAddress is not set here, so
				// BIN files need it assigned before the run.
				m_strDownPathFile = strDownPathFile;
				m_enEraseMode = EraseMode;
				m_bOptimize = bOptimize;
				m_bJump = bJump;
				m_bVerify = bVerify;
				m_UserSystemDataArray = strUserSystemData;
				m_bFAP = false;
				m_bFAPLevel = 0x01;
				m_bWriteSN = bWriteSN;
				m_uiSNAddress = uiSNAddr;
				m_uiSNNumber = uiSNNumber;
				m_uiSNStep = uiSNStep;
				m_bEnBank3 = false;
				m_uiFlashDA = 0x00;

			}
			#region 变量
			/// <summary>
			/// 擦除模式
			/// </summary>
			public enum EraseMode
			{
				/// <summary>
				/// 无--不擦除
				/// </summary>
				NONE,
				/// <summary>
				/// 必要的--用户可见区的内存
				/// </summary>
				NECESSARY,
				/// <summary>
				/// 整片
				/// </summary>
				GLOBAL
			};
			#endregion variable
		}
		#endregion variable

		#region 变量
		/// <summary>
		/// 下载文件
		/// </summary>
		private List<CProgramFile> m_obProgramFile = new List<CProgramFile>();
		/// <summary>
		/// 擦除操作
		/// </summary>
		private CErase m_obErase;
		/// <summary>
		/// 校验操作
		/// </summary>
		private CVerify m_obVerify;
		/// <summary>
		/// 写序列号操作
		/// </summary>
		private CWriteSN m_obWriteSN;
		/// <summary>
		/// 访问保护操作
		/// </summary>
		private CAccessProtect m_obFAP;
		/// <summary>
		/// 下载参数
		/// </summary>
		public CDownload.CParameters m_Parameters;
		/// <summary>
		/// 更新用户系统数据操作
		/// </summary>
		private CWriteUserSystemData m_obWriteUserSystemData;
		/// <summary>
		/// 启用ISP密码保护--操作
		/// </summary>
		private CEnableSlib m_obEnableSlib;
		/// <summary>
		/// EnBank3(AT32F423支持,其他产品AT32F403/AT32F407无影响)--操作
		/// </summary>
		private CEnBank3 m_obEnBank3;
		/// <summary>
		/// One offset per file, filled in ConfirmAddressOffset and read by GetNecessarySectorIndex,
		/// Action and ActionDone.
		/// </summary>
		private List<uint> m_uiAddressOffset = new List<uint>();
		#endregion variable
	}
}
