using System;
using System.CodeDom.Compiler;
using System.Xml.Serialization;

namespace CommonHandler.Service.DocCircInfo.InternalModel.Enums
{
    /// <summary>
    /// Результат проверки подписи.
    /// </summary>
    [Serializable]
    [GeneratedCode("xsd", "4.0.30319.33440")]
    [XmlType(AnonymousType = true)]
    public enum SignatureInfoTypeStatus
    {
        NotVerified = 0,
        VerificationSuccess = 1,
        VerificationFailed = 2,
    }
}
