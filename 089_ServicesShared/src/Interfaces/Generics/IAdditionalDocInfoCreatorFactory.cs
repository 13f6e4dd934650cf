using ZalneTro.Abstractions.Abstract;

namespace Services.Shared.Interfaces.Generics
{
    /// <summary>
    /// Выбор создателя данных второго документа; null, если для документооборота и транзакции его нет
    /// </summary>
    public interface IAdditionalDocInfoCreatorFactory
    {
        IAdditionalDocInfoCreator GetCreatorAdditionalDocInfoParams(DocFlowType docFlowType, TransactionType transactionType);
    }
}
