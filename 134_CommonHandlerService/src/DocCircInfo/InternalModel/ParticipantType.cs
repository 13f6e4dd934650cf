using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CommonHandler.Service.DocCircInfo.InternalModel
{
    /// <summary>
    /// Представляет информацию об участнике в отправляемом отчете.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class ParticipantType
    {
        /// <summary>Дополнительные атрибуты участника.</summary>
        [XmlElement("additionalData", Form = XmlSchemaForm.Unqualified, ElementName = "additionalData")]
        public List<AdditionalDataType> AdditionalData;

        /// <summary>Наименование.</summary>
        [XmlAttribute("name")]
        public string Name { get; set; }

        /// <summary>ИНН.</summary>
        [XmlAttribute(AttributeName = "Inn")]
        public string Inn { get; set; }

        /// <summary>КПП.</summary>
        [XmlAttribute(AttributeName = "kpp")]
        public string Kpp { get; set; }
    }
}
