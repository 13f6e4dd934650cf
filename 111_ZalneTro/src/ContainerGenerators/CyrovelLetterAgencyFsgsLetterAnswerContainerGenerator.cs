/*
 * Answers the Letter transaction of LetterAgencyFsgs with the two receipt notices built by
 * CyrovelAnswerContainerGeneratorBase, using that department's ReceiptNotice and ReceiptNotice2
 * types. OperatorConfirmation and LetterDescription documents are left out of the acknowledgement.
 * An incoming letter is therefore answered only for its other documents, and only those have to
 * pass the encryption and signature checks.
 */
using System.Collections.Generic;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.ContainerGenerators.Internal;
using LetterAgencyFsgs = ZalneTro.Departments.CYROVEL.DocFlow.LetterAgencyFSGS;

namespace ZalneTro.ContainerGenerators
{
    /// <inheritdoc cref="IAnswerContainerGeneratorTransaction" />
    // ReSharper disable once ClassNeverInstantiated.Global
    internal class CyrovelLetterAgencyFsgsLetterAnswerContainerGenerator :
        CyrovelAnswerContainerGeneratorBase
    {
        /// <inheritdoc />
        public override TransactionType SupportTransactionType { get; } = LetterAgencyFsgs.TransactionType.Letter;

        /// <inheritdoc />
        protected override DocumentType NoticeDocType { get; } = LetterAgencyFsgs.DocumentType.ReceiptNotice;

        /// <inheritdoc />
        protected override DocumentType NoticeDocType2 { get; } = LetterAgencyFsgs.DocumentType.ReceiptNotice2;

        /// <inheritdoc />
        protected override IList<DocumentType> ExceptDocTypes { get; } = new List<DocumentType>()
        {
            LetterAgencyFsgs.DocumentType.OperatorConfirmation,
            LetterAgencyFsgs.DocumentType.LetterDescription,
        };

        /// <summary>
        /// Adds no state of its own; every dependency goes straight to the base constructor.
        /// </summary>
        public CyrovelLetterAgencyFsgsLetterAnswerContainerGenerator(
            IContainerFactory containerFactory,
            IDocumentFactory documentFactory,
            ILogger<CyrovelLetterAgencyFsgsLetterAnswerContainerGenerator> logger,
            ITempManager tempManager,
            IXmlWithCacheSerializer xmlWithCacheSerializer) : 
            base(containerFactory, documentFactory, logger, tempManager, xmlWithCacheSerializer)
        {
        }
    }
}
