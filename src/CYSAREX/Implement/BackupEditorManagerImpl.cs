/*
 * Implements the backup editor interface with no state and an empty constructor.
 */
using CYSAREX.Foundation;

namespace CYSAREX.Implement
{
    public class BackupEditorManagerImpl : IBackupEditor
    {
        public BackupEditorManagerImpl()
        {
        }
    }
}
