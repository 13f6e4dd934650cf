namespace IxdeTro.InternalInterfaces.Enums
{
    /// <summary>
    /// Xml backs the plain XML encryptor, Soap backs Encrypt, and Soap20 backs EncryptEln20.
    /// PlainWithoutSt names Xml in XML signing: the signature carries the certificate in X509Data.
    /// </summary>
    internal enum XmlDocType
    {
        Xml,
        Soap,
        Soap20,
        PlainWithoutSt = Xml
    }
}
