using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Departments.FSS.DocFlow.Subscription;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.FSS.DocFlow.Subscription
{
    /// <summary>
    /// Closed set of transaction kinds for the subscription flow. Each instance is identified by
    /// its code together with DocFlowType.Subscription, so codes must stay unique within this
    /// class.
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// These fields have no inline initializers. All are assigned in the static constructor,
        /// which controls the order they are built in.
        /// </summary>
        public static readonly TransactionType RequestFSS; // Запрос ФСС
        public static readonly TransactionType OperatorConfirmation; // Подтверждение оператора
        public static readonly TransactionType DeliveryQuittance; // КвитанцияОДоставке
        public static readonly TransactionType ReadingConfirmation; // Подтверждение прочтения
        public static readonly TransactionType ResultOfRequest; // РезультатЗапроса

        /// <summary>
        /// Private, so no kinds can be created outside this class.
        /// </summary>
        private TransactionType(string name, int code)
            : base(name, new Abstractions.TypeIds.RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.Subscription, code))
        { }

        /// <summary>
        /// Build order matters here. ResultOfRequest reads ReadingConfirmation as its answer type,
        /// so ReadingConfirmation must be assigned first. Otherwise ResultOfRequest would capture
        /// null. Codes are identities, not positions, which is why code 5 is built before code 4.
        /// </summary>
        static TransactionType()
        {
            // This is the only outgoing first transaction. It needs a Description plus at least
            // one document from the list. Every listed type except Description and Attachment has
            // a Soap entry in both the sign map and the check map. When adding a request document,
            // keep the list and both maps in step.
            RequestFSS = new TransactionType("ЗапросФСС", 1)
            {
                IsOut = true,
                IsFirstTransaction = true,
                UserReadableDescription = "Запрос ФСС",
                RequiredDocs = new RequiredDocs(
                    DocumentType.Description,
                    new RequiredDocs(
                        CheckRequiredDocsType.AnyOneOf,
                        new[]
                        {
                            DocumentType.PayoutStatusRequest, // Запрос состояния выплат
                            DocumentType.InformationAboutInsured, // Сведения о страхователе
                            DocumentType.InformationAboutLifeEvents, // Сведения о жизненном событии
                            DocumentType.ResponseRequestCheck, // Ответ на запрос в качестве проверки
                            DocumentType.NoticeOfTerminationOfCareLeave, // Извещение о прекращении отпуска по уходу
                            DocumentType.SubscriptionNotificationEmployeeELN, // Извещение о подписке на ЭЛН по работнику
                            DocumentType.SubscriptionNotificationELN, // Извещение о подписке на ЭЛН
                            DocumentType.UnsubscriptionNotificationEmployeeELN, // Извещение об отмене подписки на ЭЛН по работнику
                            DocumentType.UnsubscriptionNotificationELN, // Извещение об отмене подписки на ЭЛН
                            DocumentType.Description, // Описание
                            DocumentType.ApplicationCertificateSettlements, // Заявка на справку о расчетах
                            DocumentType.ResponseToRequestDeskAudit, // Ответ на запрос документов или информации для проведения камеральной проверки
                            DocumentType.ResponseToRequestOnSiteInspection, // Ответ на запрос документов, информации для выездной проверки
                            DocumentType.Attachment, // Вложение
                            DocumentType.SalaryInformationRequest // Сведенья о заработной плате
                        }
                    )
                ),
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
                {
                    { DocumentType.PayoutStatusRequest, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Запрос состояния выплат
                    { DocumentType.InformationAboutInsured, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Сведения о страхователе
                    { DocumentType.InformationAboutLifeEvents, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Сведения о жизненном событии
                    { DocumentType.ResponseRequestCheck, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Ответ на запрос в качестве проверки
                    { DocumentType.NoticeOfTerminationOfCareLeave, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Извещение о прекращении отпуска по уходу
                    { DocumentType.SubscriptionNotificationEmployeeELN, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Извещение о подписке на ЭЛН по работнику
                    { DocumentType.SubscriptionNotificationELN, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Извещение о подписке на ЭЛН
                    { DocumentType.UnsubscriptionNotificationEmployeeELN, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Извещение об отмене подписки на ЭЛН по работнику
                    { DocumentType.UnsubscriptionNotificationELN, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Извещение об отмене подписки на ЭЛН
                    { DocumentType.ApplicationCertificateSettlements, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Заявка на справку о расчетах
                    { DocumentType.ResponseToRequestDeskAudit, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Ответ на запрос документов или информации для проведения камеральной проверки
                    { DocumentType.ResponseToRequestOnSiteInspection, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Ответ на запрос документов, информации для выездной проверки
                    { DocumentType.SalaryInformationRequest, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) } // Сведенья о заработной плате
                },
                SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.Sign.ISign>>
                {
                    { DocumentType.PayoutStatusRequest, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Запрос состояния выплат
                    { DocumentType.InformationAboutInsured, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Сведения о страхователе
                    { DocumentType.InformationAboutLifeEvents, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Сведения о жизненном событии
                    { DocumentType.ResponseRequestCheck, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Ответ на запрос в качестве проверки
                    { DocumentType.NoticeOfTerminationOfCareLeave, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Извещение о прекращении отпуска по уходу
                    { DocumentType.SubscriptionNotificationEmployeeELN, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Извещение о подписке на ЭЛН по работнику
                    { DocumentType.SubscriptionNotificationELN, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Извещение о подписке на ЭЛН
                    { DocumentType.UnsubscriptionNotificationEmployeeELN, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Извещение об отмене подписки на ЭЛН по работнику
                    { DocumentType.UnsubscriptionNotificationELN, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Извещение об отмене подписки на ЭЛН
                    { DocumentType.ApplicationCertificateSettlements, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Заявка на справку о расчетах
                    { DocumentType.ResponseToRequestDeskAudit, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Ответ на запрос документов или информации для проведения камеральной проверки
                    { DocumentType.ResponseToRequestOnSiteInspection, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) }, // Ответ на запрос документов, информации для выездной проверки
                    { DocumentType.SalaryInformationRequest, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) } // Сведенья о заработной плате
                }
            };

            // Incoming only: it has a check map but no sign map. Unlike every other document in
            // this flow, its signature is checked as detached PKCS#7 rather than Soap.
            OperatorConfirmation = new TransactionType("ПодтверждениеОператора", 2) 
            { 
                RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation), // Подтверждение оператора
                UserReadableDescription = "Подтверждение оператора",
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
                {
                    { DocumentType.OperatorConfirmation, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.DetachedPkcs7) } // Подтверждение оператора
                }
            };

            // Incoming only: it has a check map but no sign map. The receipt's signature is
            // checked as Soap.
            DeliveryQuittance = new TransactionType("КвитанцияОДоставке", 3) 
            { 
                RequiredDocs = new RequiredDocs(DocumentType.DeliveryReceipt), // Квитанция о доставке 
                UserReadableDescription = "Квитанция о доставке",
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
                {
                    { DocumentType.DeliveryReceipt, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) } // Квитанция о доставке
                }
            };

            // Outgoing and hidden from the user. AnyOneOf over a single type means that type must
            // be present. It carries both a sign map and a check map, so the same document is
            // signed and checked as Soap.
            ReadingConfirmation = new TransactionType("ПодтверждениеПрочтения", 5)
            {
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AnyOneOf,
                    new[]
                    {
                        DocumentType.ReadingConfirmation // Подтверждение прочтения
                    }
                ),
                UserReadableDescription = "Подтверждение прочтения",
                IsOut = true,
                IsHideForUser = true,
                SignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.Sign.ISign>>
                {
                    { DocumentType.ReadingConfirmation, new Chooser<SignType, Abstractions.Strategy.Sign.ISign>(SignType.Soap) } // Подтверждение прочтения
                },
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
                {
                    { DocumentType.ReadingConfirmation, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) } // Подтверждение прочтения
                }
            };

            // Marks the flow as finished. It needs at least one of the listed result documents,
            // and each has its own Soap check entry. When adding a result type, keep the list and
            // the map in step. AnswerTransactionType names ReadingConfirmation as the reply, so
            // that field must already be set when this runs.
            ResultOfRequest = new TransactionType("РезультатЗапроса", 4)
            {
                Finished = true,
                RequiredDocs = new RequiredDocs(
                    CheckRequiredDocsType.AnyOneOf,
                    new[]
                    {
                        DocumentType.ResultOfRequestNotificationEmployeeELN, // Результат обработки извещения о подписке на ЭЛН по работнику
                        DocumentType.ResultOfRequestNotificationELN, // Результат обработки извещения о подписке на ЭЛН
                        DocumentType.PayoutStatus, // Состояние выплат
                        DocumentType.ResultOfRegistrationInformation, // Результат регистрации сведений
                        DocumentType.ResultProcessingReplyToCheckRequest, // Результат обработки ответа на запрос
                        DocumentType.ProcessingResultNoticeOfTerminationOfCareLeave, // Результат обработки извещения об окончании отпуска по уходу
                        DocumentType.ResultProcessingInfoLifeEvent, // Результат обработки сведений жизненном событии
                        DocumentType.ResultOfRequestByOperator, // Результат регистрации запроса оператором
                        DocumentType.ResultRegistrationAppCertificateSettlements, // Результат регистрации запроса на справку о расчетах
                        DocumentType.ProcessingMessageErrors, //  Сообщение об ошибках в обработке документа 
                        DocumentType.NotificationAcceptanceDeskAudit, // Уведомление о приеме для поведения камеральной проверки
                        DocumentType.NotificationAcceptanceOnSiteInspection, // Уведомление о приеме для проведения выездной проверки
                        DocumentType.ResultOfSalaryInformationRequest // Результат запроса сведений о заработной плате
                    }
                ),
                UserReadableDescription = "Результат запроса",
                CheckSignDocumentsStrategy = new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>>
                {
                    { DocumentType.ResultOfRequestNotificationEmployeeELN, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Результат обработки извещения о подписке на ЭЛН по работнику
                    { DocumentType.ResultOfRequestNotificationELN, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Результат обработки извещения о подписке на ЭЛН
                    { DocumentType.PayoutStatus, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Состояние выплат
                    { DocumentType.ResultOfRegistrationInformation, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Результат регистрации сведений
                    { DocumentType.ResultProcessingReplyToCheckRequest, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Результат обработки ответа на запрос
                    { DocumentType.ProcessingResultNoticeOfTerminationOfCareLeave, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Результат обработки извещения об окончании отпуска по уходу
                    { DocumentType.ResultProcessingInfoLifeEvent, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Результат обработки сведений жизненном событии
                    { DocumentType.ResultOfRequestByOperator, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Результат регистрации запроса оператором
                    { DocumentType.ResultRegistrationAppCertificateSettlements, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Результат регистрации запроса на справку о расчетах
                    { DocumentType.ProcessingMessageErrors, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Сообщение об ошибках в обработке документа
                    { DocumentType.NotificationAcceptanceDeskAudit, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Уведомление о приеме для поведения камеральной проверки
                    { DocumentType.NotificationAcceptanceOnSiteInspection, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) }, // Уведомление о приеме для проведения выездной проверки
                    { DocumentType.ResultOfSalaryInformationRequest, new Chooser<SignType, Abstractions.Strategy.CheckSign.ICheckSign>(SignType.Soap) } // Результат запроса сведений о заработной плате
                },
                AnswerTransactionType = ReadingConfirmation
            };
        }
    }
}
