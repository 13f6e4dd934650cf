using System.Threading.Tasks;
using Common.Interfaces.Exceptions;
using Common.Interfaces.Models.DocFlowTrans;
using Db.Interfaces.Entities.MainDb.DocFlows;
using Db.Interfaces.MainDb.Base;
using Helper.Static.Common.Serialization;

namespace Db.Common.Helpers
{
    /// <summary>
    /// Чтение описания транзакции, которое хранится в TransCommonInfo как JSON.
    /// </summary>
    public static class Transactions
    {
        /// <summary>
        /// Описание главного документа транзакции
        /// </summary>
        /// <exception cref="WebModuleSystemException">Транзакции нет или в её описании нет главного документа</exception>
        public static async Task<DocumentInfo> GetMainDocument<TDocFlow, TTransInfo>(this ITransactionsRepo<TDocFlow, TTransInfo> repo, long transId)
            where TDocFlow : DocFlowBase
            where TTransInfo : TransInfoBase<TDocFlow>
        {
            var trans = await repo.GetFirstWhereAsync(q => q.Id == transId);
            if (trans == null)
                throw new WebModuleSystemException($"Не найдена транзакция с id [{transId}]");

            var mainDocument = JsonSerializerHelper.JsonDeserialize<DocFlowTransInfo>(trans.TransCommonInfo)?.TransactionInfo?.MainDocumentInfo;
            if (mainDocument == null)
                throw new WebModuleSystemException($"Не удалось получить данные о главном документе транзакции [{transId}] с данными [{trans.TransCommonInfo}]");
            return mainDocument;
        }
    }
}
