/*
 * Produces the subject line of a letter. Formal document flows reuse the report name stored in the
 * main document dictionary. Unformal flows ask the letter description creator for a subject built
 * from the attached documents, and outgoing letters get the department name as a prefix. If no
 * subject is found, a generic "letter to/from department" text is used. GetDescriptionAsync makes
 * the choice and calls FindSubject only for unformal flows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.Regulations.Models.DirectionsInfo;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;

namespace EdoHandler.MessageHandler.Preparer.Description
{
    /// <summary>
    ///     Реализация механизма заполнения тематики письма по умолчанию
    /// </summary>
    public class DefaultDescription : IDescription
    {
        /// <summary>
        ///     Интерфейс создает описание письма
        /// </summary>
        private readonly ILetterDescriptionCreator _letterDescriptionCreator;
        
        /// <summary>
        ///     Неформализованные типы документооборота
        /// </summary>
        private readonly IUnformalDocFlowTypes _unformalDocFlowTypes;

        /// <inheritdoc />
        public DefaultDescription(ILetterDescriptionCreator letterDescriptionCreator,
            IUnformalDocFlowTypes unformalDocFlowTypes)
        {
            _unformalDocFlowTypes = unformalDocFlowTypes;
            _letterDescriptionCreator = letterDescriptionCreator;
        }

        /// <inheritdoc />
        public virtual async Task<string> GetDescriptionAsync(DirectionInfo direction,
            TransactionType transactionType,
            Dictionary mainDocDictionary,
            IList<IDocumentWithContent> documents)
        {
            var docFlowType = transactionType.GetDocFlowType();
            var department = transactionType.GetDepartmentType();
            // Only flows listed as unformal get a composed subject; for all others the report name
            // flag is returned as is, and the documents are never inspected.
            if (!_unformalDocFlowTypes.IsUnformalDocFlowType(docFlowType))
            {
                return mainDocDictionary.FirstOrDefaultTx(MkFlagsConst.ReportName);
            }

            string subject = await FindSubject(transactionType, documents);

            // Example: an outgoing flow with subject "Запрос" becomes "Письмо в <department name>:
            // Запрос"; incoming subjects are returned unchanged.
            if (docFlowType.IsOut && !string.IsNullOrEmpty(subject))
            {
                subject = $"Письмо в {department.Name}: {subject}";
            }

            // Reached when the document list was null or empty, or when the creator gave no
            // subject; the text is "Письмо в" for outgoing flows or "Письмо из" for incoming ones,
            // followed by the department name.
            if (string.IsNullOrEmpty(subject))
            {
                subject = $"Письмо {(docFlowType.IsOut ? "в" : "из")} {department.Name}";
            }

            return subject;
        }

        private async Task<string> FindSubject(TransactionType transactionType, IList<IDocumentWithContent> documents)
        {
            if (documents == null || !documents.Any())
            {
                return string.Empty;
            }

            // A null description and a null subject both collapse to an empty string, so the
            // caller needs only one emptiness check.
            string subject = (await _letterDescriptionCreator.GetLetterDescription(transactionType, documents))?.Subject;

            return string.IsNullOrEmpty(subject) ? string.Empty : subject;
        }
    }
}
