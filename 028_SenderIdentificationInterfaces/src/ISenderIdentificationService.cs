using SenderIdentification.Interfaces.Models;
using System.Threading.Tasks;
using Db.Interfaces.Entities.DoverDb;

namespace SenderIdentification.Interfaces
{
    /// <summary>
    /// Интерфейс для поиска отправителя
    /// </summary>
    public interface ISenderIdentificationService
    {
        /// <summary>
        /// Поиск отправителя по ЭДОУ-доверенности
        /// </summary>
        /// <param name="electronPoa">ЭДОУ-доверенность</param>
        /// <returns>Отправитель</returns>
        Task<IInfoForSend> IdentifySenderByPoA(ElectronPoA electronPoa);
    }
}
