using System.IO;
using System.Xml;
using System.Xml.Serialization;
using FssXmlDecl.Pvso.PutMessageRequest;
using Helper.Static.Serialization;
using TransactionBuilder.DocInfoFillers.Support;


namespace TransactionBuilder.Support
{
    /// <summary>
    /// Класс поддержки сериализации объекта в поток xnl без объявления! 
    /// </summary>
    public class XmlSerializerSupport
    {
        /// <summary>
        /// Сериализовать объект в xml без декларации
        /// </summary>
        /// <param name="objectTo">Объект, подлежащий сериализации</param>
        /// <param name="namespaces">Настройки используемых пространств имен</param>
        /// <returns>Поток с результатом сериалзации</returns>
        public static Stream SerializeWithOutXmlDecl<TSource>(TSource objectTo, XmlSerializerNamespaces namespaces) where TSource : class
        {
            // The caller owns the returned stream and must dispose it.
            var stream = new MemoryStream();
            var xmlSetting = new XmlWriterSettings { Indent = true, OmitXmlDeclaration = true };
            XmlSerializationHelper.XmlSerialize(stream, objectTo, namespaces, xmlSetting);
            // The stream is rewound so the caller reads from the first byte. The rewind is skipped
            // if the stream is no longer seekable after serialization.
            if (stream.CanSeek)
            {
                stream.Seek(0, SeekOrigin.Begin);
            }

            return stream;
        }

        /// <summary>
        /// Сериализовать PutMesageReques для ФСС 
        /// </summary>
        /// <param name="putMessageRequestEnvelopeBody">Структура для сериализации</param>
        /// <returns></returns>
        public static Stream SerializeFssPutMessageRequest(PutMessageRequestEnvelopeBody putMessageRequestEnvelopeBody)
        {
            // This uses the fixed v01 and soapenv prefixes from GetBaseDocInfo, and no XML
            // declaration is written.
            var soapNamespaces = GetBaseDocInfo.GetNameSpaceForPutMessageRequest();
            return SerializeWithOutXmlDecl(putMessageRequestEnvelopeBody, soapNamespaces);
        }
    }
}
