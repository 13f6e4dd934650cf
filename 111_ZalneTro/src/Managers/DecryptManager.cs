/*
 * Produces a readable stream of a document's content, decrypting it when the transaction type
 * provides a strategy for the document type. The strategy is resolved by the TryGetDecryptStrategy
 * extension with the help of the service provider. When the document is not flagged as encrypted,
 * or no strategy exists, the original stream is returned as is. Callers may therefore get back
 * either their own stream or a new stream from the temp manager. DecryptDocument follows the same
 * path but forwards decryption certificates to the strategy.
 */
using System;
using System.Collections.Generic;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Extensions.Regulations;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.Temp;
using Helper.Static.Common.Stream;
using System.IO;
using IxdeTro.Interface.Data.InternalAbstract;

namespace ZalneTro.Managers
{
    internal class DecryptManager : IDecryptManager
    {
        private readonly IDecryptFactory _decryptFactory;
        private readonly ITempManager _tempManager;
        private readonly IServiceProvider _serviceProvider;

        public DecryptManager(IDecryptFactory decryptFactory, ITempManager tempManager, IServiceProvider serviceProvider)
        {
            _decryptFactory = decryptFactory;
            _tempManager = tempManager;
            _serviceProvider = serviceProvider;
        }

        /// <summary>
        /// Расшифровывает документ согласно транзакции. Если документ не зашифрован, то возвращает исходный документ
        /// </summary>
        /// <param name="transaction">Транзакция, указывающая, какой механизм расшифрования следует использовать</param>
        /// <param name="document">Входящий документ, который необходимо расшифровать</param>
        /// <returns>Возвращается расшифрованный поток</returns>
        public Stream Decrypt(TransactionType transaction, IDocumentWithContent document)
        {
            if (!document.IsDocEncrypted)
            {
                return document.Content;
            }
            if (!transaction.TryGetDecryptStrategy(document.DocumentType, _serviceProvider, out var strategy))
            {
                return document.Content;
            }

            return DecryptStream(strategy, document.Content);
        }

        /// <summary>
        /// Unlike the document overload, this one has no encrypted flag to check. It decrypts
        /// whenever a strategy exists for the document type.
        /// </summary>
        public Stream Decrypt(TransactionType transactionType, DocumentType documentType, Stream encryptedStream)
        {
            if (!transactionType.TryGetDecryptStrategy(documentType, _serviceProvider, out var strategy))
            {
                return encryptedStream;
            }

            return DecryptStream(strategy, encryptedStream);
        }

        private Stream DecryptStream(IDecrypt decrypt, Stream encrypted)
        {
            var decrypted = _tempManager.CreateStream();

            encrypted.SeekToBeginIfCan();

            // No certificate list is passed here; only DecryptDocument forwards certificates to
            // the strategy.
            decrypt.Decrypt(
                encrypted,
                decrypted,
                null);
            // Both streams are rewound afterwards. The input can then be read again by the caller,
            // and the decrypted output reads from its first byte.
            encrypted.SeekToBeginIfCan();
            decrypted.SeekToBeginIfCan();

            return decrypted;
        }
        /// <summary>
        /// decryptCerts defaults to null and is passed to the strategy unchanged. Apart from that
        /// argument, the steps match Decrypt followed by DecryptStream.
        /// </summary>
        public Stream DecryptDocument(TransactionType transaction, IDocumentWithContent document, IList<X509Certificate2Tx> decryptCerts = null)
        {
            if (!document.IsDocEncrypted)
            {
                return document.Content;
            }
            if (!transaction.TryGetDecryptStrategy(document.DocumentType, _serviceProvider, out var strategy))
            {
                return document.Content;
            }

            var decrypted = _tempManager.CreateStream();

            document.Content.SeekToBeginIfCan();

            strategy.Decrypt(
                document.Content,
                decrypted,
                decryptCerts);
            document.Content.SeekToBeginIfCan();
            decrypted.SeekToBeginIfCan();

            return decrypted;
        }
    }
}
