/*
 * Holds a flash image that lives in the native Files library behind m_hHandle, together with a
 * managed list of its elements whose data sit in unmanaged buffers. Derived classes fill the
 * handle and the list in Open or Create. Callers then walk the list with ResetElement and
 * GetElement, and SetElement writes the element last returned by GetElement back into the native
 * image at that position. Save writes the native image to a file. Close destroys the handle, frees
 * every element buffer and resets the counters, and the finalizer calls Close as well. The file
 * type is inferred from the path extension on Open and Save.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;

namespace RenvaTix
{
    /// <summary>
    /// 文件镜像操作的基类
    /// </summary>
    public abstract class CFiles
    {

        /// <summary>
        /// this lock is used to Synchronize the file operate
        /// </summary>
        public static Object lockThis = new Object();

        /// <summary>
        /// 操作成功
        /// </summary>
        protected const int ERR_NO = 0;

        /// <summary>
        /// 没有打开的镜像句柄
        /// </summary>
        protected const int ERR_NO_HANDLE = 0x0F00800E;

        /// <summary>
        /// 参数无效
        /// </summary>
        protected const int ERR_INVALID_PARAMETER = 0x0F000000;

        /// <summary>
        /// Handle of the native image; IntPtr.Zero means nothing is open. HasOpen, GetElement,
        /// SetElement, GetStartAddress and Save all check it before doing anything.
        /// </summary>
        protected IntPtr m_hHandle = IntPtr.Zero;
        /// <summary>
        /// 操作类型
        /// </summary>
        public enum Type
        {
            /// <summary>
            /// 未知类型
            /// </summary>
            UNKNOWN,
            /// <summary>
            /// BIN类型
            /// </summary>
            BIN,
            /// <summary>
            /// HEX类型
            /// </summary>
            HEX,
            /// <summary>
            /// S19类型
            /// </summary>
            S19,
            /// <summary>
            /// m_Type has a private setter and is only set from ParseFileType or the constructor,
            /// so within these classes it is never NOR.
            /// </summary>
            NOR
        }
        /// <summary>
        /// FLASH追踪ELEMENT的类
        /// </summary>
        public class CImageElement
        {
            /// <summary>
            /// 构造函数
            /// </summary>
            /// <param name="element">FILES.IMAGEELEMENT元素</param>
            public CImageElement(Files.IMAGEELEMENT element)
            {
                // The struct is stored as given; its Data buffer then belongs to the list and is
                // released by FreeImageElement, so it must not be freed elsewhere.
                scElement = element;
            }
            /// <summary>
            /// 代表FLASH中的一段内容
            /// </summary>
            public Files.IMAGEELEMENT scElement { get; set; }
        }
        /// <summary>
        /// 文件类型
        /// </summary>
        public Type m_Type { get; private set; }

        /// <summary>
        /// 操作的文件路径
        /// </summary>
        public string m_StrPath { get; protected set; }

        /// <summary>
        /// 操作的文件大小
        /// </summary>
        public uint m_UiFileSize { get; protected set; }

        /// <summary>
        /// 操作文件进度，这是一个迭代进度，调用GetElement方法使进度更新
        /// </summary>
        public uint m_uiFileStatus { get; protected set; }


        /// <summary>
        /// 元素集合
        /// </summary>
        protected List<CImageElement> m_lsElement = new List<CImageElement>();

        /// <summary>
        /// 当前元素指针
        /// </summary>
        protected int m_CurrentElementIndex = -1;

        
        /// <summary>
        /// 构造函数
        /// </summary>
        public CFiles()
        {
            // The type stays UNKNOWN until Open or Save parses a path.
            m_Type = Type.UNKNOWN;
        }

        /// <summary>
        /// 析构函数
        /// </summary>
        ~CFiles()
        {
            // Runs Close on finalization, so the native image and element buffers are released
            // even if Close was never called.
            Close();
        }

        /// <summary>
        /// 判断文件操作是否已经开启
        /// </summary>
        /// <returns>判断文件操作是否已经开启</returns>
        public bool HasOpen()
        {
            if (!this.m_hHandle.Equals(IntPtr.Zero))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// 用于释放元素资源的方法
        /// </summary>
        protected void FreeImageElement()
        {
            if (null != m_lsElement)
            {
                foreach (CImageElement next in m_lsElement)
                {
                    if (next.scElement.Data != IntPtr.Zero) //避免反复释放
                    {
                        Marshal.FreeHGlobal(next.scElement.Data);

                    }
                }
                // Clearing drops the element structs whose buffers were just freed, so a later
                // GetElement sees an empty list and a second call here frees nothing.
                m_lsElement.Clear();
            }
        }

        /// <summary>
        /// 从文件路径中初始化文件类型
        /// 部分操作属于归纳，文件的操作一定要明确芯片的型号，这样才能够管理映射的信息
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <param name="obDevice">芯片信息</param>
        /// <returns>操作信息的结果</returns>
        public virtual int Open(string strPath, CDevice obDevice)
        {
            // Any image already open is closed first, which also empties the element list; the
            // base only sets m_Type, loads nothing and returns ERR_NO.
            if (!IntPtr.Zero.Equals(this.m_hHandle))
            {
                Close();
            }
            m_Type = ParseFileType(strPath);
            return ERR_NO;
        }

        /// <summary>
        /// 给当前对象初始化一个生成上载文件的IMAGE
        /// </summary>
        /// <param name="obDevice">生成文件从这个属性获取相应的信息</param>
        /// <returns>操作信息的结果</returns>
        public virtual int Create(CDevice obDevice)
        {
            // Like Open, this closes any open image and returns ERR_NO; building the image is left
            // to the override.
            if (!IntPtr.Zero.Equals(m_hHandle))
            {
                Close();
            }
            return ERR_NO;
        }
        
        /// <summary>
        /// 用于重置迭代器
        /// </summary>
        public void ResetElement()
        {
            // Resets to before the first element and zeroes the progress counter, so the next
            // GetElement returns element 0.
            m_CurrentElementIndex = -1;
            m_uiFileStatus = 0;
        }
        /// <summary>
        /// 获取块数量
        /// </summary>
        /// <returns>当前操作文件可以拆分的子集的个数</returns>
        public int GetElementCount()
        {
            return this.m_lsElement.Count;
        }

        /// <summary>
        /// 获取一个块,并不一定是从起始位置开始
        /// </summary>
        /// <returns>返回一个实例代表一段在FLASH覆盖的内容</returns>
        public CImageElement GetElement()
        {
            // Returns null when no image is open or the list is empty.
            if (!HasOpen() || this.m_lsElement == null || this.m_lsElement.Count == 0)
            {
                return null;
            }
            // With three elements, successive calls return elements 0, 1 and 2, adding each
            // dwDataLength to m_uiFileStatus. The fourth and later calls undo the increment and
            // return null, so the index stays at 2 and SetElement still targets the last element.
            ++m_CurrentElementIndex;
            if (m_CurrentElementIndex < this.m_lsElement.Count)
            {
                this.m_uiFileStatus += this.m_lsElement.ElementAt(this.m_CurrentElementIndex).scElement.dwDataLength;
                return this.m_lsElement.ElementAt(this.m_CurrentElementIndex);
            }
            --m_CurrentElementIndex;
            return null;
        }

        /// <summary>
        /// 设置芯片的FLASH数据
        /// </summary>
        /// <param name="bInsert">是否只保存FLASH中不存在的内容，一般情况下选择false即可</param>
        /// <returns></returns>
        protected int SetElement(bool bInsert)
        {
            if (this.m_hHandle.Equals(IntPtr.Zero))
            {
                return ERR_NO_HANDLE;
            }
            uint uiError = Files.FILES_NOERROR;
            // Writes only after GetElement has returned an element; at index -1 or past the list
            // it returns the converted no-error code without touching the image.
            if (this.m_lsElement != null && this.m_CurrentElementIndex != -1 && this.m_CurrentElementIndex < this.m_lsElement.Count)
            {
                // The list position is used as the native element index, and bInsert is passed as
                // 1 or 0.
                uiError = Files.FILES_SetImageElement(this.m_hHandle, (uint)this.m_CurrentElementIndex, bInsert ? 1 : 0, this.m_lsElement.ElementAt(this.m_CurrentElementIndex).scElement);
                return CResult.Convert(uiError);
            }
            return CResult.Convert(uiError);
        }
        /// <summary>
        /// 设置芯片的FLASH数据
        /// <seealso cref="SetElement(bool)"/> 
        /// </summary>
        /// <returns></returns>
        public virtual int SetElement()
        {
            // The base default passes true; CProgramFile overrides this to choose the flag by
            // mode.
            return SetElement(true);
        }


        /// <summary>
        /// 获取操作的内容中最小起始地址
        /// </summary>
        /// <param name="uiAddress">输出参数</param>
        /// <returns></returns>
        public int GetStartAddress(out uint uiAddress)
        {
            uiAddress = 0;
            if (!HasOpen())
            {
                return ERR_NO_HANDLE;
            }
            // With no elements the address stays 0 and ERR_NO is still returned; otherwise the
            // first element in list order supplies the address, without scanning for a smaller
            // one.
            if (this.GetElementCount() > 0)
            {
                uiAddress = this.m_lsElement.ElementAt(0).scElement.dwAddress;
            }
            return ERR_NO;
        }

        /// <summary>
        /// 保存文件的方法
        /// </summary>
        /// <param name="strPath">保存文件的路径名称</param>
        public int Save(string strPath)
        {
            if (!HasOpen())
            {
                return ERR_NO_HANDLE;
            }
            // The native call writes the image; the type is taken from strPath only after success,
            // so a failed save keeps the old type.
            uint uiError = Files.FILES_ImageToFile(strPath, this.m_hHandle);
            if (Files.FILES_NOERROR != uiError)
            {
                return CResult.Convert(uiError);
            }
            m_Type = ParseFileType(strPath);
            return CResult.Convert(uiError);
        }

        /// <summary>
        /// 关闭文件操作
        /// 用于释放一些资源回收操作
        /// </summary>
        public void Close()
        {
            // The handle is passed by ref to the native destroy and is set to zero again here,
            // whatever that call did.
            Files.FILES_DestroyImage(ref this.m_hHandle);
            this.m_hHandle = IntPtr.Zero;
            this.m_StrPath = "";
            this.m_UiFileSize = 0;
            this.m_uiFileStatus = 0;
            this.m_CurrentElementIndex = -1;
            // Element buffers are separate allocations from the native image, so they are released
            // after it is gone.
            FreeImageElement();
        }

        /// <summary>
        /// 分解扩展名
        /// </summary>
        /// <param name="strPath">文件路径</param>
        /// <returns>文件类型的枚举</returns>
        private Type ParseFileType(string strPath)
        {
            // A null path gives UNKNOWN.
            if (strPath == null)
            {
                return Type.UNKNOWN;
            }
            // Only the last extension is examined, and ToLower makes the test case-insensitive; a
            // path with no extension gives an empty string and falls through to UNKNOWN.
            string strPathLower = System.IO.Path.GetExtension(strPath).ToLower();
            // Matching is by substring in the lower-cased extension, tested in this order. So
            // "fw.bin.hex" is HEX and "a.hexdump" is HEX, and ".srec" also maps to S19.
            if (strPathLower.IndexOf(".bin") != -1)
            {
                return Type.BIN;
            }
            if (strPathLower.IndexOf(".hex") != -1)
            {
                return Type.HEX;
            }
            if (strPathLower.IndexOf(".s19") != -1)
            {
                return Type.S19;
            }
            if (strPathLower.IndexOf(".srec") != -1)
            {
                return Type.S19;
            }
            return Type.UNKNOWN;
        }

    }
}
