using OnlineMK.Models.Common.DocumentInfo;
using StreamProvider.Abstraction;
using System;
using MK.Interface.Models;

namespace CommonHandler.Interface.DocCircInfo.Models
{
    /// <summary>
    ///     Результат карточки движения документа
    /// </summary>
    public class DocCircInfoResult : IDisposable
    {
        private readonly IStreamProvider _streamProvider;

        /// <summary>
        /// The provider holds the generated content under ContentId; this result only releases that
        /// content when disposed.
        /// </summary>
        public DocCircInfoResult(IStreamProvider streamProvider)
        {
            _streamProvider = streamProvider;
        }

        #region Properties

        /// <summary>
        ///     Идентификатор сгенерированного контента
        /// </summary>
        public Guid ContentId { get; set; }
        
        /// <summary>
        ///     Имя файла сгенерированного контента
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        ///     Описание ЭС
        /// </summary>
        public Document DocDesc { get; set; }

        /// <summary>
        ///     Параметры визуализации xml
        /// </summary>
        public IVisualizationParams VisualizationParams { get; set; }

        #endregion

        /// <summary>
        ///     Dispose
        /// </summary>
        public void Dispose()
        {
            // Removes and disposes the content stored under ContentId, so read the content first
            // and set ContentId before disposing.
            _streamProvider.TryRemoveWithDispose(ContentId);
        }
    }
}
