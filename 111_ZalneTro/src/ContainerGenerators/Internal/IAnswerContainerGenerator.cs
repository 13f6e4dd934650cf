using System.Threading.Tasks;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;

namespace ZalneTro.ContainerGenerators.Internal
{
    /// <summary>
    /// Интерфейс описывает генератор ответного архива.
    /// </summary>
    internal interface IAnswerContainerGenerator
    {
        /// <summary>
        /// Создать ответный контейнер для отправленного.
        /// </summary>
        /// <param name="newContainer">Новый контейнер</param>
        /// <param name="oldContainer">Старый контейнер</param>
        Task CopyContainerData(
            IContainer newContainer,
            IContainer oldContainer);
    }

    /// <summary>
    ///     Интерфейс описывает расширенный функционал
    ///     ответного генератора контейнеров.
    /// </summary>
    internal interface IAnswerContainerGeneratorEx
    {
        /// <summary>
        /// Создать ответный контейнер для отправленного.
        /// </summary>
        /// <param name="newContainer">Новый контейнер</param>
        /// <param name="oldContainer">Старый контейнер</param>
        /// <param name="additionalData">Идентификатор подписчика</param>
        Task CopyContainerData(
            IContainer newContainer,
            IContainer oldContainer,
            string additionalData);
    }

    /// <summary>
    /// Фабрика по созданию генераторов ответных архивов
    /// </summary>
    internal interface IAnswerContainerGeneratorFactory
    {
        /// <summary>
        /// Получить генератор ответного контейнера.
        /// </summary>
        /// <param name="transactionType">Тип транзакции</param>
        IAnswerContainerGeneratorEx GetContainerGenerator(
            TransactionType transactionType);
    }
}
