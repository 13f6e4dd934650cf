using IxdeTro.Interface;

namespace IxdeTro.CryptoProviders.SignOperations
{
    /// <summary>
    /// Groups the PKCS#7, XML and SOAP signature checks behind one object.
    /// </summary>
    internal class IxdeTroVerifySign : IIxdeTroVerifySign
    {
        public IxdeTroVerifySign(IIxdeTroVerifySignPkcs7 verifyPkcs7, IIxdeTroVerifySignXml verifyXml, IIxdeTroVerifySignSoap verifySoap)
        {
            Pkcs7 = verifyPkcs7;
            Xml = verifyXml;
            Soap = verifySoap;
        }

        public IIxdeTroVerifySignPkcs7 Pkcs7 { get; }
        public IIxdeTroVerifySignXml Xml { get; }
        public IIxdeTroVerifySignSoap Soap { get; }
    }
}
