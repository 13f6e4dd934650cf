/*
 * Registers the services behind the IIxdeTro facade: a token logon singleton built from the
 * caller's logon object, the container name enquirer (the caller's or a throwing stub), then the
 * common and main interface registrations. The logon's certificate callback looks up its helpers
 * from the built provider each time it runs. It therefore works only if ICertInfoCreator and
 * IX509CertificateFactory are registered before resolution.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using NativeLibs;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.Handles;
using System;
using System.Security.Cryptography.X509Certificates;
using IxdeTro.DepInjSupport;
using IxdeTro.Helper;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Data.InternalAbstract;
using IxdeTro.Interface.Exceptions;
using IxdeTro.Interface.Support.CertInfo;
using IxdeTro.InternalInterfaces;
using IxdeTro.Model;

namespace IxdeTro.DI
{
    internal static class TxCryptoProviderExtention
    {

        /// <summary>
        /// Регистрирует зависимости для общих моментов и внутренних интерфейсов
        /// </summary>
        /// <param name="services">Коллекция сервисов</param>
        /// <param name="loggerFactory">Фабрика для логгеров (если null - логгера внутренние не обрабатываются)</param>
        internal static IServiceCollection AddIxdeTro(this IServiceCollection services,
            ICrossCryptoTokenLogon crossCryptoLogon, ICrossCryptoContainerNameEnquirer nameEnquirer,
            ILoggerFactory loggerFactory = null)
        {

            if (services == null)
                throw new ArgumentNullException(nameof(services));

            // The factory runs once, on first resolution, and the same TxCryptoNativeTokenLogon is
            // reused afterwards.
            services.AddSingleton<ITxCryptoTokenLogon>(provider =>
            {
                return new TxCryptoNativeTokenLogon(crossCryptoLogon, ptr =>
                {
                    var infoCreator = provider.GetService<ICertInfoCreator>();
                    var x509CertificateFactory = provider.GetService<IX509CertificateFactory>();
                    // GetService returns null for unregistered types, so if either helper is
                    // missing the callback yields null instead of throwing.
                    if (infoCreator != null && x509CertificateFactory != null)
                    {
                        var value = SafeCertContextHandle.CreateDuplicateFromHandle(ptr);
                        // The wrapper is disposed as soon as CreateCertInfo returns; only the
                        // created info leaves the callback.
                        using (X509Certificate2Tx x509Cert = x509CertificateFactory.Create(value))
                        {
                            return infoCreator.CreateCertInfo(x509Cert, true);
                        }
                    }
                    else
                    {
                        return null;
                    }
                });
            });
            if (nameEnquirer != null)
            {
                services.AddSingleton<ICrossCryptoContainerNameEnquirer>(nameEnquirer);
            }
            else
            {
                // Resolution still succeeds with the stub; the failure surfaces only when
                // EnquireContainerName is called.
                services.AddSingleton<ICrossCryptoContainerNameEnquirer, ContainerNameEnquirerStub>();
            }

            services.AddCommonDepIng(loggerFactory);
            services.AddInternalMainInterface();
            return services;
        }

    }
}
