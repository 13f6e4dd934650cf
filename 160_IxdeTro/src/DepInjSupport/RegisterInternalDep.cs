/*
 * Registers the library's implementations as singletons, so each provider builds one instance per
 * interface and hands it to every consumer. AddInternalMainInterface covers the public entry
 * points (sign, encrypt, decrypt, hash, verify, CRL, reenrole, certificate operations and the
 * IIxdeTro facade) and is called from AddIxdeTro. AddInternalDep covers the per-format variants
 * (Raw, Pkcs7, Soap, Xml) and the helpers, including the ICertInfoCreator and
 * IX509CertificateFactory that the token logon callback looks up. Both methods return the same
 * collection so calls can be chained.
 */
using Microsoft.Extensions.DependencyInjection;
using IxdeTro.Helper;
using IxdeTro.Helper.Crl;
using IxdeTro.Interface;
using IxdeTro.Interface.Base;
using IxdeTro.Interface.Crypt.DecryptOperations;
using IxdeTro.Interface.Crypt.EncryptOperations;
using IxdeTro.Interface.Crl;
using IxdeTro.Interface.Support.CertInfo;
using IxdeTro.InternalInterfaces;
using IxdeTro.InternalInterfaces.Crl;
using IxdeTro.CryptoProviders;
using IxdeTro.CryptoProviders.CryptOperations;
using IxdeTro.CryptoProviders.Crl;
using IxdeTro.CryptoProviders.ReenroleManager;
using IxdeTro.CryptoProviders.SignOperations;
using IxdeTro.Interface.ReenroleManager;

namespace IxdeTro.DepInjSupport;

/// <summary>
/// Регистрайия зависимостей
/// </summary>
internal static class RegisterInternalDep
{
    /// <summary>
    /// Регистрация основных интерфейсов
    /// </summary>
    /// <param name="services">коллекция сревисов</param>

    public static IServiceCollection AddInternalMainInterface(this IServiceCollection services)
    {
        // Implementations are built only when requested, so a constructor dependency missing from
        // the collection fails at resolution, not when these lines run.
        services.AddSingleton<IIxdeTroSign, IxdeTroSign>();
        services.AddSingleton<IIxdeTroEncrypt, IxdeTroEncrypt>();
        services.AddSingleton<IIxdeTroDecrypt, IxdeTroDecrypt>();
        // IxdeTro is qualified with CryptoProviders to name the class rather than the
        // namespace.
        services.AddSingleton<IIxdeTro, CryptoProviders.IxdeTro>();
        services.AddSingleton<IIxdeTroHash, IxdeTroHash>();
        services.AddSingleton<IIxdeTroVerifySign, IxdeTroVerifySign>();
        services.AddSingleton<ITxCrlManager, TxCrlManager>();
        services.AddSingleton<ITxReenroleManager, TxReenroleManager>();
        services.AddSingleton<IIxdeTroCertificateOperations, IxdeTroCertificateOperations>();
        return services;
    }

    /// <summary>
    /// Регистрация основных групп интерфейсов и отдельных сервсисов для внутреннего пользования
    /// </summary>
    /// <param name="services">коллекция сревисов</param>
    public static IServiceCollection AddInternalDep(this IServiceCollection services)
    {
        // Sign formats. A second AddSingleton for the same interface would win for single-service
        // resolution, since the provider returns the last registration.
        services.AddSingleton<IIxdeTroSignRaw, IxdeTroSignRaw>();
        services.AddSingleton<IIxdeTroSignPkcs7, IxdeTroSignPkcs7>();
        services.AddSingleton<IIxdeTroSignSoap, IxdeTroSignSoap>();
        services.AddSingleton<IIxdeTroSignXml, IxdeTroSignXml>();

        services.AddSingleton<IIxdeTroEncryptRaw, IxdeTroEncryptRaw>();
        services.AddSingleton<IIxdeTroEncryptPkcs7, IxdeTroEncryptPkcs7>();
        services.AddSingleton<IIxdeTroEncryptSoap, IxdeTroEncryptSoap>();
        services.AddSingleton<IIxdeTroEncryptXml, IxdeTroEncryptXml>();

        services.AddSingleton<IIxdeTroDecryptRaw, IxdeTroDecryptRaw>();
        services.AddSingleton<IIxdeTroDecryptPkcs7, IxdeTroDecryptPkcs7>();
        services.AddSingleton<IIxdeTroDecryptSoap, IxdeTroDecryptSoap>();
        services.AddSingleton<IIxdeTroDecryptXml, IxdeTroDecryptXml>();

        services.AddSingleton<IIxdeTroVerifySignPkcs7, IxdeTroVerifySignPkcs7>();
        services.AddSingleton<IIxdeTroVerifySignSoap, IxdeTroVerifySignSoap>();
        services.AddSingleton<IIxdeTroVerifySignXml, IxdeTroVerifySignXml>();

        // Helpers. ICertInfoCreator and IX509CertificateFactory are the two that the token logon
        // callback in AddIxdeTro resolves, and that callback returns null while either is missing.
        services.AddSingleton<IX509CertificateFactory, X509CertificateFactory>();
        services.AddSingleton<ICryptHelper, CryptHelper>();
        services.AddSingleton<IStoreHelper, StoreHelper>();
        services.AddSingleton<IXmlSignHelper, XmlSignHelper>();
        services.AddSingleton<ISignHelper, SignHelper>();
        services.AddSingleton<IEncryptHelper, EncryptHelper>();
        services.AddSingleton<IDecryptHelper, DecryptHelper>();
        services.AddSingleton<ICertInfoCreator, CertInfoCreator>();
        // CRL download and parsing; CrlParser turns raw CRL bytes into an X509Crl2.
        services.AddSingleton<ICrlDownloader, CrlDownloader>();
        services.AddSingleton<ICrlParser, CrlParser>();

        return services;
    }

}
