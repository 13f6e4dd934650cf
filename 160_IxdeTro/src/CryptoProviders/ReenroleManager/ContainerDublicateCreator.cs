/*
 * Copies the private key from a registry-stored container into a newly created container with a
 * free name, together with selected provider parameters and the stored certificate.
 * CreateContainerDublicate checks the source name and picks the base for the new name. It then
 * calls CreateDublicate with numbered candidate names until one can be created. CreateDublicate
 * creates the target container and opens the source. It agrees a shared key between two temporary
 * exportable keys, one generated in each container. The source private key is exported encrypted
 * under that shared key and imported into the target. Every native handle is disposed in reverse
 * order of acquisition.
 */
using System;
using System.Security.Cryptography.X509Certificates;
using NativeLibs.Interfaces;
using NativeLibs.Interfaces.CommonObject;
using NativeLibs.Interfaces.CommonObject.Enums;
using NativeLibs.Interfaces.Enums;
using NativeLibs.Interfaces.Handles;
using IxdeTro.Extensions;
using IxdeTro.Helper;
using IxdeTro.Interface.Exceptions;
using IxdeTro.Helper.ReenroleManager;
using IxdeTro.InternalInterfaces;

namespace IxdeTro.CryptoProviders.ReenroleManager;

class ContainerDublicateCreator
{
    readonly ITxCryptoNativeApi _cryptoNativeApi;
    readonly ITxCryptoTokenLogon _tokenLogon;
    readonly ICryptHelper _cryptHelper;
    readonly ILoggerAdapter _logger;

    /// <summary>
    /// The native API, token logon, helper and logger are used in every native call and every
    /// thrown exception, so none of them is replaced after construction.
    /// </summary>
    public ContainerDublicateCreator(ITxCryptoNativeApi cryptoNativeApi, ITxCryptoTokenLogon tokenLogon, ICryptHelper cryptHelper, ILoggerAdapter logger)
    {
        _cryptoNativeApi = cryptoNativeApi;
        _tokenLogon = tokenLogon;
        _cryptHelper = cryptHelper;
        _logger = logger;
    }

    /// <summary>
    /// Returns the short name of the created copy, for example "abc1". The empty check runs first
    /// because the "||" search and the "REGISTRY" check below would otherwise work on a null name.
    /// </summary>
    public string CreateContainerDublicate(Interface.Data.ReenroleManager.CreateContainerDublicateParams createDublParams)
    {
        if (string.IsNullOrEmpty(createDublParams.ContainerName))
            throw new TxArgumentException(nameof(createDublParams.ContainerName)).LogException(_logger);

        var containerName = createDublParams.ContainerName;

        // Anything from "||" on is dropped before the name is checked and split. For example,
        // "\\.\REGISTRY\abc||x" becomes "\\.\REGISTRY\abc".
        var dedInd = containerName.IndexOf("||");
        if (dedInd != -1)
            containerName = containerName[..dedInd];

        // The check is a case-sensitive substring test on the trimmed name, so "REGISTRY" may
        // appear anywhere in it.
        if (!containerName.Contains("REGISTRY"))
            throw new TxArgumentException("Имя контейнера не содержит \"REGISTRY\"").LogException(_logger);

        // The base name is the text after the last backslash, so "\\.\REGISTRY\abc" gives "abc". A
        // backslash at index 0 is left in place because the test is bsInd > 0.
        var conName = containerName;
        var bsInd = conName.LastIndexOf('\\');
        if(bsInd > 0)
            conName = conName[(bsInd + 1)..];
        // The source ContainerName is taken from the full untrimmed input through
        // ParseContainerName, not from the trimmed name checked above. The target uses the same
        // password as the source, and CrossRegDubl is set.
        var param = new CreateContainerDublicateExtParams(createDublParams.LocalProvider)
        {
            StoreLocation = createDublParams.StoreLocation,
            ContainerName = createDublParams.ContainerName.ParseContainerName(),
            Password = createDublParams.Password,
            StorageName = "REGISTRY",
            ResponderPassword = createDublParams.Password,
            CrossRegDubl = true
        };

        // Suffixes start at 1 and grow by one for each name that already exists, for example
        // "abc1", then "abc2". The loop ends only by returning a name or by an exception thrown
        // from CreateDublicate.
        var containerIndex = 1;
        while(true)
        {
            var contName = conName + containerIndex;
            param.NewName = contName;
            if (CreateDublicate(param))
                return contName;
            containerIndex++;
        }
    }

    /// <summary>
    /// Returns false only when the target container already exists (NTE_EXISTS), so the caller can
    /// try another name. Every other failure throws, and true means the key and certificate were
    /// copied.
    /// </summary>
    public bool CreateDublicate(CreateContainerDublicateExtParams createDublParams)
    {
        // The target is put in the machine key set only for a cross-registry copy from a store
        // location other than LocalMachine. CRYPT_NEWKEYSET makes the acquire fail when the name
        // is already taken.
        var dedFlags = createDublParams.CrossRegDubl && createDublParams.StoreLocation != StoreLocation.LocalMachine
            ? CryptAcquireContextFlags.CRYPT_NEWKEYSET | CryptAcquireContextFlags.CRYPT_MACHINE_KEYSET
            : CryptAcquireContextFlags.CRYPT_NEWKEYSET;

        // When StorageName is set, the new name is turned into a full name. For example, "abc1"
        // with "REGISTRY" becomes "\\.\REGISTRY\abc1".
        var newFullName = createDublParams.NewName;
        if (!string.IsNullOrEmpty(createDublParams.StorageName))
            newFullName = $@"\\.\{createDublParams.StorageName}\{createDublParams.NewName}";
        var newProvider = new SafeCryptProvHandle();
        if (!_cryptoNativeApi.CryptAcquireContext(ref newProvider, newFullName, createDublParams.ProviderName, createDublParams.ProviderType, dedFlags, _tokenLogon))
        {
            if (_cryptoNativeApi.GetLastError == (int)ERROR.NTE_EXISTS)
                return false;
            throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.OpenContainerError, $"Не удалось создать контейнер {newFullName}", _cryptoNativeApi.GetLastError).LogException(_logger);
        }

        using (newProvider)
        {
            var provider = new SafeCryptProvHandle();
            // The source is opened first with no flags. Only if that fails is it opened again,
            // with CRYPT_MACHINE_KEYSET when this is a cross-registry copy from LocalMachine, and
            // with no flags otherwise.
            if (!_cryptoNativeApi.CryptAcquireContext(ref provider, createDublParams.ContainerName,
                    createDublParams.ProviderName, createDublParams.ProviderType, CryptAcquireContextFlags.None, _tokenLogon))
            {
                var openFlags = createDublParams.CrossRegDubl && createDublParams.StoreLocation == StoreLocation.LocalMachine
                    ? CryptAcquireContextFlags.CRYPT_MACHINE_KEYSET
                    : CryptAcquireContextFlags.None;
                if (!_cryptoNativeApi.CryptAcquireContext(ref provider, createDublParams.ContainerName, createDublParams.ProviderName, createDublParams.ProviderType, openFlags, _tokenLogon))
                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.OpenContainerError, $"Не удалось открыть контейнер {createDublParams.ContainerName}", _cryptoNativeApi.GetLastError).LogException(_logger);
            }
            using (provider)
            {
                // The PP_UNIQUE_CONTAINER and PP_USERNAME parameters of the source are handed to
                // ReenrollManagerHelper.CopyProvParam before any key is created in the target.
                ReenrollManagerHelper.CopyProvParam(_cryptoNativeApi, provider, newProvider, CryptProvParam.PP_UNIQUE_CONTAINER, _logger);
                ReenrollManagerHelper.CopyProvParam(_cryptoNativeApi, provider, newProvider, CryptProvParam.PP_USERNAME, _logger);
                // The exchange key pair of the source is the key being copied. Its handle stays
                // open until the certificate has been copied at the end.
                if(!_cryptoNativeApi.CryptGetUserKey(provider, CryptKeySpec.AT_KEYEXCHANGE, out var userKeyHandle))
                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.UserKeyError, "Ошибка при получении дескриптора закрытого ключа", _cryptoNativeApi.GetLastError).LogException(_logger);
                using (userKeyHandle)
                {
                    // Both temporary keys use the algorithm mapped from LocalProvider. The shared
                    // keys agreed from them are only used to wrap the private key during transfer.
                    var tmpKeyAlgorithm = createDublParams.LocalProvider.KeyAlgorithmByCryptoProviderCategory(_logger);
                    if (!_cryptoNativeApi.CryptGenKey(provider, tmpKeyAlgorithm, CryptGenKeyTypes.CRYPT_EXPORTABLE, out var tmpKeyHandle))
                        throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.CreateKeyError, "Ошибка при генерации эфемерного ключа", _cryptoNativeApi.GetLastError).LogException(_logger);
                    using (tmpKeyHandle)
                    {
                        // The target's temporary key is created with CRYPT_PREGEN in addition to
                        // CRYPT_EXPORTABLE, so that its parameters can still be set before it is
                        // completed below.
                        if (!_cryptoNativeApi.CryptGenKey(newProvider, tmpKeyAlgorithm, CryptGenKeyTypes.CRYPT_EXPORTABLE | CryptGenKeyTypes.CRYPT_PREGEN, out var tmpNewKeyHandle))
                            throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.CreateKeyError, "Ошибка при генерации эфемерного ключа", _cryptoNativeApi.GetLastError).LogException(_logger);
                        using (tmpNewKeyHandle)
                        {
                            // The KP_DHOID value is copied from the source's temporary key into
                            // the target's before the KP_X write. This gives both temporary keys
                            // the same algorithm parameters, which the mutual public-key imports
                            // rely on.
                            var tmpAlgorithmBytes = _cryptHelper.CryptGetKeyParamSupport(tmpKeyHandle, CryptGetKeyParamFlags.KP_DHOID, 0, "параметры алгоритма эфемерного ключа");
                            _cryptHelper.CryptSetKeyParamSupport(tmpNewKeyHandle, CryptGetKeyParamFlags.KP_DHOID, tmpAlgorithmBytes, 0, "параметры алгоритма эфемерного ключа");

                            // Writing KP_X with null data follows the KP_DHOID copy and comes
                            // before the public key is exported.
                            _cryptHelper.CryptSetKeyParamSupport(tmpNewKeyHandle, CryptGetKeyParamFlags.KP_X, null, 0, "параметры эфемерного ключа");
                            var exportData = _cryptHelper.CryptExportKeySupport(tmpKeyHandle, SafeKeyHandle.InvalidHandle, CryptExportKeyBlobType.PUBLICKEYBLOB, CryptExportKeyTypes.None, "ключ согласования");

                            // Importing the source's public key with the target's temporary key
                            // yields the target side of the shared key.
                            if (!_cryptoNativeApi.CryptImportKey(newProvider, exportData, exportData.Length, tmpNewKeyHandle, 1, out var tmpNewExchKeyHandle))
                                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.CreateKeyError, "Не удалось получить ключ согласования", _cryptoNativeApi.GetLastError).LogException(_logger);
                            using (tmpNewExchKeyHandle)
                            {
                                exportData = _cryptHelper.CryptExportKeySupport(tmpNewKeyHandle, SafeKeyHandle.InvalidHandle, CryptExportKeyBlobType.PUBLICKEYBLOB, CryptExportKeyTypes.None, "ключ согласования");

                                // The target's public key, exported just above, is imported with
                                // the source's temporary key, which yields the matching source
                                // side of the shared key.
                                if (!_cryptoNativeApi.CryptImportKey(provider, exportData, exportData.Length, tmpKeyHandle, 1, out var tmpExchKeyHandle))
                                    throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.CreateKeyError, "Не удалось получить ключ согласования", _cryptoNativeApi.GetLastError).LogException(_logger);
                                using (tmpExchKeyHandle)
                                {
                                    // Both sides of the shared key are set to the same exchange
                                    // algorithm through KP_ALGID, because the export and the
                                    // import below must use matching keys.
                                    var exchAlgorithm = createDublParams.LocalProvider.ExchangeKeyAlgorithmByCryptoProviderCategory(_logger);
                                    _cryptHelper.CryptSetKeyParamSupport(tmpExchKeyHandle, CryptGetKeyParamFlags.KP_ALGID, BitConverter.GetBytes(exchAlgorithm), 0, "параметры ключа согласования");
                                    _cryptHelper.CryptSetKeyParamSupport(tmpNewExchKeyHandle, CryptGetKeyParamFlags.KP_ALGID, BitConverter.GetBytes(exchAlgorithm), 0, "параметры ключа согласования");

                                    //Устанавливаем пароль
                                    _cryptoNativeApi.CryptSetProvParam(provider, CryptProvParam.PP_SIGNATURE_PIN, createDublParams.Password.EncodeToNativeAscii(), 0);

                                    // The private key is exported as a PRIVATEKEYBLOB encrypted
                                    // under the source side of the shared key. Only
                                    // tmpNewExchKeyHandle in the target can unwrap it.
                                    exportData = _cryptHelper.CryptExportKeySupport(userKeyHandle, tmpExchKeyHandle, CryptExportKeyBlobType.PRIVATEKEYBLOB, CryptExportKeyTypes.None, "пользовательский ключ");

                                    _cryptoNativeApi.CryptSetProvParam(newProvider, CryptProvParam.PP_SIGNATURE_PIN, createDublParams.ResponderPassword.EncodeToNativeAscii(), 0);

                                    if (!_cryptoNativeApi.CryptImportKey(newProvider, exportData, exportData.Length, tmpNewExchKeyHandle, 1, out var tmpNewUserKeyHandle))
                                        throw new Interface.Exceptions.IxdeTroException(Interface.Exceptions.ErrorCodes.ImportKeyError, "Не удалось получить копируемый ключ", _cryptoNativeApi.GetLastError).LogException(_logger);
                                    using (tmpNewUserKeyHandle)
                                    {
                                        // The certificate stored with the source key
                                        // (KP_CERTIFICATE) is copied onto the imported key, so the
                                        // copy carries the same certificate.
                                        var tmpKeyFlags = _cryptHelper.CryptGetKeyParamSupport(userKeyHandle, CryptGetKeyParamFlags.KP_CERTIFICATE, 0, "параметры ключа");
                                        _cryptHelper.CryptSetKeyParamSupport(tmpNewUserKeyHandle, CryptGetKeyParamFlags.KP_CERTIFICATE, tmpKeyFlags, 0, "параметры ключа");
                                    }
                                }
                            }
                        }
                    }
                }

            }
        }
        // This is reached only after every native step has succeeded, because each failure above
        // throws.
        return true;
    }

    /// <summary>
    /// The shared parameter type gains the provider identity, target naming, the password for the
    /// target container and the cross-registry switch. CreateDublicate reads all of these.
    /// </summary>
    public class CreateContainerDublicateExtParams : Interface.Data.ReenroleManager.CreateContainerDublicateParams
    {
        public int ProviderType;
        public string ProviderName;
        public string NewName;
        public string StorageName;
        public string ResponderPassword;
        public bool CrossRegDubl;

        /// <summary>
        /// ProviderType and ProviderName are derived once from LocalProvider through
        /// TranslateCryptoProviderCategory, so LocalProvider must be given at construction.
        /// </summary>
        public CreateContainerDublicateExtParams(Interface.Enums.CspType localProvider)
        {
            LocalProvider = localProvider;
            var info = localProvider.TranslateCryptoProviderCategory();
            ProviderType = info.ProviderType;
            ProviderName = info.ProviderName;
        }
    }
}
