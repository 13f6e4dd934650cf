using System;

namespace Helper.Module.Interfaces.Support
{
    /// <summary>
    /// Папка с распакованными данными; Dispose удаляет её.
    /// </summary>
    public interface IUnzipDesc : IDisposable
    {
        string PathToFolderWithData { get; set; }
    }
}
