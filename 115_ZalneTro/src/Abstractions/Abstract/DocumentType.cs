using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.TypeIds;

namespace ZalneTro.Abstractions.Abstract
{
    /// <summary>
    ///     Тип документа; Value - документооборот и код документа в нем
    /// </summary>
    public abstract class DocumentType : RegulationsEnum<DocumentType, DocFlowType>
    {
        protected DocumentType(string name, RegulationsTypeId<DocFlowType> value) : base(name, value)
        {
        }

        public string UserReadableDescription { get; protected init; }

        /// <summary>
        ///     Документ всегда несет ошибку
        /// </summary>
        public bool IsAlwaysError { get; protected init; }

        /// <summary>
        ///     Подтверждение оператора
        /// </summary>
        public bool IsConfirmationOperator { get; protected init; }

        /// <summary>
        ///     Чем сжат документ
        /// </summary>
        public ArchiveType ArchiveType { get; protected init; }

        /// <summary>
        ///     Типы документов ответа
        /// </summary>
        public DocumentType[] AnswerDocumentType { get; protected init; }

        /// <summary>
        ///     Ответ - документ того же типа
        /// </summary>
        public bool AnswerDocumentTypeSelf { get; protected init; }

        /// <summary>
        ///     Документ завершает документооборот
        /// </summary>
        public bool Finished { get; protected init; }
    }
}
