namespace CYSAREX.Foundation
{
    /// <summary>
    /// Converts a media file to another format and reports its progress.
    /// </summary>
    public interface IMediaConverter
    {
        event ProgressEventHandler ProgressEvent;
        int Convert(string source, string target);
        int Stop();
    }
}
