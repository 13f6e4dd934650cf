using System.Collections.Generic;

namespace Common.Interfaces.Models.DocFlowTrans
{
    /// <summary>
    /// Главный и дополнительные документы транзакции.
    /// </summary>
    public class TransactionInfo
    {
        public DocumentInfo MainDocumentInfo { get; set; }

        public List<DocumentInfo> SubDocumentInfos { get; set; }
    }
}
