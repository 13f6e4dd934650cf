using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CommonHandler.Service.DocCircInfo.InternalModel
{
    /// <summary>
    /// Представляет сведения о сертификате.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    [XmlType(AnonymousType = true)]
    public partial class SignatureInfoTypeCertificateInfo
    {
        /// <summary>Статус сертификата (Действителен|Недействителен)</summary>
        [XmlAttribute(AttributeName = "status")]
        public string Status { get; set; }

        /// <summary>Тема сертификата</summary>
        [XmlAttribute(AttributeName = "subject")]
        public string Subject { get; set; }

        /// <summary>Хэш-значение сертификата</summary>
        [XmlAttribute(AttributeName = "thumbprint")]
        public string Thumbprint { get; set; }
    }
}
