/*
 * Holds one registered provider, its name for log messages, and whether its failed save should
 * abort the whole save.
 */
using FileProvider.Interfaces;
using FileProvider.Interfaces.Enum;

namespace FileProvider.Common.Model
{
    public class FileProviderPart
    {
        public IFileProviderInternal FileProviderInternal { get; set; }

        public bool ThrowErrorWhenNotSave { get; set; }

        public string NameOf { get; set; }
    }
}
