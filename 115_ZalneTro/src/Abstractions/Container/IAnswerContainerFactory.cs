/*
 * Builds reply containers from a received container: a generic reply, a Cyrovel variant that also
 * takes an organisation name, and two Fss results, one of which carries a result identifier.
 */
using System.Threading.Tasks;

namespace ZalneTro.Abstractions.Container
{
    /// <summary>
    ///     Создание контейнера-ответа на полученный контейнер
    /// </summary>
    public interface IAnswerContainerFactory
    {
        Task<IContainer> CreateAnswerContainer(IContainer container);

        Task<IContainer> CreateCyrovelAnswerContainer(IContainer container, string orgName);

        Task<IContainer> CreateFssPovedRequestResultAsync(IContainer container, string uuidResult);

        Task<IContainer> CreateFssReportResultAsync(IContainer container);
    }
}
