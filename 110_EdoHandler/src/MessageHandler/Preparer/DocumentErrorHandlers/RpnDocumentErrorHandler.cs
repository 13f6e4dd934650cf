/*
 * Sets up the Rpn error handler on DocumentErrorHandlerBase rather than the default handler, so it
 * is built with only a document content manager and no XML serializer. It names the Rpn
 * department, its ErrorMessage flow and the ErrorMessage document type.
 */
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.MessageHandler.Preparer.DocumentErrorHandlers
{
    /// <inheritdoc />
    internal class RpnDocumentErrorHandler : DocumentErrorHandlerBase
    {
        /// <inheritdoc />
        public RpnDocumentErrorHandler(ZalneTro.Abstractions.Managers.IDocumentContentManager documentContentManager) : base(documentContentManager)
        {
            
        }
        
        /// <summary>
        /// Here both the error flow and its document type are named ErrorMessage.
        /// </summary>
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Rpn;

        /// <inheritdoc />
        protected override DocFlowType DocFlowError => ZalneTro.Departments.RPN.DocFlow.DocFlowType.ErrorMessage;

        /// <inheritdoc />
        protected override DocumentType DocumentError => ZalneTro.Departments.RPN.DocFlow.ErrorMessage.DocumentType.ErrorMessage;
    }
}
