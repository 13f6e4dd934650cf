/*
 * Resolves which cryptographic strategies a transaction type applies to each document type. A
 * transaction holds four dictionaries keyed by DocumentType, for sign, check-sign, encrypt and
 * decrypt, and each value is a chooser. The first group of methods returns that chooser. The
 * second group takes the matching factory from an IServiceProvider and turns the chooser into a
 * strategy instance. The Try variants wrap either group and turn any exception into false with a
 * null result. The file also exposes the transaction's department, document flow and code, read
 * from its Value.
 */
using System;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Exceptions;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Helpers.Abstractions.Choosers;
using ZalneTro.Abstractions.Enums;
using Microsoft.Extensions.DependencyInjection;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Handlers.Requests;

namespace ZalneTro.Abstractions.Extensions.Regulations
{
    public static class TransactionTypeExtension
    {
        /// <summary>
        /// A transaction's Value.BaseType is its document flow, and that flow's Value.BaseType is
        /// the department, so two steps up reach it.
        /// </summary>
        public static DepartmentType GetDepartmentType(this TransactionType transactionType)
        {
            return transactionType.Value.BaseType.Value.BaseType;
        }

        public static DocFlowType GetDocFlowType(this TransactionType transactionType)
        {
            return transactionType.Value.BaseType;
        }

        public static int GetCode(this TransactionType transactionType)
        {
            return transactionType.Value.Code;
        }

        #region Strategies

        #region Chooser

        /// <summary>
        /// Returns the signing chooser for docType. A null SignDocumentsStrategy fails the first
        /// check and an absent docType key fails the second. Each throws a plain Exception naming
        /// what is missing, which the chooser-level Try methods below catch.
        /// </summary>
        public static Chooser<SignType, ISign> GetSignStrategy(this TransactionType transactionType, DocumentType docType)
        {
            if (transactionType?.SignDocumentsStrategy == null)
                throw new Exception($"Для транзакции {transactionType.Name} отсутствуют документы со стратегией подписи");
            if (!transactionType.SignDocumentsStrategy.ContainsKey(docType))
                throw new Exception($"Для типа документа {docType.Name} отсутствует стратегия подписи");

            return transactionType.SignDocumentsStrategy[docType];
        }
        /// <summary>
        /// Same two-step lookup as signing, but over CheckSignDocumentsStrategy. Its chooser is
        /// also keyed by SignType.
        /// </summary>
        public static Chooser<SignType, ICheckSign> GetCheckSignStrategy(this TransactionType transactionType, DocumentType docType)
        {
            if (transactionType?.CheckSignDocumentsStrategy == null)
                throw new Exception($"Для транзакции {transactionType.Name} отсутствуют документы со стратегией проверки подписи");
            if (!transactionType.CheckSignDocumentsStrategy.ContainsKey(docType))
                throw new Exception($"Для типа документа {docType.Name} отсутствует стратегия проверки подписи");

            return transactionType.CheckSignDocumentsStrategy[docType];
        }
        /// <summary>
        /// Encryption lookup. Its chooser, like the decryption one, is keyed by EncryptionType
        /// rather than SignType.
        /// </summary>
        public static Chooser<EncryptionType, IEncrypt> GetEncryptStrategy(this TransactionType transactionType, DocumentType docType)
        {
            if (transactionType?.EncryptDocumentsStrategy == null)
                throw new Exception($"Для транзакции {transactionType.Name} отсутствуют документы со стратегией шифрования");
            if (!transactionType.EncryptDocumentsStrategy.ContainsKey(docType))
                throw new Exception($"Для типа документа {docType.Name} отсутствует стратегия шифрования");

            return transactionType.EncryptDocumentsStrategy[docType];
        }
        /// <summary>
        /// Decryption lookup over DecryptDocumentsStrategy, with the same null-dictionary and
        /// missing-key exceptions.
        /// </summary>
        public static Chooser<EncryptionType, IDecrypt> GetDecryptStrategy(this TransactionType transactionType, DocumentType docType)
        {
            if (transactionType?.DecryptDocumentsStrategy == null)
                throw new Exception($"Для транзакции {transactionType.Name} отсутствуют документы со стратегией расшифрования");
            if (!transactionType.DecryptDocumentsStrategy.ContainsKey(docType))
                throw new Exception($"Для типа документа {docType.Name} отсутствует стратегия расшифрования");

            return transactionType.DecryptDocumentsStrategy[docType];
        }

        #endregion

        #region ServiceProvider

        /// <summary>
        /// Builds a ready signing strategy: the ISignFactory taken from the provider receives both
        /// the chooser and the certificate request. The chooser lookup runs before the factory null
        /// check, so a missing strategy entry is reported even when the factory is absent too.
        /// </summary>
        public static ISign GetSignStrategy(this TransactionType transactionType, DocumentType docType, IServiceProvider provider, ISignCertificateRequest certificateRequest)
        {
            // GetService returns null when ISignFactory is not registered. The check below turns
            // that case into an Exception.
            var factory = provider.GetService<ISignFactory>();
            var choose = GetSignStrategy(transactionType, docType);
            if (factory == null)
                throw new Exception("Не удалось получить сервис ISignFactory");
            return factory.Create(choose, certificateRequest);
        }

        /// <summary>
        /// The check-sign and decrypt factories take only the chooser; no certificate request is
        /// passed to them.
        /// </summary>
        public static ICheckSign GetCheckSignStrategy(this TransactionType transactionType, DocumentType docType, IServiceProvider provider)
        {
            var factory = provider.GetService<ICheckSignFactory>();
            var choose = GetCheckSignStrategy(transactionType, docType);
            if (factory == null)
                throw new Exception("Не удалось получить сервис ICheckSignFactory");
            return factory.Create(choose);
        }

        /// <summary>
        /// As with signing, the encryption factory needs a certificate request alongside the
        /// chooser. The chooser lookup again runs before the factory null check.
        /// </summary>
        public static IEncrypt GetEncryptStrategy(this TransactionType transactionType, DocumentType docType, IServiceProvider provider, IEncryptCertificateRequest certificateRequest)
        {
            var factory = provider.GetService<IEncryptFactory>();
            var choose = GetEncryptStrategy(transactionType, docType);
            if (factory == null)
                throw new Exception("Не удалось получить сервис IEncryptFactory");
            return factory.Create(choose, certificateRequest);
        }

        public static IDecrypt GetDecryptStrategy(this TransactionType transactionType, DocumentType docType, IServiceProvider provider)
        {
            var factory = provider.GetService<IDecryptFactory>();
            var choose = GetDecryptStrategy(transactionType, docType);
            if (factory == null)
                throw new Exception("Не удалось получить сервис IDecryptFactory");
            return factory.Create(choose);
        }
        #endregion

        #region Try

        /// <summary>
        /// Try form of the chooser lookup. Any exception from GetSignStrategy, not only its two
        /// explicit throws, gives false. On success it returns true with the chooser set.
        /// </summary>
        public static bool TryGetSignStrategy(this TransactionType transactionType, DocumentType docType,
            out Chooser<SignType, ISign> chooser)
        {
            try
            {
                chooser = transactionType.GetSignStrategy(docType);
            }
            catch (Exception)
            {
                // An out parameter has to be assigned on every path, so it is set to null before
                // returning false.
                chooser = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Check-sign Try form: failures give false and a null chooser, in the same way as the
        /// signing one.
        /// </summary>
        public static bool TryGetCheckSignStrategy(this TransactionType transactionType, DocumentType docType,
            out Chooser<SignType, ICheckSign> chooser)
        {
            try
            {
                chooser = transactionType.GetCheckSignStrategy(docType);
            }
            catch (Exception)
            {
                chooser = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Encryption Try form, which follows the same catch-all pattern.
        /// </summary>
        public static bool TryGetEncryptStrategy(this TransactionType transactionType, DocumentType docType,
            out Chooser<EncryptionType, IEncrypt> chooser)
        {
            try
            {
                chooser = transactionType.GetEncryptStrategy(docType);
            }
            catch (Exception)
            {
                chooser = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Decryption Try form, which follows the same catch-all pattern.
        /// </summary>
        public static bool TryGetDecryptStrategy(this TransactionType transactionType, DocumentType docType,
            out Chooser<EncryptionType, IDecrypt> chooser)
        {
            try
            {
                chooser = transactionType.GetDecryptStrategy(docType);
            }
            catch (Exception)
            {
                chooser = null;
                return false;
            }
            return true;
        }

        /// <summary>
        /// Try form over the provider-based overload. A missing chooser, an unregistered factory
        /// and any exception thrown inside factory.Create all collapse into false with a null
        /// strategy.
        /// </summary>
        public static bool TryGetSignStrategy(this TransactionType transactionType, DocumentType docType, IServiceProvider provider, ISignCertificateRequest certificateRequest,
            out ISign signStrategy)
        {
            try
            {
                signStrategy = transactionType.GetSignStrategy(docType, provider, certificateRequest);
            }
            catch (Exception)
            {
                signStrategy = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Check-sign counterpart; it needs no certificate request.
        /// </summary>
        public static bool TryGetCheckSignStrategy(this TransactionType transactionType, DocumentType docType, IServiceProvider provider,
            out ICheckSign checkSignStrategy)
        {
            try
            {
                checkSignStrategy = transactionType.GetCheckSignStrategy(docType, provider);
            }
            catch (Exception)
            {
                checkSignStrategy = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Encryption counterpart; it passes the certificate request through to the factory.
        /// </summary>
        public static bool TryGetEncryptStrategy(this TransactionType transactionType, DocumentType docType, IServiceProvider provider, IEncryptCertificateRequest certificateRequest,
            out IEncrypt encryptStrategy)
        {
            try
            {
                encryptStrategy = transactionType.GetEncryptStrategy(docType, provider, certificateRequest);
            }
            catch (Exception)
            {
                encryptStrategy = null;
                return false;
            }
            return true;
        }
        /// <summary>
        /// Decryption counterpart; it needs no certificate request.
        /// </summary>
        public static bool TryGetDecryptStrategy(this TransactionType transactionType, DocumentType docType, IServiceProvider provider,
            out IDecrypt decryptStrategy)
        {
            try
            {
                decryptStrategy = transactionType.GetDecryptStrategy(docType, provider);
            }
            catch (Exception)
            {
                decryptStrategy = null;
                return false;
            }
            return true;
        }
        #endregion

        #endregion
    }
}
