using CommonModule.Interfaces.Input.SignSoapData;
using CommonModule.Interfaces.MsgInterfaces.Crypto;
using CommonModule.Interfaces.PackageDesc.DocDesc;

namespace CryptoOperations.Interfaces
{
    /// <summary>
    /// Операции подписи и проверки подписи над документом пакета
    /// </summary>
    public interface ICryptoOperations
    {
        /// <summary>
        /// Проверка подписи soap в UnpactedSourceContent документа
        /// </summary>
        ICheckSignResult VerifySignSoapXml(IDoc docInfo);

        /// <summary>
        /// Проверка открепленных подписей SignDocs над UnpactedSourceContent документа
        /// </summary>
        ICheckSignResult VerifySignDetachXml(IDoc docInfo);

        /// <summary>
        /// Подпись soap OriginalContent документа; подписанное ложится в UnpactedSourceContent
        /// </summary>
        void SignSoap(ISignSoapData signSoapData, IDoc docInfo);
    }
}
