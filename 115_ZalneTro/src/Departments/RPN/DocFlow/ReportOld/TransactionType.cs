/*
 * Describes the transactions of the old RPN reporting flow as static instances, two of them paired
 * with an answer through AnswerTransactionType. The outgoing first transaction ReportNP carries
 * the report set; OperatorConfirmation is answered by the outgoing, user-hidden
 * NoticeConfirmationNP; and ResultAcceptanceReportingRpn, the one marked Finished, is answered by
 * NotificationResultAcceptanceReportingNP. Every transaction lists its required documents and maps
 * each of them to a sign-check Chooser built from one SignType, while none sets a signing
 * strategy. Three transactions require ReceiptNotice alone.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalneTro.Abstractions;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.RPN.DocFlow.ReportOld
{
    /// <summary>
    /// An answered transaction must be declared after its answer because static fields initialize
    /// in textual order: NoticeConfirmationNP (3) precedes OperatorConfirmation (2), and
    /// NotificationResultAcceptanceReportingNP (6) precedes ResultAcceptanceReportingRpn (5).
    /// Swapping either pair would leave AnswerTransactionType null. Codes thus appear as 1, 3, 2,
    /// 4, 6, 5 and must be matched by code, not position. ReportNP checks ReportRPN with
    /// SignType.Xml and Description and Report with DetachedPkcs7; every other document here uses
    /// DetachedPkcs7. ResultAcceptanceReportingRpn lists DenialNotice and ReceiptAboutAdmission
    /// under CheckRequiredDocsType.OneOf and gives each a check entry.
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// Private, so the six static fields are the only instances; each id joins
        /// DocFlowType.ReportOld with the given code. IsOut is set true only on ReportNP,
        /// NoticeConfirmationNP and NotificationResultAcceptanceReportingNP, and the other three
        /// leave it unset.
        /// </summary>
        private TransactionType(string name, int code)
            : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.ReportOld, code))
        {
        }

        /// <summary>
        /// Отчетность НП
        /// </summary>
        public static readonly TransactionType ReportNP = new TransactionType("отчетностьНП", 1)
        {
            UserReadableDescription = "Отчетность РПН",
            IsOut = true,
            IsFirstTransaction = true,
            RequiredDocs = new RequiredDocs(CheckRequiredDocsType.AllExceptOtherOneOf, new[]
            {
                DocumentType.ReportRPN,
                DocumentType.Description,
                DocumentType.Report
            }),
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    {DocumentType.ReportRPN, new Chooser<SignType, ICheckSign>(SignType.Xml)},
                    {DocumentType.Description, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)},
                    {DocumentType.Report, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                })
        };

        /// <summary>
        /// Извещение ПДО
        /// </summary>
        public static readonly TransactionType NoticeConfirmationNP = new TransactionType("извещениеПодтверждениеНП", 3)
        {
            UserReadableDescription = "Извещение ПДО",
            IsOut = true,
            IsHideForUser = true,
            RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    {DocumentType.ReceiptNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                })
        };

        /// <summary>
        /// Подтверждение оператора
        /// </summary>
        public static readonly TransactionType OperatorConfirmation =
            new TransactionType("подтверждениеСОС", 2)
            {
                UserReadableDescription = "Подтверждение оператора",
                AnswerTransactionType = NoticeConfirmationNP,
                RequiredDocs = new RequiredDocs(DocumentType.OperatorConfirmation),
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {DocumentType.OperatorConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                    })
            };

        /// <summary>
        /// Извещение РПН
        /// </summary>
        public static readonly TransactionType NoticeReportRpn = new TransactionType("извещениеОтчетностьРПН", 4)
        {
            UserReadableDescription = "Извещение о получении отчета",
            RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    {DocumentType.ReceiptNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                })
        };


        /// <summary>
        /// Извещение о получении результата приема
        /// </summary>
        public static readonly TransactionType NotificationResultAcceptanceReportingNP =
            new TransactionType("извещениеРезультатПриемаОтчетностьНП", 6)
            {
                UserReadableDescription = "Извещение о получении результата приема",
                RequiredDocs = new RequiredDocs(DocumentType.ReceiptNotice),
                IsOut = true,
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {DocumentType.ReceiptNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                    })
            };

        /// <summary>
        /// Результат приема отчетности
        /// </summary>
        public static readonly TransactionType ResultAcceptanceReportingRpn =
            new TransactionType("результатПриемаОтчетностьРПН", 5)
            {
                UserReadableDescription = "Результат приема отчетности",
                AnswerTransactionType = NotificationResultAcceptanceReportingNP,
                RequiredDocs = new RequiredDocs(CheckRequiredDocsType.OneOf, new[]
                {
                    DocumentType.DenialNotice,
                    DocumentType.ReceiptAboutAdmission
                }),
                Finished = true,
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {DocumentType.DenialNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)},
                        {
                            DocumentType.ReceiptAboutAdmission,
                            new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)
                        }
                    })
            };
    }
}
