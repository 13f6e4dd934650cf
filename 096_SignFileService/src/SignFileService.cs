/*
 * Signs a stored power-of-attorney XML file with a certificate taken from the current user's
 * personal store, then saves the signature back through the repository. SignPoa loads the record
 * by GUID and checks that it is waiting for a signature. It then parses the XML with the format
 * 5.04 provider to get the responsible person and organisation INN, and asks
 * GetCertForSignByOwnerAndInnOrg for a matching certificate. That lookup filters the store through
 * CustomCertValidatorBySignerFio, which runs the library validator first and then compares the
 * owner name and INN. SignFileByCert writes a PKCS#7 signature into a memory stream, and its bytes
 * become SignFile before the record is saved. Failures surface as SignFileException, or as
 * PoANotFoundException for an unknown GUID.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Db.Interfaces.Entities.DoverDb;
using Db.Interfaces.PoADb.Repo;
using Microsoft.Extensions.Logging;
using PoA.Common.BaseTypes.Enums;
using PoA.Common.BaseTypes.Exceptions;
using PoA.Interface.Models;
using PoA.Interface.StorageAdapter;
using SignFileService.Interfaces;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Models.Validators;
using Common.Interfaces.Enums;

// ReSharper disable AssignNullToNotNullAttribute

namespace SignFileService
{
    /// <summary>
    /// Wraps another certificate validator and accepts a certificate only when that validator
    /// passes it and the certificate also belongs to the given person and organisation INN.
    /// </summary>
    internal class CustomCertValidatorBySignerFio : IX509CertificateTx2Validator
    {
        private readonly string _fullName;
        private readonly string _innOrg;
        private readonly IX509CertificateTx2Validator _originalCertValidator;

        public CustomCertValidatorBySignerFio(string fullName, string innOrg, IX509CertificateTx2Validator originalCertValidator)
        {
            _fullName = fullName;
            _innOrg = innOrg;
            _originalCertValidator = originalCertValidator;
        }

        public bool TryValidate(X509Certificate2Tx certificate, out string error)
        {
            try
            {
                // The wrapped validator runs first, and its error text is passed out unchanged
                // when it rejects the certificate.
                if (!_originalCertValidator.TryValidate(certificate, out error))
                {
                    return false;
                }

                // The name is built as surname, one space, given name: surname "A" with given name
                // "B C" gives "A B C". It is compared ignoring case, while the INN must match
                // exactly.
                if ((certificate.Surname + " " + certificate.GivenName).Equals(_fullName, StringComparison.InvariantCultureIgnoreCase) &&
                    certificate.Inn.Equals(_innOrg))
                {
                    error = string.Empty;
                    return true;
                }

                error = "Владелец сертификата не " + _fullName + " или ИНН не " + _innOrg + "!";
                return false;
            }
            catch (Exception exc)
            {
                // An exception in either check becomes a rejection with its message instead of
                // leaving TryValidate.
                error = "При проверке сертификата возникло исключение: " + exc.Message;
                return false;
            }
        }
    }

    public class SignFileService : ISignFileService
    {
        private readonly ILogger<SignFileService> _logger;
        private readonly PoA.Interface.StorageAdapter.IFormatProviderBase _formatProvider;
        private readonly IIxdeTro _crossCrypto;
        private readonly IElectronPoARepo _electronPoaRepo;

        public SignFileService(
            ILogger<SignFileService> logger,
            IFormatProviderFactory formatProviderFactory,
            IIxdeTro crossCrypto,
            IElectronPoARepo electronPoaRepo)
        {
            _logger = logger;
            _crossCrypto = crossCrypto;
            _electronPoaRepo = electronPoaRepo;
            // The provider is fixed to format 5.04 and loaded once per instance, so with the
            // singleton registration every call shares it.
            _formatProvider = formatProviderFactory.LoadProvider(FormatVersion.Format5_04);
        }

        public async Task SignPoa(Guid guidPoa)
        {
            //достаем документ из БД по гуиду
            ElectronPoA? electronPoa = await _electronPoaRepo.SelectFirsOrDefault(guidPoa);
            //если не нашли - кранчи эксепшн
            if (electronPoa == null)
            {
                throw new PoANotFoundException(guidPoa.ToString());
            }

            //проверяем статус, если что-то не то - кранчи эксепшн
            if ((electronPoa.Status != PoAStatus.WAIT_PROVIDER_SIGN) &&
                (electronPoa.Status != PoAStatus.WAIT_REP_SIGN))
            {
                // Only records waiting for the provider's or the representative's signature pass
                // this check, and any other status is rejected before a certificate is looked up.
                throw new SignFileException($"Доверенность по ID {guidPoa} не имеет статуса 'Ожидает локальной подписи'!");
            }

            //преобразовываем его в объект
            IPoADocInfo? doc = _formatProvider.GetDocInfoFromFormat(electronPoa.FileXml);
            //если преобразовать не получилось - кранчим эксепшн
            if (doc == null)
            {
                throw new SignFileException($"Ошибка при преобразовании документа ID {guidPoa}!");
            }

            //по объекту находим нужный сертификат
            try
            {
                // The using block disposes the chosen certificate, which the lookup hands over
                // without disposing it.
                using (var cert = GetCertForSignByOwnerAndInnOrg(doc.From.ResponsiblePerson, doc.From.OrgInn))
                {
                    _logger.LogInformation($"Для подписи от {doc.From.ResponsiblePerson} ИНН {doc.From.OrgInn} нашли отпечаток {cert.Thumbprint}");
                    await using (var inputStream = new MemoryStream(electronPoa.FileXml))
                    {
                        //подписываем сертификатом
                        await using (var signedStream = new MemoryStream())
                        {
                            SignFileByCert(inputStream, signedStream, cert);
                            _logger.LogInformation($"Подписали файл доверенности! Размер потока подписи: {signedStream.Length}");

                            //пишем в БД статус по гуиду
                            electronPoa.SignFile = signedStream.ToArray();
                            // The signature bytes are copied into the record before the repository
                            // call saves it, and a failure in that call is wrapped like a signing
                            // failure.
                            await _electronPoaRepo.SetElectronPoAWaitSendAndSave(electronPoa);
                        }
                    }
                }
            }
            catch (SignFileException exc)
            {
                // A SignFileException from the lookup or from signing already carries a
                // user-facing message, so it is logged and rethrown unchanged.
                _logger.LogError(exc, $"При подписи доверенности с id {guidPoa} произошла ошибка!");
                throw;
            }
            catch (Exception exc)
            {
                // Any other failure is logged and wrapped, keeping the original as the inner
                // exception. The not-found, status and parse checks sit outside this try and are
                // not logged here.
                _logger.LogError(exc, $"При подписи доверенности с id {guidPoa} произошла ошибка!");
                throw new SignFileException($"При подписи доверенности с id {guidPoa} произошла ошибка!", exc);
            }
        }

        /// <summary>
        /// Returns the certificate with the latest NotBefore among those in the current user's "My"
        /// store that pass the owner-and-INN validator, and the caller must dispose it.
        /// </summary>
        private X509Certificate2Tx GetCertForSignByOwnerAndInnOrg(ITrustedResponsiblePerson person, string innLegPerson)
        {
            var store = _crossCrypto.IxdeTroCertificateOperations.OpenStore(StoreLocation.CurrentUser, "My");
            var fio = person.GetFullName();
            List<X509Certificate2Tx>? allCerts = null;
            try
            {
                // The validator requires a private key, a current validity period and a GOST
                // algorithm, while chain, revocation list and self-signature checks are turned
                // off.
                var all = store.GetAllCertificates(
                    new CustomCertValidatorBySignerFio(
                        fio,
                        innLegPerson,
                        _crossCrypto.IxdeTroCertificateOperations.CreateValidator(
                            new CommonValidatorParams
                            {
                                ValidatePrivateKey = true,
                                CheckChain = false,
                                CheckCrl = false,
                                CheckTimeValidity = true,
                                CheckSelfSign = false,
                                OnlyGost = true
                            })));

                if (all == null)
                {
                    // A null or empty result throws with an empty message, but the catch below
                    // replaces it with the instruction to insert a token or install the
                    // certificate.
                    throw new SignFileException(string.Empty);
                }

                allCerts = all as List<X509Certificate2Tx> ?? all.ToList();

                if (allCerts == null || !allCerts.Any())
                {
                    throw new SignFileException(string.Empty);
                }

                // Sorts newest first, so a certificate with a later NotBefore takes index 0.
                allCerts.Sort((left, right) => right.NotBefore.CompareTo(left.NotBefore));
                var certForSign = allCerts[0];
                // Removing the chosen certificate from the list keeps the finally block from
                // disposing the one being returned.
                allCerts.Remove(certForSign);
                return certForSign;
            }
            catch (Exception)
            {
                // Every failure in the lookup, including one from the library, ends here with the
                // same message naming the owner the certificate must belong to.
                throw new SignFileException($"Вставьте токен или установите сертификат на компьютер.\nВот на чье имя нужен сертификат — {fio}");
            }
            finally
            {
                // The remaining unused certificates are disposed whether the lookup succeeds or
                // fails.
                if (allCerts != null)
                {
                    foreach (var cert in allCerts)
                    {
                        cert.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// Writes a PKCS#7 signature of the input stream into the output stream with the given
        /// certificate.
        /// </summary>
        private void SignFileByCert(Stream input, Stream output, X509Certificate2Tx certificate)
        {
            var sign = _crossCrypto.Sign.Pkcs7;
            try
            {
                sign.Sign(input, output, certificate, false);
            }
            catch (Exception)
            {
                // Any signing failure is reported as a missing private key, together with the
                // certificate owner's name.
                throw new SignFileException($"Не найден закрытый ключ: не вставлен токен (как флешка) или ключ не добавлен в реестр.\nВот на чье имя нужен сертификат — {certificate.Surname} {certificate.GivenName}");
            }
        }
    }
}
