/*
 * Describes the two transactions of the RPN letter flow. The incoming first transaction LetterRpn
 * carries the letter, is marked Finished and names DeliveryConfirmation as its answer. That
 * outgoing answer requires the same letter document. Both map the letter to a sign-check Chooser
 * built from SignType.DetachedPkcs7, and only DeliveryConfirmation also maps it to a signing
 * Chooser of the same SignType.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Departments.RPN.DocFlow.LetterRpn
{
    /// <summary>
    /// DeliveryConfirmation must stay declared above LetterRpn: static fields initialize in textual
    /// order, and a later declaration would leave LetterRpn.AnswerTransactionType null. The codes
    /// therefore appear as 2 then 1, so they are identifiers, not positions.
    /// </summary>
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// Private, so the two static fields are the only instances; each id joins
        /// DocFlowType.LetterRpn with the given code.
        /// </summary>
        private TransactionType(string name, int code)
            : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.LetterRpn, code))
        {
        }

        /// <summary>
        /// Подтвержение о получении письма
        /// </summary>
        public static readonly TransactionType DeliveryConfirmation = new TransactionType("ПодтверждениеПолучения", 2)
        {
            UserReadableDescription = "Подтверждение о получении письма",
            IsOut = true,
            RequiredDocs = new RequiredDocs(DocumentType.LetterRpn),
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    {DocumentType.LetterRpn, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                }),
            SignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>(
                new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ISign>>
                {
                    {DocumentType.LetterRpn, new Chooser<SignType, ISign>(SignType.DetachedPkcs7)}
                })
        };

        /// <summary>
        /// Письмо из РПН
        /// </summary>
        public static readonly TransactionType LetterRpn = new TransactionType("ПисьмоРПН", 1)
        {
            UserReadableDescription = "Письмо из РПН",
            Finished = true,
            IsOut = false,
            IsFirstTransaction = true,
            AnswerTransactionType = DeliveryConfirmation,
            RequiredDocs = new RequiredDocs(DocumentType.LetterRpn),
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(
                new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>
                {
                    {DocumentType.LetterRpn, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7)}
                })
        };
    }
}
