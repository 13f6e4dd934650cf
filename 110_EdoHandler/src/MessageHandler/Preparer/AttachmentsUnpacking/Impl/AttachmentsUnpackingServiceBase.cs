using System.Threading.Tasks;
using Db.Interfaces.Entities;
using Db.Interfaces.Entities.MainDb.DocFlows;
using EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Interfaces;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Impl
{
    /// <summary>
    /// Базовая реализация сервиса распаковки вложений
    /// </summary>
    public abstract class AttachmentsUnpackingServiceBase<TDocFlow, TTransInfo> : IAttachmentsUnpackingServiceDep, IAttachmentsUnpackingService
        where TDocFlow : DocFlowBase
        where TTransInfo : TransInfoBase<TDocFlow>
    {
        /// <summary>
        /// Распаковать вложения из контейнера
        /// </summary>
        public abstract Task UnpackAttachments(IContainer container);
        
        /// <summary>
        /// Департамент, с которым поддерживается работа
        /// </summary>
        public abstract ZalneTro.Abstractions.Abstract.DepartmentType SupportDepartmentType { get; }
    }
}
