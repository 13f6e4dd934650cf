/*
 * Creates a signer for the chooser's SignType and passes an optional certificate request into the
 * signer's constructor; its other dependencies come from the service provider. Other lets the
 * caller pick the class through chooser.ChooseType.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Strategy.Sign;
using ZalneTro.Cryptography.Strategy.Sign;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Cryptography.Factories
{
    /// <summary>
    /// Представляет класс фабрику для создания экземпляров подписчиков
    /// </summary>
    internal class SignFactory : ISignFactory
    {
        private readonly IServiceProvider _provider;

        public SignFactory(IServiceProvider provider) => _provider = provider;

        /// <summary>
        /// Создать экземпляр подписчика для переданного выбираемого типа и структуры запроса
        /// </summary>
        public ISign Create<TCertificateRequest>(Chooser<SignType, ISign> chooser, TCertificateRequest certificateRequest)
            where TCertificateRequest : class
        {
            switch (chooser.Type)
            {
                case SignType.Xml:
                    return Create(typeof(XmlSign), certificateRequest);
                case SignType.Soap:
                    return Create(typeof(SoapSign), certificateRequest);
                case SignType.Attach:
                    return Create(typeof(AttachSign), certificateRequest);
                case SignType.Detach:
                    return Create(typeof(DetachSign), certificateRequest);
                case SignType.Other:
                    // The type the caller chooses must implement ISign, or the cast after
                    // construction throws InvalidCastException.
                    return Create(chooser.ChooseType, certificateRequest);
                default:
                    // Unlike the checker and decryptor factories, the message names the
                    // unsupported SignType value.
                    throw new NotImplementedException($"Не реализован тип подписи {chooser.Type}");
            }
        }

        /// <summary>
        /// A non-null request is passed as an explicit argument, and ActivatorUtilities matches it
        /// to a constructor parameter by type. When the request is null, every parameter must
        /// resolve from _provider, so a signer whose constructor requires the request type then
        /// fails to build.
        /// </summary>
        private ISign Create<TCertificateRequest>(Type type, TCertificateRequest certRequest = default) =>
            certRequest != null
            ? (ISign)ActivatorUtilities.CreateInstance(_provider, type, certRequest)
            : (ISign)ActivatorUtilities.CreateInstance(_provider, type);
    }
}
