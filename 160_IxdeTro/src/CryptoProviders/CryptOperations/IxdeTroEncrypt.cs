/*
 * Groups the raw, PKCS#7, XML and SOAP encryption operations behind one object. Each operation is
 * injected through the constructor and exposed unchanged as a read-only property.
 */
using IxdeTro.Interface.Crypt.EncryptOperations;

namespace IxdeTro.CryptoProviders.CryptOperations
{
    internal class IxdeTroEncrypt : IIxdeTroEncrypt
    {
        public IxdeTroEncrypt(IIxdeTroEncryptRaw encryptRaw, 
                                    IIxdeTroEncryptPkcs7 encryptPkcs7,
                                    IIxdeTroEncryptXml encryptXml, 
                                    IIxdeTroEncryptSoap encryptSoap)
        {
            Raw = encryptRaw;
            Pkcs7 = encryptPkcs7;
            Xml = encryptXml;
            Soap = encryptSoap;
        }

        public IIxdeTroEncryptRaw Raw { get; } 

        public IIxdeTroEncryptPkcs7 Pkcs7 { get; } 

        public IIxdeTroEncryptXml Xml { get; } 

        public IIxdeTroEncryptSoap Soap { get; } 

    }
}
