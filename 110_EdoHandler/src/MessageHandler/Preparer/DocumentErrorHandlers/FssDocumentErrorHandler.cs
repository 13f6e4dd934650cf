using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Xml;

namespace EdoHandler.MessageHandler.Preparer.DocumentErrorHandlers
{
    /// <inheritdoc />
    internal class FssDocumentErrorHandler : DefaultDocumentErrorHandler
    {
        /// <inheritdoc />
        public FssDocumentErrorHandler(IDocumentContentManager documentContentManager,
            IXmlWithCacheSerializer xmlWithCacheSerializer) : base(documentContentManager, xmlWithCacheSerializer)
        {
        }

        /// <inheritdoc />
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Fss;

        /// <inheritdoc />
        protected override DocFlowType DocFlowError => ZalneTro.Departments.FSS.DocFlow.DocFlowType.ErrorPackageHandling;

        /// <inheritdoc />
        protected override DocumentType DocumentError => ZalneTro.Departments.FSS.DocFlow.ErrorPackageHandling.DocumentType.ErrorDescription;
    }
}
