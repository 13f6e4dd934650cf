using System.Collections.Generic;
using TransactionBuilder.Interfaces.Dto;

namespace TransactionBuilder.Dto
{
    /// <summary>
    /// Класс для передачи информации необходимой для заполнения xml
    /// </summary>
    public class ConfirmReadSupportData : IConfirmReadSupportData
    {
        /// <summary>
        /// последовательнoсть uuid которые должны быть перечислены внутри одного проверочного блока в соответствии с задачей
        /// </summary>
        public IList<string> Uuids { get; set; }

        /// <summary>
        /// гарантированно-уникальный идентификатор тэга содержащего проверочный блок информации
        /// </summary>
        public string BodyId { get; set; }

        /// <summary>
        /// внутренний номер абонетна рн
        /// </summary>
        public string Rns { get; set; }
    }
}
