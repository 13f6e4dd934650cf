/*
 * Turns a RawErrorMessage into an ITransResult that keeps its error code and carries a readable
 * message naming the module that failed.
 */
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.TransInfo.Result;
using ErrorHandler.Interfaces;
using CommonModule.Interfaces.Base;

namespace ErrorHandler
{
    public class ErrorHandler : IErrorHandler
    {
        public ITransResult Handle(RawErrorMessage rawMessage)
        {
            // The message is a Russian prefix, then Source, a colon and a newline, then Error; a
            // null Source or Error adds nothing to the text.
            return new TransResult
            {
                ErrorCode = rawMessage.ErrorCode,
                Message = "Ошибка в модуле " + rawMessage.Source + ":\n" + rawMessage.Error
            };
        }

    }
}
