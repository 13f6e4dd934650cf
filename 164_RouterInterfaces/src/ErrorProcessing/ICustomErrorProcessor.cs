using Router.Interfaces.Results;
using System;

namespace Router.Interfaces.ErrorProcessing
{
    /// <summary>
    /// Обработчик ошибок
    /// </summary>
    public interface ICustomErrorProcessor
    {
        /// <summary>
        /// Обработка ошибки без try-catch
        /// </summary>
        /// <param name="ex">Обрабатываемая ошибка</param>
        /// <returns>Результат запроса с сообщением об ошибке</returns>
        IHandlerResult ProcessError(string operationName, Exception ex);
    }
}
