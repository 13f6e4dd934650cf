using Router.Rpn.Message.Response;
using System.Threading.Tasks;

namespace Rpn.Interface.FetchData
{
    /// <summary>
    /// Интерфейс для получения контента с проверкой существования сущности.
    /// </summary>
    public interface IContentPreFetcher
    {
        /// <summary>
        /// Получить сертификат.
        /// </summary>
        /// <param name="certId"> Идентификатор сертификата. </param>
        /// <returns> Результат попытки получения сертификата. </returns>
        Task<ContentFetchResult> Cert(string certId);

        /// <summary>
        /// Подготовить данные для получения контента транзакции.
        /// </summary>
        /// <param name="transactionId"> Идентификатор транзакции. </param>
        /// <param name="idIntoContainer"> Идентификатор транзакции в контейнере. </param>
        /// <returns> Имя файла и идентификатор сообщения. </returns>
        Task<(string fileName, string messageId)> LoadFileNameAndMessageId(long transactionId, string idIntoContainer);

        /// <summary>
        /// Получить контент транзакции.
        /// </summary>
        /// <param name="transactionId"> Идентификатор транзакции. </param>
        /// <param name="idIntoContainer"> Идентификатор транзакции в контейнере. </param>
        /// <returns> Результат попытки получения контента. </returns>
        Task<ContentFetchResult> ContentOnly(long transactionId, string idIntoContainer);

        /// <summary>
        /// Получить контент транзакции с подписью.
        /// </summary>
        /// <param name="transactionId"> Идентификатор транзакции. </param>
        /// <param name="idIntoContainer"> Идентификатор транзакции в контейнере. </param>
        /// <returns> Результат попытки получения контента. </returns>
        Task<ContentFetchResult> ContentWithSign(long transactionId, string idIntoContainer);

        /// <summary>
        /// Визуализировать содержимое файла.
        /// </summary>
        /// <param name="transactionId"> Идентификатор транзакции. </param>
        /// <param name="idIntoContainer"> Идентификатор транзакции в контейнере. </param>
        /// <returns> Результат попытки создания визуализации. </returns>
        Task<ContentFetchResult> LoadVisualization(long transactionId, string idIntoContainer);

        /// <summary>
        /// Визуализировать статуса по документообороту.
        /// </summary>
        /// <param name="docFlowId"> Идентификатор документооборота. </param>
        /// <returns> Результат попытки создания визуализации. </returns>
        Task<ContentFetchResult> LoadPackageDescVisualization(long docFlowId);

        /// <summary>
        /// Выдать информацию о транзакции для создания zip с приложенными подписями.
        /// </summary>
        /// <param name="transId"> Идентификатор транзакции. </param>
        /// <returns> Результат попытки получения информации о транзакции. </returns>
        Task<ContentFetchResult> LoadTransWithSignZipInfo(long transId);
    }
}
