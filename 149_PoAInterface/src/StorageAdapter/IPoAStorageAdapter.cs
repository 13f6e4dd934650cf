using System.Collections.Generic;
using System.Threading.Tasks;
using PoA.Interface.Models.ListOf;
using PoA.Interface.Models.Support;
using Router.PoA.Models.Response.Sup;

namespace PoA.Interface.StorageAdapter
{
    /// <summary>
    /// CountOfPoA counts everything when searchText is null, which is its default. LoadByParams
    /// returns All together with the items of one page, sized by Count and Offset.
    /// </summary>
    public interface IPoAStorageAdapter
    {
        /// <summary>
        /// Количетсво всех представитльст либо удовлетворяющих заданному условию
        /// </summary>
        /// <param name="searchText">Краткая строка содержащая имя начало номера регистрации либо данные
        /// отеделения которм выдано и тд</param>
        /// <returns></returns>
        Task<ListOfPoaCount> CountOfPoA(string searchText = null);

        /// <summary>
        /// Возвращает список представительств удовлетворяющих параметрам запроса
        /// </summary>
        /// <param name="requestParams"></param>
        /// <returns></returns>
        Task<(int total, List<PoADeclaration> data)> LoadByParams(IListOfPoARequestParams requestParams);
    }
}
