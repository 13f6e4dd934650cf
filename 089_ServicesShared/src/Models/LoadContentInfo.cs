using System;
using System.IO;

namespace Services.Shared.Models
{
    /// <summary>
    /// Результат скачивания контента по ссылке страницы
    /// </summary>
    public class LoadContentInfo
    {
        public bool IsAvailable { get; private set; }

        /// <summary>
        /// True when the page's user chooses where to save the content; otherwise it goes to the temp folder.
        /// </summary>
        public bool IsSaveDialog { get; private set; }

        public string Filename { get; set; }

        public Stream ContentStream { get; private set; }

        public Exception Exception { get; private set; }

        public static LoadContentInfo NotAvailable() => new LoadContentInfo();

        public static LoadContentInfo Error(Exception exception) => new LoadContentInfo { Exception = exception };

        public static LoadContentInfo Content(Stream contentStream, bool isSaveDialog) =>
            new LoadContentInfo { IsAvailable = true, ContentStream = contentStream, IsSaveDialog = isSaveDialog };
    }
}
