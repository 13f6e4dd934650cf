using Router.Interfaces.Results;
using System;
using System.Threading.Tasks;

namespace Router.Interfaces.ErrorProcessing
{
    /// <summary>
    /// Wraps a handler call so a thrown exception becomes an error result. The ProcessError
    /// overloads differ only in the second argument: a caught exception or a delegate to run.
    /// </summary>
    public interface IHandleErrorProcessor : ICustomErrorProcessor
    {
        /// <summary>
        /// Обработчик ошибок для выполняемого метода
        /// </summary>
        /// <returns>Результат выполнения метода, либо описание возникшей ошибки</returns>
        Task<IHandlerResult> ProcessErrorAsync(string operationName, Func<Task<IHandlerResult>> action);

        /// <summary>
        /// Обработчик ошибок для выполняемого метода
        /// </summary>
        /// <returns>Результат выполнения метода, либо описание возникшей ошибки</returns>
        IHandlerResult ProcessError(string operationName, Func<IHandlerResult> action);
    }
}
