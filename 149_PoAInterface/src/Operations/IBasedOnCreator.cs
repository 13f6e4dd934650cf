using System;
using System.Threading.Tasks;

namespace PoA.Interface.Operations
{
    /// <summary>
    /// Класс который дает возможность создать сущность на основе существующей с обновленными полями
    /// </summary>
    public interface IBasedOnCreator
    {
        /// <summary>
        /// Создает новую доверенность на основе предыдущей заменяя все необходимые данны
        /// </summary>
        /// <param name="idExistElectronPoA"></param>
        /// <returns></returns>
        Task<Guid> CreateNewElectronPoa(Guid idExistElectronPoA);

        /// <summary>
        /// Создает новую доверенность на основе предыдущей заменяя все необходимые данны
        /// </summary>
        /// <param name="idExistElectronPoA"></param>
        /// <returns></returns>
        Task<Guid> CreateNewElectronPoa(string idExistElectronPoA);
    }
}
