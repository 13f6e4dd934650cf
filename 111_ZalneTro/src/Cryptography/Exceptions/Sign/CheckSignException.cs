/*
 * Exception for failed signature checks. The overloads that take a document put the type name from
 * the BaseEnum cast of DocumentType into the message.
 */
using System;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Cryptography.Exceptions.Sign
{
    /// <summary>
    /// Представляет базовый класс исключения для проверки подписи
    /// </summary>
    public class CheckSignException : Exception
    {
        public CheckSignException() { }
        public CheckSignException(string message) : base(message) { }
        public CheckSignException(string message, Exception innerException) : base(message, innerException) { }

        public CheckSignException(IDocumentBase document, string message)
            : base($"При проверке подписи документа с типом {((BaseEnum<DocumentType, RegulationsTypeId<DocFlowType>>)document.DocumentType).Name} произошла ошибка: {message}") { }

        /// <summary>
        /// Unlike the encrypt and sign exceptions, ex.Message is not copied into the text, so the
        /// cause is reachable only through InnerException.
        /// </summary>
        public CheckSignException(IDocumentBase document, string message, Exception ex)
            : base($"При проверке подписи документа с типом {((BaseEnum<DocumentType, RegulationsTypeId<DocFlowType>>)document.DocumentType).Name} произошла ошибка: {message}", ex) { }

        /// <summary>
        /// Gives a fixed text ending in '!' with no detail of its own, so ex has to be inspected to
        /// find the reason.
        /// </summary>
        public CheckSignException(IDocumentBase document, Exception ex)
            : base($"При проверке подписи документа с типом {((BaseEnum<DocumentType, RegulationsTypeId<DocFlowType>>)document.DocumentType).Name} произошла ошибка!", ex) { }
    }
}
