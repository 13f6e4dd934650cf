using System.Collections.Generic;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Abstractions.Abstract
{
    /// <summary>
    ///     Тип транзакции; Value - документооборот и код транзакции в нем
    /// </summary>
    public abstract class TransactionType : RegulationsEnum<TransactionType, DocFlowType>
    {
        protected TransactionType(string name, RegulationsTypeId<DocFlowType> value) : base(name, value)
        {
        }

        public string UserReadableDescription { get; protected init; }

        /// <summary>
        ///     Исходящая транзакция
        /// </summary>
        public bool IsOut { get; protected init; }

        /// <summary>
        ///     Транзакция открывает документооборот
        /// </summary>
        public bool IsFirstTransaction { get; protected init; }

        /// <summary>
        ///     Транзакция завершает документооборот
        /// </summary>
        public bool Finished { get; protected init; }

        /// <summary>
        ///     Не показывается пользователю
        /// </summary>
        public bool IsHideForUser { get; protected init; }

        /// <summary>
        ///     Транзакция ответа; null - ответ не нужен
        /// </summary>
        public TransactionType AnswerTransactionType { get; protected init; }

        /// <summary>
        ///     Обязательные документы
        /// </summary>
        public RequiredDocs RequiredDocs { get; protected init; }

        public IDictionary<DocumentType, Chooser<SignType, ICheckSign>> CheckSignDocumentsStrategy { get; protected init; }

        public IDictionary<DocumentType, Chooser<SignType, ISign>> SignDocumentsStrategy { get; protected init; }

        public IDictionary<DocumentType, Chooser<EncryptionType, IEncrypt>> EncryptDocumentsStrategy { get; protected init; }

        public IDictionary<DocumentType, Chooser<EncryptionType, IDecrypt>> DecryptDocumentsStrategy { get; protected init; }
    }
}
