/*
 * Builds a short Russian caption for a document from the FSS doc-flow namespaces, choosing the
 * wording by the document's type. The constructor fills a map from each supported document type to
 * a private handler. Both CreateDescription overloads look the type up in that map and call the
 * handler with the document type, the transaction type and a dictionary of extracted values. A
 * handler returns fixed text, appends a value read from the dictionary, or turns a code found
 * there into words. Types with no handler fall back to the caller's defaultValue, and all work
 * runs synchronously inside completed tasks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading.Tasks;
using MK.ResultAdapter;
using MK.ResultAdapter.Const;
using OnlineMK.Models.Out.Dict;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ConfirmationDocs = ZalneTro.Departments.FSS.DocFlow.ConfirmationOfTheMainEconomicActivity;
using NotificationDocs = ZalneTro.Departments.FSS.DocFlow.Notification;
using RequestSickLeaveDocs = ZalneTro.Departments.FSS.DocFlow.RequestSickLeave;
using ReportDocs = ZalneTro.Departments.FSS.DocFlow.Report;
using SickLeaveDocs = ZalneTro.Departments.FSS.DocFlow.SickLeave;
using SubscriptionDocs = ZalneTro.Departments.FSS.DocFlow.Subscription;
using EdoHandler.MessageHandler.Interface.Factories.Preparer.Description;

namespace EdoHandler.MessageHandler.Preparer.Description
{
    /// <summary>
    /// Holds no state besides the handler map, which is built once in the constructor and only read
    /// afterwards.
    /// </summary>
    internal class FssDescriptionCreator : IDescriptionCreator
    {
        /// <summary>
        /// Keys come from several doc-flow namespaces. Every handler shares one signature (document
        /// type, transaction type, value dictionary) so they all fit one delegate type, even though
        /// most ignore some or all of the arguments.
        /// </summary>
        private readonly Dictionary<DocumentType, Func<DocumentType, TransactionType, Dictionary, string>> _documents;

        public FssDescriptionCreator()
        {
            // A collection initializer calls Add for each entry, so registering the same document
            // type twice throws ArgumentException when the creator is constructed. A type absent
            // from this map is never captioned by a handler and always gets the caller's default.
            _documents = new Dictionary<DocumentType, Func<DocumentType, TransactionType, Dictionary, string>>
            {
                { ReportDocs.DocumentType.Report, Report },
                { RequestSickLeaveDocs.DocumentType.RequestELN, RequestEln },
                { SickLeaveDocs.DocumentType.InsurerInformationELN, InsurerInformationEln },
                { ConfirmationDocs.DocumentType.RequestPOVED, RequestPOVED },
                { NotificationDocs.DocumentType.NoticeFSS, NoticeFSS },
                { NotificationDocs.DocumentType.NotificationChangeEln, NotificationChangeEln },
                { NotificationDocs.DocumentType.NotificationStatusPayment, NotificationStatusPayment },
                { NotificationDocs.DocumentType.RequestCheckData, RequestCheckData },
                { NotificationDocs.DocumentType.InformationDataInconformity, InformationDataInconformity },
                { SubscriptionDocs.DocumentType.InformationAboutInsured, InformationAboutInsured },
                { SubscriptionDocs.DocumentType.InformationAboutLifeEvents, InformationAboutLifeEvents },
                { SubscriptionDocs.DocumentType.NoticeOfTerminationOfCareLeave, NoticeOfTerminationOfCareLeave },
                { SubscriptionDocs.DocumentType.ResponseRequestCheck, ResponseRequestCheck },
                { SubscriptionDocs.DocumentType.PayoutStatusRequest, PayoutStatusRequest },
                { SubscriptionDocs.DocumentType.SalaryInformationRequest, SalaryInfoRequest },
                { NotificationDocs.DocumentType.NotificationStatusELN, NotificationStatusELN },
                { NotificationDocs.DocumentType.SettlementsCertificate, SettlementsCertificate },

                { NotificationDocs.DocumentType.ActDeskAudit, ActDeskAudit },
                { NotificationDocs.DocumentType.DecisionBringingResponsibilityDeskAudit, DecisionBringingResponsibilityDeskAudit },
                { NotificationDocs.DocumentType.RefusalBringingResponsibilityDeskAudit, RefusalBringingResponsibilityDeskAudit },
                { NotificationDocs.DocumentType.RequirementDocumentsDeskAudit, RequirementDocumentsDeskAudit },
                { NotificationDocs.DocumentType.DecisionReimbursementDeskAudit, DecisionReimbursementDeskAudit },

                { NotificationDocs.DocumentType.ActOnSiteInspection, ActOnSiteInspection },
                { NotificationDocs.DocumentType.DecisionBringingResponsibilityOnSiteInspection, DecisionBringingResponsibilityOnSiteInspection },
                { NotificationDocs.DocumentType.RefusalBringingResponsibilityOnSiteInspection, RefusalBringingResponsibilityOnSiteInspection },
                { NotificationDocs.DocumentType.RequirementDocumentsOnSiteInspection, RequirementDocumentsOnSiteInspection },
                { NotificationDocs.DocumentType.DecisionReimbursementOnSiteInspection, DecisionReimbursementOnSiteInspection },

                { NotificationDocs.DocumentType.ClaimPaymentArrears, ClaimPaymentArrears },
                { NotificationDocs.DocumentType.DecisionPunishment, DecisionPunishment },
                { NotificationDocs.DocumentType.ClaimReimbursement, ClaimReimbursement },

                { SubscriptionDocs.DocumentType.ApplicationCertificateSettlements, ApplicationCertificateSettlements },
                { SubscriptionDocs.DocumentType.ResponseToRequestDeskAudit, ResponseToRequestDeskAudit },
                { SubscriptionDocs.DocumentType.ResponseToRequestOnSiteInspection, ResponseToRequestOnSiteInspection },
                { SubscriptionDocs.DocumentType.NotificationAcceptanceDeskAudit, NotificationAcceptanceDeskAudit },
                { SubscriptionDocs.DocumentType.NotificationAcceptanceOnSiteInspection, NotificationAcceptanceOnSiteInspection },

                { SubscriptionDocs.DocumentType.ProcessingMessageErrors, ProcessingMessageErrors },
                { SubscriptionDocs.DocumentType.ResultRegistrationAppCertificateSettlements, ResultRegistrationAppCertificateSettlements },
            };
        }

        public Task<string> CreateDescription(TransactionType transactionType, Dictionary dictionary, IList<IDocumentWithContent> documents, string defaultValue = null)
        {
            // The first document in list order whose type has a handler decides the result, and
            // later documents are not examined. An empty list, or one holding only unregistered
            // types, yields defaultValue, which is null when omitted.
            foreach (var document in documents)
            {
                if (_documents.ContainsKey(document.DocumentType))
                {
                    // The handler runs synchronously before Task.FromResult. An exception it
                    // throws, as the payment-status handler can, therefore reaches the caller
                    // directly rather than as a faulted task.
                    return Task.FromResult(_documents[document.DocumentType](document.DocumentType, transactionType, dictionary));
                }
            }
			return Task.FromResult(defaultValue);
        }

        /// <summary>
        /// Single-document form of the same lookup: a registered type gives its handler's text,
        /// anything else gives defaultValue.
        /// </summary>
        public Task<string> CreateDescription(TransactionType transactionType, Dictionary dictionary, IDocumentWithContent document, string defaultValue = null)
        {
            if (_documents.ContainsKey(document.DocumentType))
            {
                return Task.FromResult(_documents[document.DocumentType](document.DocumentType, transactionType, dictionary));
            }
			return Task.FromResult(defaultValue);
        }

        /// <summary>
        /// Handlers like this one return a fixed caption regardless of the transaction type or the
        /// dictionary contents.
        /// </summary>
        private string ResultRegistrationAppCertificateSettlements(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Регистрация заявления для справки о расчетах";
        }
        private string ProcessingMessageErrors(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Сообщение об ошибке";
        }

        /// <summary>
        /// Desk-audit and on-site variants of the same document share identical text, so the
        /// caption alone does not tell the two inspection kinds apart.
        /// </summary>
        private string NotificationAcceptanceOnSiteInspection(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Результат приема документов";
        }

        private string NotificationAcceptanceDeskAudit(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Результат приема документов";
        }

        /// <summary>
        /// The requirement number comes from GetDocumentNumber. When there is none, the suffix is
        /// null and concatenation adds nothing, leaving only the prefix.
        /// </summary>
        private string RequirementDocumentsOnSiteInspection(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Требование документов" + GetDocumentNumber(dictionary);
        }

        private string RequirementDocumentsDeskAudit(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Требование документов" + GetDocumentNumber(dictionary);
        }

        private string ClaimReimbursement(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Требование возместить излишние расходы" + GetDocumentNumber(dictionary);
        }

        private string DecisionPunishment(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Решение о взыскании" + GetDocumentNumber(dictionary);
        }

        private string ClaimPaymentArrears(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Требование оплаты пеней, штрафов и недоимки страховых взносов" + GetDocumentNumber(dictionary);
        }

        private string DecisionReimbursementOnSiteInspection(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Возмещение излишних расходов" + GetDocumentNumber(dictionary);
        }

        private string DecisionReimbursementDeskAudit(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Возмещение излишних расходов" + GetDocumentNumber(dictionary);
        }

        private string RefusalBringingResponsibilityOnSiteInspection(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Отказ от привлечения к ответственности" + GetDocumentNumber(dictionary);
        }

        private string RefusalBringingResponsibilityDeskAudit(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Отказ от привлечения к ответственности" + GetDocumentNumber(dictionary);
        }

        private string DecisionBringingResponsibilityOnSiteInspection(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Привлечение к ответственности" + GetDocumentNumber(dictionary);
        }

        private string DecisionBringingResponsibilityDeskAudit(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Привлечение к ответственности" + GetDocumentNumber(dictionary);
        }

        /// <summary>
        /// Worked example: with TrebNumber "15" the caption becomes "Акт №15", and with no number
        /// it stays "Акт".
        /// </summary>
        private string ActOnSiteInspection(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Акт" + GetDocumentNumber(dictionary);
        }

        private string ActDeskAudit(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Акт" + GetDocumentNumber(dictionary);
        }
        private string SettlementsCertificate(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            // Reads the start date stored under FssTc319DateStart. A value that does not match
            // yyyy-MM-dd in the invariant culture leaves the caption without a date. Because
            // DateTimeStyles.None is used, surrounding spaces also cause a mismatch.
            var tc319DateStart = dictionary.FirstOrDefaultTx(MkFlagsConst.FssTc319DateStart);
            var result = "Справка о расчетах";
            if (!string.IsNullOrEmpty(tc319DateStart) && DateTime.TryParseExact(tc319DateStart, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                // The value is parsed again only after TryParseExact succeeded, so this parse
                // cannot fail. It is reformatted day-first with literal dots, turning
                // year-month-day input into day.month.year, and joined with " на ".
                result = result + @" на " + $"{DateTime.ParseExact(tc319DateStart, "yyyy-MM-dd", CultureInfo.InvariantCulture):dd.MM.yyyy}";
            }
            return result;
        }
        
        private string ResponseToRequestOnSiteInspection(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Ответ на требование документов" + GetDocumentNumber(dictionary);
        }

        private string ResponseToRequestDeskAudit(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return "Ответ на требование документов" + GetDocumentNumber(dictionary);
        }

        private string ApplicationCertificateSettlements(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            // Follows the same pattern as the settlements certificate but reads FssTc317Date, so
            // the request and the certificate take their dates from different dictionary keys.
            var tc317DateStart = dictionary.FirstOrDefaultTx(MkFlagsConst.FssTc317Date);
            var result = "Запрос справки о расчетах";
            if (!string.IsNullOrEmpty(tc317DateStart) && DateTime.TryParseExact(tc317DateStart, "yyyy-MM-dd", CultureInfo.InvariantCulture, DateTimeStyles.None, out _))
            {
                result = result + @" на " + $"{DateTime.ParseExact(tc317DateStart, "yyyy-MM-dd", CultureInfo.InvariantCulture):dd.MM.yyyy}";
            }
            return result;
        }

        private string UserReadableDescription(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return documentType.UserReadableDescription;
        }

        private string NotificationStatusELN(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return @"Изменение статуса ЭЛН";
        }

        private string Report(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return @"4-ФСС";
        }

        /// <summary>
        /// For ELN requests the caption comes from the transaction type rather than the document,
        /// so the same document type can read differently per transaction. InsurerInformationEln
        /// below works the same way.
        /// </summary>
        private string RequestEln(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return transactionType.UserReadableDescription;
        }

        private string InsurerInformationEln(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return transactionType.UserReadableDescription;
        }

        private string RequestPOVED(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return @"Заявление ПОВЭД";
        }

        private string NoticeFSS(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            // Unlike GetDocumentNumber, the value is appended as it stands, and the number sign is
            // always present.
            var number = dictionary.FirstOrDefaultTx(MkFlagsConst.NotificationNumber);

            return @"Извещение №" + number;
        }

        private string NotificationChangeEln(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            var typeStr = dictionary.FirstOrDefaultTx(MkFlagsConst.NotificationChangeEln);
            // This default wording is used when the code is missing, is not an integer, or is not
            // one of the listed codes.
            var typeStatusSt = @"состояние больничного";
            // int.TryParse with default styles accepts surrounding whitespace and a leading sign,
            // so " 30" or "+30" still reach case 30.
            if (!string.IsNullOrEmpty(typeStr) && int.TryParse(typeStr, out int typeStatus))
            {
                // Worked example: "30" gives "Уведомление: больничный закрыт", while "60" parses
                // but keeps the default wording.
                switch (typeStatus)
                {
                    case 10:
                        typeStatusSt = @"больничный открыт";
                        break;
                    case 20:
                        typeStatusSt = @"больничный продлен";
                        break;
                    case 30:
                        typeStatusSt = @"больничный закрыт";
                        break;
                    case 40:
                        typeStatusSt = @"больничный на экспертизе";
                        break;
                    case 50:
                        typeStatusSt = @"больничный дополнен";
                        break;
                    case 90:
                        typeStatusSt = @"больничный аннулирован";
                        break;
                }
            }

            return $"Уведомление: {typeStatusSt}";
        }

        private string NotificationStatusPayment(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            // This handler has no fallback wording, unlike the others. A value that is missing or
            // not an integer throws here, and the exception leaves CreateDescription uncaught.
            var typeStr = dictionary.FirstOrDefaultTx(MkFlagsConst.NotificationStatusPayment);
            if (!int.TryParse(typeStr, out int type))
            {
                throw new Exception(@"Не удалось определить тип уведомления о статусе выплаты!");
            }

            // Only codes 1 to 5 are known. Any other integer, for example 7, also throws, so a new
            // status code from the sender makes the whole description call fail.
            var typeStatus = type switch
            {
                1 => "соцстрах получил информацию",
                2 => "передан документ на оплату",
                3 => "произведена",
                4 => "не прошла",
                5 => "не хватает данных",
                _ => throw new Exception(@"Получен неизвестный тип уведомления!")
            };

            return $"Уведомление о выплате: {typeStatus}";
        }

        private string RequestCheckData(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            var typeStr = dictionary.FirstOrDefaultTx(MkFlagsConst.RequestCheckData);
            // If the value is missing or not an integer, the caption is the base request text
            // alone.
            if (string.IsNullOrEmpty(typeStr) || !int.TryParse(typeStr, out _))
            {
                return @"Запрос подтверждения выплаты";
            }

            // The switch compares the original string, not the parsed integer. Values that parse
            // but are spelled differently, such as "01" or " 1", fall to the empty branch just
            // like unlisted codes such as "4".
            var type = typeStr switch
            {
                "1" => "по временной нетрудоспособности",
                "2" => "по беременности и родам",
                "3" => "произведена",
                "6" => "— несчастный случай или проф. заболевание",
                _ => ""
            };

			// Trim removes the trailing space left when type is empty, so "4" yields exactly the
			// base request text.
			return $@"Запрос подтверждения выплаты {type}".Trim();
        }

        private string InformationDataInconformity(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return @"Информация о несоответствии сведений";
        }

        private string InformationAboutInsured(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return @"Сведения о застрахованном лице";
        }
        
        private string InformationAboutLifeEvents(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            var eventType = dictionary.FirstOrDefaultTx(MkFlagsConst.InformationAboutLifeEvents);
            // Matching is exact and case-sensitive. Any other value, null included, falls to the
            // discard arm and reads as unknown, so this handler never throws on odd input.
            var eventTypeName = eventType switch
            {
                "elnClosed" => "больничный закрыт",
                "childCareVocation" => "отпуск по уходу до 1.5 лет",
                "birthChild" => "рождение ребенка",
                "recalculation" => "инициация перерасчета",
                _ => "неизвестно"
            };
            return $"Событие: {eventTypeName}";
        }

        private string NoticeOfTerminationOfCareLeave(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return @"Уведомление о прекращении отпуска по уходу";
        }

        private string SalaryInfoRequest(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return @"Запрос сведений о зарплате";
        }

        private string ResponseRequestCheck(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            var responseRequestCheckType = dictionary.FirstOrDefaultTx(MkFlagsConst.ResponseRequestCheckType);
            // Only "approve" and "refuse" are recognised, with the same exact, case-sensitive
            // matching. Anything else is reported as unknown.
            var responseStatus = responseRequestCheckType switch
            {
                "approve" => "подтверждение",
                "refuse" => "отклонение",
                _ => "неизвестно"
            };
            return $"Ответ на запрос — {responseStatus}";
        }

        private string PayoutStatusRequest(DocumentType documentType, TransactionType transactionType, Dictionary dictionary)
        {
            return @"Запрос статуса выплаты";
        }

        /// <summary>
        /// Shared suffix for numbered audit, inspection, claim and response documents. It returns
        /// the value under TrebNumber prefixed with a space and number sign, or null when the value
        /// is missing or empty.
        /// </summary>
        private string GetDocumentNumber(Dictionary dictionary)
        {
            var trebNumber = dictionary.FirstOrDefaultTx(MkFlagsConst.TrebNumber);
            return string.IsNullOrEmpty(trebNumber) ? null : @" №" + trebNumber;
        }
    }
}
