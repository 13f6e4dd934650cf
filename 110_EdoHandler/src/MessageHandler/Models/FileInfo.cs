using EdoHandler.MessageHandler.Interface.Models;

namespace EdoHandler.MessageHandler.Models
{
    /// <inheritdoc />
    public class FileInfo : IFileInfo
    {
        /// <inheritdoc />
        public string OriginalFileName { get; set; }

        /// <inheritdoc />
        public string FilePath { get; set; }
    }
}
