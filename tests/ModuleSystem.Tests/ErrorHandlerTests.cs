/*
 * Resolves IErrorHandler from a DepInj service collection. A raw error from a module must become a
 * TransResult that keeps the error code and prefixes the message with the source module's name.
 */
using DepInj.Unity;
using ErrorHandler.Interfaces;
using MessageBroker.Messages.Base;
using MessageBroker.Messages.Dto.TransInfo.Result;
using NUnit.Framework;

namespace ModuleSystem.Tests
{
    public class ErrorHandlerTests
    {
        [Test]
        public void RawErrorMessageBecomesTransResultWithModuleAndError()
        {
            // Registered as the error-handler module registers it.
            var handler = new ServiceCollection()
                .AddSingleton<IErrorHandler, ErrorHandler.ErrorHandler>()
                .Resolve<IErrorHandler>();

            // Expected message is "Ошибка в модуле " + Source + ":\n" followed by Error unchanged,
            // so source storageTopic gives "Ошибка в модуле storageTopic:\nouter…".
            var result = handler.Handle(new RawErrorMessage
            {
                Source = "storageTopic",
                ErrorCode = 1,
                Error = "outer\nВнутреннее исключение:\ninner"
            });

            // The module casts the result to TransResult before sending it on.
            Assert.IsInstanceOf<TransResult>(result);
            Assert.AreEqual(1, result.ErrorCode);
            Assert.AreEqual("Ошибка в модуле storageTopic:\nouter\nВнутреннее исключение:\ninner", result.Message);
        }
    }
}
