/*
 * Declares an empty interface, which the system context's GetHeicConverter returns.
 */
namespace CYSAREX.Foundation
{
    public interface IHeicConverter
    {
    }
}
