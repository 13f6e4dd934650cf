/*
 * Verifies the signatures on a document and turns every signer into a SignInfo record, saving each
 * signer's certificate to the database along the way. Generate calls the check-sign manager for
 * the transaction type, walks each verification result and its signers, and returns the collected
 * list. AddCertToDb forwards each certificate to the certificate inserter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Common.Interfaces.Models.Common;
using EdoHandler.MessageHandler.Interface.Common;
using EdoHandler.MessageHandler.Interface.Factories.Preparer;
using Microsoft.Extensions.Logging;
using ZalneTro.Abstractions.Abstract;
using ZalneTro.Abstractions.Container.PackageDescription;
using ZalneTro.Abstractions.Managers;
using ZalneTro.Abstractions.Models.CheckSign;
using IxdeTro.Interface.Data.InternalAbstract;

namespace EdoHandler.MessageHandler.Preparer
{
    internal class SignInfoPreparer : ISignInfoPreparer
    {
        private readonly ICertInserterToDb _certInserter;
        private readonly ICheckSignManager _checkSignManager;
        private readonly ILogger<SignInfoPreparer> _logger;

        public SignInfoPreparer(ICheckSignManager checkSignManager, ICertInserterToDb certInserter, 
            ILogger<SignInfoPreparer> logger)
        {
            _checkSignManager = checkSignManager;
            _certInserter = certInserter;
            _logger = logger;
        }

        public virtual async Task<List<SignInfo>> Generate(TransactionType transactionType,
            IDocumentWithContent document)
        {
            var signInfos = new List<SignInfo>();
            // Any exception from checking or saving is logged and swallowed. The caller gets the
            // records collected before the failure, possibly an empty list, and never an
            // exception.
            try
            {
                var result = (await _checkSignManager.CheckSign(transactionType, document)).ToList();

                foreach (var checkSignResult in result)
                {
                    foreach (var signer in checkSignResult.VerifyResult.Signers)
                    {
                        // CertificateId and CertThumb both carry the thumbprint. Signer joins
                        // surname and given name with one space, and SignDate is the verification
                        // result's time, shared by all of that result's signers.
                        signInfos.Add(new SignInfo
                        {
                            CertificateId = signer.SignerCert.Thumbprint,
                            SignDate = checkSignResult.VerifyResult.SignTime,
                            SignOk = signer.IsValidSign,
                            Signer = signer.SignerCert.Surname + " " + signer.SignerCert.GivenName,
                            SerialNumber = signer.SignerCert.SerialNumber,
                            CertValidityDate = signer.SignerCert.NotAfter,
                            SignerPosition = signer.SignerCert.Title,
                            CertThumb = signer.SignerCert.Thumbprint,
                            OrgName = signer.SignerCert.O
                        });

                        // The certificate is saved right after its record is added, so a failed
                        // save still leaves that record in the returned list.
                        await AddCertToDb(signer.SignerCert);
                    }
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "При проверке подписи под документом ошибка. Игнорируем!");
            }

            return signInfos;
        }

        private async Task AddCertToDb(X509Certificate2Tx certificate)
        {
            await _certInserter.InsertCertificateIfNoeExist(certificate);
        }
    }
}
