using System;

namespace Common.Interfaces.Support
{
    /// <summary>
    /// Ссылка на сохраненный файл: внутренний id и расширение.
    /// </summary>
    public interface IContentInfo
    {
        Guid InternalDocId { get; set; }

        string FileExtention { get; set; }
    }
}
