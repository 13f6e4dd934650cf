using System;
using System.IO;

namespace Helper.Module.Interfaces.Support
{
    /// <summary>
    /// Поток по временному файлу; Dispose закрывает поток и удаляет файл.
    /// </summary>
    public interface ITempZipData : IDisposable
    {
        Stream SourceStream { get; set; }

        string PathToTempFile { get; set; }
    }
}
