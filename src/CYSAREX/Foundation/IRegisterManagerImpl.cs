/*
 * Declares an empty interface that GetRegisterManager returns and RegisterManagerImpl implements.
 */
namespace CYSAREX.Foundation
{
    public interface IRegisterManagerImpl
    {
    }
}
