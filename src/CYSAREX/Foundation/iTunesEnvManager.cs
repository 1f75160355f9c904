/*
 * Declares an empty interface that GetEnvFitManager returns and iTunesEnvManagerImpl implements.
 */
namespace CYSAREX.Foundation
{
    public interface iTunesEnvManager
    {
    }
}
