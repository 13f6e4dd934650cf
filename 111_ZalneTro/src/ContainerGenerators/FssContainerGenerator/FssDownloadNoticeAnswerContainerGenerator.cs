/*
 * Registers the FSS base answer behaviour under the DownloadNotice transaction. The non-PKCS7
 * signature content of the first incoming document is returned as a document of the same type with
 * content type "unknown".
 */
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.ContainerGenerators.Internal;
using FssReport = ZalneTro.Departments.FSS.DocFlow.Report;

namespace ZalneTro.ContainerGenerators.FssContainerGenerator
{
    /// <inheritdoc cref="IAnswerContainerGeneratorTransaction" />
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class FssDownloadNoticeAnswerContainerGenerator : FssAnswerContainerGeneratorBase
    {
        public override TransactionType SupportTransactionType { get; } = FssReport.TransactionType.DownloadNotice;

        /// <summary>
        /// Only forwards its dependencies to the base constructor.
        /// </summary>
        public FssDownloadNoticeAnswerContainerGenerator(
            IDocumentFactory documentFactory, 
            ITempManager tempManager) : 
            base(documentFactory, tempManager)
        {
        }
    }
}
