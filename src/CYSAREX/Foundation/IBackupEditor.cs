/*
 * Declares an empty interface, which the system context's GetBackupEditor returns.
 */
namespace CYSAREX.Foundation
{
    public interface IBackupEditor
    {
    }
}
