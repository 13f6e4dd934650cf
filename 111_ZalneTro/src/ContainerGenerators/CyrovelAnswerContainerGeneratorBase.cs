/*
 * Answers a Cyrovel transaction with two XML receipt notices that acknowledge the documents of an
 * incoming container. CopyContainerData collects one DocumentAnswer per acknowledged document
 * through GetDocumentsInfo. CreateNotice then wraps them with the sender, the receiver and the
 * document flow id in a Notice, which is serialized as the first notice document.
 * SetReceiptNotice2Info rewrites the sender block of that same Notice, and it is serialized again
 * as the second notice document. Subclasses only supply the transaction type, the two notice
 * document types and the types excluded from acknowledgement.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Helper.Static.Common.Stream;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container;
using ZalneTro.Abstractions.Factories.Container;
using ZalneTro.Abstractions.Temp;
using ZalneTro.Abstractions.Xml;
using ZalneTro.ContainerGenerators.Internal;
using ZalneTro.PackageDescription.Xml.Answers;

namespace ZalneTro.ContainerGenerators
{
    /// <summary>
    /// Генератор ответного архива росстата
    /// </summary>
    //  ReSharper disable once ClassNeverInstantiated.Global
    internal abstract class CyrovelAnswerContainerGeneratorBase :
        IAnswerContainerGeneratorTransaction
    {
        /// <summary>
        /// Фабрика создания документов.
        /// </summary>
        private readonly IDocumentFactory _documentFactory;
        
        /// <summary>
        /// Объект логгера
        /// </summary>
        private readonly ILogger<CyrovelAnswerContainerGeneratorBase> _logger;

        /// <summary>
        /// Временный менеджер.
        /// </summary>
        private readonly ITempManager _tempManager;

        /// <summary>
        /// Сериализатор c кэшом
        /// </summary>
        private readonly IXmlWithCacheSerializer _xmlWithCacheSerializer;

        /// <summary>
        /// The factory registers a concrete subclass under this transaction type, and only one
        /// registered generator may claim each value.
        /// </summary>
        public abstract TransactionType SupportTransactionType { get; }

        protected abstract DocumentType NoticeDocType { get; }
        
        /// <summary>
        /// Document type of the second notice, the one whose sender is shortened by
        /// SetReceiptNotice2Info.
        /// </summary>
        protected abstract DocumentType NoticeDocType2 { get; }

        /// <summary>
        /// GetDocumentsInfo skips these types before any other check, so they are never
        /// acknowledged and never rejected for encryption or a missing signature.
        /// </summary>
        protected abstract IList<DocumentType> ExceptDocTypes { get; }

        public CyrovelAnswerContainerGeneratorBase(
            IContainerFactory containerFactory,
            IDocumentFactory documentFactory,
            ILogger<CyrovelAnswerContainerGeneratorBase> logger,
            ITempManager tempManager,
            IXmlWithCacheSerializer xmlWithCacheSerializer)
        {
            _documentFactory = documentFactory;
            _logger = logger;
            _tempManager = tempManager;
            _xmlWithCacheSerializer = xmlWithCacheSerializer;
        }

        public async Task CopyContainerData(
            IContainer newContainer,
            IContainer oldContainer, 
            string additionalData)
        {
            var noticeDoc = _documentFactory.CreateWithContent(NoticeDocType);
            var noticeDoc2 = _documentFactory.CreateWithContent(NoticeDocType2);

            var documentAnswers = GetDocumentsInfo(oldContainer);
            var notice = CreateNotice(oldContainer, documentAnswers, additionalData);
            // The first notice is serialized before SetReceiptNotice2Info changes the shared
            // Notice, so it keeps the original sender block. Calling SetReceiptNotice2Info earlier
            // would give both documents the shortened sender.
            noticeDoc.Content = SerializeNotice(notice);
            noticeDoc.ContentType = "xml";
            
            newContainer.Documents.Add(noticeDoc);
            
            SetReceiptNotice2Info(oldContainer, notice);
            noticeDoc2.ContentType = "xml";
            
            noticeDoc2.Content = SerializeNotice(notice);
            newContainer.Documents.Add(noticeDoc2);
        }

        /// <summary>
        /// Создать извещение о получении.
        /// </summary>
        /// <param name="container">Контейнер</param>
        /// <param name="documentAnswers">Ответный документы</param>
        /// <param name="orgName">Наименование организации</param>
        private Notice CreateNotice(
            IContainer container,
            List<DocumentAnswer> documentAnswers,
            string orgName)
        {
            // The sender id fills the answer sender's Id, NatId and Name alike. The receiver keeps
            // its own id and takes the text after its last dot as NatId: for "7.42" NatId is "42",
            // and an id with no dot is used whole. Its Name comes from orgName, which is the
            // caller's additionalData.
            var our = container.Package.Sender.Id;
            var notice = new Notice
            {
                PackageAnswer = new PackageAnswer
                {
                    SenderAnswer = new SubjectAnswer()
                    {
                        Id = our,
                        NatId = our,
                        Name = our,
                        Type = container.Package.Sender.Type,
                    },

                    ReciverAnswer = new SubjectAnswer()
                    {
                        Id = container.Package.Receiver.Id,
                        NatId = container.Package.Receiver.Id.Split(".").Last(),
                        Name = orgName,
                        Type = container.Package.Receiver.Type
                    },

                    DocumentAnswers = new DocumentsAnswer()
                    {
                        DocFlowId = container.Package.DocFlowId,
                        Documents = documentAnswers
                    }
                }
            };

            return notice;
        }

        private void SetReceiptNotice2Info(
            IContainer container,
            Notice notice)
        {
            // A sender id longer than two characters is cut to its first two, so "12345" becomes
            // "12"; shorter ids pass unchanged. The result replaces both Id and NatId, and Name
            // gets a fixed string.
            var our = container.Package.Sender.Id;

            //Чтобы извещение второго типа не ругалось на ЕРОВДПП
            if (our.Length > 2)
            {
                our = our.Substring(0, 2);    
            }
            
            notice.PackageAnswer.SenderAnswer.Id = our;
            notice.PackageAnswer.SenderAnswer.NatId = our;
            notice.PackageAnswer.SenderAnswer.Name = "ТОГС";
        }
        
        /// <summary>
        /// Сериализвать извещение.
        /// </summary>
        /// <param name="notice">Извещение о получении</param>
        private Stream SerializeNotice(Notice notice)
        {
            _tempManager.CreateStream();
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add("", "");
            // Both notices pass through here and are encoded as windows-1251.
            return _xmlWithCacheSerializer.SerializeXml(notice, encoding: Encoding.GetEncoding("windows-1251"));
        }
        
        /// <summary>
        /// Получить информацию о поступивших документах.
        /// </summary>
        /// <param name="container">Контейнер</param>
        private List<DocumentAnswer> GetDocumentsInfo(IContainer container)
        {
            // Documents are visited in container order, so the answers appear in the same order.
            // If every document is skipped, the list is empty and both notices acknowledge
            // nothing.
            var result = new List<DocumentAnswer>();

            foreach (var document in container.Documents)
            {
                //Исключаем типы документов, которые не требуют квитирования  
                //Напр. квитков
                if (ExceptDocTypes.Contains(document.DocumentType))
                {
                    continue;    
                }

                // An encrypted document aborts the whole answer. This check runs before the
                // null-content check, so an encrypted document is rejected even when it has no
                // content.
                if (document.IsDocEncrypted)
                {
                    throw new Exception($"При создании ответного документа: документ с типом {document.DocumentType.Name} зашифрован!");
                }
                
                // A document without content is only logged and left out, unlike encrypted or
                // unsigned documents, which throw.
                if (document.Content == null)
                {
                    _logger.LogWarning(
                        $"При создании ответного контейнера: документ {document.DocumentType.Name} имеет пустой контент, пропускаем!");
                    continue;
                }

                //Должна быть строго первая подпись.
                //Первая подпись всегда должна быть подписью поставщика
                var digitalSignature =
                    document.DigitalSignatures.FirstOrDefault();
                
                // A single document that has content but no signature throws, which stops both
                // notices from being produced.
                if (digitalSignature == null)
                {
                    throw new Exception("Подпись документа пуста");
                }

                // Each answer records the type name, the document id, the first signature's role
                // and that signature's bytes as Base64.
                result.Add(new DocumentAnswer
                    {
                        DocType = document.DocumentType.Name,
                        IdDoc = document.IdDoc,
                        DigitalSignature = new DigitalSignatureAnswer
                        {
                            Role = digitalSignature.SignerRole,
                            DigitalSignature = Convert.ToBase64String(digitalSignature.Content.GetBytesFromStream())
                        }
                    }
                );
            }

            return result;
        }
    }
}
