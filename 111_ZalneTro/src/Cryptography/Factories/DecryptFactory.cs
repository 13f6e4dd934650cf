/*
 * Picks a decryptor class from the chooser's EncryptionType and creates it with dependencies
 * resolved from the service provider. Other defers to a type the caller supplies.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Strategy.Decrypt;
using ZalneTro.Cryptography.Strategy.Decrypt;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Cryptography.Factories
{
    /// <summary>
    /// Представляет класс фабрику для создания экземпляров дешифровщиков
    /// </summary>
    internal class DecryptFactory : IDecryptFactory
    {
        private readonly IServiceProvider _provider;

        public DecryptFactory(IServiceProvider provider) => _provider = provider;

        /// <summary>
        /// Создать экземпляр дешифровщика для переданного выбираемого типа
        /// </summary>
        public IDecrypt Create(Chooser<EncryptionType, IDecrypt> chooser)
        {
            switch (chooser.Type)
            {
                // Pkcs7 and Pkcs7V2 are both handled by the same Pkcs7Decrypt class.
                case EncryptionType.Pkcs7:
                case EncryptionType.Pkcs7V2:
                    return Create(typeof(Pkcs7Decrypt));
                // Soap and Soap20 likewise share SoapDecrypt, whereas EncryptFactory uses a
                // separate encryptor for Soap20.
                case EncryptionType.Soap:
                case EncryptionType.Soap20:
                    return Create(typeof(SoapDecrypt));
                case EncryptionType.Xml:
                    return Create(typeof(XmlDecrypt));
                case EncryptionType.Other:
                    // chooser.ChooseType must name a type that implements IDecrypt; otherwise the
                    // cast in Create throws.
                    return Create(chooser.ChooseType);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// No extra arguments are passed, so every constructor parameter of the new instance must
        /// be resolvable from _provider.
        /// </summary>
        private IDecrypt Create(Type type) => (IDecrypt)ActivatorUtilities.CreateInstance(_provider, type);
    }
}
