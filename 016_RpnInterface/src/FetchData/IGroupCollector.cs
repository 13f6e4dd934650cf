using Router.Rpn.Message.Response.Group;
using System.Threading.Tasks;

namespace Rpn.Interface.FetchData
{
    /// <summary>
    /// Интерфейс для получения списка групп.
    /// </summary>
    public interface IGroupCollector
    {
        /// <summary>
        /// Получить список групп.
        /// </summary>
        /// <param name="boxName"> Название ящика. </param>
        /// <returns> Список групп. </returns>
        Task<GroupList> CollectGroupList(string boxName);
    }
}
