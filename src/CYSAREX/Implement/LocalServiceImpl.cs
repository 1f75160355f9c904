/*
 * Declares a plain class whose only member is an empty parameterless constructor.
 */
using System.ComponentModel.Composition;
using CYSAREX.Framework;

namespace CYSAREX.Implement
{
    public class LocalServiceImpl
    {
        public LocalServiceImpl()
        {
        }
    }
}
