namespace Helper.Module.Interfaces.Support
{
    /// <summary>
    /// Временный файл с zip или с файлом из него.
    /// </summary>
    public interface IZipDescFile : ITempZipData
    {
        string NameOfFile { get; set; }
    }
}
