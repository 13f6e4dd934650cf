namespace EdoHandler.MessageHandler.Interface.Models
{
    /// <summary>
    /// A file on disk with the name it keeps in the container.
    /// </summary>
    public interface IFileInfo
    {
        string OriginalFileName { get; }

        string FilePath { get; }
    }
}
