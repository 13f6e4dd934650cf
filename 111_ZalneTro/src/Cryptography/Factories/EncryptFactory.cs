using Microsoft.Extensions.DependencyInjection;
using System;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Strategy.Encrypt;
using ZalneTro.Cryptography.Strategy.Encrypt;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Cryptography.Factories
{
    /// <summary>
    /// Представляет класс фабрику для создания экземпляров шифровальщиков
    /// </summary>
    internal class EncryptFactory : IEncryptFactory
    {
        private readonly IServiceProvider _provider;

        public EncryptFactory(IServiceProvider provider) => _provider = provider;

        /// <summary>
        /// Создать экземпляр шифровальщика для переданного выбираемого типа и структуры запроса
        /// </summary>
        public IEncrypt Create<TCertificateRequest>(Chooser<EncryptionType, IEncrypt> chooser, TCertificateRequest certificateRequest)
            where TCertificateRequest : class
        {
            switch (chooser.Type)
            {
                // Pkcs7V2 is encrypted by the same class as Pkcs7.
                case EncryptionType.Pkcs7:
                case EncryptionType.Pkcs7V2:
                    return Create(typeof(Pkcs7Encrypt), certificateRequest);
                case EncryptionType.Xml:
                    return Create(typeof(XmlEncrypt), certificateRequest);
                case EncryptionType.Soap:
                    return Create(typeof(SoapEncrypt), certificateRequest);
                // Soap20 has its own encryptor, although DecryptFactory handles both SOAP types
                // with SoapDecrypt.
                case EncryptionType.Soap20:
                    return Create(typeof(SoapEncrypt20), certificateRequest);
                // ChooseType must be a concrete class implementing IEncrypt, or the cast throws.
                case EncryptionType.Other:
                    return Create(chooser.ChooseType, certificateRequest);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The request is passed as an explicit constructor argument when it is not null.
        /// ActivatorUtilities matches it to a constructor parameter by type and fills the others
        /// from the provider.
        /// </summary>
        private IEncrypt Create<TCertificateRequest>(Type type, TCertificateRequest certRequest = null)
            where TCertificateRequest : class =>
            (IEncrypt)ActivatorUtilities.CreateInstance(_provider, type, certRequest == null ? Array.Empty<object>() : new object[] { certRequest });
    }
}
