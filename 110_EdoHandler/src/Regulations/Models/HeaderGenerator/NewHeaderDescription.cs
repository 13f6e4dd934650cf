using System;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Models.HeaderGenerator
{
    /// <summary>
    /// Класс, описывающий информацию о файле-заголовке транзакции 
    /// </summary>
    public class NewHeaderDescription
    {
        /// <summary>
        /// Время отправки
        /// </summary>
        public DateTime? DateOfHeader { get; set; }

        /// <summary>
        /// Идентификатор документооборота
        /// </summary>
        public string DocFlowId { get; set; }

        /// <summary>
        /// Кому (код министерства)
        /// </summary>
        public string To { get; set; }

        /// <summary>
        /// От кого (код министерства)
        /// </summary>
        public string From { get; set; }

        /// <summary>
        /// Информация о пакете с документами для отправки
        /// </summary>
        public AttachmentInfo Attachment { get; set; }

        /// <summary>
        /// Тип транзакции
        /// </summary>
        public TransactionType TransactionType { get; set; }

        /// <summary>
        /// Тип документа в транзакции
        /// </summary>
        public DocumentType DocumentType { get; set; }

        /// <summary>
        /// Класс дополнительной информации (чаще всего это вспомогательная информация для формирования дескриптора)
        /// </summary>
        public object AdditionalData { get; set; }

        /// <summary>
        /// Родительский идентификатор задачи (В большинстве случаев - для транзакций инфопотоков)
        /// </summary>
        public string ParentMid { get; set; }
    }
}
