using MK.Interface.Models;
using MK.Interface.Models.Enums;
using MK.Interface.Models.Result;

using System.Threading.Tasks;

namespace MK.Interface
{
    /// <summary>
    /// Интерфейс API МК
    /// </summary>
    public interface IMk
    {
        /// <summary>
        /// Инициализирован ли MK
        /// </summary>
        bool IsMkInit { get; }

        /// <summary>
        /// Инициализация МК
        /// </summary>
        /// <returns></returns>
        Task Init();

        /// <summary>
        /// Извлечь данные
        /// </summary>
        /// <param name="documentBatch"></param>
        /// <returns></returns>
        Task<IResult> Extract(IDocumentBatch documentBatch);

        /// <summary>
        /// Проверить
        /// </summary>
        /// <param name="documentBatch"></param>
        /// <returns></returns>
        Task<IResult> Validate(IDocumentBatch documentBatch);

        /// <summary>
        /// Извлечь данные с проверкой
        /// </summary>
        /// <param name="documentBatch"></param>
        /// <returns></returns>
        Task<IResult> ExtractWithValidate(IDocumentBatch documentBatch);

        /// <summary>
        /// Получить дополнительную информацию по файлу
        /// </summary>
        /// <param name="fileName"></param>
        /// <returns></returns>
        Task<IResult> GetDocCircInfo(string fileName);

        /// <summary>
        /// Визуализация
        /// </summary>
        /// <param name="documentBatch"></param>
        /// <param name="visualizationParams"></param>
        /// <returns></returns>
        Task<IResult> Visualize(IDocumentBatch documentBatch,
            IVisualizationParams visualizationParams);
    }
}
