/*
 * Hashes the body of an XML document for a given document type and hash algorithm id, and signs a
 * document with a native certificate context, returning an XmlNode.
 */
namespace IxdeTro.InternalInterfaces
{
    using System;
    using Enums;
    using System.Xml;
    using NativeLibs.Interfaces.Handles;
    using IxdeTro.Interface.Data.InternalAbstract;

    /// <summary>
    /// Класс хелпера Xml подписи
    /// </summary>
    internal interface IXmlSignHelper
    {
        byte[] CalculateBodyHash(XmlDocument xmlDoc, XmlDocType docType, int hashAlgorithm);

        /// <summary>
        /// Ф-ция подписи XML-документа
        /// </summary>
        XmlNode SignXml(XmlDocument bodyNode, IntPtr certContext, XmlDocType docType, bool bSilentFlag, string id = "", string actor = "");
    }
}
