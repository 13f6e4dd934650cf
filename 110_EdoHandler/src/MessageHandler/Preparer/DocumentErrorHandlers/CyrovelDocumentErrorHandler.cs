using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Xml;

namespace EdoHandler.MessageHandler.Preparer.DocumentErrorHandlers
{
    /// <inheritdoc />
    internal class CyrovelDocumentErrorHandler : DefaultDocumentErrorHandler
    {
        /// <inheritdoc />
        public CyrovelDocumentErrorHandler(IDocumentContentManager documentContentManager,
            IXmlWithCacheSerializer xmlWithCacheSerializer) : base(documentContentManager, xmlWithCacheSerializer)
        {
        }
        
        
        /// <summary>
        /// Cyrovel's error flow is named PacketProcessingError, not ErrorPackageHandling as for Fss
        /// and Pfr. The department, flow and document type must all come from the CYROVEL
        /// namespace.
        /// </summary>
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Cyrovel;

        /// <inheritdoc />
        protected override DocFlowType DocFlowError => ZalneTro.Departments.CYROVEL.DocFlow.DocFlowType.PacketProcessingError;

        /// <inheritdoc />
        protected override DocumentType DocumentError => ZalneTro.Departments.CYROVEL.DocFlow.PacketProcessingError.DocumentType.ErrorDescription;
    }
}
