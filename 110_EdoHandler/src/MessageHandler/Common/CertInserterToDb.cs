/*
 * Stores a certificate in the database only when the repository finds no row with its thumbprint.
 * The stored entity is built from the validity dates, surname and given name, raw bytes, e-mail,
 * issuer simple name, organization, lower-cased thumbprint and serial number. Any lookup or insert
 * failure is rethrown as a plain Exception whose message holds the thumbprint and the inner
 * exception text.
 */
using System;
using System.Threading.Tasks;
using Db.Interfaces.Entities.MainDb.Common;
using Db.Interfaces.MainDb.Repo.Common;
using EdoHandler.MessageHandler.Interface.Common;
using IxdeTro.Interface.Data.InternalAbstract;

namespace EdoHandler.MessageHandler.Common
{
    internal class CertInserterToDb: ICertInserterToDb
    {
        private readonly ICertRepo _certRepo;

        public CertInserterToDb(ICertRepo certRepo)
        {
            _certRepo = certRepo;
        }

        public async Task InsertCertificateIfNoeExist(X509Certificate2Tx certificate)
        {
            // The null check sits outside the try, so callers get ArgumentNullException itself
            // rather than the wrapped generic Exception.
            if (certificate is null)
                throw new ArgumentNullException(nameof(certificate));

            try
            {
                // The existence check and the insert are two separate awaited calls.
                if (await _certRepo.CertExistByThumb(certificate.Thumbprint))
                    return;
                await _certRepo.InsertAsync(CreateCert(certificate));
            }
            catch (Exception ex)
            {
                throw new Exception($"При вставке сертификата с отпечатком {certificate.Thumbprint} в БД ошибка: {ex}");
            }
        }

        private Cert CreateCert(X509Certificate2Tx certificate)
        {
            // Cn joins surname and given name with one space, for example "A" and "B" give "A B".
            return new Cert
            {
                After = certificate.NotAfter,
                Before =certificate.NotBefore,
                Cn = certificate.Surname + " " + certificate.GivenName,
                CodeImns = "-",
                Content = certificate.RawData,
                Emails = certificate.Email,
                Issuer = certificate.GetNameInfo(System.Security.Cryptography.X509Certificates.X509NameType.SimpleName, true),
                OrgName = certificate.O,
                Thumb = certificate.Thumbprint?.ToLower(),
                SerialNumber = certificate.SerialNumber
            };
        }
    }
}
