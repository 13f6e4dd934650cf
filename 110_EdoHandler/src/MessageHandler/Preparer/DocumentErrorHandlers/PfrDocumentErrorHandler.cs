/*
 * Configures the default document error handler for the Pfr department. All base behaviour is
 * reused; it supplies only the department, the ErrorPackageHandling error flow and that flow's
 * ErrorDescription document type from the PFR namespace.
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Xml;

namespace EdoHandler.MessageHandler.Preparer.DocumentErrorHandlers
{
    /// <inheritdoc />
    internal class PfrDocumentErrorHandler : DefaultDocumentErrorHandler
    {
        /// <inheritdoc />
        public PfrDocumentErrorHandler(IDocumentContentManager documentContentManager,
            IXmlWithCacheSerializer xmlWithCacheSerializer) : base(documentContentManager, xmlWithCacheSerializer)
        {
        }

        
        /// <summary>
        /// Identifies the department served; the two overrides below take the error flow and
        /// document type from the matching PFR namespace.
        /// </summary>
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Pfr;

        /// <inheritdoc />
        protected override DocFlowType DocFlowError => ZalneTro.Departments.PFR.DocFlow.DocFlowType.ErrorPackageHandling;

        /// <inheritdoc />
        protected override DocumentType DocumentError => ZalneTro.Departments.PFR.DocFlow.ErrorPackageHandling.DocumentType.ErrorDescription;
    }
}
