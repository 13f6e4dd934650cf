/*
 * Routes attachment unpacking for a container to the one service registered for the container's
 * department. The constructor receives every IAttachmentsUnpackingServiceDep, keys each by its
 * SupportDepartmentType and casts it to IAttachmentsUnpackingService, so each registered object
 * must implement both interfaces. UnpackAttachments then looks up the container's Department and
 * delegates to that service.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking.Interfaces;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;

namespace EdoHandler.MessageHandler.Preparer.AttachmentsUnpacking
{
    public class AttachmentsUnpackingServiceFactory : IAttachmentsUnpackingServiceFactory
    {
        /// <summary>
        /// Filled only in the constructor and only read afterwards; it holds at most one service
        /// per department.
        /// </summary>
        private readonly IDictionary<DepartmentType, IAttachmentsUnpackingService> _attachmentsUnpackingServices = 
            new Dictionary<DepartmentType, IAttachmentsUnpackingService>();

        private readonly ILogger<AttachmentsUnpackingServiceFactory> _logger;

        public AttachmentsUnpackingServiceFactory(IEnumerable<IAttachmentsUnpackingServiceDep> attachmentsUnpackingServices,
            ILogger<AttachmentsUnpackingServiceFactory> logger)
        {
            _logger = logger;
            InitFactory(attachmentsUnpackingServices);
        }

        public async Task UnpackAttachments(IContainer container)
        {
            // A department with no registered service is not an error: it is logged at information
            // level and the container is left unchanged.
            if (_attachmentsUnpackingServices.ContainsKey(container.Department))
                await _attachmentsUnpackingServices[container.Department].UnpackAttachments(container);
            else
                _logger.LogInformation($"Распаковка вложений: неподдерживаемый департамент {container.Department}");
        }

        private void InitFactory(IEnumerable<IAttachmentsUnpackingServiceDep> attachmentsUnpackingServices)
        {
            foreach (var attachmentsUnpackingServiceDep in attachmentsUnpackingServices)
            {
                // A second service for the same department makes construction fail with
                // NotSupportedException instead of replacing the first one.
                if (_attachmentsUnpackingServices.ContainsKey(attachmentsUnpackingServiceDep
                    .SupportDepartmentType))
                    throw new System.NotSupportedException(
                        $"При инициализации фабрики [IAttachmentsUnpackingServiceFactory] произошло дублирование по департаменту с именем [{attachmentsUnpackingServiceDep.SupportDepartmentType.Name}]");

                // The cast throws InvalidCastException if a registered dependency does not also
                // implement IAttachmentsUnpackingService.
                _attachmentsUnpackingServices.Add(attachmentsUnpackingServiceDep.SupportDepartmentType,
                    (IAttachmentsUnpackingService)attachmentsUnpackingServiceDep);
            }
        }
    }
}
