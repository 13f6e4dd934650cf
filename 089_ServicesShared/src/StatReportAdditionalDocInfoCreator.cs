/*
 * Gives the printed form of a statistical report the data of its second document: the report's doc
 * flow id, state and box name, serialized to JSON.
 */
using System.Threading.Tasks;
using Helper.Static.Common.Serialization;
using Services.Shared.Interfaces.Generics;
using Services.Shared.Models;
using ZalneTro.Abstractions.Abstract;
using Report = ZalneTro.Departments.CYROVEL.DocFlow.Report;

namespace Services.Shared
{
    /// <summary>
    /// Данные второго документа для печатной формы статистического отчёта: документооборот отчёта и его состояние
    /// </summary>
    public class StatReportAdditionalDocInfoCreator : IAdditionalDocInfoCreator
    {
        /// <summary>
        /// Only the report transaction type matches; the doc flow type is not checked.
        /// </summary>
        public bool IsSupported(DocFlowType docFlowType, TransactionType transactionType) =>
            Equals(transactionType, Report.TransactionType.Report);

        /// <summary>
        /// Returns an already completed task, since the serialization does no I/O.
        /// </summary>
        public Task<string> Create(CreatorAdditionalDocInfoParams parameters) =>
            Task.FromResult(JsonSerializerHelper.JsonSerialize(parameters));
    }
}
