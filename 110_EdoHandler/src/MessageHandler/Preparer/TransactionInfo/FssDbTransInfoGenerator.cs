using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Models.DocFlowTrans;
using EdoHandler.Regulations.Interfaces.Excluders;
using EdoHandler.Regulations.Interfaces.Handlers.MkResult;
using EdoHandler.Regulations.Models.DbTransAdapterInfo;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Xml;
using DocFlow = ZalneTro.Departments.FSS.DocFlow;
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentErrorHandlers;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DocumentsProcessor;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.FssMessageProcessor;
using EdoHandler.MessageHandler.Models.DocumentPraparer;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using ZalneTro.Abstractions.TypeIds;

namespace EdoHandler.MessageHandler.Preparer.TransactionInfo
{
    /// <summary>
    ///  Генератор информации о транзакции для архива
    ///  Департамент - ФСС
    /// </summary>
    internal class FssDbTransInfoGenerator : DbTransInfoGeneratorBase
    {
        private readonly IDescriptionCreatorFactory _descriptionCreatorFactory;
        private readonly IFssMessageProcessor _messageProcessor;

        /// <summary>
        /// Notification document types that carry a packed message. A first transaction containing
        /// any of them gets the request UUID and requirement id. Only membership is checked, so the
        /// order of this list has no effect.
        /// </summary>
        private readonly DocumentType[] _tc300DocumentsNotification =
        {
            ///<summary>Акт камеральной проверки для доставки работнику(-am)</summary>
            DocFlow.Notification.DocumentType.SettlementsCertificate,
            ///<summary>Акт камеральной проверки страхователя(при наличии нарушений)</summary>
            DocFlow.Notification.DocumentType.ActDeskAudit,
            ///<summary>Решение о привлечении страхователя к ответственности за совершение правонарушения по итогам камеральной проверки</summary>
            DocFlow.Notification.DocumentType.DecisionBringingResponsibilityDeskAudit,
            ///<summary>Отказ о привлечении страхователя к ответственности за совершение правонарушения по итогам камеральной проверки</summary>
            DocFlow.Notification.DocumentType.RefusalBringingResponsibilityDeskAudit,
            ///<summary>Требование о предоставлении страхователем документов, необходимых для назначения и выплаты страхового обеспечения по обязательному социальному страхованию от несчастных случаев на производстве и профессиональных заболеваний по итогам камеральной проверки страхователя</summary>
            DocFlow.Notification.DocumentType.RequirementDocumentsDeskAudit,
            ///<summary>Решение о возмещении страхователем расходов, сумм пособий и иных выплат, произведенных застрахованному(им)</summary>
            DocFlow.Notification.DocumentType.DecisionReimbursementDeskAudit,
            ///<summary>Акт выездной проверки страхователя(при наличии нарушений)</summary>
            DocFlow.Notification.DocumentType.ActOnSiteInspection,
            ///<summary>Решение о привлечении страхователя к ответственности за совершение правонарушения по итогам выездной проверки</summary>
            DocFlow.Notification.DocumentType.DecisionBringingResponsibilityOnSiteInspection,
            ///<summary>Отказ о привлечении страхователя к ответственности за совершение правонарушения по итогам выездной проверки</summary>
            DocFlow.Notification.DocumentType.RefusalBringingResponsibilityOnSiteInspection,
            ///<summary>Требование о предоставлении страхователем документов, необходимых для назначения и выплаты страхового обеспечения по обязательному социальному страхованию от несчастных случаев на производстве и профессиональных заболеваний по итогам выездной проверки страхователя</summary>
            DocFlow.Notification.DocumentType.RequirementDocumentsOnSiteInspection,
            ///<summary>Решение о возмещении страхователем расходов, сумм пособий и иных выплат, произведенных застрахованному(им) по итогам выездной проверки</summary>
            DocFlow.Notification.DocumentType.DecisionReimbursementOnSiteInspection,
            ///<summary>Решение о привлечении страхователя к ответственности за совершение правонарушения (по факту выявленных нарушений с применением штрафов) (взыскании задолженности по страховым взносам, пеней и штрафов за счет денежных средств)</summary>
            DocFlow.Notification.DocumentType.ClaimPaymentArrears,
            ///<summary>Решение о привлечении страхователя к ответственности за совершение правонарушения без применения штрафов (по факту выявленных нарушений)</summary>
            DocFlow.Notification.DocumentType.DecisionPunishment,
            ///<summary>Решение о взыскании расходов и иных выплат, произведенных застрахованному</summary>
            DocFlow.Notification.DocumentType.ClaimReimbursement
        };

        public FssDbTransInfoGenerator(
            ISignInfoPreparer signInfoPreparer,
            IExcludedDocsTypeForOperations excludedDocsTypeForOperations,
            IXmlWithCacheSerializer xmlWithCacheSerializer, ILetterDescriptionCreator letterDescriptionCreator,
            IUnformalDocFlowTypes unformalDocFlowTypes,
            IDocumentErrorHandlerFactory documentErrorHandlerFactory,
            IDescriptionCreatorFactory descriptionCreatorFactory,
            ITransactionDocumentsContentReplaceService transactionDocumentsContentReplaceService,
            IFssMessageProcessor messageProcessor)
            : base(signInfoPreparer, excludedDocsTypeForOperations, xmlWithCacheSerializer, letterDescriptionCreator,
                unformalDocFlowTypes, documentErrorHandlerFactory, transactionDocumentsContentReplaceService)
        {
            _descriptionCreatorFactory = descriptionCreatorFactory;
            _messageProcessor = messageProcessor;
        }

        /// <summary>
        /// Builds the archive transaction info for the fund. Fields specific to the fund are filled
        /// only when the documents of the transaction call for them.
        /// </summary>
        public override async Task<DocFlowTransInfo> GenerateTransCommonInfoAsync(DbTransInfo dbTransInfo,
            IMkResultAdapter mkResultAdapter,
            IList<IDocumentWithContent> documents)
        {
            // Only TransactionInfo is carried over from the base result. Any other fields the base
            // fills are not copied into the returned object.
            var transInfo = await base.GenerateTransCommonInfoAsync(dbTransInfo, mkResultAdapter, documents);
            // ReestrNumber is set only when a PayoutStatusRequest is among the documents. It is
            // read from the main document dictionary under ResiveId; otherwise it stays null.
            var resObject = new FssDocFlowTransInfo
            {
                TransactionInfo = transInfo.TransactionInfo,
                ReestrNumber = documents.Select(r => r.DocumentType).Contains(DocFlow.Subscription.DocumentType.PayoutStatusRequest)
                    ? mkResultAdapter.MainDocumentDictionary.FirstOrDefaultTx(MkFlagsConst.ResiveId)
                    : null
            };

            // Request identifiers belong only to the first transaction of a flow. Later
            // transactions return with UuidRequest and IdRequirement unset.
            if (!dbTransInfo.TransactionType.IsFirstTransaction)
                return resObject;

            // Picks the first matching document in transaction order. If several listed
            // notifications are present, only that first one is unpacked.
            var firstDocumentGKUVFSS = documents.FirstOrDefault(x =>
                _tc300DocumentsNotification.Contains(x.DocumentType));

            if (firstDocumentGKUVFSS == null)
                return resObject;

            // Unpacking happens only after a match, so transactions without these notifications
            // never reach the message processor.
            var messageObject = await _messageProcessor.UnpackFromMessage(firstDocumentGKUVFSS);

            resObject.UuidRequest = messageObject.Uuid;
            // This is read from MainDictionary, the transaction-level dictionary, not from
            // MainDocumentDictionary, which is used for ReestrNumber.
            resObject.IdRequirement = mkResultAdapter.MainDictionary.FirstOrDefaultTx(MkFlagsConst.IdMessage);

            return resObject;
        }

        /// <summary>
        /// Answer containers keep only the common TransactionInfo. The fund-specific fields are
        /// left unset.
        /// </summary>
        protected override async Task<DocFlowTransInfo> GenerateAnswerDocFlowTransInfoAsync(IContainer container)
        {
            var commonTransInfo = await base.GenerateAnswerDocFlowTransInfoAsync(container);
            return new FssDocFlowTransInfo()
            {
                TransactionInfo = commonTransInfo.TransactionInfo
            };
        }

        /// <summary>
        /// The description creator is chosen by the department of the transaction type. A non-empty
        /// description replaces the display name from the base; a null or empty one keeps the base
        /// name.
        /// </summary>
        protected override async Task<DocumentInfo> GenerateDocInfoWithName(Dictionary dictionary,
            IDocumentWithContent document, TransactionType transType, string displayName)
        {
            var descrCreator = _descriptionCreatorFactory.GetDescriptionCreator(transType.GetDepartmentType());
            var documentDescription = await descrCreator.CreateDescription(transType, dictionary, document);
            var baseResult = await base.GenerateDocInfoWithName(dictionary, document, transType, displayName);
            if (!string.IsNullOrEmpty(documentDescription))
                baseResult.DisplayName = documentDescription;
            return baseResult;
        }
    }
}
