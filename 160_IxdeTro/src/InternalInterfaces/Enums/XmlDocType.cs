namespace IxdeTro.InternalInterfaces.Enums
{
    /// <summary>
    /// Xml backs the plain XML encryptor, Soap backs Encrypt, and Soap20 backs EncryptEln20.
    /// </summary>
    internal enum XmlDocType
    {
        Xml,
        Soap,
        Soap20
    }
}
