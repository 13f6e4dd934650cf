using System.Collections.Generic;
using EdoHandler.Regulations.Enums.Excluder;
using EdoHandler.Regulations.Interfaces.Excluders;
using ZalneTro.Abstractions.Abstract;

namespace EdoHandler.Regulations.Excluders
{
    /// <summary>
    /// Document types that an operation leaves out. The format check gets no fund attachments
    /// (files of any kind; the MK result builder adds empty dictionaries for them afterwards), and
    /// the documents of a stored transaction do not list the letter description of an unformal
    /// letter (its subject and category become the transaction's messages).
    /// </summary>
    internal class ExcludedDocsTypeForOperations : IExcludedDocsTypeForOperations
    {
        private readonly IDictionary<ExcludeOperationType, ISet<DocumentType>> _excludedDocsTypes =
            new Dictionary<ExcludeOperationType, ISet<DocumentType>>
            {
                {
                    ExcludeOperationType.MkBuilder, new HashSet<DocumentType>
                    {
                        ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType.Attachment,
                        ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType.Application
                    }
                },
                {
                    ExcludeOperationType.DbTransInfoGenerator, new HashSet<DocumentType>
                    {
                        ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS.DocumentType.LetterDescription,
                        ZalneTro.Departments.CYROVEL.DocFlow.LetterRespondent.DocumentType.LetterDescription,
                        ZalneTro.Departments.CYROVEL.DocFlow.Mailing.DocumentType.LetterDescription
                    }
                }
            };

        public bool DocTypeExcluded(ExcludeOperationType operationType, DocumentType documentType)
        {
            return _excludedDocsTypes.TryGetValue(operationType, out var documentTypes) &&
                   documentTypes.Contains(documentType);
        }
    }
}
