using MK.Interface.Models.Enums;
using System;

namespace MK.Interface.Models.Result
{
    /// <summary>
    /// Результат проверки документов
    /// </summary>
    public interface IResult
    {
        /// <summary>
        /// Результат проверки
        /// </summary>
        string MkResult { get; }

        /// <summary>
        /// Идентификатор проверки 
        /// </summary>
        Guid ValidationId { get; set; }

        /// <summary>
        /// Результат проверки, при котором можно отправлять документы на сервер фнс
        /// </summary>
        bool IsValidSuccess { get; set; }

        /// <summary>
        /// Выключить дальнейшую отправку документов на проверку (сервер недоступен или сбой в провайдаре)
        /// </summary>
        bool DisableAnotherCallForSession { get; set; }

        /// <summary>
        /// Тип результата
        /// </summary>
        ValidResultSrc ValidResultDesc { get; set; }
        
        /// <summary>
        /// Произошла ошибка при записи
        /// </summary>
        string ErrorText { get; set; }
    }
}
