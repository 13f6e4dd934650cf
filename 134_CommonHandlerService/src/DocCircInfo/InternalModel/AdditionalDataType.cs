using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CommonHandler.Service.DocCircInfo.InternalModel
{
    /// <summary>
    /// Представляет дополнительные данные участника или информацию о документе.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public partial class AdditionalDataType
    {
        /// <summary>Имя.</summary>
        [XmlAttribute(AttributeName = "name")]
        public string Name { get; set; }

        /// <summary>Значение.</summary>
        [XmlAttribute(AttributeName = "value")]
        public string Value { get; set; }
    }
}
