using System.Collections.Generic;
using System.Text.Json.Serialization;
using Common.Interfaces.Models.Common;
using ZalneTro.Abstractions.Abstract;

namespace Common.Interfaces.Models.DocFlowTrans
{
    /// <summary>
    /// Описание документа транзакции.
    /// </summary>
    public class DocumentInfo
    {
        public string IdIntoContainer { get; set; }

        public string DisplayName { get; set; }

        public string FileName { get; set; }

        public List<SignInfo> SignInfos { get; set; }

        /// <summary>
        /// Тип документа; в описании транзакции в БД хранится его код (<see cref="Code"/>).
        /// </summary>
        [JsonIgnore]
        public DocumentType DocumentType { get; set; }

        /// <summary>
        /// Код типа документа.
        /// </summary>
        public int Code { get; set; }
    }
}
