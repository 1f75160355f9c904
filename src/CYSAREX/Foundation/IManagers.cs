/*
 * Declares fifteen interfaces with no members, one for each kind of manager. The system context
 * interface has no getter for any of them, so here each is only a type name that code can
 * implement or refer to.
 */
namespace CYSAREX.Foundation
{
    public interface IDeviceManager
    {
    }

    public interface IPackageManager
    {
    }

    public interface IDesktopManager
    {
    }

    public interface IATHManager
    {
    }

    public interface IInfoManager
    {
    }

    public interface IFileManager
    {
    }

    public interface IAppManager
    {
    }

    public interface IBookManager
    {
    }

    public interface IBookmarkManager
    {
    }

    public interface ICalendarManager
    {
    }

    public interface IContactManager
    {
    }

    public interface IPhotoManager
    {
    }

    public interface IDeviceMediaManager
    {
    }

    public interface ILocalMediaManager
    {
    }

    public interface INoteManager
    {
    }
}
