using CommonModule.Interfaces.Base;
using MessageBroker.Messages.Base;

namespace ErrorHandler.Interfaces
{
    /// <summary>
    /// Turns an error report of a pipeline module into the transaction result.
    /// </summary>
    public interface IErrorHandler
    {
        ITransResult Handle(RawErrorMessage rawMessage);
    }
}
