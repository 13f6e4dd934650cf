/*
 * Documents section of an answer: a document flow id element followed by repeated "документ"
 * elements, which are gathered into Documents.
 */
using System.Collections.Generic;
using System.Xml.Serialization;

namespace ZalneTro.PackageDescription.Xml.Answers
{
    [System.Serializable]
    public class DocumentsAnswer
    {
        /// <summary>
        /// Идентификатор документооборота.
        /// </summary>
        [XmlElement(ElementName = "идентификаторДокументооборота")]
        public string DocFlowId { get; set; }

        [XmlElement(ElementName = "документ")]
        public List<DocumentAnswer> Documents { get; set; }
    }
}
