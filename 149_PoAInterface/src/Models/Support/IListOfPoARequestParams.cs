using Common.Interfaces.Enums;
using PoA.Common.BaseTypes.Enums;

namespace PoA.Interface.Models.Support
{
    /// <summary>
    /// Параметры запроса для получения списка PoA, достаточно редко используется например для пейджинга и получении по типу
    /// </summary>
    public interface IListOfPoARequestParams
    {
        /// <summary>
        /// Количество которе возвращать
        /// </summary>
        int Count { get; }

        /// <summary>
        /// Смещение от начала, для пейджинга
        /// </summary>
        int Offset { get; }

        /// <summary>
        /// Фильтр по типу, по умолчанию - любой
        /// </summary>
        PoAType TypeOfPoA { get; }

        /// <summary>
        /// Краткая строка содержащая имя начало номера регистрации либо данные отеделения
        /// которм выдано и тд
        /// </summary>
        string SearchText { get; }

        /// <summary>
        ///  Если текст возвращен как отделение то как его ищем
        /// </summary>
        /// <returns></returns>
        (bool IsDepartment, DepartmentsType Value) IsSearchTextDepartment();
    }
}
