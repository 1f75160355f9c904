/*
 * Implements the iTunesEnvManager interface with no state and an empty constructor.
 */
using CYSAREX.Foundation;

namespace CYSAREX.Implement
{
    public class iTunesEnvManagerImpl : iTunesEnvManager
    {
        public iTunesEnvManagerImpl()
        {
        }
    }
}
