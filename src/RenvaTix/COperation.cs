/*
 * Common run loop for the boot-loader operations. CreateOperation maps a Type to its subclass, and
 * the caller then sets parameters and a delegate before calling Start. Subclasses fill m_InitInfo
 * in InitAction and m_ActionInfo through CalculatePercent. Listeners read both through the
 * operation object passed to each callback. Action ends the loop by calling
 * CallCommand(Command.DONE), and Cancel ends it from another thread through a volatile flag.
 */
using System;

namespace RenvaTix
{
    /// <summary>
    /// Reports an operation's progress: INIT when its file or name is known, ACTION after each step.
    /// </summary>
    public delegate void delegateOperationInfo(COperation.InfoType emType, COperation obOperation);

    /// <summary>
    /// Base of every operation. Start runs InitAction, then Action until DONE or a cancel, then
    /// ActionDone, on the caller's thread, and returns the result code.
    /// </summary>
    public abstract class COperation
    {
        public enum Type { ERASE, DOWNLOAD, DOWNLOADPROJECT, UPLOAD, ACCESS_PROTECT, ACCESS_UNPROTECT, ERASEPROGRAM_PROTECT, ERASEPROGRAM_UNPROTECT, DISSLIB, ENSLIB, FWCRC, FLASHCRC, ENBANK3, VERIFY, WRITESN, WRITEUSERSYSTEMDATA };
        public enum Command { NONE, DONE };
        public enum InfoType { INIT, ACTION };

        public class CInitInfo
        {
            public string m_strName = string.Empty;
            public string m_strFilePath = string.Empty;
            public uint m_uiFileSize;
        }

        public class CActionInfo
        {
            public uint m_uiFileStatus;
            public int m_iPercent;
        }

        public Type m_EmType { get; protected set; }
        public string m_strName { get; protected set; }
        public CInitInfo m_InitInfo { get; } = new CInitInfo();
        public CActionInfo m_ActionInfo { get; } = new CActionInfo();

        protected CBootLoader m_obBootLoader;
        /// <summary>
        /// This may stay null, in which case Callback does nothing.
        /// </summary>
        private delegateOperationInfo m_delegateInfo;
        /// <summary>
        /// This is volatile so that a Cancel from another thread is seen by the Start loop. Start
        /// does not clear it, so after a cancel a later Start on the same object runs only
        /// InitAction and the INIT callback before returning.
        /// </summary>
        private volatile bool m_bCancel;
        private Command m_Command = Command.NONE;

        protected COperation(CBootLoader obBootLoader)
        {
            m_obBootLoader = obBootLoader;
        }

        /// <summary>
        /// A Type with no case here returns null.
        /// </summary>
        public static COperation CreateOperation(Type emType, CBootLoader obBootLoader)
        {
            switch (emType)
            {
                case Type.ERASE: return new CErase(obBootLoader);
                case Type.DOWNLOAD: return new CDownload(obBootLoader);
                case Type.DOWNLOADPROJECT: return new CDownloadProject(obBootLoader);
                case Type.UPLOAD: return new CUpload(obBootLoader);
                case Type.ACCESS_PROTECT: return new CAccessProtect(obBootLoader);
                case Type.ACCESS_UNPROTECT: return new CAccessUnProtect(obBootLoader);
                case Type.ERASEPROGRAM_PROTECT: return new CEraseProgramProtect(obBootLoader);
                case Type.ERASEPROGRAM_UNPROTECT: return new CEraseProgramUnProtect(obBootLoader);
                case Type.DISSLIB: return new CDisableSlib(obBootLoader);
                case Type.ENSLIB: return new CEnableSlib(obBootLoader);
                case Type.FWCRC: return new CFWCRC(obBootLoader);
                case Type.FLASHCRC: return new CFlashCRC(obBootLoader);
                case Type.ENBANK3: return new CEnBank3(obBootLoader);
                case Type.VERIFY: return new CVerify(obBootLoader);
                case Type.WRITESN: return new CWriteSN(obBootLoader);
                case Type.WRITEUSERSYSTEMDATA: return new CWriteUserSystemData(obBootLoader);
                default: return null;
            }
        }

        public abstract void SetParameters(object obj);

        /// <summary>
        /// A sub-operation is started by its owner's Start and so runs on its owner's thread, as
        /// every operation's Start does; nothing else differs.
        /// </summary>
        public void SetSubOperation(bool bSubOperation)
        {
        }

        public virtual void SetOperationInfoDelegate(delegateOperationInfo Info)
        {
            m_delegateInfo = Info;
        }

        public int Start()
        {
            // The command is reset so the same object can be started again after a previous DONE.
            m_Command = Command.NONE;
            int iRet = InitAction();
            // A failed InitAction returns before any callback is raised.
            if (iRet != CResult.SUCCESS)
            {
                return iRet;
            }
            Callback(InfoType.INIT);
            // An Action that never calls CallCommand(DONE) is called again and again until a
            // cancel or an error.
            while (m_Command != Command.DONE && !IsCancel())
            {
                iRet = Action();
                if (iRet != CResult.SUCCESS)
                {
                    // An Action error skips both ActionDone and the ACTION callback.
                    return iRet;
                }
                Callback(InfoType.ACTION);
            }
            // After a cancel, the last Action result is returned (SUCCESS if the loop never ran)
            // and ActionDone is skipped.
            return IsCancel() ? iRet : ActionDone();
        }

        public virtual void Cancel()
        {
            m_bCancel = true;
        }

        public bool IsCancel()
        {
            return m_bCancel;
        }

        /// <summary>
        /// Overrides call this to copy the name into m_InitInfo and zero the progress.
        /// </summary>
        protected virtual int InitAction()
        {
            m_InitInfo.m_strName = m_strName;
            m_ActionInfo.m_uiFileStatus = 0;
            m_ActionInfo.m_iPercent = 0;
            return CResult.SUCCESS;
        }

        protected abstract int Action();

        protected virtual int ActionDone()
        {
            return CResult.SUCCESS;
        }

        protected virtual void CalculatePercent()
        {
            // The whole file counts as done and the percentage is set to 100.
            m_ActionInfo.m_uiFileStatus = m_InitInfo.m_uiFileSize;
            m_ActionInfo.m_iPercent = 100;
        }

        protected virtual void CalculatePercent(object obj)
        {
            // By default the argument is ignored and the operation is marked complete.
            CalculatePercent();
        }

        protected void CallCommand(Command emCommand)
        {
            m_Command = emCommand;
        }

        protected void Callback(InfoType emType)
        {
            // Listeners run synchronously on the thread that called Start.
            m_delegateInfo?.Invoke(emType, this);
        }
    }
}
