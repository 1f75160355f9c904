/*
 * Declares an empty interface, which the system context's GetMediaAnalysizer returns.
 */
namespace CYSAREX.Foundation
{
    public interface IMediaAnalysizer
    {
    }
}
