using System.Threading.Tasks;
using Services.Shared.Models;
using ZalneTro.Abstractions.Abstract;

namespace Services.Shared.Interfaces.Generics
{
    /// <summary>
    /// Данные второго документа для печатной формы основного документа транзакции
    /// </summary>
    public interface IAdditionalDocInfoCreator
    {
        bool IsSupported(DocFlowType docFlowType, TransactionType transactionType);

        Task<string> Create(CreatorAdditionalDocInfoParams parameters);
    }
}
