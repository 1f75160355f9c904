using CYSAREX.Foundation;

namespace CYSAREX.Implement
{
    /// <summary>
    /// Keeps the dispatch callback that the system context hands it when it is built.
    /// </summary>
    public class iTunesDecryptImpl : iTunesBackupDecrypter
    {
        private unsafe void* m_pfnDispatchMessageCallback;

        public unsafe iTunesDecryptImpl(void* pfnDispatchMessageCallback)
        {
            m_pfnDispatchMessageCallback = pfnDispatchMessageCallback;
        }
    }
}
