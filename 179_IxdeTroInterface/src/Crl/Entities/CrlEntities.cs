using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;

namespace IxdeTro.Interface.Crl.Entities
{
    /// <summary>
    /// Загруженный список отзыва: данные, хэш MD5 (Base64) и адрес.
    /// </summary>
    public class CrlData
    {
        public byte[] RawData { get; set; }

        public string Hash { get; set; }

        public string Url { get; set; }
    }

    /// <summary>
    /// Отозванный сертификат.
    /// </summary>
    public class X509CrlEntry
    {
        public string SerialNumber { get; set; }

        public DateTime RevocationDate { get; set; }

        public int ReasonCode { get; set; }
    }

    /// <summary>
    /// Список отзыва; отозванные сертификаты - по серийному номеру в верхнем регистре.
    /// </summary>
    public class X509Crl2
    {
        public int Version { get; set; }

        public string Type { get; set; }

        public X500DistinguishedName IssuerDn { get; set; }

        public string IssuerName { get; set; }

        public DateTime ThisUpdate { get; set; }

        public DateTime NextUpdate { get; set; }

        public string SignatureAlgorithm { get; set; }

        public X509ExtensionCollection Extensions { get; set; }

        public Dictionary<string, X509CrlEntry> X509CrlEntries { get; set; }

        public byte[] RawData { get; set; }
    }
}
