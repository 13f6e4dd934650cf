/*
 * Static helpers that supply fixed parts of an Fss PutMessageRequest. They provide system
 * information constants and a SOAP envelope that wraps a request in a body with a given id and an
 * empty header. They also map a notification document type to its message type code and supply the
 * namespace prefixes used when serializing that envelope.
 * XmlSerializerSupport.SerializeFssPutMessageRequest takes its namespaces from here.
 */
using System.Xml.Serialization;
using CommonModule.Reglament.Department.Fss.Edo.SubNotify;
using FssXmlDecl.Pvso.PutMessageRequest;
using CommonXmlDecl.SoapDecl.Support;
using FssXmlDecl;

namespace TransactionBuilder.DocInfoFillers.Support
{
    /// <summary>
    /// Класс для получения базовой информации для документов ФСС
    /// </summary>
    public class GetBaseDocInfo
    {
        /// <summary>
        /// Вернуть системную информацию
        /// </summary>
        /// <returns></returns>
        public static SystemInfo GetBaseSystemInfo()
        {
            // A new object with the same constant values is returned on every call, so callers may
            // modify it freely.
            var systemInfo = new SystemInfo
            {
                Software = "soap",
                SoftwareVersion = "5.4.0",
                SpecVersion = "1.0"
            };

            return systemInfo;
        }

        /// <summary>
        /// Вернуть информацию для тела развертки
        /// </summary>
        /// <param name="idBody"></param>
        /// <param name="messageRequestInfo"></param>
        /// <returns></returns>
        public static PutMessageRequestEnvelopeBody GetEnvelopeBodyInfo(string idBody, PutMessageRequest messageRequestInfo)
        {
            // The header is set to a new empty object rather than null. The body id is the
            // caller's idBody as given, with no check for null or empty.
            var result = new PutMessageRequestEnvelopeBody
            {
                Body = new PutMessageRequestBody
                {
                    Id = idBody,
                    PutMessageRequest = messageRequestInfo
                },
                Header = new EnvelopeHeader()
            };

            return result;
        }

        /// <summary>
        /// Получить тип сообщения пори типе уведомления
        /// </summary>
        /// <param name="subNotifyFssDocType"></param>
        /// <returns></returns>
        public static int GetMesageTypeByMessageType(SubNotifyFssDocType subNotifyFssDocType)
        {
            // Each of the nine listed notification types maps to one message type constant. Any
            // other value, including a member added to the enum later, throws
            // ArgumentOutOfRangeException, so new types need a case here.
            switch (subNotifyFssDocType)
            {
                case SubNotifyFssDocType.UnSubFromUkepUl:
                    return FssEdoMsgDataStore.MsgType8;
                case SubNotifyFssDocType.RelSub:
                    return FssEdoMsgDataStore.MsgType101;
                case SubNotifyFssDocType.NoRelSub:
                    return FssEdoMsgDataStore.MsgType3;
                case SubNotifyFssDocType.RelSubEl:
                    return FssEdoMsgDataStore.MsgType4;
                case SubNotifyFssDocType.NoRelSubEl:
                    return FssEdoMsgDataStore.MsgType7;
                case SubNotifyFssDocType.NoRelSubNotify:
                    return FssEdoMsgDataStore.MsgType84;
                case SubNotifyFssDocType.PendingPutForRegRoaming:
                    return FssEdoMsgDataStore.MsgType86;
                case SubNotifyFssDocType.RejectPutForRegRoaming:
                    return FssEdoMsgDataStore.MsgType104;
                case SubNotifyFssDocType.SuccessPutForRegRoaming:
                    return FssEdoMsgDataStore.MsgType109;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(subNotifyFssDocType), subNotifyFssDocType, null);
            }
        }

        
        /// <summary>
        /// Вернуть пространства имен для ФСС PUT Message Request
        /// </summary>
        /// <returns></returns>
        public static XmlSerializerNamespaces GetNameSpaceForPutMessageRequest()
        {
            // Fixed prefixes make XmlSerializer write "v01" and "soapenv" instead of generated
            // ones; each call builds a new collection.
            var result = new XmlSerializerNamespaces();
            result.Add("v01", "http://www.fss.ru/integration/types/sedo/v01");
            result.Add("soapenv", SoapNamespacesDataStore.Soap11);
            return result;
        }
    }
}
