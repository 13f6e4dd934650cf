using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Managers;

namespace EdoHandler.MessageHandler.Preparer.DocumentErrorHandlers
{
    /// <summary>
    /// Фнс обработчик ошибки
    /// </summary>
    internal class FnsDocumentErrorHandler : DocumentErrorHandlerBase
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        /// <param name="documentContentManager">Менеджер контента документов</param>
        public FnsDocumentErrorHandler(IDocumentContentManager documentContentManager) : base(documentContentManager)
        {
        }
        
        /// <summary>
        /// Департамент, который поддерживает обработчик
        /// </summary>
        public override DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Fns;

        /// <summary>
        /// Обрабатываемый документооборот
        /// </summary>
        protected override DocFlowType DocFlowError => ZalneTro.Departments.FNS.DocFlow.DocFlowType.ErrorPackageHandling;
        
        /// <summary>
        /// Обрабатываемый документ
        /// </summary>
        protected override DocumentType DocumentError => ZalneTro.Departments.FNS.DocFlow.ErrorPackageHandling.DocumentType.ErrorMessageDescription;
    }
}
