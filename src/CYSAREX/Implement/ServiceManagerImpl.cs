/*
 * Exported through MEF as the service manager, this class takes a native service manager pointer
 * in its constructor. Disposal follows the usual pattern: the public Dispose calls the virtual
 * overload with true, which runs the private cleanup routine, and then suppresses finalization.
 */
using System;
using System.ComponentModel.Composition;

using System.Runtime.InteropServices;

using CYSAREX.Foundation;
using libts.service.ios;

using libts.client;
using libts;

namespace CYSAREX.Implement
{
    /**
     * Represents an service manager.
     * 
     */
    [Export(typeof(CYSAREX.Foundation.IServiceManager))]
    public class ServiceManagerImpl : CYSAREX.Foundation.IServiceManager, IDisposable
    {
        #region constructor and destructor
        public unsafe ServiceManagerImpl(TSServiceManager* pServiceManager)
        {

        }

        private void _dealloc_()
        {
        }

        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] bool bDispose)
        {
            if (bDispose == true) _dealloc_();
        }

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or 
        /// resetting unmanaged resources.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            // Finalization is suppressed after cleanup, so the collector does not run a second
            // cleanup pass on this object.
            GC.SuppressFinalize(this);
        }

        #endregion
    }
}
