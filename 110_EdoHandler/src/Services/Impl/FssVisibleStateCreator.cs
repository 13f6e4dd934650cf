/*
 * Turns an incoming document type, and for some types a status value from the parsed message, into
 * the visible state and status text of a doc flow. The constructor builds a table from document
 * type to handler, and GetVisibleStateDescription finds the handler for a type and passes it the
 * dictionary, the transaction type, the code of the flow's main document type and the flow's
 * current state. Most handlers return a fixed pair. Others read a status with FirstOrDefaultTx and
 * map it with a switch, returning null when no description can be produced. The handler for the
 * settlements certificate also updates stored doc flows in the same group before returning.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Enums;
using Db.Interfaces.MainDb.Base;
using EdoHandler.Services.Interfaces;
using EdoHandler.Services.Models;
using Microsoft.Extensions.Logging;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Extensions.Regulations;

namespace EdoHandler.Services.Impl
{
    using Fss = ZalneTro.Departments.FSS.DocFlow;

    /// <summary>
    /// Doc flow state creator for the Fss doc flow entity. All handlers share one delegate
    /// signature, so each takes all four arguments even when it uses none of them.
    /// </summary>
    public class FssVisibleStateCreator: IVisibleStateCreator<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow>
    {
        private readonly ILogger<FssVisibleStateCreator> _logger;
        
        /// <summary>
        /// Словарь документов по типам
        /// </summary>
        private readonly Dictionary< DocumentType, Func< OnlineMK.Models.Out.Dict.Dictionary, TransactionType,int , DocFlowState, Task<VisibleStateDescription>>> _documents;

        /// <summary>
        /// Main document types, compared by GetCode, for which ReadingConfirmation reports that no
        /// answer is required. The array holds eleven types in three groups: four desk audit types,
        /// four on-site inspection types and three claim or decision types.
        /// </summary>
        private readonly DocumentType[] _tc300Documents = new DocumentType[]
        {
            //СП. ТРЕБОВАНИЕ. КД. ИНФОРМИРОВАНИЕ
            Fss.Notification.DocumentType.ActDeskAudit,
            Fss.Notification.DocumentType.DecisionBringingResponsibilityDeskAudit,
            Fss.Notification.DocumentType.RefusalBringingResponsibilityDeskAudit,
            Fss.Notification.DocumentType.DecisionReimbursementDeskAudit,

            //СП. ТРЕБОВАНИЕ. ВВП. ИНФОРМИРОВАНИЕ
            Fss.Notification.DocumentType.ActOnSiteInspection,
            Fss.Notification.DocumentType.DecisionBringingResponsibilityOnSiteInspection,
            Fss.Notification.DocumentType.RefusalBringingResponsibilityOnSiteInspection,
            Fss.Notification.DocumentType.DecisionReimbursementOnSiteInspection,

            //ПРЕТЕНЗИЯ
            Fss.Notification.DocumentType.ClaimPaymentArrears,
            Fss.Notification.DocumentType.DecisionPunishment,
            Fss.Notification.DocumentType.ClaimReimbursement
        };
        /// <summary>
        /// Repository of Fss doc flows. Only SettlementsCertificate uses it, to find and update the
        /// doc flows of one group.
        /// </summary>
        private readonly IDocFlowsRepo<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> _docFlowRepo;

        /// <summary>
        /// Stores the dependencies and fills the dispatch table. The handlers are instance methods,
        /// so the table can only be built here, once the object exists.
        /// </summary>
        public FssVisibleStateCreator(
            ILogger<FssVisibleStateCreator> logger,
            IDocFlowsRepo<Db.Interfaces.Entities.MainDb.DocFlows.Fss.FssDocFlow> docFlowRepo
            )
        {
            _logger = logger;
            _docFlowRepo = docFlowRepo;
            
            // One entry per supported document type. The collection initializer calls Add, so a
            // repeated key throws ArgumentException and the constructor fails. A type left out of
            // the table is treated as unsupported by GetVisibleStateDescription. Two handlers,
            // ResponseToTreb and NotificationAcceptance, each serve both a desk audit type and an
            // on-site inspection type.
            _documents = new Dictionary< DocumentType, Func< OnlineMK.Models.Out.Dict.Dictionary, TransactionType,int , DocFlowState, Task<VisibleStateDescription>>>()
            {
                {Fss.RequestSickLeave.DocumentType.RequestELN, RequestEln},
                {Fss.RequestSickLeave.DocumentType.ResultOfRequestELN, ResultOfRequestELN},
                
                {Fss.SickLeave.DocumentType.InsurerInformationELN, InsurerInformationEln},
                {Fss.SickLeave.DocumentType.ResultOfAcceptanceInformation, ResultOfAcceptanceInformation},
                
                {Fss.Notification.DocumentType.NotificationChangeEln, NotificationChangeEln},
                {Fss.Notification.DocumentType.NotificationStatusPayment, NotificationStatusPayment},
                {Fss.Notification.DocumentType.RequestCheckData, RequestCheckData},
                {Fss.Notification.DocumentType.InformationDataInconformity, InformationDataInconformity},
                {Fss.Notification.DocumentType.ReadingConfirmation, ReadingConfirmation},

                {Fss.Subscription.DocumentType.InformationAboutInsured, InformationAboutInsured},
                {Fss.Subscription.DocumentType.InformationAboutLifeEvents, InformationAboutLifeEvents},
                {Fss.Subscription.DocumentType.NoticeOfTerminationOfCareLeave, NoticeOfTerminationOfCareLeave},
                {Fss.Subscription.DocumentType.ResponseRequestCheck, ResponseRequestCheck},
                {Fss.Subscription.DocumentType.PayoutStatusRequest, PayoutStatusRequest},
                {Fss.Subscription.DocumentType.PayoutStatus, PayoutStatus},
                {Fss.Subscription.DocumentType.ResultOfRegistrationInformation, ResultOfRegistrationInformation},
                {Fss.Subscription.DocumentType.ResultProcessingReplyToCheckRequest, ResultProcessingReplyToCheckRequest},
                {Fss.Subscription.DocumentType.ResultProcessingInfoLifeEvent, ResultProcessingInfoLifeEvent},
                {Fss.Subscription.DocumentType.ProcessingResultNoticeOfTerminationOfCareLeave,
                    ProcessingResultNoticeOfTerminationOfCareLeave},
                {Fss.ErrorPackageHandling.DocumentType.ErrorDescription, ErrorDescription},


                {Fss.Notification.DocumentType.SettlementsCertificate, SettlementsCertificate},
                {Fss.Subscription.DocumentType.ApplicationCertificateSettlements, ApplicationCertificateSettlements},
                {Fss.Subscription.DocumentType.ResultRegistrationAppCertificateSettlements, ResultRegistrationAppCertificateSettlements},

                {Fss.Subscription.DocumentType.ProcessingMessageErrors, ProcessingMessageErrors},
                
                {Fss.Subscription.DocumentType.ResponseToRequestDeskAudit, ResponseToTreb},
                {Fss.Subscription.DocumentType.ResponseToRequestOnSiteInspection, ResponseToTreb},
                
                { Fss.Subscription.DocumentType.NotificationAcceptanceDeskAudit, NotificationAcceptance },
                { Fss.Subscription.DocumentType.NotificationAcceptanceOnSiteInspection, NotificationAcceptance },
                { Fss.Subscription.DocumentType.SalaryInformationRequest, SalaryRequest},
                { Fss.Subscription.DocumentType.ResultOfSalaryInformationRequest, SalaryRequestAcceptance}
            };
        }

        /// <summary>
        /// Entry point. Picks the handler by documentType and returns its result unchanged. That
        /// result can be null, either because the type is missing from the table or because the
        /// handler declined to produce a description.
        /// </summary>
        public async Task<VisibleStateDescription> GetVisibleStateDescription(OnlineMK.Models.Out.Dict.Dictionary dictionary, DocumentType documentType, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            // An unknown type does not throw. It logs a warning that omits the type itself and
            // returns null.
            if(_documents.ContainsKey(documentType))
            {
                // The handler runs asynchronously, and any exception it throws reaches the caller
                // through this await.
                return await _documents[documentType](dictionary, transactionType, docFlowMainDocumentType, docFlowCurrentState);
            }
            _logger.LogWarning("Тип документа не поддерживается");
            return null;
        }

        /// <summary>
        /// Always reports an error, whatever the arguments.
        /// </summary>
        private async Task<VisibleStateDescription> ProcessingMessageErrors(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.Error, "Обнаружены ошибки");
        }

        /// <summary>
        /// Serves both ResponseToRequestDeskAudit and ResponseToRequestOnSiteInspection and always
        /// reports the document as sent.
        /// </summary>
        private async Task<VisibleStateDescription> ResponseToTreb(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Отправлено");
        }


        /// <summary>
        /// Serves both acceptance notification types. The result depends only on the flow's current
        /// state. Success maps to Success, Error maps to Error, and every other state, including
        /// states not listed here, maps to SuccessWithWarning with the partial-acceptance text.
        /// </summary>
        private async Task<VisibleStateDescription> NotificationAcceptance(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return docFlowCurrentState switch
            {
                DocFlowState.Success => new VisibleStateDescription(DocFlowVisibleState.Success, "Принят"),
                DocFlowState.Error => new VisibleStateDescription(DocFlowVisibleState.Error, "Не принят"),
                _ => new VisibleStateDescription(DocFlowVisibleState.SuccessWithWarning, "Частично принят")
            };
        }

        /// <summary>
        /// Always reports that the application was taken into work, as a Success.
        /// </summary>
        private async Task<VisibleStateDescription> ResultRegistrationAppCertificateSettlements(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.Success, "Принято в работу");
        }

        /// <summary>
        /// Always reports SentSuccessfully, with the same text as the other outgoing documents.
        /// </summary>
        private async Task<VisibleStateDescription> ApplicationCertificateSettlements(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Отправлено");
        }

        /// <summary>
        /// Besides returning its own state, this handler closes the related doc flows. It takes the
        /// IdMessage value from the dictionary and loads every doc flow whose GroupGuid equals it
        /// and whose DocFlowType is 6. Each one gets the completed text and the Success visible
        /// state. For example, two matches lead to two separate UpdateAsync calls, made one after
        /// another. The returned description is Success with the received text, whether or not any
        /// flow matched.
        /// </summary>
        private async Task<VisibleStateDescription> SettlementsCertificate(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            var idMessage = dictionary.FirstOrDefaultTx(MkFlagsConst.IdMessage);
            var items = await _docFlowRepo.FindAllByWhereAsync(x => x.GroupGuid == idMessage && x.DocFlowType == 6);
            // Covers both a null and an empty result from the repository. In either case no update
            // is made and the handler still returns Success.
            if(items != null && items.Any())
            {
                // Updates are awaited one at a time. If one fails, the exception stops the loop,
                // the flows already updated stay changed and no description is returned.
                foreach (var item in items)
                {
                    item.DocFlowStateDescription = "Завершено";
                    item.DocFlowVisibleState = DocFlowVisibleState.Success;
                    await _docFlowRepo.UpdateAsync(item);
                }
            }

            return new VisibleStateDescription(DocFlowVisibleState.Success, "Получено");
        }

        
        /// <summary>
        /// Produces a description only when the flow's main document type code equals the GetCode
        /// of one of the eleven types in _tc300Documents. Such a match yields Success with the
        /// no-answer-required text. Any other code returns null, so reading confirmations for other
        /// main documents get no description here.
        /// </summary>
        private async Task<VisibleStateDescription> ReadingConfirmation(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            if (_tc300Documents.Any(x => x.GetCode() == docFlowMainDocumentType))
                return new VisibleStateDescription(DocFlowVisibleState.Success, "Не требует ответа");

            return null;
        }

        /// <summary>
        /// Always reports an error for the error description document.
        /// </summary>
        private async Task<VisibleStateDescription> ErrorDescription(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.Error, "Ошибка");
        }

        /// <summary>
        /// Always reports SentSuccessfully for the outgoing request.
        /// </summary>
        private async Task<VisibleStateDescription> RequestEln(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Запрошен ЭЛН");
        }

        /// <summary>
        /// Returns null unless the transaction type is the ResultOfRequestELN transaction of the
        /// RequestSickLeave namespace. Otherwise it reads the State value and compares it exactly
        /// and case-sensitively: "noerror" gives SentSuccessfully and "error" gives Error. Anything
        /// else, including a missing value, falls to the discard arm and gives an Error with the
        /// unknown-status text.
        /// </summary>
        private async Task<VisibleStateDescription> ResultOfRequestELN(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            if (transactionType != Fss.RequestSickLeave.TransactionType.ResultOfRequestELN)
                return null;

            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.State);
            _logger.LogInformation($"Получен статус от МК по документу ResultOfRequestELN {status}");
            return status switch
            {
                "noerror" => new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Получен ЭЛН"),
                "error" => new VisibleStateDescription(DocFlowVisibleState.Error, "Не получен ЭЛН"),
                _ => new VisibleStateDescription(DocFlowVisibleState.Error, "Неизвестный статус")
            };
        }


        /// <summary>
        /// Always reports the register as sent.
        /// </summary>
        private async Task<VisibleStateDescription> InsurerInformationEln(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Реестр отправлен");
        }

        /// <summary>
        /// Same guard and status key as ResultOfRequestELN, but for the
        /// ResultOfAcceptanceInformation transaction of the SickLeave namespace. It adds a
        /// "warning" status that maps to SuccessWithWarning. "noerror" maps to Success here, not
        /// SentSuccessfully. Unmatched or missing values give an Error with the unknown-status
        /// text.
        /// </summary>
        private async Task<VisibleStateDescription> ResultOfAcceptanceInformation(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            if (transactionType != ZalneTro.Departments.FSS.DocFlow.SickLeave.TransactionType.ResultOfAcceptanceInformation)
                return null;

            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.State);
            _logger.LogInformation($"Получен статус от МК по документу ResultOfAcceptanceInformation {status}");
            switch (status)
            {
                case "noerror":
                    return new VisibleStateDescription(DocFlowVisibleState.Success, "Реестр принят");
                case "warning":
                    return new VisibleStateDescription(DocFlowVisibleState.SuccessWithWarning, "Реестр принят с предупреждением");
                case "error":
                    return new VisibleStateDescription(DocFlowVisibleState.Error, "Реестр не принят");

                default:
                    return new VisibleStateDescription(DocFlowVisibleState.Error, "Неизвестный статус");
            }
        }

        /// <summary>
        /// Reads the NotificationChangeEln value and needs it to parse as an int. A missing, empty
        /// or non-numeric value returns null. A number outside the listed codes returns an Error
        /// with the unknown-status text. For example, "30" gives SentSuccessfully, "90" gives
        /// SuccessWithWarning, "15" gives Error and "abc" gives null.
        /// </summary>
        private async Task<VisibleStateDescription> NotificationChangeEln(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.NotificationChangeEln);
            _logger.LogInformation($"Получен статус от МК по документу NotificationChangeEln {status}");
            // int.TryParse uses the default integer style here, so surrounding whitespace and a
            // leading sign are accepted: " 30 " parses as 30.
            if (!string.IsNullOrEmpty(status) && int.TryParse(status, out var statusInt))
            {
                switch (statusInt)
                {
                    case 10:
                        return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Больничный открыт");
                    case 20:
                        return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Больничный продлен");
                    case 30:
                        return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Больничный закрыт");
                    case 40:
                        return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Больничный на экспертизе");
                    case 50:
                        return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Больничный дополнен");
                    case 90:
                        return new VisibleStateDescription(DocFlowVisibleState.SuccessWithWarning, "Больничный аннулирован");

                    default:
                        return new VisibleStateDescription(DocFlowVisibleState.Error, "Неизвестный статус");
                }
            }
            return null;
           
        }

        /// <summary>
        /// Numeric payment status from the NotificationStatusPayment key. Codes 1 and 2 map to
        /// SentSuccessfully, 3 to Success, and 4 and 5 to SuccessWithWarning. Other numbers give
        /// Error, and unparseable or missing values return null.
        /// </summary>
        private async Task<VisibleStateDescription> NotificationStatusPayment(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.NotificationStatusPayment);
            _logger.LogInformation($"Получен статус от МК по документу NotificationStatusPayment {status}");
            if (!string.IsNullOrEmpty(status) && int.TryParse(status, out var statusInt))
            {
                switch (statusInt)
                {
                    case 1:
                        return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Выплата: соцстрах получил информацию");
                    case 2:
                        return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Выплата: передан документ на оплату");
                    case 3:
                        return new VisibleStateDescription(DocFlowVisibleState.Success, "Выплата произведена");
                    case 4:
                        return new VisibleStateDescription(DocFlowVisibleState.SuccessWithWarning, "Выплата не прошла");
                    case 5:
                        return new VisibleStateDescription(DocFlowVisibleState.SuccessWithWarning, "Выплата: не хватает данных");

                    default:
                        return new VisibleStateDescription(DocFlowVisibleState.Error, "Неизвестный статус");
                }
            }
            return null;
        }

        /// <summary>
        /// Always SuccessWithWarning, so an incoming request for data is shown differently from a
        /// plain success.
        /// </summary>
        private async Task<VisibleStateDescription> RequestCheckData(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SuccessWithWarning, "Запрос сведений");
        }

        /// <summary>
        /// Always reports Success with the received text.
        /// </summary>
        private async Task<VisibleStateDescription> InformationDataInconformity(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.Success, "Получено");
        }

        /// <summary>
        /// Always SentSuccessfully, the same result as InformationAboutLifeEvents and
        /// NoticeOfTerminationOfCareLeave.
        /// </summary>
        private async Task<VisibleStateDescription> InformationAboutInsured(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Отправлено");
        }

        private async Task<VisibleStateDescription> InformationAboutLifeEvents(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Отправлено");
        }

        private async Task<VisibleStateDescription> NoticeOfTerminationOfCareLeave(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Отправлено");
        }

        /// <summary>
        /// Always reports the reply to the check request as sent.
        /// </summary>
        private async Task<VisibleStateDescription> ResponseRequestCheck(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Ответ на запрос отправлен");
        }

        /// <summary>
        /// Always reports that the payout status was requested, as SentSuccessfully.
        /// </summary>
        private async Task<VisibleStateDescription> PayoutStatusRequest(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Запросили статус выплаты");
        }

        /// <summary>
        /// Reads the PayoutStatus key but uses the same code table as NotificationStatusPayment,
        /// case by case: 1 and 2 give SentSuccessfully, 3 gives Success, 4 and 5 give
        /// SuccessWithWarning, other numbers give Error, and unparseable values give null.
        /// </summary>
        private async Task<VisibleStateDescription> PayoutStatus(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.PayoutStatus);
            _logger.LogInformation($"Получен статус от МК по документу PayoutStatus {status}");
            if (!string.IsNullOrEmpty(status) && int.TryParse(status, out var statusInt))
            {
                switch (statusInt)
                {
                    case 1:
                        return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Выплата: соцстрах получил информацию");
                    case 2:
                        return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Выплата: передан документ на оплату");
                    case 3:
                        return new VisibleStateDescription(DocFlowVisibleState.Success, "Выплата произведена");
                    case 4:
                        return new VisibleStateDescription(DocFlowVisibleState.SuccessWithWarning, "Выплата не прошла");
                    case 5:
                        return new VisibleStateDescription(DocFlowVisibleState.SuccessWithWarning, "Выплата: не хватает данных");

                    default:
                        return new VisibleStateDescription(DocFlowVisibleState.Error, "Неизвестный статус");
                }
            }
            return null;
        }

        /// <summary>
        /// Reads ResultStatus as text. Only the exact upper-case values "ERROR" and "PROCESSED"
        /// produce a description. Every other value, including a missing one, returns null rather
        /// than an unknown-status error, which differs from ResultOfRequestELN.
        /// </summary>
        private async Task<VisibleStateDescription> ResultOfRegistrationInformation(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.ResultStatus);
            return status switch
            {
                "ERROR" => new VisibleStateDescription(DocFlowVisibleState.Error, "Не принято"),
                "PROCESSED" => new VisibleStateDescription(DocFlowVisibleState.Success, "Принято"),
                _=> null
            };
        }

        /// <summary>
        /// Same ResultStatus mapping as ResultOfRegistrationInformation, with texts about the reply
        /// to the check request. Unmatched values give null.
        /// </summary>
        private async Task<VisibleStateDescription> ResultProcessingReplyToCheckRequest(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.ResultStatus);
            return status switch
            {
                "ERROR" => new VisibleStateDescription(DocFlowVisibleState.Error, "Ответ на запрос не принят"),
                "PROCESSED" => new VisibleStateDescription(DocFlowVisibleState.Success, "Ответ на запрос принят"),
                _ => null
            };
        }

        /// <summary>
        /// Same ResultStatus mapping and texts as ResultOfRegistrationInformation, applied to the
        /// life event processing result.
        /// </summary>
        private async Task<VisibleStateDescription> ResultProcessingInfoLifeEvent(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.ResultStatus);
            return status switch
            {
                "ERROR" => new VisibleStateDescription(DocFlowVisibleState.Error, "Не принято"),
                "PROCESSED" => new VisibleStateDescription(DocFlowVisibleState.Success, "Принято"),
                _ => null
            };
        }

        /// <summary>
        /// Reads the same ResultStatus key as the text-based handlers but expects a number. A value
        /// such as "PROCESSED" fails TryParse and returns null. Code 0 gives Error, 1 gives
        /// SuccessWithWarning, 2 gives Success, and any other number gives Error with the
        /// unknown-status text.
        /// </summary>
        private async Task<VisibleStateDescription> ProcessingResultNoticeOfTerminationOfCareLeave(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.ResultStatus);
            _logger.LogInformation($"Получен статус от МК по документу ProcessingResultNoticeOfTerminationOfCareLeave {status}");
            if (!string.IsNullOrEmpty(status) && int.TryParse(status, out var statusInt))
            {
                switch(statusInt)
                {
                    case 0:
                        return new VisibleStateDescription(DocFlowVisibleState.Error, "Не принято");
                    case 1:
                        return new VisibleStateDescription(DocFlowVisibleState.SuccessWithWarning, "Принято с ошибками");
                    case 2:
                        return new VisibleStateDescription(DocFlowVisibleState.Success, "Принято");
                    default:
                        return new VisibleStateDescription(DocFlowVisibleState.Error, "Неизвестный статус");
                }
            }
            return null;
        }

        /// <summary>
        /// Result of the salary information request. "ERROR" gives an Error with the rejection text
        /// and "PROCESSED" gives Success with the received text. Any other or missing ResultStatus
        /// value returns null.
        /// </summary>
        private async Task<VisibleStateDescription> SalaryRequestAcceptance(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            var status = dictionary.FirstOrDefaultTx(MkFlagsConst.ResultStatus);
            return status switch
            {
                "ERROR" => new VisibleStateDescription(DocFlowVisibleState.Error, "Запрос отклонен"),
                "PROCESSED" => new VisibleStateDescription(DocFlowVisibleState.Success, "Получено"),
                _ => null
            };
        }

        /// <summary>
        /// Always reports the outgoing salary information request as sent.
        /// </summary>
        private async Task<VisibleStateDescription> SalaryRequest(Dictionary dictionary, TransactionType transactionType, int docFlowMainDocumentType, DocFlowState docFlowCurrentState)
        {
            return new VisibleStateDescription(DocFlowVisibleState.SentSuccessfully, "Отправлено");
        }
    }
}
