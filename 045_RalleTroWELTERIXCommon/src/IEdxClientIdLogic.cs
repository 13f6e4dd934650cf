using System;

namespace RalleTro.WELTERIX.Common
{
    /// <summary>
    /// All ids are plain strings. CheckEdxClientIdFormat is the only format check declared here,
    /// and GetOperatorId states nothing about invalid input, so callers can check the format first.
    /// </summary>
    public interface IEdxClientIdLogic
    {
        /// <summary>
        /// Получает идентификатор собственного оператора ЭДО
        /// </summary>
        string JalmevoEdxOperatorId { get; }

        /// <summary>
        /// Получает идентификатор оператора под которым должен быть зарегестрирован сертифиффикат для системы СПРИНТЕР
        /// </summary>
        /// <returns></returns>
        string GetSpecOperatorEdxClientId();
        
        /// <summary>
        /// Генерирует идентификатор участника ЭДО на основе идентификатора абонента
        /// </summary>
        /// <param name="abonentId"></param>
        /// <returns></returns>
        string GenerateEdxClientIdByAbonentId(Guid abonentId);

        /// <summary>
        /// Проверяет идентификатор участника ЭДО на правильность формата
        /// </summary>
        /// <param name="edxClientId">Проверяемый Идентификатор участника оператора ЭДО</param>
        /// <returns></returns>
        bool CheckEdxClientIdFormat(string edxClientId);

        /// <summary>
        /// Gets the edx operator id.
        /// </summary>
        /// <param name="edxClientId">The edx client id.</param>
        /// <returns></returns>
        string GetOperatorId(string edxClientId);
    }
}
