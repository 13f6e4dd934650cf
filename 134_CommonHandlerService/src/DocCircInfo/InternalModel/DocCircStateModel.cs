using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CommonHandler.Service.DocCircInfo.InternalModel
{
    /// <summary>
    /// Представляет корневой элемент в отправляемом отчете.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    [XmlRoot(Namespace = "", IsNullable = false, ElementName = "docflow")]
    public partial class DocCircStateModel
    {
        /// <summary>Пакет.</summary>
        [XmlElement("package", Form = XmlSchemaForm.Unqualified, ElementName = "package")]
        public PackageInfo [] Package { get; set; }

        /// <summary>Статус.</summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified, ElementName = "status")]
        public DocFlowStatusType Status { get; set; }
    }
}
