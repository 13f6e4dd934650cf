/*
 * Exposes each query fragment as a get-only string property, so each database provider
 * implementation supplies its own SQL text.
 */
namespace Db.Interfaces.PoADb
{
    /// <summary>
    /// Тексты SQL-запросов к БД доверенностей, зависящие от провайдера БД
    /// </summary>
    public interface IPoARawQuery
    {
        string SelectAllPoAIdThatExpireDateLater { get; }

        string SelectExpiredPoAId { get; }

        string SelectNormalPoAId { get; }

        string OrderByFinDate { get; }

        /// <summary>
        /// A date format string rather than SQL text, kept with the queries because it also varies
        /// with the provider.
        /// </summary>
        string PoADateFormat { get; }

        string SearchByParams { get; }

        string SearchIndividualPerson { get; }

        string SearchLegalPerson { get; }

        string ElectronPoAThatWarningWithSearchText { get; }

        string ElectronPoAThatErrorWithSearchText { get; }
    }
}
