/*
 * Serves as the default, overridable creator of a letter description from a transaction type, a
 * document dictionary and attached documents. Formal document flows yield the report name from the
 * dictionary. Unformal flows get a subject composed from the documents by the letter description
 * creator, with department wording for outgoing letters and a generic fallback otherwise. The
 * single-document overload wraps its document in a list and delegates to the list overload.
 * FindGetSubject is protected virtual, so derived creators can change how the subject is found.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Extensions.Regulations;
using MK.ResultAdapter;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using MkFlagsConst = MK.ResultAdapter.Const.MkFlagsConst;

namespace EdoHandler.MessageHandler.Preparer.Description
{
    /// <inheritdoc />
    internal class DescriptionCreatorBase : IDescriptionCreator
    {
        /// <summary>
        /// Protected so derived creators can reuse the same dependencies.
        /// </summary>
        protected readonly ILetterDescriptionCreator LetterDescriptionCreator;
        protected readonly IUnformalDocFlowTypes UnformalDocFlowTypes;

        public DescriptionCreatorBase(ILetterDescriptionCreator letterDescriptionCreator,
            IUnformalDocFlowTypes unformalDocFlowTypes)
        {
            UnformalDocFlowTypes = unformalDocFlowTypes;
            LetterDescriptionCreator = letterDescriptionCreator;
        }

        /// <inheritdoc />
        public virtual async Task<string> CreateDescription(TransactionType transactionType,
            Dictionary dictionary,
            IList<IDocumentWithContent> documents,
            string defaultValue = null)
        {
            DocFlowType docFlowType = transactionType.GetDocFlowType();
            // Non-unformal flows stop here with the dictionary's report name, without looking at
            // the documents.
            if (!UnformalDocFlowTypes.IsUnformalDocFlowType(docFlowType))
            {
                return dictionary.FirstOrDefaultTx(MkFlagsConst.ReportName);
            }

            string subject = await FindGetSubject(transactionType, documents);

            if (docFlowType.IsOut && !string.IsNullOrEmpty(subject))
            {
                // The department is taken from the doc flow type; for example, an outgoing subject
                // "X" becomes "Письмо в <department>: X".
                subject = $"Письмо в {docFlowType.GetDepartmentType().Name}: {subject}";
            }

            if (string.IsNullOrEmpty(subject))
            {
                subject = $"Письмо {(docFlowType.IsOut ? "в" : "из")} {docFlowType.GetDepartmentType().Name}";
            }

            return subject;
        }

        /// <inheritdoc />
        public virtual async Task<string> CreateDescription(TransactionType transactionType,
            Dictionary dictionary,
            IDocumentWithContent document,
            string defaultValue = null)
        {
            // Wrapping the document in a list keeps all subject logic in the list overload,
            // including any override of it. A null document gives a one-element list holding null,
            // not an empty list, so the empty-list shortcut does not apply.
            return await CreateDescription(transactionType, dictionary,
                new List<IDocumentWithContent> {document},
                defaultValue);
        }

        protected virtual async Task<string> FindGetSubject(TransactionType transactionType,
            IList<IDocumentWithContent> documents)
        {
            // With no documents the empty result makes the caller fall back to the generic letter
            // text.
            if (documents == null || documents.Count == 0) return string.Empty;
            var subject = (await LetterDescriptionCreator.GetLetterDescription(transactionType, documents))?.Subject;
            return string.IsNullOrEmpty(subject) ? string.Empty : subject;
        }
    }
}
