using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace CommonHandler.Service.DocCircInfo.InternalModel
{
    /// <summary>
    /// Информация о пакете в отправляемом отчете.
    /// </summary>
    [Serializable]
    [DebuggerStepThrough]
    [DesignerCategory("code")]
    public partial class PackageInfo
    {
        /// <summary>Сведения о документе.</summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified, ElementName = "document")]
        public DocumentType Document { get; set; }

        /// <summary>Отправитель.</summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified, ElementName = "sender")]
        public ParticipantType Sender { get; set; }

        /// <summary>Получатель.</summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified, ElementName = "receiver")]
        public ParticipantType Receiver { get; set; }

        /// <summary>Сведения о сертификатах</summary>
        [XmlElement(Form = XmlSchemaForm.Unqualified, ElementName = "signatureInfo")]
        public List<SignatureInfoType> SignatureInfo { get; set; }

        /// <summary>Наименование пакета.</summary>
        [XmlAttribute(AttributeName = "title")]
        public string Title { get; set; }

        /// <summary>Дата отправки.</summary>
        [XmlAttribute(AttributeName = "sendDate")]
        public string SendDate { get; set; }

        /// <summary>Дата получения.</summary>
        [XmlAttribute(AttributeName = "receiveDate")]
        public string ReceiveDate { get; set; }
    }
}
