/*
 * Declares a flat, mutable record of certificate details and a creator that fills it from an
 * X509Certificate2Tx. CreateCertInfo takes a fillRootInfo flag that defaults to true, and
 * FillRootInfo works on an ICertInfo that already exists, so the root-certificate fields can be
 * filled in a separate step. IStoredCertificates holds a list of these records.
 */
using System;
using System.Collections.Generic;
using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface.Support.CertInfo
{
    /// <summary>
    /// Сведения о сертификате: владелец, издатель, срок, корневой сертификат, ключ и хранилище.
    /// </summary>
    public interface ICertInfo
    {
        string Cn { get; set; }
        string O { get; set; }
        string Inn { get; set; }
        string InnFl { get; set; }
        string SerialNumber { get; set; }
        DateTime NotBefore { get; set; }
        DateTime NotAfter { get; set; }
        string Issuer { get; set; }
        string Thumb { get; set; }
        /// <summary>
        /// RootThumb, RootSerialNumber and RootCn describe the root certificate of the chain, not
        /// the certificate the record is about.
        /// </summary>
        string RootThumb { get; set; }
        string RootSerialNumber { get; set; }
        string RootCn { get; set; }
        string RnsFss { get; set; }
        string Eku { get; set; }
        string SurName { get; set; }
        string GivenName { get; set; }
        string Country { get; set; }
        string State { get; set; }
        string Locality { get; set; }
        string Street { get; set; }
        string Ou { get; set; }
        string Title { get; set; }
        string Ogrn { get; set; }
        string Snils { get; set; }
        bool IsFL63Cert { get; set; }
        string PublicKeyBodyInBase64 { get; set; }
        string PublicKeyOid { get; set; }
        string Email { get; set; }
        string CnReal { get; set; }
        string ProviderName { get; set; }
        string StoreName { get; set; }
    }

    /// <summary>
    /// Заполнение сведений о сертификате, в том числе данными криптоядра.
    /// </summary>
    public interface ICertInfoCreator
    {
        /// <summary>
        /// Passing fillRootInfo false skips the root step, which can be done later with
        /// FillRootInfo on the returned record.
        /// </summary>
        ICertInfo CreateCertInfo(X509Certificate2Tx certificate, bool fillRootInfo = true);

        void FillRootInfo(X509Certificate2Tx certificate, ICertInfo certInfo);
    }

    public interface IStoredCertificates
    {
        /// <summary>
        /// The list has a public setter, so it can be replaced as a whole, and its type does not
        /// rule out null.
        /// </summary>
        List<ICertInfo> Certificates { get; set; }
    }
}
