using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Enums;

namespace IxdeTro.Interface.Data.ReenroleManager
{
    /// <summary>
    /// Криптопровайдер и расположение ключей для подписи.
    /// </summary>
    public class CspParams
    {
        public CspType LocalProvider { get; set; }

        public StoreLocation StoreLocation { get; set; }
    }

    /// <summary>
    /// Запрос на сертификат для новой ключевой пары в новом контейнере.
    /// </summary>
    public class CertRequestParams
    {
        /// <summary>
        /// Имя субъекта в виде "OID=значение,...".
        /// </summary>
        public string DN { get; set; }

        public string Password { get; set; }

        /// <summary>
        /// Срок действия в месяцах; 0 - не указывается.
        /// </summary>
        public int Months { get; set; }

        /// <summary>
        /// Одно OID шаблона или список OID назначений через запятую.
        /// </summary>
        public string EKU { get; set; }

        public IList<KeyValuePair<string, string>> AltNames { get; set; }

        public int IdentificationKind { get; set; }

        public CspType LocalProvider { get; set; }

        public string StorageName { get; set; }

        public StoreLocation StoreLocation { get; set; }

        public bool ExportedKey { get; set; }
    }

    /// <summary>
    /// Запрос на сертификат для ключевой пары, создаваемой на токене.
    /// </summary>
    public class TokenCertRequestParams
    {
        public ITokenInfo TokenInfo { get; set; }

        public string DN { get; set; }

        public string EKU { get; set; }

        public IList<KeyValuePair<string, string>> AltNames { get; set; }

        public int IdentificationKind { get; set; }

        public CspType LocalProvider { get; set; }
    }

    /// <summary>
    /// Установка выпущенного сертификата в контейнер или на токен (если задан TokenInfo).
    /// </summary>
    public class InstallCertificateParams
    {
        public X509Certificate2Tx Certificate { get; set; }

        public string ContainerName { get; set; }

        public string Password { get; set; }

        public CspType LocalProvider { get; set; }

        public StoreLocation StoreLocation { get; set; }

        public ITokenInfo TokenInfo { get; set; }

        /// <summary>
        /// Удалить с токена все объекты, кроме относящихся к этому контейнеру.
        /// </summary>
        public bool RemoveOtherFromToken { get; set; }
    }

    public class CreateContainerDublicateParams
    {
        public string ContainerName { get; set; }

        public string Password { get; set; }

        public CspType LocalProvider { get; set; }

        public StoreLocation StoreLocation { get; set; }
    }

    /// <summary>
    /// Резервная копия контейнера; имя копии - имя контейнера с номером BackupCount.
    /// </summary>
    public class BackupKeyParams
    {
        public string ContainerName { get; set; }

        public int BackupCount { get; set; }

        public bool BothStores { get; set; }

        public CspType LocalProvider { get; set; }

        public StoreLocation StoreLocation { get; set; }

        public string StorageName { get; set; }

        public string SenderPassword { get; set; }

        public string ResponderPassword { get; set; }
    }
}
