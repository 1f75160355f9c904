// Stand-in for the native libts device library, which can't be had here: only the types that
// CYSAREX.Implement names, empty, so that the project builds.
namespace libts
{
    public struct TSCrashCallback
    {
    }
}

namespace libts.client
{
    public struct TSSystemFactory
    {
    }

    public struct TSSystemContext
    {
    }
}

namespace libts.service.ios
{
    public struct TSServiceManager
    {
    }
}

namespace libts.service.ios.framework
{
    public enum ContactGetDataType
    {
        Contact,
        Group
    }
}
