using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;
using CommonHandler.Service.DocCircInfo.InternalModel.Enums;

namespace CommonHandler.Service.DocCircInfo.InternalModel
{
    /// <summary>
    /// Представляет статус в отправляемом отчете.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class DocFlowStatusType
    {
        /// <summary>Категория статуса</summary>
        [XmlAttribute(AttributeName = "result")]
        [XmlIgnore]
        public DocFlowStatusTypeResult? Result { get; set; }

        /// <summary>
        /// Текстовое описание статуса
        /// </summary>
        [XmlAttribute(AttributeName = "description")]
        public string Description { get; set; }
    }
}
