using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;
using CommonHandler.Service.DocCircInfo.InternalModel.Enums;

namespace CommonHandler.Service.DocCircInfo.InternalModel
{
    /// <summary>
    /// Представляет сведения о сертификате подписи документооборота в отправляемом отчете.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class SignatureInfoType
    {
        /// <summary>Сведения о сертификате</summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified, ElementName = "certificateInfo")]
        public SignatureInfoTypeCertificateInfo CertificateInfo { get; set; }

        /// <summary>Результат проверки подписи</summary>
        [XmlAttribute(AttributeName = "status")]
        public SignatureInfoTypeStatus Status { get; set; }

        /// <summary>Дата подписания</summary>
        [XmlAttribute(AttributeName = "date")]
        public string Date { get; set; }
    }
}
