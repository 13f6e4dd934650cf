/*
 * Declares the one transaction kind of the PacketProcessingError flow: an error notification,
 * marked both first and finished, that carries an ErrorDescription document.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Models.RequiredDocs;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.TypeIds;
using ZalneTro.Helpers.Abstractions.Choosers;


namespace ZalneTro.Departments.CYROVEL.DocFlow.PacketProcessingError
{
    public sealed class TransactionType : Abstractions.Abstract.TransactionType
    {
        /// <summary>
        /// The constructor is private, so ErrorNotification is the only instance, and code 1 is
        /// paired with DocFlowType.PacketProcessingError.
        /// </summary>
        private TransactionType(string name, int code) : base(name, new RegulationsTypeId<Abstractions.Abstract.DocFlowType>(DocFlowType.PacketProcessingError, code)) { }

        /// <summary>
        /// ErrorNotification requires only ErrorDescription, whose signature is checked as detached
        /// PKCS#7 and which is decrypted as PKCS#7 DER. It sets no sign or encrypt maps, does not
        /// set IsOut, and names no AnswerTransactionType.
        /// </summary>
        public static readonly TransactionType ErrorNotification = new TransactionType("уведомлениеОбОшибке", 1)
        {
            IsFirstTransaction = true,
            Finished = true,
            UserReadableDescription = "Уведомление об ошибке",
            RequiredDocs = new RequiredDocs(DocumentType.ErrorDescription),
            
            CheckSignDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<SignType, ICheckSign>>()
            {
                { DocumentType.ErrorDescription, new Chooser<SignType, ICheckSign>(SignType.DetachedPkcs7) },
            }),
            
            DecryptDocumentsStrategy = new ReadOnlyDictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>(new Dictionary<Abstractions.Abstract.DocumentType, Chooser<EncryptionType, IDecrypt>>()
            {
                { DocumentType.ErrorDescription, new Chooser<EncryptionType, IDecrypt>(EncryptionType.Pkcs7Der) },
            }),
        };
    }
}
