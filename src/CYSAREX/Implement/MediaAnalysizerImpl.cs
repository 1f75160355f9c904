/*
 * Declares an IMediaAnalysizer implementation whose body holds only an empty parameterless
 * constructor.
 */
using CYSAREX.Foundation;

namespace CYSAREX.Implement
{
    public class MediaAnalysizerImpl : IMediaAnalysizer
    {
        public MediaAnalysizerImpl()
        {
        }

    }
}
