using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CommonHandler.Service.DocCircInfo.InternalModel
{
    /// <summary>
    /// Представляет данные о документе в отправляемом отчете.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class DocumentType
    {
        /// <summary>Дополнительные атрибуты</summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified, ElementName = "additionalData")]
        public List<AdditionalDataType> AdditionalData { get; set; }

        /// <summary>Название файла</summary>
        [XmlAttribute(AttributeName = "fileName")]
        public string FileName { get; set; }
    }
}
