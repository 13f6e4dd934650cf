/*
 * Exception for failed document signing, shaped like EncryptException: the overloads that take a
 * document name the document type, read through the same BaseEnum cast, before the detail.
 */
using System;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Cryptography.Exceptions.Sign
{
    /// <summary>
    /// Представляет базовый класс исключения для подписи
    /// </summary>
    public class SignException : Exception
    {
        public SignException() { }
        public SignException(string message) : base(message) { }
        public SignException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// A null document throws NullReferenceException while the message is being built.
        /// </summary>
        public SignException(IDocumentBase document, string message)
            : base($"При подписи документа с типом {((BaseEnum<DocumentType, RegulationsTypeId<DocFlowType>>)document.DocumentType).Name} произошла ошибка: {message}") { }

        /// <summary>
        /// The message carries both the caller's text and ex.Message, separated by a comma, and ex
        /// becomes InnerException.
        /// </summary>
        public SignException(IDocumentBase document, string message, Exception ex)
            : base($"При подписи документа с типом {((BaseEnum<DocumentType, RegulationsTypeId<DocFlowType>>)document.DocumentType).Name} произошла ошибка: {message}, {ex.Message}", ex) { }

        /// <summary>
        /// ex.Message alone is the detail, so a null ex fails before the base constructor runs.
        /// </summary>
        public SignException(IDocumentBase document, Exception ex)
            : base($"При подписи документа с типом {((BaseEnum<DocumentType, RegulationsTypeId<DocFlowType>>)document.DocumentType).Name} произошла ошибка: {ex.Message}!", ex) { }
    }
}
