using IxdeTro.Interface.Data.InternalAbstract;

namespace IxdeTro.Interface.Data
{
    /// <summary>
    /// Подписант SOAP-сообщения: подписываемый элемент (по атрибуту Id), роль (actor) и сертификат.
    /// </summary>
    public class XmlSigner
    {
        public string Id { get; set; }

        public string Actor { get; set; }

        public X509Certificate2Tx Certificate { get; set; }
    }
}
