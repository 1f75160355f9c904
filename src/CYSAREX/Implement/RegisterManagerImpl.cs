using CYSAREX.Foundation;

namespace CYSAREX.Implement
{
    /// <summary>
    /// Keeps the dispatch callback that the system context hands it when it is built.
    /// </summary>
    public class RegisterManagerImpl : IRegisterManagerImpl
    {
        private unsafe void* m_pfnDispatchMessageCallback;

        public unsafe RegisterManagerImpl(void* pfnDispatchMessageCallback)
        {
            m_pfnDispatchMessageCallback = pfnDispatchMessageCallback;
        }
    }
}
