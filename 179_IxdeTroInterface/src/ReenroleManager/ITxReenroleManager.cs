/*
 * Declares certificate re-enrollment. It lists storages for a local CSP type and builds a
 * certificate request in one of two forms: for a general storage the result also gives the storage
 * name, type and volume label, and for a token it gives only the container name and the request
 * bytes. The issued certificate is then installed. Container duplication, key backup and container
 * deletion support this flow.
 */
using System.Collections.Generic;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Data.ReenroleManager;
using IxdeTro.Interface.Enums;

namespace IxdeTro.Interface.ReenroleManager
{
    /// <summary>
    /// Перевыпуск сертификата: носители, запросы на сертификат, установка, копии контейнеров.
    /// </summary>
    public interface ITxReenroleManager
    {
        IEnumerable<IStorageInfo> GetStoragesInfo(CspType localCspType);

        X509Certificate2Tx FindExistingCertificateInToken(ITokenInfo tokenInfo);

        void DeleteContainerFromCsp(CspType cspType, string containerName);

        ICertRequestResult CreateCertificateRequest(CertRequestParams requestParams);

        IShortCertRequestResult CreateCertificateRequest(TokenCertRequestParams requestParams);

        void InstallCertificate(InstallCertificateParams installParams);

        string CreateContainerDublicate(CreateContainerDublicateParams createDublParams);

        void BackupKey(BackupKeyParams backupKeyParams);
    }
}
