using CommonHandler.Interface.DocCircInfo.Models;

namespace CommonHandler.Interface.DocCircInfo
{
    /// <summary>
    ///     Генератор карточки движения документа
    /// </summary>
    public interface IDocCircInfoGenerator
    {
        /// <summary>
        ///     Генерирует карточку движения документа
        /// </summary>
        /// <param name="parameters">модель с параметрами по документообороту</param>
        /// <returns>результат работы хендлера</returns>
        DocCircInfoResult GenerateDocCircInfo(DocCircInfoParams parameters);
    }
}
