/*
 * XmlSerializer model of an XML Encryption document. EncryptedData holds the method, a KeyInfo and
 * the cipher data; KeyInfo nests an EncryptedKey and the X509Data with the certificate. Default
 * algorithm URIs are set at construction, so callers fill in only keys, certificate and cipher
 * values.
 */
using System.Xml.Serialization;

namespace IxdeTro.Model.Internal.EncryptXmlElements
{
    /// <summary>
    /// Документ XML Encryption с зашифрованным ключом ГОСТ и сертификатом отправителя.
    /// </summary>
    [XmlRoot("EncryptedData", Namespace = XmlEncNamespaces.XmlEnc)]
    public class EncryptedData
    {
        /// <summary>
        /// The default value states that the encrypted content is a whole XML element.
        /// </summary>
        [XmlAttribute("Type")]
        public string Type { get; set; } = "http://www.w3.org/2001/04/xmlenc#Element";

        [XmlElement(Namespace = XmlEncNamespaces.XmlEnc)]
        public EncryptionMethod EncryptionMethod { get; set; } =
            new EncryptionMethod { Algorithm = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:gost28147" };

        [XmlElement(Namespace = XmlEncNamespaces.XmlDsig)]
        public KeyInfo KeyInfo { get; set; }

        [XmlElement(Namespace = XmlEncNamespaces.XmlEnc)]
        public CipherData CipherData { get; set; }
    }

    public class EncryptionMethod
    {
        [XmlAttribute("Algorithm")]
        public string Algorithm { get; set; }
    }

    public class KeyInfo
    {
        [XmlElement(Namespace = XmlEncNamespaces.XmlEnc)]
        public EncryptedKey EncryptedKey { get; set; }

        [XmlElement(Namespace = XmlEncNamespaces.XmlDsig)]
        public X509Data X509Data { get; set; }
    }

    public class EncryptedKey
    {
        [XmlElement(Namespace = XmlEncNamespaces.XmlEnc)]
        public EncryptionMethod EncryptionMethod { get; set; } =
            new EncryptionMethod { Algorithm = "urn:ietf:params:xml:ns:cpxmlsec:algorithms:transport-gost2001" };

        /// <summary>
        /// Points back to KeyInfo, so the key-transport element can carry its own key info;
        /// XmlSerializer leaves the element out while it is null.
        /// </summary>
        [XmlElement(Namespace = XmlEncNamespaces.XmlDsig)]
        public KeyInfo KeyInfo { get; set; }

        [XmlElement(Namespace = XmlEncNamespaces.XmlEnc)]
        public CipherData CipherData { get; set; }
    }

    public class X509Data
    {
        /// <summary>
        /// Under the xmldsig schema this text is the base64 form of the certificate's DER bytes.
        /// </summary>
        [XmlElement(Namespace = XmlEncNamespaces.XmlDsig)]
        public string X509Certificate { get; set; }
    }

    public class CipherData
    {
        [XmlElement(Namespace = XmlEncNamespaces.XmlEnc)]
        public string CipherValue { get; set; }
    }

    /// <summary>
    /// XmlEnc marks the encryption elements, XmlDsig the key-info and certificate elements; both
    /// are constants so that attributes can use them.
    /// </summary>
    internal static class XmlEncNamespaces
    {
        public const string XmlEnc = "http://www.w3.org/2001/04/xmlenc#";
        public const string XmlDsig = "http://www.w3.org/2000/09/xmldsig#";
    }
}
