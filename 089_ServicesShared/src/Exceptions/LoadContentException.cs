using Common.Interfaces.Exceptions;

namespace Services.Shared.Exceptions
{
    /// <summary>
    /// Контент по ссылке страницы не получен
    /// </summary>
    public class LoadContentException : WebModuleSystemException
    {
        public LoadContentException(string message) : base(message)
        {
        }
    }
}
