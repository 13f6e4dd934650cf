/*
 * Answers the Protocol transaction of the Cyrovel Report flow with the two receipt notices built
 * by CyrovelAnswerContainerGeneratorBase, using the Report ReceiptNotice and ReceiptNotice2 types.
 * Only OperatorConfirmation documents are excluded. Every other document must be unencrypted, and
 * those that have content must also be signed, or the answer fails.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.ContainerGenerators.Internal;
using CyrovelReport = ZalneTro.Departments.CYROVEL.DocFlow.Report;

namespace ZalneTro.ContainerGenerators
{
    /// <inheritdoc cref="IAnswerContainerGeneratorTransaction" />
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class CyrovelReportProtocolAnswerContainerGenerator : CyrovelAnswerContainerGeneratorBase
    {
        /// <inheritdoc />
        public override TransactionType SupportTransactionType { get; } = CyrovelReport.TransactionType.Protocol;

        /// <inheritdoc />
        protected override DocumentType NoticeDocType { get; } = CyrovelReport.DocumentType.ReceiptNotice;

        /// <inheritdoc />
        protected override DocumentType NoticeDocType2 { get; } = CyrovelReport.DocumentType.ReceiptNotice2;

        /// <inheritdoc />
        protected override IList<DocumentType> ExceptDocTypes { get; } = new List<DocumentType>()
        {
            CyrovelReport.DocumentType.OperatorConfirmation
        };

        /// <summary>
        /// Only forwards its dependencies to the base constructor.
        /// </summary>
        public CyrovelReportProtocolAnswerContainerGenerator(
            IContainerFactory containerFactory,
            IDocumentFactory documentFactory,
            ILogger<CyrovelReportProtocolAnswerContainerGenerator> logger,
            ITempManager tempManager,
            IXmlWithCacheSerializer xmlWithCacheSerializer) : 
            base(containerFactory, documentFactory, logger, tempManager, xmlWithCacheSerializer)
        {
        }
    }
}
