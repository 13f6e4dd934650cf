using IxdeTro.Interface.Data.CheckSignDto;
using ZalneTro.Abstractions.Container.PackageDescription;

namespace ZalneTro.Abstractions.Models.CheckSign
{
    /// <summary>
    /// Результат проверки подписи 
    /// </summary>
    public class CheckSignResult
    {
        /// <summary>
        /// Подпись
        /// </summary>
        public IDigitalSignatureWithContent DigitalSignature { get; set; }
        /// <summary>
        /// Результат проверки подписи
        /// </summary>
        public IVerifyResult VerifyResult { get; set; }
    }
}
