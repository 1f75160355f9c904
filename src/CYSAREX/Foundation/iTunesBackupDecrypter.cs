/*
 * Declares an empty interface that GetBackupDecrypter returns and iTunesDecryptImpl implements.
 */
namespace CYSAREX.Foundation
{
    public interface iTunesBackupDecrypter
    {
    }
}
