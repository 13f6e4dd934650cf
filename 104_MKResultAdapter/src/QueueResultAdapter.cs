using System;
using Helper.Static.Common.Serialization;
using MK.Interface.Models.Result;
using OnlineMK.Models.Out;

namespace MK.ResultAdapter
{
    /// <summary>
    /// Turns the validation module's JSON text into the result model.
    /// </summary>
    public static class QueueResultAdapter
    {

        /// <summary>
        /// Получения результата от МК в модели результата для дальнейшего парсинга
        /// </summary>
        /// <param name="validResultSrc"> Результаты обработки МК</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        public static OnlineMkResultDto Parse(this IResult validResultSrc)
        {
            if (validResultSrc == null)
                throw new ArgumentException("Переданное пустое описание результата!");

            // An empty string is rejected, but whitespace still goes on to the deserializer.
            if (string.IsNullOrEmpty(validResultSrc.MkResult))
                throw new ArgumentException("От МК пришел пустой результат валидации!");

            // The returned model is not checked here; the extension methods check it before
            // reading.
            var validResultDto =
                JsonSerializerHelper.JsonDeserialize<OnlineMkResultDto>(validResultSrc.MkResult, null);

            return validResultDto;
        }
    }
}
