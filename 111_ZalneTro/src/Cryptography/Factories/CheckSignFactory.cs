/*
 * Maps the chooser's SignType to a concrete signature checker and builds it through the service
 * provider, so the checker's dependencies come from the container. The Other case lets the caller
 * name its own class.
 */
using Microsoft.Extensions.DependencyInjection;
using System;
using ZalneTro.Abstractions.Enums;
using ZalneTro.Abstractions.Factories.Strategy;
using ZalneTro.Abstractions.Strategy.CheckSign;
using ZalneTro.Cryptography.Strategy.CheckSign;
using ZalneTro.Helpers.Abstractions.Choosers;

namespace ZalneTro.Cryptography.Factories
{
    /// <summary>
    /// Представляет класс фабрику для создания экземпляров проверщиков подписи
    /// </summary>
    internal class CheckSignFactory : ICheckSignFactory
    {
        private readonly IServiceProvider _provider;

        public CheckSignFactory(IServiceProvider provider) => _provider = provider;

        /// <summary>
        /// Создать экземпляр проверщика подписи для переданного выбираемого типа
        /// </summary>
        public ICheckSign Create(Chooser<SignType, ICheckSign> chooser)
        {
            switch (chooser.Type)
            {
                case SignType.Xml:
                    return Create(typeof(XmlCheckSign));
                case SignType.Attach:
                    return Create(typeof(AttachCheckSign));
                case SignType.Detach:
                    return Create(typeof(DetachCheckSign));
                case SignType.Soap:
                    return Create(typeof(SoapCheckSign));
                case SignType.Other:
                    // For Other, chooser.ChooseType gives the class; it must implement ICheckSign,
                    // or the cast in Create throws InvalidCastException.
                    return Create(chooser.ChooseType);
                default:
                    // Any other SignType value has no checker and ends here, with no message.
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// ActivatorUtilities builds a new instance on every call and fills its constructor
        /// parameters from _provider, so the type itself need not be registered.
        /// </summary>
        private ICheckSign Create(Type type) => (ICheckSign)ActivatorUtilities.CreateInstance(_provider, type);
    }
}
