using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.RPN.DocFlow.UnformalRpnOld
{
    /// <summary>
    ///     Вариант типа транзакции из контейнера с Представлением неформализованных сведений в РПН
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        ///     Сведения о НП
        /// </summary>
        public static readonly TransactionType InformationNp = new TransactionType("сведенияНП", 1)
        {
            UserReadableDescription = "Сведения РПН",
            IsOut = true,
            IsFirstTransaction = true,
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    {DocumentType.InformationRpn, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)},
                    {DocumentType.Description, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)},
                    {DocumentType.Application, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                })
        };

        /// <summary>
        ///     Извещение подтверждения о НП
        /// </summary>
        public static readonly TransactionType NoticeConfirmationNP = new TransactionType("извещениеПодтверждениеНП", 3)
        {
            UserReadableDescription = "Извещение ПДО",
            IsOut = true,
            IsHideForUser = true,
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    {DocumentType.OperatorConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                })
        };

        /// <summary>
        ///     Подтверждение оператора
        /// </summary>
        public static readonly TransactionType OperatorConfirmation =
            new TransactionType("подтверждениеСОС", 2)
            {
                UserReadableDescription = "Подтверждение оператора",
                AnswerTransactionType = NoticeConfirmationNP,
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {DocumentType.OperatorConfirmation, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                    })
            };

        /// <summary>
        ///     Извещение о получении НП
        /// </summary>
        public static readonly TransactionType NoticeUnformalRpn = new TransactionType("извещениеСведенияРПН", 4)
        {
            UserReadableDescription = "Извещение о получении сведений",
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    {DocumentType.ReceiptNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                })
        };

        /// <summary>
        ///     Извещение о получении результата приема
        /// </summary>
        public static readonly TransactionType NotificationResultAcceptanceUnformalNP
            = new TransactionType("извещениеРезультатПриемаСведенияНП", 6)
            {
                UserReadableDescription = "Извещение о получении результата приема",
                IsHideForUser = true,
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {DocumentType.ReceiptAboutAdmission, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)},
                        {DocumentType.DenialNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                    })
            };

        /// <summary>
        ///     Результат приема сведений
        /// </summary>
        public static readonly TransactionType resultAcceptanceUnformalRpn
            = new TransactionType("результатПриемаСведенияРПН", 5)
            {
                UserReadableDescription = "Результат приема сведений",
                AnswerTransactionType = NotificationResultAcceptanceUnformalNP,
                Finished = true,
                CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                    new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                    {
                        {DocumentType.ReceiptAboutAdmission, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)},
                        {DocumentType.DenialNotice, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                    })
            };


        /// <summary>
        ///     Конструктор
        /// </summary>
        /// <param name="name">Название</param>
        /// <param name="code">Код</param>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(
            DocFlowType.UnformalRpnOld, code))
        {
        }
    }
}
