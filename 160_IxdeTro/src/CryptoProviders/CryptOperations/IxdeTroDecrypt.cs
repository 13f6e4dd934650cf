/*
 * Groups four decryption services (raw, PKCS#7, XML and SOAP) behind one IIxdeTroDecrypt object.
 * The constructor takes each implementation and exposes it unchanged through a read-only property,
 * so callers pick a format by property and no logic runs here.
 */
using IxdeTro.Interface.Crypt.DecryptOperations;

namespace IxdeTro.CryptoProviders.CryptOperations
{
    internal class IxdeTroDecrypt : IIxdeTroDecrypt
    {
        public IxdeTroDecrypt(
            IIxdeTroDecryptRaw decryptRaw,
            IIxdeTroDecryptPkcs7 decryptPkcs7,
            IIxdeTroDecryptXml decryptXml,
            IIxdeTroDecryptSoap decryptSoap)
        {
            Raw = decryptRaw;
            Pkcs7 = decryptPkcs7;
            Xml = decryptXml;
            Soap = decryptSoap;
        }

        public IIxdeTroDecryptRaw Raw { get; }

        public IIxdeTroDecryptPkcs7 Pkcs7 { get; }

        public IIxdeTroDecryptXml Xml { get; }

        public IIxdeTroDecryptSoap Soap { get; }
    }
}
