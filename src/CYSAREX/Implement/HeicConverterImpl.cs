/*
 * Declares an IHeicConverter implementation whose body holds only an empty parameterless
 * constructor.
 */
using CYSAREX.Foundation;

namespace CYSAREX.Implement
{
    public class HeicConverterImpl : IHeicConverter
    {
        public HeicConverterImpl()
        {
        }
    }
}
