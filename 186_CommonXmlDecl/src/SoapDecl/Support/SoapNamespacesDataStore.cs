namespace CommonXmlDecl.SoapDecl.Support
{
    /// <summary>
    /// Пространства имён SOAP-конверта.
    /// </summary>
    public static class SoapNamespacesDataStore
    {
        /// <summary>
        /// Конверт SOAP 1.1.
        /// </summary>
        public const string Soap11 = "http://schemas.xmlsoap.org/soap/envelope/";

        /// <summary>
        /// Атрибут Id тела конверта, на который ссылается подпись WS-Security.
        /// </summary>
        public const string WsSecurityUtility = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";
    }
}
