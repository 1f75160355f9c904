/*
 * Holds one process-wide context that creates each manager object the first time it is asked for
 * and hands back the same object afterwards. Each getter tests its field, takes that field's own
 * mutex, tests again, and only then constructs, so concurrent first calls build one instance. The
 * constructor wraps DispatchMessage in a delegate, keeps it reachable and turns it into a native
 * function pointer. The register manager and backup decrypter receive that pointer, so messages
 * they raise arrive in DispatchMessage and go to the event aggregator. Disposal sets a flag under
 * a shared mutex so later callbacks stop publishing, then frees the delegate handle.
 */
using Microsoft.Win32;
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using CYSAREX.Framework.Core;
using CYSAREX.Foundation;
using libts.service.ios;
using libts;
using libts.client;

namespace CYSAREX.Implement
{
    /**
     * Represents an system context.
     */
    [Export(typeof(CYSAREX.Foundation.ISystemContext))]
    public partial class SystemContextImpl : ISystemContext
    {
        #region private variables
        /**
         * Singleton variables
         */
        static private SystemContextImpl m_pInstance = null;
        /// <summary>
        /// Static unnamed mutex shared by every GetInstance caller; ReleaseMutex must come from the
        /// thread that called WaitOne, which the try/finally in GetInstance keeps.
        /// </summary>
        static private Mutex m_cInstanceLock = new Mutex();

        /**
         * The transceiver factory
         **/
        private unsafe TSSystemFactory* m_pFactory;

        /**
         * The transceiver system context.
         **/
        private unsafe TSSystemContext* m_pSystemContext;

        /**
         * The crash callback.
         **/
        private unsafe TSCrashCallback* m_pCrashCallback;

        /**
         * The dispatch message delegate handle.
         **/
        private GCHandle m_hDispatchMessageDelegateHandle;

        /**
         * The event aggregator.
         */
        private IEventAggregator m_EventAggregator;

        /**
         * The dispatch message delegate.
         **/
        private DispatchMessageDelegate m_pDispatchMessageDelegate;

        /**
         * The dispatch message callback that native code calls.
         **/
        private unsafe void* m_pfnDispatchMessageCallback;

        /**
         * The device manager implementation.
         **/
        private IDeviceManager m_pDeviceManager;
        /// <summary>
        /// Every manager field has its own mutex, so building one manager, such as a slow converter
        /// Init, never blocks a first request for a different manager.
        /// </summary>
        private Mutex m_pDeviceManagerLock;

        /**
         * The package manager implementation.
         **/
        private IPackageManager m_pPackageManager;
        private Mutex m_pPackageManagerLock;

        /**
         * The service manager implementation.
         **/
        private IServiceManager m_pServiceManager;
        private Mutex m_pServiceManagerLock;

        /**
         * The desktop manager implementation.
         **/
        private IDesktopManager m_pDesktopManager;
        private Mutex m_pDesktopManagerLock;

        /**
         * The ath manager implementation.
         **/
        private IATHManager m_pATHManager;
        private Mutex m_pATHManagerLock;

        /**
         * The info manager implementation.
         **/
        private IInfoManager m_pInfoManager;
        private Mutex m_pInfoManagerLock;

        /**
         * The file manager implementation.
         **/
        private IFileManager m_pFileManager;
        private Mutex m_pFileManagerLock;

        /**
         * The app manager implementation.
         **/
        private IAppManager m_pAppManager;
        private Mutex m_pAppManagerLock;

        /**
         * The book manager implementation.
         **/
        private IBookManager m_pBookManager;
        private Mutex m_pBookManagerLock;

        /**
         * The bookmark manager implementation.
         **/
        private IBookmarkManager m_pBookmarkManager;
        private Mutex m_pBookmarkManagerLock;

        /**
         * The calendar manager implementation.
         **/
        private ICalendarManager m_pCalendarManager;
        private Mutex m_pCalendarManagerLock;

        /**
         * The contact manager implementation.
         **/
        private IContactManager m_pContactManager;
        private Mutex m_pContactManagerLock;

        /**
         * The photo manager implementation.
         **/
        private IPhotoManager m_pPhotoManager;
        private Mutex m_pPhotoManagerLock;

        /**
         * The device media manager implementation.
         **/
        private IDeviceMediaManager m_pDeviceMediaManager;
        private Mutex m_pDeviceMediaManagerLock;

        /**
         * The local media manager implementation.
         **/
        private ILocalMediaManager m_pLocalMediaManager;
        private Mutex m_pLocalMediaManagerLock;

        /**
         * The note manager implementation.
         **/
        private INoteManager m_pNoteManager;
        private Mutex m_pNoteManagerLock;

        /**
         * The media analysizer implementation.
         **/
        private IMediaAnalysizer m_pMediaAnalysizer;
        private Mutex m_pMediaAnalysizerLock;

        /**
         * The media converter implementation.
         **/
        private IMediaConverter m_pMediaConverter;
        private Mutex m_pMediaConverterLock;

        /**
        * The heic converter implementation.
        **/
        private IHeicConverter m_pHeicConverter;
        private Mutex m_pHeicConverterLock;
        /**
         * The register manager implementation.
         * 
         */
        private IRegisterManagerImpl m_pRegisterManager;
        private Mutex m_pRegisterManagerLock;

        /**
         * The backup editor implementation.
         * 
         */
        private IBackupEditor m_pBackupEditorManager;
        private Mutex m_pBackupEditorManagerLock;

        /**
         * The iTunes Backup Decrypter
         * 
         */
        private iTunesBackupDecrypter m_iTunesBackupDecrypter;
        private Mutex m_iTunesDecrypterLock;

        /**
         * The iTunes env fit manager.
         */
        private iTunesEnvManager m_iTunesEnvFitManager;
        private Mutex m_iTunesEnvFitManagerLock;

        /**
         * The flag whether dispose or not.
         */
        private int m_bDisposed;
        /// <summary>
        /// Serializes reads of m_bDisposed in DispatchMessage, which native code may call on its
        /// own threads, against the write in _dealloc_; 0 means live and 1 means disposed.
        /// </summary>
        private Mutex m_pDisposeLock;
        #endregion

        #region Constructor
        /// <summary>
        /// Gets the singleton instance.
        /// </summary>
        public static SystemContextImpl GetInstance(IEventAggregator eventAggregator)
	    {
            // The unlocked check skips the mutex once the instance exists; only the very first
            // callers pay for locking.
            if (null == m_pInstance)
            {
                m_cInstanceLock.WaitOne();
                try
                {
                    // Needed because two threads can both pass the first check; the second to get
                    // the mutex finds the instance already built and does not construct another.
                    if (null == m_pInstance)
                    {
                        // Only the first successful call's event aggregator is kept; aggregators
                        // passed on later calls are ignored because the instance already exists.
                        m_pInstance = new SystemContextImpl( eventAggregator );
                    }
                }
                finally
                {
                    // Released in finally so an exception thrown by the constructor does not leave
                    // the mutex held and block every later caller.
                    m_cInstanceLock.ReleaseMutex();
                }
            }
            return m_pInstance;
        }

        public virtual IMediaAnalysizer GetMediaAnalysizer()
        {
            // Same double-checked pattern as GetInstance, scoped to this manager's own mutex.
            if (null == m_pMediaAnalysizer)
            {
                m_pMediaAnalysizerLock.WaitOne();
                try
                {
                    if (null == m_pMediaAnalysizer)
                    {
                        m_pMediaAnalysizer = new MediaAnalysizerImpl();
                    }
                }
                finally
                {
                    m_pMediaAnalysizerLock.ReleaseMutex();
                }
            }

            return m_pMediaAnalysizer;
        }

        public virtual IMediaConverter GetMediaConverter()
        {
            // The converter is held in a local first so a converter whose Init fails is never
            // published to other threads.
            MediaConverterImpl pConverter = null;
            if (null == m_pMediaConverter)
            {
                m_pMediaConverterLock.WaitOne();
                try
                {
                    if (null == m_pMediaConverter)
                    {
                        pConverter = new MediaConverterImpl();
                        // The helper executable is looked up next to the application, for example
                        // a base directory of "App\" gives "App\ffconver.exe".
                        int nRet = pConverter.Init(System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ffconver.exe"));
                        // Only a return of 0 caches the converter; any other value leaves the
                        // field null, so this call returns null and the next call builds and
                        // initializes a fresh converter.
                        if (0 == nRet)
                        {
                            m_pMediaConverter = pConverter;
                        }
                    }
                }
                finally
                {
                    m_pMediaConverterLock.ReleaseMutex();
                }
            }

            return m_pMediaConverter;

        }

        public virtual IHeicConverter GetHeicConverter()
        {
            // Same double-checked pattern; construction here has no failure check, so a non-null
            // object is cached on the first call unless the constructor throws.
            if (null == m_pHeicConverter)
            {
                m_pHeicConverterLock.WaitOne();
                try
                {
                    if (null == m_pHeicConverter)
                    {
                        m_pHeicConverter = new HeicConverterImpl();
                    }
                }
                finally
                {
                    m_pHeicConverterLock.ReleaseMutex();
                }
            }

            return m_pHeicConverter;
        }

        public virtual unsafe IRegisterManagerImpl GetRegisterManager()
        {
            if (null == m_pRegisterManager)
            {
                m_pRegisterManagerLock.WaitOne();
                try
                {
                    if (null == m_pRegisterManager)
                    {
                        // Passing the native callback pointer lets messages from the register
                        // manager flow into DispatchMessage and on to the event aggregator.
                        m_pRegisterManager = new RegisterManagerImpl(m_pfnDispatchMessageCallback);
                        
                    }
                }
                finally
                {
                    m_pRegisterManagerLock.ReleaseMutex();
                }
            }

            return m_pRegisterManager;
        }

        public virtual IBackupEditor GetBackupEditor() 
        {
            // Same double-checked creation under this manager's own mutex; the result is cached
            // for all later calls.
            if (null == m_pBackupEditorManager)
            {
                m_pBackupEditorManagerLock.WaitOne();
                try
                {
                    if (null == m_pBackupEditorManager)
                    {
                        m_pBackupEditorManager = new BackupEditorManagerImpl();
                    }
                }
                finally
                {
                    m_pBackupEditorManagerLock.ReleaseMutex();
                }
            }
            return m_pBackupEditorManager;
        }

        /// <summary>
        /// Get the iTunes backup decrypter.
        /// </summary>
        /// <returns></returns>
        public virtual unsafe iTunesBackupDecrypter GetBackupDecrypter()
        {
            if (null == m_iTunesBackupDecrypter)
            {
                m_iTunesDecrypterLock.WaitOne();
                try
                {
                    if (null == m_iTunesBackupDecrypter)
                    {
                        // Like the register manager, the decrypter receives the native callback
                        // pointer so its messages reach DispatchMessage.
                        m_iTunesBackupDecrypter = new iTunesDecryptImpl(m_pfnDispatchMessageCallback);
                    }
                }
                finally
                {
                    m_iTunesDecrypterLock.ReleaseMutex();
                }
            }

            return m_iTunesBackupDecrypter;

        }

        /// <summary>
        /// Get iTunes env fit manager
        /// </summary>
        /// <returns></returns>
        public virtual iTunesEnvManager GetEnvFitManager() 
        {
            // Same double-checked pattern; once built, the env manager is shared by every caller.
            if (null == m_iTunesEnvFitManager)
            {
                m_iTunesEnvFitManagerLock.WaitOne();
                try
                {
                    if (null == m_iTunesEnvFitManager)
                    {
                        m_iTunesEnvFitManager = new iTunesEnvManagerImpl();
                    }
                }
                finally
                {
                    m_iTunesEnvFitManagerLock.ReleaseMutex();
                }
            }
            return m_iTunesEnvFitManager;
        }

        /// <summary>
        /// Private constructor.
        /// </summary>
        private unsafe SystemContextImpl(IEventAggregator eventAggregator)
        {
            // Native pointers start null; no native factory, system context or crash callback is
            // attached at construction.
            m_pFactory = null;
            m_pSystemContext = null;
            m_pCrashCallback = null;
            m_EventAggregator = eventAggregator;
            // The delegate must exist before the handle and function pointer are made from it, so
            // these three steps stay in this order.
            m_pDispatchMessageDelegate = new DispatchMessageDelegate(DispatchMessage);
            // GetFunctionPointerForDelegate does not keep the delegate alive on its own; this
            // handle and the field above stop the collector from reclaiming it while native code
            // still holds the pointer.
            m_hDispatchMessageDelegateHandle = GCHandle.Alloc(m_pDispatchMessageDelegate);
            // This pointer is what the register manager and backup decrypter receive, and it stays
            // the same for the life of the instance.
            m_pfnDispatchMessageCallback = (void*)Marshal.GetFunctionPointerForDelegate(m_pDispatchMessageDelegate);
            m_pDeviceManager = null;
            m_pDeviceManagerLock = new Mutex();
            m_pPackageManager = null;
            m_pPackageManagerLock = new Mutex();
            m_pServiceManager = null;
            m_pServiceManagerLock = new Mutex();
            m_pDesktopManager = null;
            m_pDesktopManagerLock = new Mutex();
            m_pATHManager = null;
            m_pATHManagerLock = new Mutex();
            m_pInfoManager = null;
            m_pInfoManagerLock = new Mutex();
            m_pFileManager = null;
            m_pFileManagerLock = new Mutex();
            m_pAppManager = null;
            m_pAppManagerLock = new Mutex();
            m_pBookManager = null;
            m_pBookManagerLock = new Mutex();
            m_pBookmarkManager = null;
            m_pBookmarkManagerLock = new Mutex();
            m_pCalendarManager = null;
            m_pCalendarManagerLock = new Mutex();
            m_pContactManager = null;
            m_pContactManagerLock = new Mutex();
            m_pPhotoManager = null;
            m_pPhotoManagerLock = new Mutex();
            m_pDeviceMediaManager = null;
            m_pDeviceMediaManagerLock = new Mutex();
            m_pLocalMediaManager = null;
            m_pLocalMediaManagerLock = new Mutex();
            m_pNoteManager = null;
            m_pNoteManagerLock = new Mutex();
            m_pMediaAnalysizer = null;
            m_pMediaAnalysizerLock = new Mutex();
            m_pMediaConverter = null;
            m_pMediaConverterLock = new Mutex();
            m_pHeicConverter = null;
            m_pHeicConverterLock = new Mutex();
            m_pRegisterManager = null;
            m_pRegisterManagerLock = new Mutex();
            m_pBackupEditorManager = null;
            m_pBackupEditorManagerLock = new Mutex();
            m_iTunesBackupDecrypter = null;
            m_iTunesDecrypterLock = new Mutex();
            m_iTunesEnvFitManager = null;
            m_iTunesEnvFitManagerLock = new Mutex();
            // The context starts live, so DispatchMessage publishes messages until _dealloc_ sets
            // this to 1.
            m_bDisposed = 0;
            // Created last; until this assignment runs, the null check in DispatchMessage drops
            // any message instead of touching a missing lock.
            m_pDisposeLock = new Mutex();
        }
        #endregion

        #region Operation
        /**
         * Internal method - Convert message to corresponding event.
         *
         * @param message the message.
         */
        private void DispatchMessage(object message)
        {
            // A message arriving while the dispose lock is still null is dropped rather than
            // published.
            if (null != m_pDisposeLock)
            {
                m_pDisposeLock.WaitOne();
                try
                {
                    // Because the flag is read under the same mutex _dealloc_ uses to set it, a
                    // Publish already running finishes before disposal can proceed, and every
                    // message after that is dropped.
                    if (m_bDisposed == 0)
                    {
                        // Messages are published as plain objects; subscribers on the aggregator
                        // decide which message types they handle.
                        m_EventAggregator.Publish(message);
                    }
                }
                finally
                {
                    m_pDisposeLock.ReleaseMutex();
                }
            }
        }
        #endregion

        #region dispose
        private void _dealloc_()
        {
            m_pDisposeLock.WaitOne();
            try
            {
                // The flag is set before the handle is freed so that callbacks arriving during or
                // after teardown stop publishing.
                m_bDisposed = 1;
            }
            finally
            {
                m_pDisposeLock.ReleaseMutex();
            }
            // The IsAllocated check lets a second Dispose call skip Free, which would otherwise
            // throw on an already freed handle.
            if (m_hDispatchMessageDelegateHandle.IsAllocated)
            {
                m_hDispatchMessageDelegateHandle.Free();
            }
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDispose)
        {
            // Cleanup runs only when called with true, which is what the public Dispose passes.
            if (bDispose == true) _dealloc_();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or 
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after cleanup, so the collector does not finalize an
            // already disposed context.
            GC.SuppressFinalize(this);
        }
        #endregion
    }
}
