/*
 * Exception thrown when encrypting a document fails. The overloads that take a document put the
 * document type's name in the message, read by casting DocumentType to BaseEnum<DocumentType,
 * RegulationsTypeId<DocFlowType>>.
 */
using System;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Cryptography.Exceptions.Encrypt
{
    /// <summary>
    /// Представляет класс для исключения при шифровании документа
    /// </summary>
    public class EncryptException : Exception
    {
        public EncryptException() { }
        public EncryptException(string message) : base(message) { }
        public EncryptException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// The message is built before the base constructor runs, so a null document throws
        /// NullReferenceException instead of producing an EncryptException.
        /// </summary>
        public EncryptException(IDocumentBase document, string message)
            : base($"При шифровании документа с типом {((BaseEnum<DocumentType, RegulationsTypeId<DocFlowType>>)document.DocumentType).Name} произошла ошибка: {message}") { }

        /// <summary>
        /// The caller's text and ex.Message both go into the message, and ex is kept as
        /// InnerException.
        /// </summary>
        public EncryptException(IDocumentBase document, string message, Exception ex)
            : base($"При шифровании документа с типом {((BaseEnum<DocumentType, RegulationsTypeId<DocFlowType>>)document.DocumentType).Name} произошла ошибка: {message}, {ex.Message}", ex) { }

        /// <summary>
        /// ex.Message alone is the detail, with '!' appended.
        /// </summary>
        public EncryptException(IDocumentBase document, Exception ex)
            : base($"При шифровании документа с типом {((BaseEnum<DocumentType, RegulationsTypeId<DocFlowType>>)document.DocumentType).Name} произошла ошибка: {ex.Message}!", ex) { }
    }
}
