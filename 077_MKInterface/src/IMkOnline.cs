using MK.Interface.Models.Result;

using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MK.Interface
{
    /// <summary>
    /// IMk is inherited both directly and through IMkProvider. An implementer still provides its
    /// members only once.
    /// </summary>
    public interface IMkOnline : IMkProvider, IMk
    {
        /// <summary>
        /// Обновление информации для авторизации
        /// </summary>
        /// <param name="authParams">Список (Id - значение)</param>
        /// <returns>Успех операции обновления</returns>
        Task<IResult> UpdateAuthInfo(List<Tuple<string, string>> authParams);

        /// <summary>
        /// Проверка доступности МК-онлайн
        /// </summary>
        /// <returns></returns>
        Task<bool> CheckIsAvailable();
    }
}
