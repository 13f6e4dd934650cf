/*
 * Releases the content streams of a package's documents once they are no longer needed, unless the
 * transaction type is in a fixed exclusion set. For every other type, each document's content is
 * disposed asynchronously in turn. The reference is then cleared and the compression flag reset,
 * so later code sees the document as holding no content.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Managers;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ConfirmationOfTheMainEconomicActivity = ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity;
using MessageRequest = ZalneTro.Departments.FSS.DocFlow.MessageRequest;
using Subscription = ZalneTro.Departments.FSS.DocFlow.Subscription;
using LetterAgencyFSGS = ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS;
using Report = ZalneTro.Departments.CYROVEL.DocFlow.Report;


namespace EdoHandler.MessageHandler.Preparer.Managers
{
    /// <inheritdoc />
    internal class DocumentContentDisposeManager : IDocumentContentDisposeManager
    {
        /// <summary>
        /// Transaction types whose documents keep their content; any type in this set makes
        /// DisposeContentAsync return without touching a single document.
        /// </summary>
        private readonly ISet<TransactionType> _notSupportedTransactions =
            new HashSet<TransactionType>
            {
                LetterAgencyFSGS.TransactionType.Notice,
                Report.TransactionType.ProtocolNotice,
                MessageRequest.TransactionType.SignedMessageRequestFSS,
                ConfirmationOfTheMainEconomicActivity.TransactionType.DownloadQuittanceConfirmation,
                ConfirmationOfTheMainEconomicActivity.TransactionType.RequestResult,
                Subscription.TransactionType.ReadingConfirmation
            };

        /// <inheritdoc />
        public async Task DisposeContentAsync(TransactionType transactionType,
            IList<IDocumentWithContent> documents)
        {
            if (_notSupportedTransactions.Contains(transactionType))
                return;

            foreach (var document in documents)
            {
                // Each document must still hold content here, since Content is dereferenced
                // without a null check; a second call on an already emptied list fails at its
                // first document.
                await document.Content.DisposeAsync();
                document.Content = null;
                document.IsDocCompress = false;
            }
        }
    }
}
