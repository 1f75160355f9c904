/*
 * Declares an empty interface; the system context interface offers no getter for it.
 */
namespace CYSAREX.Foundation
{
    public interface IServiceManager
    {
    }
}
