using System;

namespace CYSAREX.Foundation
{
    /// <summary>
    /// The system context, which builds each helper once and hands it out.
    /// </summary>
    public interface ISystemContext : IDisposable
    {
        IMediaAnalysizer GetMediaAnalysizer();
        IMediaConverter GetMediaConverter();
        IHeicConverter GetHeicConverter();
        IRegisterManagerImpl GetRegisterManager();
        IBackupEditor GetBackupEditor();
        iTunesBackupDecrypter GetBackupDecrypter();
        iTunesEnvManager GetEnvFitManager();
    }
}
