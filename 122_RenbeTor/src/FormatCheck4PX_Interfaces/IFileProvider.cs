/*
 * Resolves a file path and reports the startup directory.
 */
namespace FormatCheck4PX_Interfaces
{
    public interface IFileProvider
    {
        string GetFilePath(string filePath);

        string GetStartupDirectory();
    }
}
