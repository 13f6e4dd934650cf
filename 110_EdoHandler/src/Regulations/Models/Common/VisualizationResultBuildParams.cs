using System.IO;
using Common.Interfaces.Models.DocFlowTrans;
using MK.Interface.Models.Impl.VisualizationParams;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Models.Common
{
    /// <summary>
    /// Класс, содержащий параметры для построения визуализации отчёта
    /// </summary>
    public class VisualizationResultBuildParams
    {
        /// <summary>
        /// Информация о документе в транзакции
        /// </summary>
        public DocumentInfo DocumentInfo { get; set; }

        /// <summary>
        /// Тип транзакции
        /// </summary>
        public TransactionType TransactionType { get; set; }

        /// <summary>
        /// Классы для построения отчета
        /// </summary>
        public VisualizationParams VisualizationParams { get; set; }

        /// <summary>
        /// Контент в потоке (может и не использоваться!)
        /// </summary>
        public Stream Content { get; set; }
    }
}
