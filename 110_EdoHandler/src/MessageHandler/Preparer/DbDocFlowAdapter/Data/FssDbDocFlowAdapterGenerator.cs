/*
 * Builds the database doc-flow adapter record for the FSS department. Generate takes Rns from the
 * FssDirectionInfo direction, and reads SNILS, the sick-leave number, Kp and the message id from
 * the main document dictionary. It then classifies the package with GetGroup, which tries the
 * report, sick-leave, notice and requirement rules in that order against the doc flow type and the
 * container's document types. GetSickLeaveAction then picks a display mode and, for some
 * notifications and subscriptions, a fixed Russian label that replaces the sick-leave number. The
 * three document-type sets at the end of the class drive the sick-leave and requirement checks.
 */
using EdoHandler.MessageHandler.Interface.Factories.Preparer.DbDocFlowAdapter;
using EdoHandler.Regulations.Enums.Departments.Fss;
using EdoHandler.Regulations.Enums.Standard;
using EdoHandler.Regulations.Models.DbDocFlowsAdapter.Departments;
using EdoHandler.Regulations.Models.DirectionsInfo;
using MK.ResultAdapter;
using System;
using System.Collections.Generic;
using System.Linq;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Extensions.Regulations;
using DocFlowDefinition = ZalneTro.Departments.FSS.DocFlow;
using NotificationDocumentType = ZalneTro.Departments.FSS.DocFlow.Notification.DocumentType;
using SubscriptionDocumentType = ZalneTro.Departments.FSS.DocFlow.Subscription.DocumentType;

namespace EdoHandler.MessageHandler.Preparer.DbDocFlowAdapter.Data
{
    internal partial class FssDbDocFlowAdapterGenerator : IDbDepDocFlowAdapterDataGeneratorDep
    {
        public DepartmentType SupportDepartmentType => ZalneTro.Departments.DepartmentType.Fss;

        public object Generate(IContainer container, OnlineMK.Models.Out.Dict.Dictionary mainDocDict, DirectionInfo directionInfo)
        {
            //директощеные СНИЛС и номер ЭЛН от МК
            var snils = mainDocDict.FirstOrDefaultTx(MK.ResultAdapter.Const.MkFlagsConst.Snils).Replace("-", "").Replace(" ", "");
            // Both values are stripped of dashes and spaces, so "123-456-789 01" becomes
            // "12345678901". An empty result is stored as null below rather than as an empty
            // string.
            var elnNumber = mainDocDict.FirstOrDefaultTx(MK.ResultAdapter.Const.MkFlagsConst.NumLn).Replace("-", "").Replace(" ", "");
            // MainDocumentType takes the code of the first container document, so Generate expects
            // at least one document; First throws on an empty list.
            var fssDbDocFlowAdapterData = new FssDocFlowAdapterData
            {
                Group = GetGroup(container.Package.DocFlowType, container.Documents.Select(r => r.DocumentType).ToArray()),
                Rns = CastRequestObjectToDepartmentDepend(directionInfo).Rns,
                Kp = mainDocDict.FirstOrDefaultTx(MK.ResultAdapter.Const.MkFlagsConst.FcNoCodeFinal),
                PersonSnils = string.IsNullOrEmpty(snils) ? null : snils,
                SickLeaveNumber = string.IsNullOrEmpty(elnNumber) ? null : elnNumber,
                MainDocumentType = container.Documents.First().DocumentType.GetCode()
            };

            // A non-empty label from GetSickLeaveAction overwrites the normalized sick-leave
            // number, so SickLeaveNumber can end up holding text such as a life-event description.
            // An Editable or None result leaves the number as read from the dictionary.
            var sickLeaveAction = GetSickLeaveAction(container.Package.DocFlowType, container.Documents.Select(r => r.DocumentType), mainDocDict);
            fssDbDocFlowAdapterData.SickLeaveAction = sickLeaveAction.action;
            if (!string.IsNullOrEmpty(sickLeaveAction.sickLeaveNumber))
            {
                fssDbDocFlowAdapterData.SickLeaveNumber = sickLeaveAction.sickLeaveNumber;
            }

            var idMessage = mainDocDict.FirstOrDefaultTx(MK.ResultAdapter.Const.MkFlagsConst.IdMessage);
            // These six types are a subset of _tc300Documents. IdMessage is copied only when the
            // dictionary has a non-empty value and at least one container document has one of
            // these types, for example a settlements certificate notification.
            var tc300DocTypes = new List<DocumentType>
            {
                SubscriptionDocumentType.ApplicationCertificateSettlements,
                SubscriptionDocumentType.ResponseToRequestDeskAudit,
                SubscriptionDocumentType.ResponseToRequestOnSiteInspection,
                NotificationDocumentType.SettlementsCertificate,
                NotificationDocumentType.RequirementDocumentsDeskAudit,
                NotificationDocumentType.RequirementDocumentsOnSiteInspection
            };
            if (!string.IsNullOrEmpty(idMessage) && container.Documents.Any(doc => tc300DocTypes.Contains(doc.DocumentType)))
            {
                fssDbDocFlowAdapterData.IdMessage = idMessage;
            }

            return fssDbDocFlowAdapterData;
        }

        /// <summary>
        /// Returns the display mode and optional label for the sick-leave column. The checks are
        /// else-if chains, so each branch acts only on the first matching document type. A
        /// Notification with both RequestCheckData and NotificationStatusPayment is judged on
        /// RequestCheckData alone. There, a missing or unparsable reason code falls through to
        /// (None, empty).
        /// </summary>
        private (SickLeaveActionTypes action, string sickLeaveNumber) GetSickLeaveAction(DocFlowType docFlowType, IEnumerable<DocumentType> documentType, OnlineMK.Models.Out.Dict.Dictionary mainDocDict)
        {
            if (docFlowType == DocFlowDefinition.DocFlowType.Notification)
            {
                if (documentType.Contains(NotificationDocumentType.RequestCheckData))
                {
                    var sickLeaveReasons =
                        mainDocDict.FirstOrDefaultTx(MK.ResultAdapter.Const.MkFlagsConst.RequestCheckData);

                    if (!string.IsNullOrEmpty(sickLeaveReasons) && int.TryParse(sickLeaveReasons, out var intSickLeaveReasons))
                    {
                        // Only codes 4 and 5 carry a label. Any other integer, for example 3,
                        // yields None with an empty label.
                        return intSickLeaveReasons switch
                        {
                            4 => (SickLeaveActionTypes.TextRepresentation, "Рождение ребенка"),
                            5 => (SickLeaveActionTypes.TextRepresentation, "Уход за ребенком"),
                            _ => (SickLeaveActionTypes.None, string.Empty)
                        };
                    }
                }
                else if (documentType.Contains(NotificationDocumentType.InformationDataInconformity))
                {
                    return (SickLeaveActionTypes.TextRepresentation, "Несоответствие сведений");
                }
                else if (documentType.Contains(NotificationDocumentType.NotificationStatusPayment))
                {
                    // Editable comes with an empty label, so Generate keeps the sick-leave number
                    // read from the dictionary.
                    return (SickLeaveActionTypes.Editable, string.Empty);
                }
            }
            else if (docFlowType == DocFlowDefinition.DocFlowType.Subscription)
            {
                if (documentType.Contains(SubscriptionDocumentType.InformationAboutLifeEvents))
                {
                    var subscriptionReason = mainDocDict.FirstOrDefaultTx(MK.ResultAdapter.Const.MkFlagsConst.InformationAboutLifeEvents);

                    // A life-events subscription whose reason is none of the three known values
                    // falls through to the final (None, empty) result. The other subscription
                    // checks are not tried for it.
                    if (subscriptionReason == "childCareVocation")
                    {
                        return (SickLeaveActionTypes.TextRepresentation, "Отпуск по уходу до 1,5 лет");
                    }
                    if (subscriptionReason == "birthChild")
                    {
                        return (SickLeaveActionTypes.TextRepresentation, "Рождение ребенка");
                    }
                    if (subscriptionReason == "recalculation")
                    {
                        return (SickLeaveActionTypes.TextRepresentation, "Событие: инициация перерасчета");
                    }
                }
                else if (documentType.Contains(SubscriptionDocumentType.NoticeOfTerminationOfCareLeave))
                {
                    return (SickLeaveActionTypes.TextRepresentation, "Прекращение отпуска по уходу");
                }
                else if (documentType.Contains(SubscriptionDocumentType.InformationAboutInsured))
                {
                    return (SickLeaveActionTypes.TextRepresentation, "Сведения");
                }
                else if (documentType.Contains(SubscriptionDocumentType.SalaryInformationRequest))
                {
                    return (SickLeaveActionTypes.TextRepresentation, "Сведения о зарплате");
                }
            }
            return (SickLeaveActionTypes.None, string.Empty);
        }

        /// <summary>
        /// Report and confirmation-of-main-economic-activity flows are grouped as Report whatever
        /// documents they contain.
        /// </summary>
        private bool IsReportGroup(DocFlowType docFlowType) => docFlowType == DocFlowDefinition.DocFlowType.Report ||
                                                               docFlowType == DocFlowDefinition.DocFlowType.ConfirmationOfTheMainEconomicActivity;

        /// <summary>
        /// RequestSickLeave and SickLeave flows qualify outright. Subscription and Notification
        /// flows qualify only if at least one document is in the matching sick-leave set.
        /// </summary>
        private bool IsSickLeaveGroup(DocFlowType docFlowType, DocumentType[] documents)
        {
            if (docFlowType == DocFlowDefinition.DocFlowType.RequestSickLeave ||
                docFlowType == DocFlowDefinition.DocFlowType.SickLeave)
            {
                return true;
            }

            if (docFlowType == DocFlowDefinition.DocFlowType.Subscription &&
                documents.Intersect(_sickLeaveSubscriptiondocumentTypes).Any())
            {
                return true;
            }

            if (docFlowType == DocFlowDefinition.DocFlowType.Notification &&
                documents.Intersect(_sickLeaveNotificationdocumentTypes).Any())
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Only a Notification flow containing a NoticeFSS document counts as a notice.
        /// </summary>
        private bool IsNoticeGroup(DocFlowType docFlowType, DocumentType[] documents)
        {
            return docFlowType == DocFlowDefinition.DocFlowType.Notification &&
                   documents.Contains(NotificationDocumentType.NoticeFSS);
        }

        /// <summary>
        /// Any document listed in _tc300Documents qualifies the package.
        /// </summary>
        private bool IsRequirement(DocFlowType docFlowType, DocumentType[] documents)
        {
            return documents.Intersect(_tc300Documents).Any();
        }

        /// <summary>
        /// Order matters here. A Notification holding both NoticeFSS and a sick-leave document such
        /// as RequestCheckData becomes SickLeave, because that check runs first. A package matching
        /// no rule defaults to Report.
        /// </summary>
        private FssGroups GetGroup(DocFlowType docFlowType, DocumentType[] documents)
        {
            if (IsReportGroup(docFlowType))
            {
                return FssGroups.Report;
            }

            if (IsSickLeaveGroup(docFlowType, documents))
            {
                return FssGroups.SickLeave;
            }

            if (IsNoticeGroup(docFlowType, documents))
            {
                return FssGroups.Notice;
            }

            if (IsRequirement(docFlowType, documents))
            {
                return FssGroups.Requirement;
            }

            return FssGroups.Report;
        }

        /// <summary>
        /// Notification document types that mark a package as sick-leave. GetSickLeaveAction gives
        /// three of them a display mode; NotificationChangeEln gets none.
        /// </summary>
        private readonly IEnumerable<DocumentType> _sickLeaveNotificationdocumentTypes = new[]
        { NotificationDocumentType.InformationDataInconformity, NotificationDocumentType.RequestCheckData, NotificationDocumentType.NotificationStatusPayment, NotificationDocumentType.NotificationChangeEln };
        /// <summary>
        /// Subscription document types that mark a package as sick-leave. GetSickLeaveAction labels
        /// all of them except PayoutStatusRequest and ResponseRequestCheck.
        /// </summary>
        private readonly IEnumerable<DocumentType> _sickLeaveSubscriptiondocumentTypes = new[]
        { SubscriptionDocumentType.PayoutStatusRequest, SubscriptionDocumentType.InformationAboutInsured,
            SubscriptionDocumentType.ResponseRequestCheck, SubscriptionDocumentType.InformationAboutLifeEvents,
            SubscriptionDocumentType.NoticeOfTerminationOfCareLeave, SubscriptionDocumentType.SalaryInformationRequest,
        };

        /// <summary>
        /// Notification and subscription document types that put a package in the Requirement group
        /// when no earlier group rule has matched.
        /// </summary>
        private readonly DocumentType[] _tc300Documents = new DocumentType[]
        {
            NotificationDocumentType.SettlementsCertificate, NotificationDocumentType.ActDeskAudit,
            NotificationDocumentType.DecisionBringingResponsibilityDeskAudit,
            NotificationDocumentType.RefusalBringingResponsibilityDeskAudit,
            NotificationDocumentType.RequirementDocumentsDeskAudit, NotificationDocumentType.DecisionReimbursementDeskAudit,
            NotificationDocumentType.ActOnSiteInspection, NotificationDocumentType.DecisionBringingResponsibilityOnSiteInspection,
            NotificationDocumentType.RefusalBringingResponsibilityOnSiteInspection,
            NotificationDocumentType.RequirementDocumentsOnSiteInspection,
            NotificationDocumentType.DecisionReimbursementOnSiteInspection, NotificationDocumentType.ClaimPaymentArrears,
            NotificationDocumentType.DecisionPunishment, NotificationDocumentType.ClaimReimbursement,
            SubscriptionDocumentType.ApplicationCertificateSettlements,
            SubscriptionDocumentType.ResponseToRequestOnSiteInspection,
            SubscriptionDocumentType.ResponseToRequestDeskAudit
        };

        private static FssDirectionInfo CastRequestObjectToDepartmentDepend(DirectionInfo info)
        {
            // A null or differently typed ConcreteDirection fails the pattern match and throws
            // NotSupportedException, so Generate produces no record for it.
            if (info.ConcreteDirection is not FssDirectionInfo depInfo)
            {
                throw new NotSupportedException(string.Format($"Неподдерживаемый тип данных для {typeof(FssDbDocFlowAdapterGenerator)}, ожидался {typeof(Db.Interfaces.Entities.MainDb.Directions.FssDirection)}"));
            }

            return depInfo;
        }
    }
}
