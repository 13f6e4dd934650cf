/*
 * Small data holders for the crypto service: where to look for a certificate, a token slot, a
 * provider version and a message recipient. Only RecipientInfo does work, reading the serial
 * number and issuer out of an unmanaged CERT_INFO.
 */
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using NativeLibs.Interfaces.CommonObject.CommonStructure;
using IxdeTro.Helper.Static;
using IxdeTro.Interface.Data;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Support;

namespace IxdeTro.Model
{
    /// <summary>
    /// Хранилище, в котором ищется сертификат; по умолчанию "Личные" текущего пользователя.
    /// </summary>
    internal class AdditionalCertParams
    {
        public StoreLocation StoreLocation { get; set; } = StoreLocation.CurrentUser;

        public string NameOfStorage { get; set; } = "My";
    }

    internal class TokenInfo : ITokenInfo
    {
        public uint SlotId { get; set; }

        public uint TokenType { get; set; }
    }

    internal class CspVersion : ICspVersion
    {
        public string ProvName { get; set; }

        public uint MajorVer { get; set; }

        public uint MinorVer { get; set; }

        public uint BuildVer { get; set; }
    }

    /// <summary>
    /// Получатель сообщения по данным CERT_INFO из сообщения; данные копируются при создании.
    /// </summary>
    internal class RecipientInfo : IRecipientInfo
    {
        public RecipientInfo(CERT_INFO certInfo)
        {
            SerialNumber = CertHelper.NormalizeSerialNumber(certInfo);
            // The issuer is an encoded name blob in unmanaged memory; its cbData bytes are copied
            // into a managed array so the result outlives the native structure, then decoded into
            // a readable distinguished-name string.
            var issuer = new byte[certInfo.Issuer.cbData];
            Marshal.Copy(certInfo.Issuer.pbData, issuer, 0, issuer.Length);
            Issuer = new X500DistinguishedName(issuer).Name;
        }

        public string SerialNumber { get; }

        public string Issuer { get; }
    }
}
