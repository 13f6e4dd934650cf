using ZalneTro.Abstractions.Abstract;

namespace ZalneTro.ContainerGenerators.Internal
{
    /// <summary>
    /// Интерфейс описывает генератор контейнера для транзакций
    /// </summary>
    internal interface IAnswerContainerGeneratorTransaction : IAnswerContainerGeneratorEx
    {
        /// <summary>
        /// Получить тип транзакции, которую поддерживает парсер
        /// </summary>
        TransactionType SupportTransactionType { get; }
    }
}
