/*
 * Groups the raw, PKCS#7, XML and SOAP signing services into one object and exposes each injected
 * instance unchanged through its own read-only property.
 */
using IxdeTro.Interface;

namespace IxdeTro.CryptoProviders.SignOperations
{
    internal class IxdeTroSign : IIxdeTroSign
    {
        public IxdeTroSign(IIxdeTroSignRaw signRaw,IIxdeTroSignPkcs7 signPkcs7,IIxdeTroSignXml signXml,IIxdeTroSignSoap signSoap)
        {
            Raw = signRaw;
            Pkcs7 = signPkcs7;
            Xml = signXml;
            Soap = signSoap;
        }
        public IIxdeTroSignRaw Raw { get; }
        public IIxdeTroSignPkcs7 Pkcs7 { get; }
        public IIxdeTroSignXml Xml { get; }
        public IIxdeTroSignSoap Soap { get; }
    }
}
