using Router.Rpn.Message.Enums;
using Router.Rpn.Message.Request;

namespace Rpn.Interface.Models
{
    /// <summary>
    /// Параметры запроса DocumentFlows (удобный объект-передатчик).
    /// </summary>
    public class DocFlowFetchParams
    {
        /// <summary>
        /// Столбец для сортировки результата.
        /// </summary>
        public OrderBy OrderColumn { get; set; }

        /// <summary>
        /// Признак сортировки по убыванию.
        /// </summary>
        public bool IsSortDescending { get; set; }

        /// <summary>
        /// Название ящика.
        /// </summary>
        public string BoxName { get; set; }

        /// <summary>
        /// Идентификатор группы.
        /// </summary>
        public int GroupId { get; set; }

        /// <summary>
        /// Количество возвращаемых сущностей.
        /// </summary>
        public int Take { get; set; }

        /// <summary>
        /// Номер первого результата в выборке.
        /// </summary>
        public int Offset { get; set; }

        /// <summary>
        /// Поисковая модель.
        /// </summary>
        public SearchModel SearchModel { get; set; }
    }
}
